/*
 * Defines the parameterless ACK response. Init sets both parameter bounds to zero and, unlike the
 * requests, sets no Timeout; SignatureParams borrows the shared no-parameter text from
 * CProcedureRequest.
 */
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_Ack : CProcedureResponse
    {

        #region Constructors

        public CITIProc_Ack()
            : base()
        {
        }

        #endregion

        #region Operations
        protected override void Init()
        {
            base.Init();
            this.Name = "ACK";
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
