/*
 * Builds the outgoing POKE_16 message, 7 to 100 bytes in all, answered by POKE_RESPONSE or HUNH.
 * The body is a 16-bit address followed by the bytes to write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CPoke_16Command : CDLMsg
    {
        public CPoke_16Command()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.POKE_16;
            this.MinSize = 7;
            this.MaxSize = 100;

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
                return "POKE_16";
            }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            // Poke
            MsgBody.Clear();

            // Address 0x4000 with data AA BB gives the body 00 40 AA BB on a little-endian host.
            // Given the four-byte overhead of the fixed-size commands, the minimum of seven means
            // at least one data byte.
            byte[] ByteTransform1 = BitConverter.GetBytes(Convert.ToUInt16(req[0]));
            MsgBody.AddRange(ByteTransform1);
            MsgBody.AddRange((IByteArray)req[1]);

            return base.CreateMsg(req, msg);
        }
    }
}
