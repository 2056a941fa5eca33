/*
 * Receive-only handler for the EnhancedProgramDataReply message (64). ParseMsg unstuffs the buffer
 * in place, sizes the block from the length byte and runs the common checks. It then keeps the
 * three address bytes at offsets 4 to 6 and the data bytes from offset 8 in a
 * CNXDCReadWriteDataBytes created on first use; the device, address and data properties forward to
 * that object. CreateResponse hands the data bytes to a
 * CNXDCProc_EnhancedProgramDataReplyResponse, but only when the pending request is a
 * CNXDCProc_EnhancedProgramDataRequest.
 */
using System;

using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public class CNXDCMsg_EnhancedProgramDataReply : CNXDCMsg
    {
        #region Constants

        /// <summary>
        /// Offsets in the unstuffed frame: device at 3, address bytes at 4 to 6, data length at 7
        /// and data from 8.
        /// </summary>
        protected const byte FIELD_OFFSET_DEVICE = 3;
        protected const byte FIELD_OFFSET_DATA0 = 4;
        protected const byte FIELD_OFFSET_DATA1 = 5;
        protected const byte FIELD_OFFSET_DATA2 = 6;
        protected const byte FIELD_OFFSET_DATALENGTH = 7;
        protected const byte FIELD_OFFSET_DATA = 8;
        /// <summary>
        /// Six bytes of block come before the data: message number, device, three address bytes and
        /// data length. A reply with no data has block length 6.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 6;

        #endregion
        #region Fields
        /// <summary>
        /// Created lazily by MemoryAddress and then reused, so each parse overwrites the previous
        /// reply's data and address bytes.
        /// </summary>
        protected CNXDCReadWriteDataBytes m_MemoryAddress;
        #endregion
        #region Constructors

        public CNXDCMsg_EnhancedProgramDataReply()
        {
        }

        #endregion

        #region CNXDCMsg Overrides

        protected override byte DefaultBlockLength
        {
            get
            {
                return BLOCK_LENGTH_DEFAULT;
            }
        }

        protected override DirectConnectMessage DCMessageNumber
        {
            get
            {
                return CNXDCMsg.DirectConnectMessage.EnhancedProgramDataReply;
            }
        }

        protected override bool HasDCMessageNumber
        {
            get
            {
                return true;
            }
        }

        protected IByteArray Data
        {
            get
            {
                return this.MemoryAddress.Data;
            }
            set
            {
                this.MemoryAddress.Data = value;
            }
        }

        protected CNXDCReadWriteDataBytes MemoryAddress
        {
            get
            {
                if (this.m_MemoryAddress == null)
                {
                    this.m_MemoryAddress = new CNXDCReadWriteDataBytes();
                    // On first creation the object is set up for a write. ParseMsg does not change
                    // Action.
                    this.m_MemoryAddress.Action = CNXDCReadWriteDataBytes.ACTION.Write;
                    // The panel ignores the bit addressing based on the enhanced messages... 
                    // So this must be set high
                    this.m_MemoryAddress.BitAddressing = 0x0E;
                }
                return this.m_MemoryAddress;
            }
        }

        protected byte DeviceAddress
        {
            get
            {
                return this.MemoryAddress.DeviceAddress;
            }
            set
            {
                this.MemoryAddress.DeviceAddress = value;
            }
        }

        protected byte Data0
        {
            get
            {
                return this.MemoryAddress.Data0;
            }
            set
            {
                this.MemoryAddress.Data0 = value;
            }
        }

        protected byte Data1
        {
            get
            {
                return this.MemoryAddress.Data1;
            }
            set
            {
                this.MemoryAddress.Data1= value;
            }
        }

        protected byte Data2
        {
            get
            {
                return this.MemoryAddress.Data2;
            }
            set
            {
                this.MemoryAddress.Data2 = value;
            }
        }

        public override bool CanBeReceived
        {
            get
            {
                return true;
            }
        }

        public override bool CanBeTransmitted
        {
            get
            {
                return false;
            }
        }

        #endregion

        public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
        {
            response = null;

            MSG_RESULT res = MSG_RESULT.INVALID;
            // A reply arriving for any other request, or with no request, yields INVALID without
            // being parsed.
            if (request is CNXDCProc_EnhancedProgramDataRequest)
            {
                res = this.ParseMsg(msg);
                if (res == MSG_RESULT.VALID)
                {
                    response = new CNXDCProc_EnhancedProgramDataReplyResponse();
                    // The response receives the data that the ParseMsg call just above stored in
                    // MemoryAddress.
                    IByteArray zoneResponseList = Data;
                    response.Add(zoneResponseList);
                }
            }

            return res;
        }

        public override MSG_RESULT ParseMsg(IByteArray msg)
        {

            // Unstuffs the caller's buffer in place, so the length byte and the offsets below
            // refer to unescaped bytes.
            CNXDCMsg.UnByteStuff(msg);

            SetVariableBlockLength(msg);
            
            MSG_RESULT res = ValidateDefault(msg);
            if (res == MSG_RESULT.VALID)
            {
                // The data count is the block length minus the 6 bytes before the data. For
                // example, block length 10 gives 4 bytes at offsets 8 to 11, ending just before
                // the checksum at 12 and 13. The device byte at 3 and the length byte at 7 are not
                // stored.
                this.Data = msg.SubArray(FIELD_OFFSET_DATA, this.BlockLength - 1 - 5);
                // ValidateDefault has already confirmed the buffer holds at least FullLength
                // bytes, which is 10 or more for a block of 6 or more, so offsets 4 to 6 are
                // within it.
                this.Data0 = msg[FIELD_OFFSET_DATA0];
                this.Data1 = msg[FIELD_OFFSET_DATA1];
                this.Data2 = msg[FIELD_OFFSET_DATA2];
            }

            return res;
        }
    }
}
