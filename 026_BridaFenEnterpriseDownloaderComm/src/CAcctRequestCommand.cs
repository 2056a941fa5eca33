using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    /// <summary>
    /// Transmit-only account request with no body; the panel answers with its account or says
    /// goodbye.
    /// </summary>
    public class CAcctRequestCommand : CDLMsg
    {
        public CAcctRequestCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.ACCT_REQUEST;
            this.MinSize = 4;
            this.MaxSize = 4;

            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.ACCT_RESPONSE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.GOODBYE_FROM_PANEL);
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
            get { return "ACCT_REQUEST"; }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            return base.CreateMsg(req, msg);
        }
    }
}
