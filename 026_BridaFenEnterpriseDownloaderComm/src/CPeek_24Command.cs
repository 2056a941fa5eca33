/*
 * Builds the outgoing PEEK_24 request inside a fixed eight-byte message. Its four-byte body is a
 * 24-bit address and a one-byte length. The reply may be PEEK_RESPONSE, POKE_RESPONSE or HUNH.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CPeek_24Command : CDLMsg
    {
        public CPeek_24Command()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.PEEK_24;
            this.MinSize = 8;
            this.MaxSize = 8;

            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.PEEK_RESPONSE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.POKE_RESPONSE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.HUNH);
        }

        public override bool CanBeReceived
        {
            get
            {
                return false;
            }
        }

        public override bool CanBeTransmitted
        {
            get
            {
                return true;
            }
        }

        public override string Name
        {
            get
            {
                return "PEEK_24";
            }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            // Peek
            MsgBody.Clear();

            byte[] ByteTransform1 = BitConverter.GetBytes(Convert.ToInt32(req[0]));
            // BitConverter gives four bytes for the Int32, and only the first three are kept; on a
            // little-endian host these are the low three. So 0x012345 goes out as 45 23 01, and
            // any fourth byte is dropped.
            MsgBody.AddRange(ByteTransform1, 0, 3);
            UInt16 length = Convert.ToUInt16(req[1]);
            MsgBody.Add((byte)length);

            return base.CreateMsg(req, msg);
        }
    }
}
