/*
 * Builds an outgoing zone status request that carries one zone number byte; this handler only
 * transmits. CreateMsg copies the first request item into ZoneNumber, writes it at body offset 3,
 * then calls base.CreateMsg.
 */
using System;
using CommonTools;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public class CNXDCMsg_ZoneStatusRequest : CNXDCMsg
    {
        protected const byte FIELD_OFFSET_ZONENUMBER = 3;

        private const byte BLOCK_LENGTH_DEFAULT = 2;

        /// <summary>
        /// Holds the zone number from the last CreateMsg call, so it can still be read after the
        /// message is built.
        /// </summary>
        protected byte m_ZoneNumber;

        public CNXDCMsg_ZoneStatusRequest()
        {
        }

        protected override DirectConnectMessage DCMessageNumber
        {
            get { return DirectConnectMessage.ZoneStatusRequest; }
        }

        protected override Boolean HasDCMessageNumber
        {
            get { return true; }
        }

        protected override byte DefaultBlockLength
        {
            get { return BLOCK_LENGTH_DEFAULT; }
        }

        protected byte ZoneNumber
        {
            get { return m_ZoneNumber; }
            set { m_ZoneNumber = value; }
        }

        #region IMsgHandler

        #region IMsgHandler Members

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
            // The (Byte) cast expects req[0] to be the zone number, the first item of the request.
            ZoneNumber = (Byte)req[0];

            MsgBody[FIELD_OFFSET_ZONENUMBER] = ZoneNumber;

            return (base.CreateMsg(req, msg));
        }

        #endregion

        #endregion
    }
}
