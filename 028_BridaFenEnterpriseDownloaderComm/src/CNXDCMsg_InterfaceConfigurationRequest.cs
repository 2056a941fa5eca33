/*
 * Declares the transmit-only interface configuration request, which supplies only its
 * direct-connect message number and direction flags. It adds no fields and no CreateMsg override,
 * so building the message is left entirely to the CNXDCMsg base.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_InterfaceConfigurationRequest.
	/// </summary>
    public class CNXDCMsg_InterfaceConfigurationRequest : CNXDCMsg
    {
        #region Construction/Destruction
        public CNXDCMsg_InterfaceConfigurationRequest() : base() { }
        #endregion


        #region Override Properties
        /// <summary>
        /// The direct-connect number is the only content this class supplies.
        /// </summary>
        protected override DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.InterfaceConfigurationRequest; }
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
