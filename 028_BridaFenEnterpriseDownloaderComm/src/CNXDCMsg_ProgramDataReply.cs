/*
 * Receives the reply to a program-data request and returns its data bytes in a
 * CNXDCProc_ProgramDataReplyResponse. CreateResponse parses the bytes only while a
 * CNXDCProc_ProgramDataRequest is pending. ParseMsg un-byte-stuffs the message, calls
 * SetVariableBlockLength and validates. On success it copies Data0 to Data2 from offsets 4 to 6,
 * and the data from offset 7, into its own CNXDCReadWriteDataBytes. Only Data is placed in the
 * response.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;



namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_ProgramDataReply.
	/// </summary>
    public class CNXDCMsg_ProgramDataReply : CNXDCMsg
    {
        #region Member Variables
        protected const byte FIELD_OFFSET_DATA0 = 0x04;
        protected const byte FIELD_OFFSET_DATA1 = 0x05;
        protected const byte FIELD_OFFSET_DATA2 = 0x06;
        /// <summary>
        /// The data follows the four bytes at offsets 3 to 6, which is why ParseMsg subtracts 4.
        /// </summary>
        protected const byte FIELD_OFFSET_DATA = 0x07;
        protected CNXDCReadWriteDataBytes m_MemoryAddress;
        /// <summary>
        /// Thirteen is one more than the four address bytes plus eight data bytes.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 13;

        #endregion


        #region Construction/Disposal
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCMsg_ProgramDataReply() : base() { }
        #endregion


        #region Override Properties
        protected override byte DefaultBlockLength
        {
            get { return BLOCK_LENGTH_DEFAULT; }
        }

        protected override CNXDCMsg.DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.ProgramDataReply; }
        }

        protected override bool HasDCMessageNumber
        {
            get { return true; }
        }

        protected IByteArray Data
        {
            get{return MemoryAddress.Data;}
            set {MemoryAddress.Data = value;}
        }

        protected CNXDCReadWriteDataBytes MemoryAddress
        {
            get 
            { 
                // Created lazily as a 14-bit write, so its Address getter would take address bits
                // 12 and 13 from Data2.
                if(m_MemoryAddress == null)
                {
                    m_MemoryAddress = new CNXDCReadWriteDataBytes();
                    m_MemoryAddress.Action = CNXDCReadWriteDataBytes.ACTION.Write;
                    m_MemoryAddress.BitAddressing = 14;
                }
                return m_MemoryAddress; 
            }
        }
        protected byte DeviceAddress
        {
            get { return MemoryAddress.DeviceAddress; }
            set { MemoryAddress.DeviceAddress = value; }
        }

        protected byte Data0
        {
            get { return MemoryAddress.Data0; }
            set { MemoryAddress.Data0 = value; }
        }

        protected byte Data1
        {
            get { return MemoryAddress.Data1; }
            set { MemoryAddress.Data1 = value; }
        }

        protected byte Data2
        {
            get { return MemoryAddress.Data2; }
            set { MemoryAddress.Data2 = value; }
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

            // Any other pending request leaves the bytes unparsed and the response null.
            MSG_RESULT result = MSG_RESULT.MSG_WRONG_DIRECTION;

            if (request is CNXDCProc_ProgramDataRequest)
            {
                result = ParseMsg(msg);

                if (result == MSG_RESULT.MSG_OK)
                {
                    response = new CNXDCProc_ProgramDataReplyResponse();
                    response.Add(Data);
                }
            }

            return result;
        }


        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
            // Order: un-stuff, set the block length, validate, then copy. A failed parse leaves
            // the earlier fields unchanged.
            CNXDCMsg.UnByteStuff(msg);
            SetVariableBlockLength(msg);
            MSG_RESULT result = ValidateDefault(msg);

            if (result == MSG_RESULT.MSG_OK)
            {
                // Example: a BlockLength of 13 gives SubArray(7, 13 - 1 - 4 = 8), which is bytes 7
                // to 14.
                Data = msg.SubArray(FIELD_OFFSET_DATA, (BlockLength - 1) - 4);
                // The bytes are assigned straight to the fields, so no Address encoding runs and
                // Data2 is not recomputed.
                Data0 = msg[FIELD_OFFSET_DATA0];
                Data1 = msg[FIELD_OFFSET_DATA1];
                Data2 = msg[FIELD_OFFSET_DATA2];
            }

            return result;
        }
        #endregion
    }
}
