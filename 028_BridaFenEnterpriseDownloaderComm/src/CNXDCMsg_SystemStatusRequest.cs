/*
 * Declares the transmit-only system status request. It supplies only the direct-connect message
 * number and the direction flags. It has no fields and no CreateMsg override, so building the
 * message falls entirely to the CNXDCMsg base.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_SystemStatusRequest.
	/// </summary>
    public class CNXDCMsg_SystemStatusRequest : CNXDCMsg
    {
        #region Construction/Disposal
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCMsg_SystemStatusRequest() : base() { }
        #endregion


        #region Override Properties
        /// <summary>
        /// The message number is the only content this class adds.
        /// </summary>
        protected override DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.SystemStatusRequest; }
        }

        protected override bool HasDCMessageNumber
        {
            get { return true; }
        }

        public override bool CanBeReceived
        {
            get { return false; }
        }

        public override bool CanBeTransmitted
        {
            get { return true; }
        }
        #endregion
    }
}
