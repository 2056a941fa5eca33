/*
 * Builds the outgoing GOODBYE_TO_PANEL message, whose one-byte body is the callback code taken
 * from the request. The constructor fixes the size at five bytes and accepts POKE_RESPONSE or HUNH
 * as replies.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CGoodbyeToPanelCommand : CDLMsg
    {
        public CGoodbyeToPanelCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.GOODBYE_TO_PANEL;
            this.MinSize = 5;
            this.MaxSize = 5;

            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.POKE_RESPONSE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.HUNH);
        }
        public override bool CanBeReceived
        {
            get { return false; }
        }
        public override bool CanBeTransmitted
        {
            get { return true; }
        }
        public override string Name
        {
            get { return "GOODBYE_TO_PANEL"; }
        }

        public override bool CreateMsg(Procedures.IProcedureRequest req, IByteArray msg)
        {
            // Clearing first means bytes from an earlier CreateMsg call on this instance do not
            // stay in front of the new code.
            MsgBody.Clear();

            CITIProc_GoodbyeToPanel.GOODBYECALLBACKCODES callbackCode =
                (CITIProc_GoodbyeToPanel.GOODBYECALLBACKCODES)req[0];

            // The code is cast to Byte to form the single body byte, which brings the message to
            // its fixed size of five.
            MsgBody.Add((Byte)callbackCode);

            return base.CreateMsg(req, msg);
        }
    }
}
