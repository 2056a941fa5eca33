using System;
using System.Collections.Generic;
using CommonTools;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    /// <summary>
    /// Base of the downloader messages. A frame is a length byte (the frame size without itself),
    /// the message ID, the body, then the two bytes of DLMessage_CalcCRC over everything before
    /// them, in BitConverter order. MinSize and MaxSize count the whole frame.
    /// </summary>
    public class CDLMsg : CMsgHandler
    {
        private const int HEADER_SIZE = 2;
        private const int CHECKSUM_SIZE = 2;

        private CDL_Protocol.MESSAGES_ID m_MessageID;
        private int m_MinSize = HEADER_SIZE + CHECKSUM_SIZE;
        private int m_MaxSize = CDL_Protocol.MAXMESSAGESIZE;
        private IByteArray m_MsgBody = new CByteArray();
        private List<byte> m_ResponseMessageIDs = new List<byte>();

        public CDLMsg()
        {
        }

        public CDL_Protocol.MESSAGES_ID MessageID
        {
            get { return m_MessageID; }
            set { m_MessageID = value; }
        }

        public int MinSize
        {
            get { return m_MinSize; }
            set { m_MinSize = value; }
        }

        public int MaxSize
        {
            get { return m_MaxSize; }
            set { m_MaxSize = value; }
        }

        /// <summary>
        /// The body between the message ID and the checksum; commands fill it before CreateMsg.
        /// </summary>
        public IByteArray MsgBody
        {
            get { return m_MsgBody; }
        }

        public override string Name
        {
            get { return m_MessageID.ToString(); }
        }

        public override bool CanBeTransmitted
        {
            get { return false; }
        }

        public override bool CanBeReceived
        {
            get { return false; }
        }

        /// <summary>
        /// Message IDs the panel may answer this command with.
        /// </summary>
        public void AddResponseMessageID(byte messageID)
        {
            m_ResponseMessageIDs.Add(messageID);
        }

        public bool IsValidResponseMessageID(byte messageID)
        {
            return m_ResponseMessageIDs.Contains(messageID);
        }

        /// <summary>
        /// 16-bit sum of the bytes (SimpleChecksum_16).
        /// </summary>
        public UInt16 DLMessage_CalcCRC(IByteArray data)
        {
            return DLMessage_CalcCRC(data, data.Count);
        }

        private static UInt16 DLMessage_CalcCRC(IByteArray data, int count)
        {
            UInt16 sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum = (UInt16)(sum + data[i]);
            }
            return sum;
        }

        /// <summary>
        /// CRC-16 of a patch file, as stored in its first two bytes.
        /// </summary>
        public ushort StandardCRC_16(IByteArray data)
        {
            return Crc16.Calculate(data.ToArray());
        }

        /// <summary>
        /// Frames MsgBody into msg. False when the frame would fall outside MinSize..MaxSize.
        /// </summary>
        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            int frameSize = HEADER_SIZE + MsgBody.Count + CHECKSUM_SIZE;
            if ((frameSize < MinSize) || (frameSize > MaxSize))
            {
                return false;
            }

            msg.Clear();
            msg.Add((byte)(frameSize - 1));
            msg.Add((byte)MessageID);
            msg.AddRange(MsgBody);
            msg.AddRange(BitConverter.GetBytes(DLMessage_CalcCRC(msg)));
            return true;
        }

        /// <summary>
        /// COMERR_NONE for a whole, well-formed frame of this message; COMERR_MSG_INVALID when the
        /// ID is this message's but the size or checksum is wrong; COMERR_NONE_FOUND otherwise.
        /// </summary>
        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
            if ((msg.Count < HEADER_SIZE) || (msg[1] != (byte)MessageID))
            {
                return MSG_RESULT.COMERR_NONE_FOUND;
            }
            if ((msg.Count < MinSize) || (msg.Count > MaxSize) || (msg[0] != msg.Count - 1))
            {
                return MSG_RESULT.COMERR_MSG_INVALID;
            }
            UInt16 checksum = BitConverter.ToUInt16(new byte[] { msg[msg.Count - 2], msg[msg.Count - 1] }, 0);
            if (checksum != DLMessage_CalcCRC(msg, msg.Count - CHECKSUM_SIZE))
            {
                return MSG_RESULT.COMERR_MSG_INVALID;
            }
            return MSG_RESULT.COMERR_NONE;
        }

        /// <summary>
        /// VERIFIED when msg is a valid frame of this message.
        /// </summary>
        protected MSG_RESULT ResponseCommandVerified(IByteArray msg)
        {
            return ParseMsg(msg);
        }

        /// <summary>
        /// Messages the panel sends override this; the others build no response.
        /// </summary>
        public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
        {
            response = null;
            return MSG_RESULT.COMERR_NONE_FOUND;
        }
    }
}
