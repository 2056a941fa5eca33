/*
 * Transmit-only handler for the EnhancedProgramDataCommand message (66), which writes data bytes
 * to a device. CreateMsg reads the request as bit addressing [0], device address [1], address [2],
 * memory type name [3], data length [4] and data bytes [5]. It sizes the block to 6 plus the data
 * count and fills the MemoryAddress object. It then copies the device and three address bytes into
 * offsets 3 to 6, the data length into 7 and the data from 8. Finally the base CreateMsg adds the
 * checksum, stuffing and start character.
 */
using System;

using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public class CNXDCMsg_EnhancedProgramDataCommand : CNXDCMsg_ProgramData
    {
        #region Constants

        protected const byte FIELD_OFFSET_DEVICE = 3;
        protected const byte FIELD_OFFSET_WRITEDATA = 8;
        protected const byte FIELD_OFFSET_DATALENGTH = 7;
        /// <summary>
        /// Covers the message number, device, three address bytes and data length. The data bytes
        /// come on top of this.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 6;

        #endregion // Constants

        #region Constructors

        public CNXDCMsg_EnhancedProgramDataCommand()
        {
        }

        #endregion

        #region CNXDCMsg Overrides

        protected override DirectConnectMessage DCMessageNumber
        {
            get
            {
                return CNXDCMsg.DirectConnectMessage.EnhancedProgramDataCommand;
            }
        }

        protected override bool HasDCMessageNumber
        {
            get
            {
                return true;
            }
        }

        protected override byte DefaultBlockLength
        {
            get
            {
                return BLOCK_LENGTH_DEFAULT;
            }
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

        #endregion

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            this.Data = (IByteArray)req[5];
            int sizeOfData = this.Data.Count;

            this.DeviceAddress = (byte)req[1];

            // Set before any body byte is written, because the setter zero-fills the body. For
            // example, 4 data bytes give block length 10, a 12-byte body with data at offsets 8 to
            // 11, and a 14-byte frame. The byte cast wraps sums above 255.
            this.BlockLength = (byte)(this.DefaultBlockLength + sizeOfData);

            this.MemoryAddress.IsEnhancedProtocolCmd = true;
            this.MemoryAddress.Action = CNXDCReadWriteDataBytes.ACTION.Write;
            this.MemoryAddress.BitAddressing = (byte)req[0];
            this.MemoryAddress.Address = (int)req[2];
            // Enum.Parse needs req[3] to name a MEMORY_TYPE member exactly, including case, and
            // throws ArgumentException otherwise.
            this.MemoryAddress.MemoryType = (CNXDCReadWriteDataBytes.MEMORY_TYPE)Enum.Parse(typeof(CNXDCReadWriteDataBytes.MEMORY_TYPE), (string)req[3]);

            this.MsgBody[3] = this.DeviceAddress; /* Device Address */
            this.MsgBody[4] = this.Data0; ; /* Byte 0 Address in Panel */
            this.MsgBody[5] = this.Data1; /* Byte 1 Address in Panel */
            this.MsgBody[6] = this.Data2; /* Byte 2 Address in Panel */

            // For device addresses above 8 the written length is one less than req[4]. For
            // example, device 10 with length 4 writes 3.
            int iTmp = (Convert.ToInt32(req[4])); 
            //Ingore interface device address while transmitting
            if (this.DeviceAddress > 8)
            {
                iTmp--;
            }
            this.MsgBody[7] = (byte)iTmp; /* Data Length */
            this.MsgBody[1] = this.BlockLength; /* Block Length */
            this.MsgBody.SetRange(8, this.Data);

            return base.CreateMsg(req, msg);
        }

        /// <summary>
        /// Takes the size from the buffer's length byte and validates without unstuffing the buffer
        /// first.
        /// </summary>
        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
            this.SetVariableBlockLength(msg);
            return this.ValidateDefault(msg);
        }
    }
}
