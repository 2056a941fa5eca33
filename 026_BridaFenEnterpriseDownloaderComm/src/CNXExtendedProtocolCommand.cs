/*
 * Builds the outgoing NX_EXTENDED_PROTOCOL message from a one-byte value and a byte array in the
 * request, 5 to 100 bytes in all. Replies may be POKE_RESPONSE, EXEC_COMPLETE, HUNH or the
 * NX_EXTENDED_PROTOCOL_RESPONSE parsed by CNXExtendedProtocolResponseCommand.
 */
using System.Collections.Generic;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CNXExtendedProtocolCommand : CDLMsg
    {
        public CNXExtendedProtocolCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.NX_EXTENDED_PROTOCOL;
            this.MinSize = 5;
            this.MaxSize = 100;

            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.POKE_RESPONSE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.EXEC_COMPLETE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.HUNH);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.NX_EXTENDED_PROTOCOL_RESPONSE);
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
                return "NX_EXTENDED_PROTOCOL";
            }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            // Clearing first means an earlier call's bytes on this instance are not sent again.
            MsgBody.Clear();

            // req[0] goes first as a single byte and req[1] follows in order. For example, 0x22
            // with 0A 0B gives 22 0A 0B, and an empty req[1] gives a one-byte body.
            MsgBody.Add((byte)req[0]);

            MsgBody.AddRange((IByteArray)req[1]);

            return base.CreateMsg(req, msg);
        }
    }
}
