/*
 * Turns a received negative acknowledge into a CNXDCProc_NegativeAcknowledge response.
 * CreateResponse parses the bytes with the inherited ParseMsg and creates the response only on
 * MSG_OK. Otherwise it returns the failing result with a null response. It does not look at the
 * pending request, so the acknowledge is taken regardless of which request was sent.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;


namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_NegativeAcknowledge.
	/// </summary>
    public class CNXDCMsg_NegativeAcknowledge : CNXDCMsg
    {
        #region Construction/Destruction
        public CNXDCMsg_NegativeAcknowledge()
            : base()
        {
        }
        #endregion

        
        #region Override Properties
        protected override CNXDCMsg.DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.NegativeAcknowledge; }
        }

        protected override bool HasDCMessageNumber
        {
            get { return true; }
        }

        public override bool CanBeReceived
        {
            get { return true; }
        }

        public override bool CanBeTransmitted
        {
            get { return false; }
        }
        #endregion


        #region Override Methods
        public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
        {
			response = null;

            // The inherited parser does all the validation; the result decides whether a response
            // object exists at all.
            MSG_RESULT	result = ParseMsg(msg);

			if (result == MSG_RESULT.MSG_OK)
			{
				response = new CNXDCProc_NegativeAcknowledge();
			}

			return result;
        }
        #endregion
    }
}
