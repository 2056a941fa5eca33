/*
 * Builds the outgoing LOAD_PATCH message. The body is a one-byte patch number followed by the
 * patch data from the request, with 7 to 100 bytes allowed in all. POKE_RESPONSE, BAD_MSG_CRC,
 * EXEC_COMPLETE or HUNH are accepted in reply.
 */
using System.Collections.Generic;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CLoadPatchCommand : CDLMsg
    {
        public CLoadPatchCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.LOAD_PATCH;
            this.MinSize = 7;
            this.MaxSize = 100;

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
                return "LOAD_PATCH";
            }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            // Poke
            MsgBody.Clear();

            byte PatchNumber = (byte)req[0];
            MsgBody.Add(PatchNumber);
            // At this point the body holds only the patch number, so inserting at index 1 appends
            // the data after it. Patch 3 with data AA BB gives 03 AA BB.
            MsgBody.InsertRange(1, (IByteArray)req[1]);

            return base.CreateMsg(req, msg);
        }
    }
}
