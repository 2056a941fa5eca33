/*
 * Defines the ACCT_REQUEST request, which takes no parameters. Init sets both parameter bounds to
 * zero and a Timeout of 9000, and SignatureParams reuses the shared no-parameter signature text.
 */
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_AccountRequest : CProcedureRequest
    {

        #region Constructors

        public CITIProc_AccountRequest()
            : base()
        {
        }

        #endregion

        #region Protected / Private methods

        protected override void Init()
        {
            base.Init();
            this.Name = "ACCT_REQUEST";
            this.MaxParams = 0;
            this.MinParams = 0;
            this.Timeout = 9000;
        }

        protected override string SignatureParams
        {
            get { return CProcedureRequest.SignatureNoParams; }
        }

        #endregion
    }
}
