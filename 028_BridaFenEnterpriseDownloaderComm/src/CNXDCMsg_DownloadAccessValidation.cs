/*
 * Transmit-only handler for the DownloadAccessValidation message (47). Its default block length of
 * 7 gives a 9-byte body: start slot, length, message number, a two-byte value from req[0] at
 * offsets 3 and 4, and an access code from req[1] written from offset 5. CreateMsg fills those
 * slots and hands off to the base CreateMsg for the checksum, stuffing and start character.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

#endregion // Using Directives

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    /// <summary>
    /// Class that encapsulates the download access validation message.
    /// </summary>
    public class CNXDCMsg_DownloadAccessValidation : CNXDCMsg
    {
        #region Constants

        protected const byte DATA_FIELD_LEN_ACCESSCODE = 4;

        protected const byte FIELD_OFFSET_ACCESSCODE = 5;

        protected const byte BLOCK_LENGTH_DEFAULT = 7;

        #endregion // Constants
        #region Constructors

        public CNXDCMsg_DownloadAccessValidation()
        {
        }

        #endregion // Constructors

        #region CNXDCMsg overrides

        protected override DirectConnectMessage DCMessageNumber
        {
            get
            {
                return CNXDCMsg.DirectConnectMessage.DownloadAccessValidation;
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

        #endregion // CNXDCMsg overrides

        #region MsgHandler implementations

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            byte[] bytes = BitConverter.GetBytes((UInt16)req[0]);
            string accessCode = (string)req[1];

            // A null or empty code stops here with false and leaves msg untouched.
            if ((accessCode == null) || (accessCode.Length == 0)) { return false;}
            // Short codes are padded on the right with '0' to eight characters, e.g. "1234"
            // becomes "12340000". Longer codes are kept as they are.
            if (accessCode.Length < 8)
            {
                accessCode += new string('0', 8 - accessCode.Length);
            } 

            IByteArray byteAccessCode = new CByteArray();
            byteAccessCode.AddRange(accessCode);

            this.MsgBody.SetRange(FIELD_OFFSET_ACCESSCODE, byteAccessCode);
            this.MsgBody.SwapNybbles(FIELD_OFFSET_ACCESSCODE, DATA_FIELD_LEN_ACCESSCODE);

            // GetBytes follows machine byte order. On a little-endian machine bytes[1] is the high
            // byte, so 0x1234 is written as 0x12 then 0x34.
            this.MsgBody[(byte)(3)] = bytes[1];
            this.MsgBody[(byte)(4)] = bytes[0];

            // The body is not resized here, so it keeps the constructor's block length of 7 across
            // calls.
            return base.CreateMsg(req, msg);
        }
        #endregion //  MsgHandler implementations
    }
}
