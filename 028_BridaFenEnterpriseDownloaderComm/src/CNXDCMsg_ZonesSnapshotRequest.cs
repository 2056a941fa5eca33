using System;
using CommonTools;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    /// <summary>
    /// Send-only request for a snapshot of zone status, starting at the zone given as the first
    /// request item.
    /// </summary>
    public class CNXDCMsg_ZonesSnapshotRequest : CNXDCMsg
    {
        protected const byte FIELD_OFFSET_ZONENUMBER = 3;

        private const byte BLOCK_LENGTH_DEFAULT = 2;

        /// <summary>
        /// These constants are byte positions within the snapshot reply data; the scan byte 1 entry
        /// comes before scan byte 0.
        /// </summary>
        public const byte SYSTEM_SCAN_1 = 0;               // System Scan byte 1, status effects of system
        public const byte SYSTEM_SCAN_0 = 1;               // System Scan byte 0, status effects of system
        public const byte FAULTED_SCAN = 2;                // Faulted Scan
        public const byte SHUNTED_SCAN = 3;                // Shunted Scan
        public const byte INHIBITED_SCAN = 4;              // Inhibited Scan
        public const byte TAMPER_SCAN = 5;                 // Tamper Scan
        public const byte ALARM_MEM_BYPASSED = 6;          // Alarms or previous bypasses in memory
        public const byte ALARM_MEM_ALARM = 7;             // Alarms or previous alarms in memory
        /// <summary>
        /// The entries for 8-zone blocks describe one block at a time, so each bit maps to one zone
        /// in that block.
        /// </summary>
        public const byte TRANSMITTER_LO_BATTERY = 8;      // Low battery status of 8-zone block
        public const byte TRANSMITTER_LOST = 9;            // Transmitter lost status
        public const byte ZONE_TROUBLE = 10;               // Trouble on zones in 8-zone block
        public const byte SYSTEM_SCAN_2 = 11;              // System Scan byte 2, status effects of system

        protected byte m_ZoneNumber;

        public CNXDCMsg_ZonesSnapshotRequest()
        {
        }

        protected override DirectConnectMessage DCMessageNumber
        {
            get { return DirectConnectMessage.ZonesSnapshotRequest; }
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
            // The value is kept in ZoneNumber as well as written into the body, so subclasses can
            // read it back after the message is built.
            ZoneNumber = (Byte)req[0];

            MsgBody[FIELD_OFFSET_ZONENUMBER] = ZoneNumber;

            return (base.CreateMsg(req, msg));
        }

        #endregion

        #endregion
    }
}
