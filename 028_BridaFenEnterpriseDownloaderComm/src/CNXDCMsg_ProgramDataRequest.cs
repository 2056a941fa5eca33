/*
 * Builds the transmit-only program-data read request. CreateMsg configures MemoryAddress for a
 * read from request items 0 to 3: bit width, device address, address and memory-type name. It
 * writes the device address, Data0 and Data1 at offsets 3 to 5, then calls base.CreateMsg. Data2
 * is not sent, because a read keeps address bits 12 and 13 in Data0.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_ProgramDataRequest.
	/// </summary>
    public class CNXDCMsg_ProgramDataRequest : CNXDCMsg_ProgramData
    {
        #region Member Variables
        /// <summary>
        /// Four is one more than the three bytes at offsets 3 to 5.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 0x04;
        #endregion


        #region Construction/Disposal
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCMsg_ProgramDataRequest() : base() { }
        #endregion


        #region Override Properties
        protected override DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.ProgramDataRequest; }
        }

        protected override byte DefaultBlockLength
        {
            get { return BLOCK_LENGTH_DEFAULT; }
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


        #region Override Methods
        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {

            DeviceAddress = (byte)req[1];
            // Read is set before Address, because the Address setter branches on it.
            MemoryAddress.Action  = CNXDCReadWriteDataBytes.ACTION.Read;
            MemoryAddress.BitAddressing = (byte)req[0];
            MemoryAddress.Address = (int)req[2];
            // MemoryType comes after Address, since the read mask keeps bit 0x10. Enum.Parse
            // throws for any name other than EEPROM or RAM.
            MemoryAddress.MemoryType = (CNXDCReadWriteDataBytes.MEMORY_TYPE)System.Enum.Parse(typeof(CNXDCReadWriteDataBytes.MEMORY_TYPE), (string)req[3]);
            MsgBody[FIELD_OFFSET_DEVICEADDRESS] = DeviceAddress;
            MsgBody[FIELD_OFFSET_DATA0] 		= Data0;
            MsgBody[FIELD_OFFSET_DATA1] 		= Data1;
            return base.CreateMsg(req, msg);

        }
        #endregion
    }
}
