/*
 * Converts a received positive acknowledge into a CNXDCProc_PositiveAcknowledge response.
 * CreateResponse calls the inherited ParseMsg and creates the response only when the result is
 * MSG_OK. Any other result is returned as-is with a null response. The pending request is ignored,
 * so the acknowledge is accepted whichever request was sent.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;


namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_PositiveAcknowledge.
	/// </summary>
    public class CNXDCMsg_PositiveAcknowledge : CNXDCMsg
    {
        #region Construction/Destruction
        public CNXDCMsg_PositiveAcknowledge()
            : base()
        {
        }
        #endregion


        #region Override Properties
        protected override CNXDCMsg.DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.PositiveAcknowledge; }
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

			// All validation comes from the inherited ParseMsg; this class adds only the response
			// type.
			MSG_RESULT	result = ParseMsg(msg);

			if (result == MSG_RESULT.MSG_OK)
			{
				response = new CNXDCProc_PositiveAcknowledge();
			}

			return result;
        }
        #endregion
    }
}
