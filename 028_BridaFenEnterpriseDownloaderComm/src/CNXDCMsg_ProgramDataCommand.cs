/*
 * Builds the transmit-only program-data write, which carries a memory address and up to eight data
 * bytes. CreateMsg takes the bytes from request item 4 and sets BlockLength to 5 + 8 = 13. It
 * configures MemoryAddress for a write from items 0 to 3, then writes the device address and Data0
 * to Data2 at offsets 3 to 6. The data goes from offset 7, zero-padded to eight bytes, before
 * base.CreateMsg is called.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol;



namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_ProgramDataCommand.
	/// </summary>
    public class CNXDCMsg_ProgramDataCommand : CNXDCMsg_ProgramData
    {
        #region Member Variables
        protected const byte FIELD_OFFSET_WRITEDATA = 7;

        private const byte BLOCK_LENGTH_DEFAULT = 0x05;
        #endregion


        #region Construction/Disposal
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCMsg_ProgramDataCommand() : base() { }
        #endregion


        #region Override Properties
        protected override DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.ProgramDataCommand; }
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
            // Set before Address, because the Address setter counts these bytes into Data2.
            Data = (IByteArray)req[4];	// WRITE DATA
            // More than 8 bytes throws before any body byte is written.
            if ((byte)Data.Count > 8)
            {
                throw new System.ArgumentOutOfRangeException("Data", "Cannot write more than 8 bytes with NXDC protocol");
            }

            // The block is always sized for eight data bytes, however many are supplied.
            BlockLength = (byte) (DefaultBlockLength + 8);
            DeviceAddress = (byte)req[1];
            MemoryAddress.Action  = CNXDCReadWriteDataBytes.ACTION.Write;
            MemoryAddress.BitAddressing = (byte)req[0];
            MemoryAddress.Address = (int)req[2];
            // Item 3 is the enum name as a string, "EEPROM" or "RAM"; Enum.Parse throws
            // ArgumentException for any other name. Setting it after Address is fine because the
            // write mask keeps bit 0x10.
            MemoryAddress.MemoryType = (CNXDCReadWriteDataBytes.MEMORY_TYPE)System.Enum.Parse(typeof(CNXDCReadWriteDataBytes.MEMORY_TYPE), (string)req[3]);

            MsgBody[FIELD_OFFSET_DEVICEADDRESS] = DeviceAddress;
            MsgBody[FIELD_OFFSET_DATA0] 		= Data0;
            MsgBody[FIELD_OFFSET_DATA1] 		= Data1;
            MsgBody[FIELD_OFFSET_DATA2] 		= Data2;

            MsgBody[1]		= BlockLength;

            MsgBody.SetRange(FIELD_OFFSET_WRITEDATA, Data);

            // Example: 3 data bytes fill offsets 7 to 9, and 5 zeros fill offsets 10 to 14.
            if (Data.Count < 8)
            {
                MsgBody.SetRange(FIELD_OFFSET_WRITEDATA + Data.Count, 8 - Data.Count, 0);
            }

            return base.CreateMsg(req, msg);
        }

        /// <summary>
        /// Unlike the reply messages, this does no un-byte-stuffing before validating.
        /// </summary>
        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
            SetVariableBlockLength(msg);
            return ValidateDefault(msg);
        }
        #endregion
    }
}
