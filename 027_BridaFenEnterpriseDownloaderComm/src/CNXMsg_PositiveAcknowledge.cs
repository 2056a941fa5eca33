/*
 * Turns a received positive acknowledge into a CNXProc_PositiveAcknowledge procedure response. The
 * message is receive-only with no fields of its own. CreateResponse does not check the pending
 * request and depends entirely on the inherited ParseMsg. It returns a response only when that
 * parse yields SUCCESS; otherwise it returns null alongside the failing result.
 */
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
    /// <summary>
    /// Summary description for CNXMsg_PositiveAcknowledge.
    /// </summary>
    public class CNXMsg_PositiveAcknowledge : CNXMsg
    {
        public CNXMsg_PositiveAcknowledge()
        {
        }

        protected override PridanixFunction PridanixFunctionCode {
            get { return PridanixFunction.PositiveAcknowledge; }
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
                response = new CNXProc_PositiveAcknowledge();
            }

            return result;
        }
    }
}
