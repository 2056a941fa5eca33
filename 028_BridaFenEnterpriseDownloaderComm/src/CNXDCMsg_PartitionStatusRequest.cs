/*
 * Builds the transmit-only partition status request, whose only field is the partition byte at
 * body offset 3. CreateMsg copies request item 0 into Partition and into MsgBody, then passes the
 * same request and output array on to base.CreateMsg.
 */
using CommonTools.Collections;
using CommonTools.DataTypes;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_PartitionStatusRequest.
	/// </summary>
    public class CNXDCMsg_PartitionStatusRequest : CNXDCMsg
    {
        #region Member Variables
        /// <summary>
        /// Keeps the partition from the last CreateMsg call between calls.
        /// </summary>
        protected byte m_Partition;
        
        protected const byte FIELD_OFFSET_PARTITION = 3;

        /// <summary>
        /// One more than the single field byte that starts at offset 3, the same count the other
        /// requests here use.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 2;
        #endregion


        #region Construction/Disposal
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCMsg_PartitionStatusRequest()
            : base()
        {
        }
        #endregion


        #region Override Properties
        protected override CNXDCMsg.DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.PartitionStatusRequest; }
        }

        protected override bool HasDCMessageNumber
        {
            get { return true; }
        }

        protected override byte DefaultBlockLength
        {
            get { return BLOCK_LENGTH_DEFAULT; }
        }

        protected byte Partition
        {
            get { return m_Partition; }
            set { m_Partition = value; }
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


        #region Override Methods
        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
			// Request item 0 must be a boxed byte; the unboxing cast throws for any other type,
			// such as a boxed int.
			Partition = (byte)req[0];
            // Written before the base call, so the body already holds the partition when the rest
            // of the build runs.
            MsgBody[FIELD_OFFSET_PARTITION] = Partition;
            return base.CreateMsg(req, msg);
        }
        #endregion
    }
}
