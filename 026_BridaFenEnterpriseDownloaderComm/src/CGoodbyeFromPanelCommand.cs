/*
 * Parses the panel's GOODBYE_FROM_PANEL message. Once ResponseCommandVerified reports VERIFIED,
 * CreateResponse reads the single reason byte and stores it in a CITIProc_GoodbyeFromPanel as a
 * callback code.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CGoodbyeFromPanelCommand : CDLMsg
    {
        public CGoodbyeFromPanelCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.GOODBYE_FROM_PANEL;
            this.MinSize = 5;
            // The size is fixed at five bytes, so msg[2], the reason byte read below, lies inside
            // any frame of this size.
            this.MaxSize = 5;
        }
        public override bool CanBeReceived
        {
            get { return true; }
        }
        public override bool CanBeTransmitted
        {
            get { return false; }
        }
        public override string Name
        {
            get { return "GOODBYE_FROM_PANEL"; }
        }

        public override MSG_RESULT CreateResponse(IByteArray msg, Procedures.IProcedureRequest request,
            out Procedures.IProcedureResponse response)
        {
            response = null;
            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                response = new CITIProc_GoodbyeFromPanel();
                UInt16 reasonByte = 0;

                // The byte is widened into a UInt16 and then cast to GOODBYECALLBACKCODES. A value
                // with no named member still passes through unchanged as a plain enum value.
                reasonByte = msg[2];

                response.Add((CITIProc_GoodbyeFromPanel.GOODBYECALLBACKCODES)reasonByte);
            }

            return result;
        }
    }
}
