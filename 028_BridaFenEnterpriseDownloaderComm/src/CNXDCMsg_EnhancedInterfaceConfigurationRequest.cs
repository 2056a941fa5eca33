/*
 * Transmit-only request for EnhancedInterfaceConfigurationRequest (46), with no payload. It keeps
 * the one-byte default block length and the base CreateMsg, so the frame before stuffing is five
 * bytes: '~', length 1, message number 46 and the two checksum bytes. It does not override
 * CreateResponse, so using it to receive gives INVALID.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public class CNXDCMsg_EnhancedInterfaceConfigurationRequest : CNXDCMsg
    {
        #region Constructors

        public CNXDCMsg_EnhancedInterfaceConfigurationRequest()
        {
        }

        #endregion

        #region CNXDCMsg Overrides

        protected override DirectConnectMessage DCMessageNumber
        {
            get
            {
                return DirectConnectMessage.EnhancedInterfaceConfigurationRequest;
            }
        }

        protected override bool HasDCMessageNumber
        {
            get
            {
                return true;
            }
        }

        public override bool CanBeReceived
        {
            get
            {
                return false;
            }
        }

        public override bool CanBeTransmitted
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
