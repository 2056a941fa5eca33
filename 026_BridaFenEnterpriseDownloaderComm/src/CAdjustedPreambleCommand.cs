/*
 * Builds the outgoing ADJUST_PREAMBLE message. The constructor fixes its ID, a six-byte size and
 * the reply IDs it accepts. CreateMsg packs one request value into a two-byte body, then the base
 * class finishes the message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CAdjustedPreambleCommand : CDLMsg
    {
        public CAdjustedPreambleCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.ADJUST_PREAMBLE;
            this.MinSize = 6;
            this.MaxSize = 6;

            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.POKE_RESPONSE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.BAD_MSG_CRC);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.EXEC_COMPLETE);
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
                return "ADJUST_PREAMBLE";
            }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            MsgBody.Clear();
            // Convert.ToUInt16 accepts any numeric value from 0 to 65535 and throws outside that
            // range. BitConverter writes the bytes in host byte order, so 0x0102 becomes 02 01 on
            // a little-endian machine.
            byte[] ByteTransform1 = BitConverter.GetBytes(Convert.ToUInt16(req[0]));
            MsgBody.AddRange(ByteTransform1);

            return base.CreateMsg(req, msg);
        }
    }
}
