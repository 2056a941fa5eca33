/*
 * Receives the partition status reply and turns it into a CNXDCProc_PartitionStatusResponse
 * carrying the data bytes. CreateResponse handles the reply only while a
 * CNXDCProc_PartitionStatusRequest is the pending request. In that case it runs ParseMsg, which
 * un-byte-stuffs the message, calls SetVariableBlockLength, validates, and keeps the slice after
 * the header in Data. The response receives Data only when the parse returns MSG_OK. CreateMsg
 * returns false because this message is never built for sending.
 */
using CommonTools.Collections;
using CommonTools.DataTypes;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;


namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_PartitionStatusResponse.
	/// </summary>
    public class CNXDCMsg_PartitionStatusResponse : CNXDCMsg, IMsgHandler
    {
        #region Member Variables
        /// <summary>
        /// The data slice starts at byte 3; the bytes before it are not copied.
        /// </summary>
        protected const byte FIELD_OFFSET_DATA = 3;
        /// <summary>
        /// Nine is one more than the eight data bytes a default-length reply carries from offset 3.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 9;
        /// <summary>
        /// Holds the last parsed slice; the Data getter creates an empty array when nothing is set,
        /// so it never returns null.
        /// </summary>
        private IByteArray m_Data;
        #endregion


        #region Construction/Disposal
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCMsg_PartitionStatusResponse()
            : base()
        {
        }
        #endregion


        #region Override Properties
        protected override byte DefaultBlockLength
        {
            get { return BLOCK_LENGTH_DEFAULT; }
        }

        protected override bool HasDCMessageNumber
        {
            get { return true; }
        }

        protected override CNXDCMsg.DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.PartitionStatusResponse; }
        }

        protected IByteArray Data
        {
            get
            {
                if (m_Data == null)
                {
                    m_Data = new CByteArray();
                }

                return m_Data;
            }
            set { m_Data = value; }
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

			// Any other pending request keeps this result, and the bytes are then not parsed at
			// all.
			MSG_RESULT result = MSG_RESULT.MSG_WRONG_DIRECTION;

            if (request is CNXDCProc_PartitionStatusRequest)
            {
                result = ParseMsg(msg);

                if (result == MSG_RESULT.MSG_OK)
                {
                    response = new CNXDCProc_PartitionStatusResponse();
                    response.Add(Data);
                }
            }

            return result;
        }

        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
            // The steps run in this order: un-stuff, set the block length, validate, then slice.
            // Only a valid message updates Data, so a failed parse leaves the previous Data in
            // place.
            CNXDCMsg.UnByteStuff(msg);
            SetVariableBlockLength(msg);
            MSG_RESULT result = ValidateDefault(msg);

            if (result == MSG_RESULT.MSG_OK)
            {
                // Example: a BlockLength of 9 takes SubArray(3, 8), which is bytes 3 to 10.
                Data = msg.SubArray(FIELD_OFFSET_DATA, (BlockLength - 1));
            }

            return result;
        }
        
        /// <summary>
        /// Never built for sending, so it always reports failure.
        /// </summary>
        public override bool CreateMsg(IProcedureRequest request, IByteArray msg)
        {
            return false;
        }
        #endregion
    }
}
