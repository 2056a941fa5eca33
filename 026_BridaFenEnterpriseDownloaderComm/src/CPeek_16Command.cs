/*
 * Builds the outgoing PEEK_16 request, a fixed seven-byte message. Its three-byte body is a 16-bit
 * address followed by a one-byte length. PEEK_RESPONSE, POKE_RESPONSE or HUNH may come back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CPeek_16Command : CDLMsg
    {
        public CPeek_16Command()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.PEEK_16;
            this.MinSize = 7;
            this.MaxSize = 7;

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
                return "PEEK_16";
            }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            // Peek
            MsgBody.Clear();

            // Address 0x2000 with length 8 gives the body 00 20 08 on a little-endian host.
            // Addresses outside 0 to 65535 make Convert.ToUInt16 throw.
            byte[] ByteTransform1 = BitConverter.GetBytes(Convert.ToUInt16(req[0]));
            MsgBody.AddRange(ByteTransform1);
            UInt16 length = Convert.ToUInt16(req[1]);
            // Only the low byte of the length is sent, so only values from 0 to 255 arrive as
            // given.
            MsgBody.Add((byte)length);

            return base.CreateMsg(req, msg);
        }
    }
}
