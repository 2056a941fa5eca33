/*
 * Receive-only handler for the CommandRequestFailed message (28). It keeps the one-byte default
 * block length and the base ParseMsg. The frame is therefore checked without unstuffing, as start
 * character, length, message number and a checksum at offsets 3 and 4. When that is VALID,
 * CreateResponse returns an empty CNXDCProc_CommandOrRequestFailed; otherwise it returns a null
 * response together with the validation result.
 */
#region Using Directives


using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

#endregion // Using Directives

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public class CNXDCMsg_CommandOrRequestFailed : CNXDCMsg
    {
        #region Constructors

        public CNXDCMsg_CommandOrRequestFailed()
        {
        }

        #endregion // Constructors

        #region CNXDCMsg overrides

        protected override DirectConnectMessage DCMessageNumber
        {
            get
            {
                return CNXDCMsg.DirectConnectMessage.CommandRequestFailed;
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

            // The request is not looked at, so this answers whatever procedure is pending.
            MSG_RESULT res = this.ParseMsg(msg);
            if (res == MSG_RESULT.VALID)
            {
                response = new CNXDCProc_CommandOrRequestFailed();
            }
            return res;
        }

        #endregion // MsgHandler implementations
    }
}
