/*
 * Receive-only handler for the InterfaceConfiguration message (1) that reads a firmware version.
 * ParseMsg unstuffs the buffer in place, sizes the block from its length byte, runs the common
 * checks and then takes the four bytes at offsets 3 to 6 as characters. The result is kept in
 * m_FirmWareVersion, which CreateResponse puts into a CNXDCProc_ConfigurationStringResponse.
 * CreateMsg refuses to build anything.
 */
#region Using Directives

using System;

using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

#endregion // Using Directives

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    /// <summary>
    /// Class that encapsulates the configuration string response message.
    /// </summary>
    public class CNXDCMsg_ConfigurationStringResponse : CNXDCMsg, IMsgHandler
    {
        #region Constants

        private enum DATA_FIELD_LEN : byte
        {
            FIRMWARE_VERSION = 4
        }
        private const byte FIELD_OFFSET_FIRMWARE_VERSION = 3;

        /// <summary>
        /// Used only until a frame is parsed. Block length 11 gives a 13-byte body and a 15-byte
        /// frame.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 11;

        #endregion // Constants

        #region Fields

        /// <summary>
        /// Set by ParseFirmWareVersion and read by CreateResponse. A later parse that fails
        /// validation leaves the previous value in place.
        /// </summary>
        protected string m_FirmWareVersion;

        #endregion // Fields

        #region Constructors

        public CNXDCMsg_ConfigurationStringResponse()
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
                return CNXDCMsg.DirectConnectMessage.InterfaceConfiguration;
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
            // A null request is accepted too, so the message is handled even when no configuration
            // request is pending. Any other request type gives INVALID without parsing.
            if ((request == null) || (request is CNXDCProc_ConfigurationStringRequest))
            {
                res = this.ParseMsg(msg);
                if (res == MSG_RESULT.VALID)
                {
                    response = new CNXDCProc_ConfigurationStringResponse();
                    response.Add(this.m_FirmWareVersion);
                }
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

        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
            string fwv = null;
            int iIndex;
            int iLast;
            MSG_RESULT res = MSG_RESULT.VALID;
            // fwvFrame is the same object as msg. The unstuffing below therefore changes the
            // caller's buffer, and ValidateDefault sees the unstuffed bytes.
            IByteArray fwvFrame = msg;

            CNXDCMsg.UnByteStuff(fwvFrame);

            // Resets this handler's body to the received block length before validation, so
            // FullLength and the checksum offset follow the frame.
            this.SetVariableBlockLength(fwvFrame);
            if (res == MSG_RESULT.VALID)
            {
                res = this.ValidateDefault(msg);
                if (res == MSG_RESULT.VALID)
                {
                    iIndex = FIELD_OFFSET_FIRMWARE_VERSION;
                    // iLast is 3 + 4 = 7, so offsets 3, 4, 5 and 6 are read. Each byte becomes the
                    // character with that code.
                    iLast = iIndex + Convert.ToInt32(DATA_FIELD_LEN.FIRMWARE_VERSION);
                    while (iIndex < iLast)
                    {
                        // fwv starts null, and concatenating null with a string gives just the
                        // string, so the first character needs no special case.
                        fwv += Convert.ToChar(fwvFrame[iIndex]).ToString();
                        iIndex++;
                    }

                    res = this.ParseFirmWareVersion(fwv); ;
                }
            }
            return res;
        }

        #endregion // Abstract Method Implementations

        /// <summary>
        /// Empty strings are rejected. From ParseMsg it receives the four-character string built in
        /// the loop.
        /// </summary>
        protected MSG_RESULT ParseFirmWareVersion(string s)
        {
            if (s.Length > 0)
            {
                this.m_FirmWareVersion = s;
                return MSG_RESULT.VALID;
            }
            else
            {
                return MSG_RESULT.INVALID;
            }
        }
    }
}
