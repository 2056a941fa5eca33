/*
 * Wraps panel command bytes in a two-byte CRC trailer and unwraps them again, and converts between
 * raw responses and message objects. FormatCommand appends the CRC. ExtractFrame checks the CRC,
 * strips any attachment and masks the first byte. AnalyseResult and GetPacket pass bytes through
 * DataStreamer and a message factory that is built from an embedded driver on first use.
 */
namespace Ace.CA {
    using System;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using Ace.Messages;
    using Ace.Utilities;
    using Message = Ace.IMessage;

    internal static class Utilities {
        /// <summary>
        /// Each of these has a zero low nibble, which matches the first byte ExtractFrame returns
        /// after masking with 0xf0.
        /// </summary>
        internal const byte FirstByteInFault = 0xF0;
        internal const byte FirstByteInCall = 0xC0;
        internal const byte FirstByteInAsyncData = 0xE0;
        internal const byte FirstByteInAnswer = 0xA0;
        private const int CrcPolynomial = 0xA001;
        internal static readonly byte[] PingRequest;
        internal static readonly byte[] AckPositiveResponse;
        internal static readonly byte[] AckNegativeResponse;
        private static IMessageFactory internalMessages;

        /// <summary>
        /// The input is not modified. The result is a copy two bytes longer whose trailer holds the
        /// CRC of the copied bytes, high byte first, so a three-byte command yields five bytes.
        /// </summary>
        internal static byte[] FormatCommand(byte[] data) {
            byte[] outBuffer = new byte[data.Length + 2];
            Buffer.BlockCopy(data, 0, outBuffer, 0, data.Length);
            int crc = CrcCalc.Calculate(CrcPolynomial, outBuffer, 0, outBuffer.Length - 2);
            outBuffer[outBuffer.Length - 2] = (byte)((crc >> 8) & 0xff);
            outBuffer[outBuffer.Length - 1] = (byte)(crc & 0xff);
            return outBuffer;
        }

        internal static byte[] ExtractFrame(byte[] data) {
            int len = data.Length;
            if (len < 3) {
                return null;
            }
            // Returns null on short input, a CRC mismatch or an empty result. For a 7-byte input,
            // len becomes 5 and the CRC of bytes 0-4 must equal data[5]*256+data[6].
            len -= 2; // remove crc

            int crc = CrcCalc.Calculate(CrcPolynomial, data, 0, len);
            int expectedCrc = (data[len] * 256) + data[len + 1];
            if (crc != expectedCrc) {
                return null;
            }

            // see if response contains attachment
            if ((data[0] & 0x01) != 0) {
                len -= data[len - 1]; //  cutting off attachment
                if (len <= 0) {
                    return null;
                }
            }

            byte[] frame = new byte[len];
            frame[0] = (byte)(data[0] & 0xf0); // to clear last bits, that might be used for special purposes
            Buffer.BlockCopy(data, 1, frame, 1, len - 1);
            return frame;
        }

        /// <summary>
        /// When throwFault is set, a message with Id "fault" becomes a CAFaultException, and the
        /// code rendered as a string replaces empty text.
        /// </summary>
        internal static Message AnalyseResult(byte[] response, bool throwFault) {
            IMessageFactory factory = GetInternalMessageFactory();
            Message analysedResult = AnalyseResult(factory, response);
            if (throwFault && "fault".Equals(analysedResult.Info.Id)) {
                int code = (int)analysedResult.GetProperty("code", 0, typeof(int));
                string text = (string)analysedResult.GetProperty("text", 0, typeof(string));
                if (string.IsNullOrEmpty(text)) {
                    text = (string)analysedResult.GetProperty("code", 0, typeof(string));
                }
                throw new CAFaultException(code, text);
            }
            return analysedResult;
        }

        /// <summary>
        /// Serialises the message with its own factory, rewinds, and converts the stream to bytes
        /// for that driver's protocol type.
        /// </summary>
        internal static byte[] GetPacket(Message message) {
            using (MemoryStream messageStream = new MemoryStream()) {
                message.Factory.StoreMessage(messageStream, message);
                messageStream.Seek(0, SeekOrigin.Begin);
                return DataStreamer.Load(messageStream, message.Factory.Driver.ProtocolType);
            }
        }

        /// <summary>
        /// Does the reverse of GetPacket: it writes the response in the driver's protocol form,
        /// rewinds, then parses it.
        /// </summary>
        internal static Message AnalyseResult(IMessageFactory messageFactory, byte[] response) {
            using (MemoryStream messageStream = new MemoryStream()) {
                DataStreamer.Store(messageStream, messageFactory.Driver.ProtocolType, response);
                messageStream.Seek(0, SeekOrigin.Begin);
                return messageFactory.LoadMessage(messageStream);
            }
        }

        internal static Message AnalyseResult(byte[] response) {
            return AnalyseResult(GetInternalMessageFactory(), response);
        }

        internal static Message CreateMessage(string id) {
            return GetInternalMessageFactory().CreateMessage(id);
        }

        /// <summary>
        /// Racing threads may each build a factory, but CompareExchange keeps the first one stored
        /// and every caller returns that one.
        /// </summary>
        private static IMessageFactory GetInternalMessageFactory() {
            IMessageFactory factory = internalMessages;
            if (factory == null) {
                using (Stream internalDriver = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ace.CA.ca.internal.drv")) {
                    factory = MessageDriverLoader.LoadDriver(internalDriver).CreateFactory();
                    factory.Encoding = Encoding.UTF8;
                }
                if (Interlocked.CompareExchange(ref internalMessages, factory, null) != null) {
                    factory = internalMessages;
                }
            }
            return factory;
        }

        /// <summary>
        /// The two acknowledgement frames differ only in their last data byte.
        /// </summary>
        static Utilities() {
            PingRequest = FormatCommand(new byte[] { 0xc0, 0x06, 0x68, 0x00, 0x00 });
            AckPositiveResponse = FormatCommand(new byte[] { 0xa0, 0x00, 0x01, 0x01 });
            AckNegativeResponse = FormatCommand(new byte[] { 0xa0, 0x00, 0x01, 0x00 });
        }
    }
}
