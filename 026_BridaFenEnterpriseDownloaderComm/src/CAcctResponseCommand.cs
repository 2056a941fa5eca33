using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    /// <summary>
    /// Received account response. The body is the panel type, the revision and the account
    /// action (one byte each), then the account number in ASCII.
    /// </summary>
    public class CAcctResponseCommand : CDLMsg
    {
        private const int FIELD_OFFSET_PANEL_TYPE = 2;
        private const int FIELD_OFFSET_REVISION = 3;
        private const int FIELD_OFFSET_ACTION = 4;
        private const int FIELD_OFFSET_ACCOUNT = 5;

        public CAcctResponseCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.ACCT_RESPONSE;
            this.MinSize = 7;
            this.MaxSize = 100;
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
            get { return "ACCT_RESPONSE"; }
        }

        public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request,
            out IProcedureResponse response)
        {
            response = null;
            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                response = new CITIProc_AccountResponse();
                response.Add(msg[FIELD_OFFSET_PANEL_TYPE]);
                response.Add(msg[FIELD_OFFSET_REVISION]);
                response.Add((CITIProc_AccountResponse.ACCOUNTACTION)msg[FIELD_OFFSET_ACTION]);
                // The account number runs up to the checksum.
                response.Add(msg.ToAsciiString(FIELD_OFFSET_ACCOUNT, msg.Count - 2 - FIELD_OFFSET_ACCOUNT).TrimEnd('\0'));
            }

            return result;
        }
    }
}
