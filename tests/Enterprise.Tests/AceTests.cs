using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ace;
using Ace.Messages;
using Ace.Utilities;
using Xunit;

namespace Enterprise.Tests
{
    public class AceTests
    {
        [Fact]
        public void CrcOfTheCheckString()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            // Polynomial 0xA001 starts from 0xFFFF with no final XOR: the CRC-16/MODBUS check value.
            Assert.Equal(0x4B37, CrcCalc.Calculate(0xA001, data));
            Assert.Throws<ArgumentException>(() => CrcCalc.Calculate(0, data));
        }

        [Fact]
        public void SlipFrameEscapesAndRestoresEndAndEscapeBytes()
        {
            byte[] data = { 0x01, 0xC0, 0xDB, 0x02 };
            byte[] frame = SlipFrame.Format(data, true);
            Assert.Equal(new byte[] { 0xC0, 0x01, 0xDB, 0xDC, 0xDB, 0xDD, 0x02, 0xC0 }, frame);

            SlipFrame slip = new SlipFrame();
            foreach (byte b in frame)
                slip.PutByte(b);
            Assert.True(slip.Completed);
            Assert.Equal(data, slip.ToArray());
        }

        [Fact]
        public void TwofishMatchesTheReferenceVectorAndCtrRoundTrips()
        {
            IBlockCipher twofish = new TwofishCipher(new byte[16]);
            byte[] block = new byte[16];
            twofish.EncryptBlock(block);
            Assert.Equal("9F589F5CF6122C32B6BFEC2F2AE8C35A", BitConverter.ToString(block).Replace("-", ""));
            twofish.DecryptBlock(block);
            Assert.Equal(new byte[16], block);

            byte[] plain = Encoding.ASCII.GetBytes("twenty bytes of txt");
            byte[] sealed_ = new byte[plain.Length];
            byte[] opened = new byte[plain.Length];
            byte[] key = new byte[16] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };
            ((ICipher)new CtrCipher(new AesCipher(key), new byte[] { 7 })).Encrypt(plain.Length, plain, 0, sealed_, 0);
            ((ICipher)new CtrCipher(new AesCipher(key), new byte[] { 7 })).Decrypt(plain.Length, sealed_, 0, opened, 0);
            Assert.NotEqual(plain, sealed_);
            Assert.Equal(plain, opened);
        }

        [Fact]
        public void SerialMessageIsStoredAndLoadedBack()
        {
            IMessageFactory factory = MessageDriverLoader.LoadDriver(new MemoryStream(SerialDriverImage())).CreateFactory();
            IMessage message = factory.CreateMessage("ping");
            // A negative value takes the sign bit of the variable-length number.
            message.SetProperty("value", 0, -300);
            Assert.Throws<ArgumentException>(() => message.SetProperty("value", 0, 200000));

            MemoryStream stream = new MemoryStream();
            factory.StoreMessage(stream, message);
            stream.Position = 0;
            IMessage loaded = factory.LoadMessage(stream);

            Assert.Equal("ping", loaded.Info.Id);
            Assert.True(loaded.Valid);
            Assert.Equal(-300, loaded.GetProperty("value", 0, typeof(int)));
        }

        [Fact]
        public void DriversThatCannotBeLoadedAreRefused()
        {
            Assert.Throws<FileNotFoundException>(() => NAceDrivers.Drivers.LoadDriver("missing.drv"));

            byte[] image = SerialDriverImage();
            image[image.Length - 10] ^= 0x55;
            Assert.Throws<ArgumentException>(() => MessageDriverLoader.LoadDriver(new MemoryStream(image)));
        }

        [Fact]
        public void SerialMessageWithIdentifiersAbove32BitsIsStoredAndLoadedBack()
        {
            IMessageFactory factory = MessageDriverLoader.LoadDriver(new MemoryStream(SerialDriverImage(0x100000007L, 0x100000001L))).CreateFactory();
            IMessage message = factory.CreateMessage("ping");
            message.SetProperty("value", 0, 42);

            MemoryStream stream = new MemoryStream();
            factory.StoreMessage(stream, message);
            stream.Position = 0;
            IMessage loaded = factory.LoadMessage(stream);

            Assert.Equal("ping", loaded.Info.Id);
            Assert.Equal(42, loaded.GetProperty("value", 0, typeof(int)));
        }

        /// <summary>
        /// A command that gets no reply ends with the keep-alive pings running again, with the
        /// ping settings given while it held the sending lock (advanced and extended panels).
        /// </summary>
        [Fact]
        public void PanelsPingAgainAfterACommandWithNoReply()
        {
            using (Ace.Ats.AtsAdvancedPanel panel = new Ace.Ats.AtsAdvancedPanel())
                PingsAfterACommandWithNoReply(0x41545335, panel.Open, panel, s => panel.PingSettings = s);
            Ace.Ats.AtsClassicPanel extended = new Ace.Ats.AtsClassicPanel(Ace.Ats.ClassicAddressingMode.Extended, 1);
            PingsAfterACommandWithNoReply(0x41545334, extended.Open, extended, s => extended.PingSettings = s);
            extended.Close();
        }

        private static void PingsAfterACommandWithNoReply(int protocol, Action<ICommunicationChannel, bool> open, ISender panel, Action<PingSettings> setPings)
        {
            IMessage message = MessageDriverLoader.LoadDriver(new MemoryStream(SerialDriverImage(protocol: protocol))).CreateFactory().CreateMessage("ping");
            message.SetProperty("value", 0, 1);
            CountingChannel channel = new CountingChannel();
            open(channel, false);
            IAsyncResult send = panel.BeginSend(message, 200, 0, null, null);
            setPings(new PingSettings(100, 100, 0));
            Assert.Throws<TimeoutException>(() => panel.EndSend(send));
            int writes = channel.Writes;
            for (int i = 0; i < 100 && channel.Writes == writes; i++)
                Thread.Sleep(50);
            Assert.True(channel.Writes > writes, "no ping after the command");
        }

        private class CountingChannel : ICommunicationChannel
        {
            public int Writes;
            public bool AddListener(ICommunicationChannelListener listener) { return true; }
            public bool RemoveListener(ICommunicationChannelListener listener) { return true; }
            public void Write(byte[] buffer, int offset, int count) { Interlocked.Increment(ref Writes); }
        }

        /// <summary>A second Open to another host fails and leaves the channel as it was, so Close frees its address.</summary>
        [Fact]
        public void UdpChannelKeepsItsHostWhenASecondOpenFails()
        {
            UdpClient free = new UdpClient(0);
            int port = ((System.Net.IPEndPoint)free.Client.LocalEndPoint).Port;
            free.Close();
            Ace.Communication.UdpCommunicationChannel channel = new Ace.Communication.UdpCommunicationChannel();
            channel.Open("127.0.0.1", 5999, port);
            Assert.Throws<InvalidOperationException>(() => channel.Open("127.0.0.2", 5999, port));
            channel.Close();

            Ace.Communication.UdpCommunicationChannel again = new Ace.Communication.UdpCommunicationChannel();
            again.Open("127.0.0.1", 5999, port);
            again.Close();
        }

        /// <summary>
        /// An event (broadcast) aggregate's entries are split off as events (async data, 0xE0), in
        /// both copies of RpcUtilities (Ace.Ats and the ATS protocol).
        /// </summary>
        [Fact]
        public void EventAggregateIsSplitIntoEvents()
        {
            Type[] copies = { typeof(Ace.Ats.AtsAdvancedPanel).Assembly.GetType("Ace.Ats.RpcUtilities"),
                typeof(BridaFen.Enterprise.Downloader.Communications.ATS_Protocol.CAtsAdvanced_Protocol).Assembly.GetType("BridaFen.Enterprise.Downloader.Communications.ATS_Protocol.RpcUtilities") };
            foreach (Type rpc in copies)
            {
                PacketKeepingFactory factory = new PacketKeepingFactory();
                // The event stub, then two entries of two bytes, each after its length.
                byte[] aggregate = { 0xE0, 0x01, 0x01, 0x00, 0x00, 2, 0x11, 0x12, 2, 0x21, 0x22 };
                rpc.GetMethod("Split", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { factory, aggregate, new List<IMessage>() });
                Assert.Equal(new[] { new byte[] { 0xE0, 0x11, 0x12 }, new byte[] { 0xE0, 0x21, 0x22 } }, factory.Packets);
            }
        }

        /// <summary>A message factory that keeps the packets it is given to load, and loads none.</summary>
        private class PacketKeepingFactory : IMessageFactory
        {
            public readonly List<byte[]> Packets = new List<byte[]>();
            public IMessageDriver Driver { get; } = MessageDriverLoader.LoadDriver(new MemoryStream(SerialDriverImage()));
            public Encoding Encoding { get; set; }
            public IMessage LoadMessage(Stream inputStream) { Packets.Add(DataStreamer.Load(inputStream, Driver.ProtocolType)); return null; }
            public IMessage CreateMessage(string id) { throw new NotSupportedException(); }
            public void StoreMessage(Stream outputStream, IMessage message) { throw new NotSupportedException(); }
            public object GetProperty(string id, int index, object aux) { throw new NotSupportedException(); }
            public void SetProperty(string id, int index, object value) { throw new NotSupportedException(); }
        }

        /// <summary>Threads that load the same uncached driver at once all get it.</summary>
        [Fact]
        public void DriverLoadedByManyThreadsAtOnceReachesThemAll()
        {
            Barrier start = new Barrier(16);
            Exception error = null;
            Thread[] threads = new Thread[16];
            for (int i = 0; i < threads.Length; i++)
            {
                threads[i] = new Thread(() =>
                {
                    start.SignalAndWait();
                    try { Assert.NotNull(NAceDrivers.Drivers.LoadDriver("ca.aious.nmp.drv", "RC_001.50")); }
                    catch (Exception x) { error = x; }
                });
                threads[i].Start();
            }
            foreach (Thread thread in threads)
                thread.Join();
            Assert.Null(error);
        }

        /// <summary>
        /// A serial ("ACES") driver with one message "ping" (serialization id 7): a record with the
        /// integer field "value" (id 1, range -100000..100000). Offsets are written as 3-byte numbers.
        /// </summary>
        private static byte[] SerialDriverImage(long messageId = 7, long fieldId = 1, int protocol = 0x54455354)
        {
            var d = new List<byte>(new byte[16]);
            Action<long> num = v => { var s = new MemoryStream(); WriteNumber(s, v); d.AddRange(s.ToArray()); };
            Action<int> off = v => d.AddRange(new[] { (byte)(0x80 | (v >> 14)), (byte)(0x80 | ((v >> 7) & 0x7F)), (byte)(v & 0x7F) });
            Func<int> here = () => d.Count;
            Action<int, int> patch = (at, v) => { d[at] = (byte)(0x80 | (v >> 14)); d[at + 1] = (byte)(0x80 | ((v >> 7) & 0x7F)); d[at + 2] = (byte)(v & 0x7F); };

            int root = here(); off(4); off(0); off(0); off(0); off(0);
            int ping = here(); d.AddRange(Encoding.UTF8.GetBytes("ping\0"));
            int value = here(); d.AddRange(Encoding.UTF8.GetBytes("value\0"));
            patch(root + 3, here()); num(1); d.AddRange(Encoding.UTF8.GetBytes("1.0\0"));
            patch(root + 6, here()); num(2); off(ping); off(value);
            patch(root + 9, here()); d.Add(0);
            int intType = here(); num(4); off(intType + 6); num(0); num(0);
            num(1); num(-100000); num(100000); num(0);
            int field = here(); num(fieldId); off(value); off(intType); num(0);
            int fieldIndex = here(); off(field);
            int recordType = here(); num(8); off(recordType + 6); num(0); num(0);
            num(1); off(fieldIndex); off(fieldIndex); num(0);
            int message = here(); num(3); off(recordType); off(ping); num(0); num(messageId);
            int messageIndex = here(); off(message);
            int ranges = here(); num(messageId); num(messageId); num(0);
            patch(root + 12, here()); num(1); off(messageIndex); off(ranges); off(messageIndex);

            int size = d.Count + 4;
            byte[] stub = { (byte)'A', (byte)'C', (byte)'E', (byte)'S', (byte)(protocol >> 24), (byte)(protocol >> 16), (byte)(protocol >> 8), (byte)protocol,
                (byte)(size >> 24), (byte)(size >> 16), (byte)(size >> 8), (byte)size, 0, (byte)root, 0, 0 };
            stub[15] = (byte)CrcCalc.Calculate(0xE0, stub, 0, 15);
            for (int i = 0; i < 16; i++)
                d[i] = stub[i];
            int crc = CrcCalc.Calculate(unchecked((int)0xEDB88320), d.ToArray());
            d.AddRange(BitConverter.GetBytes(crc));
            return d.ToArray();
        }

        /// <summary>
        /// The CA processor's index of a property id's last array (index -1, as the partition and
        /// other object transfers take it): with two indexed segments it is the last one's.
        /// </summary>
        [Fact]
        public void CaProcessorTakesTheLastIndexOfAnIdWithTwoIndexedSegments()
        {
            Type type = typeof(BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor.CA_JobProcessor);
            object processor = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
            GC.SuppressFinalize(processor);
            System.Reflection.MethodInfo getIndexValue = type.GetMethod("GetIndexValue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Assert.Equal(2, getIndexValue.Invoke(processor, new object[] { "310.55(3).7(2).1", -1 }));
            Assert.Equal(3, getIndexValue.Invoke(processor, new object[] { "310.55(3).1", -1 }));
        }

        /// <summary>A bool property takes 0 and 1 of any integer type, as GetProperty gives them.</summary>
        [Fact]
        public void BoolPropertyTakesALongZeroOrOne()
        {
            IMessage login = NAceDrivers.Drivers.LoadDriver("ca.internal.drv").CreateFactory().CreateMessage("device.login");
            login.SetProperty("upload", 0, 1L);
            login.SetProperty("download", 0, login.GetProperty("control", 0, typeof(long)));
            Assert.Equal(true, login.GetProperty("upload", 0, typeof(bool)));
            Assert.Equal(false, login.GetProperty("download", 0, typeof(bool)));
        }

        /// <summary>The drivers' number form: sign bit 0x40 and 6 bits first, then 7 bits a byte.</summary>
        private static void WriteNumber(Stream s, long v)
        {
            int n = 1;
            while (v >= (1L << (7 * n - 1)) || v < -(1L << (7 * n - 1)))
                n++;
            for (int i = n - 1; i >= 0; i--)
                s.WriteByte((byte)((int)((v >> (7 * i)) & 0x7F) | (i > 0 ? 0x80 : 0)));
        }
    }
}
