/*
 * Builds the transmit-only request for a primary keypad function without a PIN. CreateMsg copies
 * request items 0, 1 and 2 into body offsets 3, 4 and 5, which hold the keypad function, partition
 * mask and user number. It then calls base.CreateMsg with the same request and output array.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    /// <summary>
    /// Summary description for CNXDCMsg_PrimaryKeypadFunctionWithoutPINRequest.
    /// </summary>
    public class CNXDCMsg_PrimaryKeypadFunctionWithoutPINRequest : CNXDCMsg
    {
        #region Member Variables
        protected const byte FIELD_OFFSET_KEYPADFUNCTION = 3;
        protected const byte FIELD_OFFSET_PARTITIONMASK = 4;
        protected const byte FIELD_OFFSET_USERNUMBER = 5;
        
        /// <summary>
        /// Four is one more than the three field bytes at offsets 3 to 5.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 4;
        #endregion


        #region Construction/Disposal
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCMsg_PrimaryKeypadFunctionWithoutPINRequest()
            : base()
        {
        }
        #endregion


        #region Override Properties
        protected override CNXDCMsg.DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.PrimaryKeypadFunctionWithoutPINRequest; }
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
            // Each item must be a boxed byte, because the unboxing cast throws for any other type.
            // The fields are written before the base call runs.
            MsgBody[FIELD_OFFSET_KEYPADFUNCTION] = (byte)req[0];
            MsgBody[FIELD_OFFSET_PARTITIONMASK] = (byte)req[1];
            MsgBody[FIELD_OFFSET_USERNUMBER] = (byte)req[2];
            return base.CreateMsg(req, msg);
        }
        #endregion
    }
}
