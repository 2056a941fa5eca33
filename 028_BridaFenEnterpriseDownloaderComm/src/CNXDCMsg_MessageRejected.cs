/*
 * Maps a received message-rejected message to a CNXDCProc_MessageRejected response. CreateResponse
 * runs the inherited ParseMsg on the bytes and creates the response only when the result is
 * MSG_OK. On any other result the response is null and the parse result is passed back unchanged.
 * The request argument is never examined, so this reply is accepted whatever request is pending.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_MessageRejected.
	/// </summary>
    public class CNXDCMsg_MessageRejected : CNXDCMsg
    {
        #region Construction/Destruction
        public CNXDCMsg_MessageRejected()
            : base()
        {
        }
        #endregion


        #region Override Properties
        protected override CNXDCMsg.DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.MessageRejected; }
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

            // Parsing is left to the inherited ParseMsg; this class adds no checks of its own.
            MSG_RESULT	result = ParseMsg(msg);

			if (result == MSG_RESULT.MSG_OK)
			{
				response = new CNXDCProc_MessageRejected();
			}

			return result;
        }
        #endregion
    }
}
