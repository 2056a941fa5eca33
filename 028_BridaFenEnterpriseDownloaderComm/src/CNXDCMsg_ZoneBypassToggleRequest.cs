/*
 * Builds an outgoing zone bypass toggle message; this handler only transmits. CreateMsg writes the
 * zone byte taken from the request into the message body, then passes the same request and buffer
 * to base.CreateMsg to finish the message.
 */
using System;
using CommonTools;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public class CNXDCMsg_ZoneBypassToggleRequest : CNXDCMsg
    {
        protected const byte FIELD_OFFSET_ZONENUMBER = 3;

        private const byte BLOCK_LENGTH_DEFAULT = 2;

        public CNXDCMsg_ZoneBypassToggleRequest()
        {
        }

        protected override DirectConnectMessage DCMessageNumber
        {
            get { return DirectConnectMessage.ZoneBypassToggle; }
        }

        protected override Boolean HasDCMessageNumber
        {
            get { return true; }
        }

        protected override byte DefaultBlockLength
        {
            get { return BLOCK_LENGTH_DEFAULT; }
        }

        #region IMsgHandler

        public override bool CanBeReceived
        {
            get { return false; }
        }

        public override bool CanBeTransmitted
        {
            get { return true; }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            // The first request item, cast to a byte, is placed at body offset 3. It is written
            // before base.CreateMsg is called with the same req and msg.
            MsgBody[FIELD_OFFSET_ZONENUMBER] = (Byte)req[0];

            return (base.CreateMsg(req, msg));
        }

        #endregion
    }
}
