/*
 * Transmit-only handler for the EnhancedProgramDataRequest message (65), which asks to read data
 * from a device. The default block length of 5 gives a 7-byte body: start slot, length, message
 * number, device at 3, two address bytes at 4 and 5, and a data length at 6. CreateMsg fills the
 * MemoryAddress object for a read from the request, copies those bytes into the body and leaves
 * framing to the base CreateMsg.
 */
using System;

using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public class CNXDCMsg_EnhancedProgramDataRequest : CNXDCMsg_ProgramData
    {
        #region Constants

        /// <summary>
        /// Covers the message number, device, two address bytes and data length. No data bytes
        /// follow in a read request.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 5;
        protected const byte FIELD_OFFSET_DATALENGTH = 6;
        protected const byte FIELD_OFFSET_DEVICE = 3;

        #endregion
        #region Constructors

        public CNXDCMsg_EnhancedProgramDataRequest()
        {
        }

        #endregion

        #region CNXDCMsg Overrides

        protected override DirectConnectMessage DCMessageNumber
        {
            get
            {
                return CNXDCMsg.DirectConnectMessage.EnhancedProgramDataRequest;
            }
        }

        protected override byte DefaultBlockLength
        {
            get
            {
                return BLOCK_LENGTH_DEFAULT;
            }
        }

        protected override bool HasDCMessageNumber
        {
            get
            {
                return true;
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

        /// <summary>
        /// Reads req the same way as the write command: bit addressing [0], device [1], address
        /// [2], memory type name [3] and data length [4]. The block length is not set here, so the
        /// body keeps the constructor's size and each call overwrites offsets 3 to 6.
        /// </summary>
        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            this.MemoryAddress.IsEnhancedProtocolCmd = true;
            this.DeviceAddress = (byte)req[1];

            this.MemoryAddress.Action = CNXDCReadWriteDataBytes.ACTION.Read;
            this.MemoryAddress.BitAddressing = (byte)req[0];
            this.MemoryAddress.Address = (int)req[2];
            // Enum.Parse throws ArgumentException when req[3] is not the exact name of a
            // MEMORY_TYPE member.
            this.MemoryAddress.MemoryType = (CNXDCReadWriteDataBytes.MEMORY_TYPE)Enum.Parse(typeof(CNXDCReadWriteDataBytes.MEMORY_TYPE), (string)req[3]);

            this.MsgBody[3] = this.DeviceAddress; /* Device Address */
            this.MsgBody[4] = this.Data0; /* Byte 0 Address in Panel */
            this.MsgBody[5] = this.Data1; /* Byte 1 Address in Panel */

            // As in the write command, the length drops by one for device addresses above 8. For
            // example, 4 becomes 3 for device 9.
            int iTmp = (Convert.ToInt32(req[4]));
            //Ingore interface device address while transmitting
            if (this.DeviceAddress > 8)
            {
                iTmp--;
            }
            this.MsgBody[FIELD_OFFSET_DATALENGTH] = (byte)iTmp;  /* Data Length */

            return base.CreateMsg(req, msg);
        }
    }
}
