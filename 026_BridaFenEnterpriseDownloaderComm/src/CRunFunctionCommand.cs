/*
 * Builds the outgoing RUN_FUNCTION message, answered by POKE_RESPONSE, BAD_MSG_CRC, EXEC_COMPLETE
 * or HUNH. Its three-byte body is an address taken from the request, in a fixed seven-byte
 * message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CRunFunctionCommand : CDLMsg
    {
        public CRunFunctionCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.RUN_FUNCTION;
            this.MinSize = 7;
            this.MaxSize = 7;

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
                return "RUN_FUNCTION";
            }
        }

        public override bool CreateMsg(IProcedureRequest request, IByteArray msg)
        {
            MsgBody.Clear();
            UInt32 addr = Convert.ToUInt32(request[0]);
            // The UInt32 yields four bytes, and RemoveAt(3) drops the last one, which is the high
            // byte on a little-endian host. So 0x00ABCDEF is sent as EF CD AB. Index 3 is the
            // right one only because MsgBody was cleared just before.
            MsgBody.AddRange(BitConverter.GetBytes(addr));
            MsgBody.RemoveAt(3);

            return base.CreateMsg(request, msg);
        }
    }
}
