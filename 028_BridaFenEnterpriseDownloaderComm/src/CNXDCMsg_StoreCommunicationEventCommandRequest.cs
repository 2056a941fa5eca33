/*
 * Builds the transmit-only request to store a communication event. CreateMsg copies request items
 * 0 to 4, each a boxed byte, into body offsets 3 to 7: partition number, event type, zone, user or
 * device number, and two data bytes. It then calls base.CreateMsg with the same request and output
 * array.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    /// <summary>
    /// Summary description for CNXDCMsg_StoreCommunicationEventCommandRequest.
    /// </summary>
    public class CNXDCMsg_StoreCommunicationEventCommandRequest : CNXDCMsg
    {
        #region Member Variables
        protected const byte FIELD_OFFSET_PARTITIONNUMBER = 3;
        protected const byte FIELD_OFFSET_EVENTTYPE = 4;
        protected const byte FIELD_OFFSET_ZONE_USER_DEVICE_NUMBER = 5;
        protected const byte FIELD_OFFSET_DATABYTE1 = 6;
        protected const byte FIELD_OFFSET_DATABYTE2 = 7;

        /// <summary>
        /// Six is one more than the five field bytes at offsets 3 to 7.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 6;
        #endregion


        #region Construction/Disposal
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCMsg_StoreCommunicationEventCommandRequest()
            : base()
        {
        }
        #endregion


        #region Override Properties
        protected override CNXDCMsg.DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.StoreCommunicationEventCommand; }
        }

        protected override bool HasDCMessageNumber
        {
            get { return true; }
        }

        protected override byte DefaultBlockLength
        {
            get { return BLOCK_LENGTH_DEFAULT; }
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
			// Each unboxing cast throws if an item is not a byte, and all five fields are written
			// before the base call runs.
			MsgBody[FIELD_OFFSET_PARTITIONNUMBER]		= (byte)req[0];
			MsgBody[FIELD_OFFSET_EVENTTYPE]				= (byte)req[1];
			MsgBody[FIELD_OFFSET_ZONE_USER_DEVICE_NUMBER] = (byte)req[2];
			MsgBody[FIELD_OFFSET_DATABYTE1]				= (byte)req[3];
            MsgBody[FIELD_OFFSET_DATABYTE2]				= (byte)req[4];
            return base.CreateMsg(req, msg);
        }
        #endregion
    }
}
