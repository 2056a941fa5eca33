/*
 * Builds the outgoing NX_584_PROTOCOL message, which wraps a one-byte value and a byte array from
 * the request. Its replies may be POKE_RESPONSE, EXEC_COMPLETE, HUNH or NX_584_PROTOCOL_RESPONSE,
 * which CNX584ProtocolResponseCommand parses.
 */
using System.Collections.Generic;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CNX584ProtocolCommand : CDLMsg
    {
        public CNX584ProtocolCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.NX_584_PROTOCOL;
            this.MinSize = 5;
            // Five is the one-byte leading value plus the four bytes of overhead seen in the
            // fixed-size commands, so req[1] may be empty.
            this.MaxSize = 100;

            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.POKE_RESPONSE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.EXEC_COMPLETE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.HUNH);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.NX_584_PROTOCOL_RESPONSE);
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
                return "NX_584_PROTOCOL";
            }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            MsgBody.Clear();


            // req[0] is cast straight to byte and goes first, and req[1] follows unchanged. For
            // example, 0x10 with 01 02 gives 10 01 02.
            MsgBody.Add((byte)req[0]);

            MsgBody.AddRange((IByteArray)req[1]);


            return base.CreateMsg(req, msg);
        }
    }
}
