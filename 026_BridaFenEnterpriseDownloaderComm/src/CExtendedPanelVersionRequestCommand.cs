/*
 * Defines the outgoing EXTENDED_PANEL_VERSION_REQUEST, a fixed four-byte message with no body.
 * Besides the matching version response, the constructor also accepts POKE_RESPONSE, EXEC_COMPLETE
 * and HUNH as replies. CreateMsg leaves all building to the base class.
 */
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CExtendedPanelVersionRequestCommand : CDLMsg
    {
        public CExtendedPanelVersionRequestCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.EXTENDED_PANEL_VERSION_REQUEST;
            this.MinSize = 4;
            this.MaxSize = 4; 

            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.EXTENDED_PANEL_VERSION_RESPONSE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.POKE_RESPONSE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.EXEC_COMPLETE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.HUNH);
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

        public override string Name
        {
            get
            {
                return "EXTENDED_PANEL_VERSION_REQUEST";
            }
        }

        /// <summary>
        /// No body bytes are added, which matches a MinSize and MaxSize of four, the same size as
        /// the other body-less commands here.
        /// </summary>
        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            return base.CreateMsg(req, msg);
        }
    }
}
