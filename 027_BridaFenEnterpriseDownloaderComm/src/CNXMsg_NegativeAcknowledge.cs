/*
 * Turns a received negative acknowledge into a CNXProc_NegativeAcknowledge procedure response. The
 * message is receive-only and carries no fields of its own. CreateResponse ignores which request
 * is pending and relies on the inherited ParseMsg. It leaves response null whenever that parse
 * does not report SUCCESS.
 */
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
    /// <summary>
    /// Summary description for CNXMsg_NegativeAcknowledge.
    /// </summary>
    public class CNXMsg_NegativeAcknowledge : CNXMsg
    {
        public CNXMsg_NegativeAcknowledge()
        {
        }

        protected override PridanixFunction PridanixFunctionCode {
            get { return PridanixFunction.NegativeAcknowledge; }
        }

        protected override bool HasPridanixFunction {
            get { return true; }
        }

        public override bool CanBeReceived {
            get { return true; }
        }

        public override bool CanBeTransmitted {
            get { return false; }
        }

        public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
        {
            response = null;
            MSG_RESULT result = ParseMsg(msg);

            if (result == MSG_RESULT.SUCCESS)
            {
                // The response carries no data; its type alone reports the outcome.
                response = new CNXProc_NegativeAcknowledge();
            }

            return result;
        }
    }
}
