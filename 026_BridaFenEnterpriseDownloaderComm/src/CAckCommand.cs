using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    /// <summary>
    /// Received acknowledgement with no body, in a fixed four-byte frame.
    /// </summary>
    public class CAckCommand : CDLMsg
    {
        public CAckCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.ACK;
            this.MinSize = 4;
            this.MaxSize = 4;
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
            get { return "ACK"; }
        }

        public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request,
            out IProcedureResponse response)
        {
            response = null;
            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                response = new CITIProc_Ack();
            }

            return result;
        }
    }
}
