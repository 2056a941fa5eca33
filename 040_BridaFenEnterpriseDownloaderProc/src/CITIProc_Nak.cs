/*
 * Defines the parameterless NAK response, with the same shape as CITIProc_Ack. Both bounds are
 * zero, no Timeout is set, and SignatureParams borrows the no-parameter text from
 * CProcedureRequest.
 */
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_Nak : CProcedureResponse
    {

        #region Constructors

        public CITIProc_Nak()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "NAK";
            this.MaxParams = 0;
            this.MinParams = 0;
        }

        protected override string SignatureParams
        {
            get { return CProcedureRequest.SignatureNoParams; }
        }
        #endregion

    }
}
