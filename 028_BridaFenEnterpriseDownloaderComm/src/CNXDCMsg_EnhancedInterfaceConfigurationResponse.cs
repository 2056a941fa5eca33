/*
 * Receive-only handler for the EnhancedInterfaceConfigurationResponse message (14). ParseMsg
 * unstuffs the buffer in place, sizes the block from its length byte and runs the common checks.
 * On success it reads a three-character product id at offsets 4 to 6, a four-character protocol
 * version at 7 to 10, and two single-byte buffer sizes at 11 and 12. CreateResponse passes those
 * four values on in that order, but only when the pending request is a
 * CNXDCProc_EnhancedInterfaceConfigurationRequest.
 */
using System;
using System.Text;

using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public class CNXDCMsg_EnhancedInterfaceConfigurationResponse : CNXDCMsg, IMsgHandler
    {
        #region Constants

        private enum DATA_FIELD_LEN : int
        {
            PRODUCT_ID = 3,
            PROTOCOL_VERSION = 4
        }

        /// <summary>
        /// Offsets count from the start character of the unstuffed frame. Offset 3, the first
        /// payload byte, is not read.
        /// </summary>
        protected const byte FIELD_OFFSET_PRODUCT_ID = 4;
        protected const byte FIELD_OFFSET_PROTOCOL_VERSION = 7;
        protected const byte FIELD_OFFSET_SEND_BUFFER_SIZE = 11;
        protected const byte FIELD_OFFSET_READ_BUFFER_SIZE = 12;

        /// <summary>
        /// Block length 11 covers the message number and payload through offset 12. The full frame
        /// is 15 bytes, with the checksum at 13 and 14.
        /// </summary>
        protected const byte BLOCK_LENGTH_DEFAULT = 11;

        #endregion // Constants

        #region Fields

        /// <summary>
        /// Parsed values, overwritten only by a successful ParseMsg. The buffer sizes are single
        /// bytes widened to int, so they range from 0 to 255.
        /// </summary>
        protected string m_ProductID;
        protected string m_ProtocolVersion;
        protected int m_SendBufferSize;
        protected int m_ReadBufferSize;

        #endregion // Fields

        #region Constructors

        public CNXDCMsg_EnhancedInterfaceConfigurationResponse()
        {
        }

        #endregion // Constructors

        #region CNXDCMsg overrides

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

        protected override DirectConnectMessage DCMessageNumber
        {
            get
            {
                return CNXDCMsg.DirectConnectMessage.EnhancedInterfaceConfigurationResponse ;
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

        #endregion // CNXDCMsg overrides

        #region MsgHandler implementations

        public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
        {
            response = null;
            MSG_RESULT res = MSG_RESULT.INVALID;
            // The is test is false for null. Unlike the configuration string handler, this one
            // returns INVALID when no matching request is pending.
            if (request is CNXDCProc_EnhancedInterfaceConfigurationRequest)
            {
                res = this.ParseMsg(msg);
                if (res == MSG_RESULT.VALID)
                {
                    response = new CNXDCProc_EnhancedInterfaceConfigurationResponse();
                    response.Add(this.m_ProductID);
                    response.Add(this.m_ProtocolVersion);
                    response.Add(this.m_SendBufferSize);
                    response.Add(this.m_ReadBufferSize);
                }
            }
            return res;
        }

        /// <summary>
        /// Parses the enhanced interface configuration contained within the msg buffer
        /// into the product id, protocol version and buffer size fields.
        /// <param name="msg">the buffer of bytes received containing the incoming message.</param>
        /// </summary>
        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
            // Changes the caller's buffer, so stuffed pairs are collapsed before any offset is
            // read.
            CNXDCMsg.UnByteStuff(msg);

            // Sizes from the received length byte, so the checksum check looks at the end of the
            // actual frame rather than the default 15-byte layout.
            this.SetVariableBlockLength(msg);

            MSG_RESULT res = this.ValidateDefault(msg);
            if (res == MSG_RESULT.VALID)
            {
                this.m_ProductID = this.parseASCIIValues(msg, FIELD_OFFSET_PRODUCT_ID, (int)CNXDCMsg_EnhancedInterfaceConfigurationResponse.DATA_FIELD_LEN.PRODUCT_ID);
                this.m_ProtocolVersion = this.parseASCIIValues(msg, FIELD_OFFSET_PROTOCOL_VERSION, (int)CNXDCMsg_EnhancedInterfaceConfigurationResponse.DATA_FIELD_LEN.PROTOCOL_VERSION);
                this.m_SendBufferSize = msg[FIELD_OFFSET_SEND_BUFFER_SIZE];
                this.m_ReadBufferSize = msg[FIELD_OFFSET_READ_BUFFER_SIZE];
            }
            return res;
        }

        /// <summary>
        /// CreateMsg is not available for receive-only messages.
        /// </summary>
        public override bool CreateMsg(IProcedureRequest request, IByteArray msg)
        {
            return false;
        }

        #endregion // Abstract Method Implementations
        /// <summary>
        /// Maps each byte to the character with the same code, e.g. 0x41 becomes 'A'. No trimming
        /// is applied.
        /// </summary>
        private string parseASCIIValues(IByteArray msg, int startIndex, int length)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = startIndex; i < (startIndex + length); i++ )
            {
                sb.Append(Convert.ToChar(msg[i]));
            }
            return sb.ToString();
        }
    }
}
