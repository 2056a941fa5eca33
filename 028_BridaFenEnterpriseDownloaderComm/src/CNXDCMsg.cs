/*
 * Base handler for NXDC messages. It keeps a zero-filled message body sized from a block length,
 * frames outgoing messages and validates incoming ones. Setting BlockLength rebuilds the body as a
 * start slot, a length byte, the message number and the payload, so subclasses set the length
 * first and write payload bytes after it. CreateMsg copies the body out, appends the 8-bit
 * Fletcher checksum, byte-stuffs the result and only then writes the '~' start character.
 * Receiving subclasses unstuff the buffer, size the block from its length byte with
 * SetVariableBlockLength, and check the start character, message number and checksum with
 * ValidateDefault.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;

using CommonTools.Collections;
using CommonTools.Exceptions;

using BridaFen.Enterprise.Downloader.Procedures;

#endregion // Using Directives

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public class CNXDCMsg : CMsgHandler, IMsgHandler
    {
        /// <summary>
        /// Message numbers on the wire. The value is written at body offset 2 when sending and
        /// compared there when receiving.
        /// </summary>
        public enum DirectConnectMessage : byte
        {
            InterfaceConfiguration = 1,
            ZoneName = 3,
            ZoneStatus = 4,
            ZonesSnapshotResponse = 5,
            PartitionStatusResponse = 6,
            PartitionsSnapshot = 7,
            SystemStatus = 8,
            X10MessageReceived = 9,
            LogEvent = 10,
            KeypadMessageReceived = 11,
            EnhancedInterfaceConfigurationResponse = 14,
            ProgramDataReply = 16,
            UserInformationReply = 18,
            ClockCalendarReply = 25,
            CommandRequestFailed = 28,
            PositiveAcknowledge = 29,
            NegativeAcknowledge = 30,
            MessageRejected = 31,
            SendGenericBussCommand = 32,
            InterfaceConfigurationRequest = 33,
            ZoneNameRequest = 35,
            ZoneStatusRequest = 36,
            ZonesSnapshotRequest = 37,
            PartitionStatusRequest = 38,
            PartitionsSnapshotRequest = 39,
            SystemStatusRequest = 40,
            SendX10Message = 41,
            LogEventRequest = 42,
            SendKeypadText = 43,
            KeypadTerminalModeRequest = 44,
            KeypadToneBroadcast = 45,
            EnhancedInterfaceConfigurationRequest = 46,
            DownloadAccessValidation = 47,
            ProgramDataRequest = 48,
            ProgramDataCommand = 49,
            UserInformationRequestWithPin = 50,
            UserInformationRequestWithoutPin = 51,
            SetUserCodeCommandWithPin = 52,
            SetUserCodeCommandWithoutPin = 53,
            SetUserAuthorizationCommandWithPin = 54,
            SetUserAuthorizationCommandWithoutPin = 55,
            RfTransmissionRequest = 56,
            ClockCalendarRequest = 57,
            StoreCommunicationEventCommand = 58,
            SetClockCalendarCommand = 59,
            PrimaryKeypadFunctionWithPin = 60,
            PrimaryKeypadFunctionWithoutPINRequest = 61,
            SecondaryKeypadFunctionRequest = 62,
            ZoneBypassToggle = 63,
            EnhancedProgramDataRequest = 65,
            EnhancedProgramDataCommand = 66,
            EnhancedProgramDataReply = 64
        }

        #region Fields

        /// <summary>
        /// '~' is 0x7E, one of the two values ByteStuff escapes. In a frame built by CreateMsg it
        /// therefore appears unescaped only at offset 0.
        /// </summary>
        public const byte StartCharacterByte = (byte)'~';

        protected const byte FIELD_OFFSET_START_CHARACTER = 0;
        protected const byte FIELD_OFFSET_MESSAGE_LENGTH = 1;
        protected const byte FIELD_OFFSET_MESSAGE_NUMBER = 2;

        /// <summary>
        /// Sizes of the fixed fields. The block length counts the message number and payload, but
        /// not the start character, the length byte or the checksum.
        /// </summary>
        protected enum FIELD_LEN : byte
        {
            START_CHARACTER = 1,
            MESSAGE_LENGTH = 1,
            DC_MESSAGE_NUMBER = 1,
            CHECKSUM = 2
        }

        /// <summary>
        /// Cap on BlockLength. It keeps BodyLength, which is 2 plus the block length and is stored
        /// in a byte, at no more than 255.
        /// </summary>
        private const byte MAX_BLOCKLEN = 253;

        /// <summary>
        /// Unframed body holding the start slot, length byte, message number and payload. MsgBody
        /// creates it lazily and the BlockLength setter rebuilds it.
        /// </summary>
        protected IByteArray m_MsgBody;
        protected byte m_nBlockLength;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Sizes the body from the subclass's DefaultBlockLength. This runs before any derived
        /// constructor body, so the overrides it reaches (DefaultBlockLength, HasDCMessageNumber
        /// and DCMessageNumber) must not depend on state set in a derived constructor.
        /// </summary>
        public CNXDCMsg()
        {
            this.BlockLength = DefaultBlockLength;
        }

        #endregion // Constructors

        #region Subclass Hooks

        /// <summary>
        /// Both direction flags throw CMustOverrideException here, so every concrete handler has to
        /// override them.
        /// </summary>
        public override bool CanBeTransmitted
        {
            get
            {
                throw new CMustOverrideException(this.GetType().ToString() + ".CanBeTransmitted");
            }
        }

        public override bool CanBeReceived
        {
            get
            {
                throw new CMustOverrideException(this.GetType().ToString() + ".CanBeReceived");
            }
        }

        #endregion // Subclass Hooks

        #region Public Peroperties

        public IByteArray MsgBody
        {
            get
            {
                if (this.m_MsgBody == null)
                {
                    this.m_MsgBody = new CByteArray();
                }
                return this.m_MsgBody;
            }
        }

        #endregion // Public Peroperties

        #region Protected Properties

        /// <summary>
        /// The base message-number hooks throw. The BlockLength setter reads HasDCMessageNumber, so
        /// a subclass that does not override it fails during construction.
        /// </summary>
        protected virtual DirectConnectMessage DCMessageNumber
        {
            get
            {
                throw new CMustOverrideException(string.Format("{0}.DCMessageNumber", this.GetType().ToString()));
            }
        }

        protected virtual bool HasDCMessageNumber
        {
            get
            {
                throw new CMustOverrideException(string.Format("{0}.HasDCMessageNumber", this.GetType().ToString()));
            }
        }

        /// <summary>
        /// Uses the enum member name, e.g. "CommandRequestFailed". Handlers without a message
        /// number get null.
        /// </summary>
        public override string Name
        {
            get
            {
                if (this.HasDCMessageNumber)
                {
                    return this.DCMessageNumber.ToString();
                }
                else
                {
                    return null;
                }
            }
        }

        protected byte BlockLength
        {
            get
            {
                return this.m_nBlockLength;
            }
            set
            {
                // Values above 253 are clamped rather than rejected.
                if (value > MAX_BLOCKLEN)
                {
                    value = MAX_BLOCKLEN;
                }
                // Any write, even of the current value, discards the body and refills it with
                // BodyLength zeros. For example, block length 11 gives 13 bytes. Payload bytes
                // written before this point are lost.
                this.m_nBlockLength = value;
                this.MsgBody.Clear();
                this.MsgBody.Capacity = this.BodyLength;
                this.MsgBody.AddRange(this.BodyLength, (byte)0);

                this.MsgBody[FIELD_OFFSET_MESSAGE_LENGTH] = this.m_nBlockLength;
                // Only the length byte and the message number are filled in. Offset 0 stays zero;
                // CreateMsg writes the start character into its own copy instead.
                if (this.HasDCMessageNumber)
                {
                    this.MsgBody[FIELD_OFFSET_MESSAGE_NUMBER] = (byte)this.DCMessageNumber;
                }
            }
        }

        /// <summary>
        /// One byte, just the message number, for messages with no payload. Subclasses with a
        /// payload return larger values.
        /// </summary>
        protected virtual
        byte DefaultBlockLength
        {
            get
            {
                return (byte)FIELD_LEN.DC_MESSAGE_NUMBER;
            }
        }

        /// <summary>
        /// Start character plus length byte plus block length, i.e. the frame without its checksum.
        /// For example, block length 7 gives 9.
        /// </summary>
        protected byte BodyLength
        {
            get
            {
                return (byte)((byte)FIELD_LEN.START_CHARACTER + (byte)FIELD_LEN.MESSAGE_LENGTH + this.BlockLength);
            }
        }

        /// <summary>
        /// Bytes outside the block: the start character, the length byte and the two checksum
        /// bytes, 4 in all.
        /// </summary>
        protected virtual
        byte OverheadLength
        {
            get
            {
                return (byte)((byte)FIELD_LEN.START_CHARACTER + (byte)FIELD_LEN.MESSAGE_LENGTH + (byte)FIELD_LEN.CHECKSUM);
            }
        }

        /// <summary>
        /// Resizes the message based on whatever is in the message buffer at the time.
        /// </summary>
        /// <param name="msg">byte array containing message </param>
        protected void SetVariableBlockLength(IByteArray msg)
        {
            // A buffer of 4 bytes or fewer has no usable length byte, so the default is kept. With
            // 15 bytes received, the byte at offset 1 is used.
            byte bl = DefaultBlockLength;
            if (msg.Count > OverheadLength)
            {
                bl = msg[FIELD_OFFSET_MESSAGE_LENGTH];
            }

            if (bl > MAX_BLOCKLEN)
            {
                bl = MAX_BLOCKLEN;
            }

            // Goes through the setter, so this handler's own body is reset to the received size.
            // The received buffer itself is not changed here.
            this.BlockLength = bl;
        }

        /// <summary>
        /// Whole unstuffed frame size. For example, block length 11 gives 15 bytes, with the
        /// checksum at 13 and 14. Block lengths 252 and 253 give 256 and 257, more than a byte holds.
        /// </summary>
        protected int FullLength
        {
            get
            {
                return this.BlockLength + this.OverheadLength;
            }
        }
        #endregion // Public Peroperties

        #region Public Methods

        /// <summary>
        /// Escapes in place. Each 0x7E or 0x7D becomes 0x7D followed by the byte XOR 0x20, so 0x7E
        /// turns into 0x7D 0x5E and 0x7D into 0x7D 0x5D. The extra increment steps over the
        /// inserted pair so the escaped byte is not examined again.
        /// </summary>
        public static void ByteStuff(IByteArray msg)
        {
            int idx = 0;
            while (idx < msg.Count)
            {
                if ((msg[idx] == 0x7E) ||
                    (msg[idx] == 0x7D))
                {
                    byte escapedByte = msg[idx];
                    msg.Insert(idx, (byte)0x7D);
                    msg[idx + 1] = Convert.ToByte(0x20 ^ escapedByte);

                    idx++;
                }

                idx++;
            }
        }

        /// <summary>
        /// Reverses ByteStuff in place on the caller's buffer. Only the pairs 0x7D 0x5D and 0x7D
        /// 0x5E are collapsed, back to 0x7D and 0x7E. A 0x7D followed by anything else, or sitting
        /// as the last byte, is kept. Buffers of 0 or 1 bytes are left as they are.
        /// </summary>
        public static void UnByteStuff(IByteArray msg)
        {
            int idx = 0;
            while (idx < msg.Count - 1)
            {
                if ((msg[idx] == 0x7D) &&
                    ((msg[idx + 1] == 0x5D) || (msg[idx + 1] == 0x5E)))
                {
                    msg.RemoveAt(idx);
                    msg[idx] = Convert.ToByte(msg[idx] ^ 0x20);
                    // Skips the restored byte so that a restored 0x7D is not taken as the start of
                    // another escape.
                    idx++;
                }
                else
                {
                    idx++;
                }
            }
        }

        #region CheckSum

        /// <summary>
        /// Turns the checksum back into its two sum bytes. GetBytes and ToUInt16 use the same
        /// machine byte order, so the result comes out as the first sum followed by the second.
        /// </summary>
        public static byte[] Calc8BitFletcherBytes(IByteArray buffer)
        {
            return System.BitConverter.GetBytes(Calc8BitFletcher(buffer));
        }

        public static UInt16 Calc8BitFletcher(IByteArray buffer)
        {
            return Calc8BitFletcher(buffer, 0, buffer.Count);
        }

        /// <summary>
        /// Calculates the 8-bit Fletcher CheckSum for NXDC protocol
        /// </summary>
        public static UInt16 Calc8BitFletcher(IByteArray buffer, int index, int count)
        {
            // Both sums start at zero and are kept modulo 255. The first adds each byte; the
            // second adds the running first sum. For bytes 0x01 0x02 the sums go 1,1 then 3,4. A
            // leading zero byte changes neither sum.
            byte[] SumBytes = new byte[(byte)FIELD_LEN.CHECKSUM];
            SumBytes[0] = 0;
            SumBytes[1] = 0;

            for (int i = index; i < (index + count); ++i)
            {
                // A byte of 255 adds nothing, because it is reduced modulo 255.
                SumBytes[0] = (byte)((SumBytes[0] + buffer[i]) % 255);
                SumBytes[1] = (byte)((SumBytes[0] + SumBytes[1]) % 255);
            }

            // On a little-endian machine the first sum becomes the low-order byte.
            // ValidateChecksum reads the stored bytes back the same way.
            return System.BitConverter.ToUInt16(SumBytes, 0);
        }

        #endregion // CheckSum

        #endregion // Public Methods

        #region Protected Methods

        /// <summary>
        /// Common validations for NXDC messages
        /// </summary>
        protected MSG_RESULT ValidateDefault(IByteArray msg)
        {
            // Checks run in order and stop at the first result that is not VALID, so a wrong start
            // character is reported even when the buffer is too short for the checksum. The
            // checksum is expected right after the block, at FullLength - 2, e.g. offset 13 for
            // block length 11.
            MSG_RESULT ret = MSG_RESULT.VALID;

            ret = this.ValidateStartCharacter(msg);
            if (ret == MSG_RESULT.VALID)
            {
                ret = this.ValidateDCMessageNumber(msg);
            }
            if (ret == MSG_RESULT.VALID)
            {
                ret = this.ValidateChecksum(msg, this.FullLength - (byte)FIELD_LEN.CHECKSUM);
            }
            return ret;
        }

        protected MSG_RESULT ValidateStartCharacter(IByteArray msg)
        {
            MSG_RESULT ret = MSG_RESULT.INVALID;
            // An empty buffer yields NEED_MORE_DATA. Any first byte other than '~' yields INVALID.
            if (msg.Count >= FIELD_OFFSET_START_CHARACTER + (byte)FIELD_LEN.START_CHARACTER)
            {
                if (msg[FIELD_OFFSET_START_CHARACTER] == CNXDCMsg.StartCharacterByte)
                {
                    ret = MSG_RESULT.VALID;
                }
            }
            else
            {
                ret = MSG_RESULT.NEED_MORE_DATA;
            }
            return ret;
        }

        protected MSG_RESULT ValidateDCMessageNumber(IByteArray msg)
        {
            MSG_RESULT ret = MSG_RESULT.INVALID;

            // When HasDCMessageNumber is false the result stays INVALID, so such handlers cannot
            // pass ValidateDefault.
            if (this.HasDCMessageNumber)
            {
                if (msg.Count >= FIELD_OFFSET_MESSAGE_NUMBER + (byte)FIELD_LEN.DC_MESSAGE_NUMBER)
                {
                    if (msg[FIELD_OFFSET_MESSAGE_NUMBER] == (byte)this.DCMessageNumber)
                    {
                        ret = MSG_RESULT.VALID;
                    }
                }
                else
                {
                    ret = MSG_RESULT.NEED_MORE_DATA;
                }
            }

            return ret;
        }

        protected MSG_RESULT ValidateChecksum(IByteArray msg, int checkSumIndex)
        {
            MSG_RESULT ret = MSG_RESULT.VALID;
            byte[] chkSum = new byte[(byte)FIELD_LEN.CHECKSUM];

            // Needs the whole unstuffed frame as sized by the current BlockLength. For example,
            // block length 11 needs 15 bytes.
            if (msg.Count >= this.FullLength)
            {
                // The sum covers offsets 1 to FullLength - 3 (length byte, message number and
                // payload) and skips the start character. For block length 11 that is offsets 1 to
                // 12.
                UInt16 Sum = CNXDCMsg.Calc8BitFletcher(msg, 1, this.FullLength - (byte)FIELD_LEN.CHECKSUM - 1);
                chkSum[0] = msg[checkSumIndex];
                chkSum[1] = msg[checkSumIndex + 1];
                // Compares through ToUInt16, so the stored bytes are read in the same byte order
                // Calc8BitFletcher used to build the value.
                if (System.BitConverter.ToUInt16(chkSum, 0) != Sum)
                {
                    ret = MSG_RESULT.INVALID;
                }
            }
            else
            {
                ret = MSG_RESULT.NEED_MORE_DATA;
            }
            return ret;
        }

        #endregion // Protected Methods

        #region MsgHandler implementations

        /// <summary>
        /// Base handlers produce no response and report INVALID. Receiving subclasses override
        /// this.
        /// </summary>
        public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
        {
            response = null;
            return MSG_RESULT.INVALID;
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            // msg is rebuilt from scratch as a copy of the body, so its earlier contents are
            // dropped and the body itself stays unstuffed for later calls.
            msg.Clear();
            msg.Capacity = this.MsgBody.Count;
            msg.AddRange(this.MsgBody.Count, (byte)0);
            msg.SetRange(0, this.MsgBody);
            // The checksum is taken over the whole copy, including offset 0. That byte is still
            // zero from the BlockLength setter and so changes neither sum, which matches
            // ValidateChecksum starting at offset 1.
            msg.AddRange(CNXDCMsg.Calc8BitFletcherBytes(msg));
            // Stuffing runs after the checksum, so the checksum bytes are escaped too. It also
            // runs before the start character is written, so offset 0 is not escaped.
            CNXDCMsg.ByteStuff(msg);
            msg.SetRange(0, 1, StartCharacterByte);

            return true;
        }

        /// <summary>
        /// Checks the frame as given, without unstuffing and without resizing from the length byte.
        /// The checksum position therefore follows the current BlockLength.
        /// </summary>
        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
            return this.ValidateDefault(msg);
        }

        #endregion // Abstract Method Implementations
    }
}
