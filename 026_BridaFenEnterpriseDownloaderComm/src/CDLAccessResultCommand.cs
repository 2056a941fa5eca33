using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    /// <summary>
    /// Received result of a download access request; the single body byte is the result code.
    /// </summary>
    public class CDLAccessResultCommand : CDLMsg
    {
        public CDLAccessResultCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.DL_ACCESS_RESULT;
            this.MinSize = 5;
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
            get { return "DL_ACCESS_RESULT"; }
        }

        public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request,
            out IProcedureResponse response)
        {
            response = null;
            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                response = new CITIProc_DLAccessResult();
                response.Add((CITIProc_DLAccessResult.DLRESULTCODES)msg[2]);
            }

            return result;
        }
    }
}
