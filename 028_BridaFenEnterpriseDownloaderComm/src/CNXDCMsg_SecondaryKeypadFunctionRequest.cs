/*
 * Builds the transmit-only secondary keypad function request. CreateMsg copies request items 0 and
 * 1, the keypad function and the partition mask, into body offsets 3 and 4. It then hands the same
 * request and output array to base.CreateMsg. Both items must be boxed bytes, or the unboxing
 * casts throw before the base call.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    /// <summary>
    /// Summary description for CNXDCMsg_SecondaryKeypadFunctionRequest.
    /// </summary>
    public class CNXDCMsg_SecondaryKeypadFunctionRequest : CNXDCMsg
    {
        #region Member Variables
        protected const byte FIELD_OFFSET_KEYPADFUNCTION = 3;
        protected const byte FIELD_OFFSET_PARTITIONMASK = 4;
        
        /// <summary>
        /// Three is one more than the two field bytes at offsets 3 and 4.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 3;
        #endregion


        #region Construction/Disposal
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCMsg_SecondaryKeypadFunctionRequest()
            : base()
        {
        }
        #endregion

        
        #region Override Properties
        protected override CNXDCMsg.DirectConnectMessage DCMessageNumber
        {
            get { return CNXDCMsg.DirectConnectMessage.SecondaryKeypadFunctionRequest; }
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
            MsgBody[FIELD_OFFSET_KEYPADFUNCTION] = (byte)req[0];
            MsgBody[FIELD_OFFSET_PARTITIONMASK] = (byte)req[1];
            return base.CreateMsg(req, msg);
        }
        #endregion
    }
}
