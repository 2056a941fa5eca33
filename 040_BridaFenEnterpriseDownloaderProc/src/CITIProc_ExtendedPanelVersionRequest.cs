/*
 * Defines the EXTENDED_PANEL_VERSION_REQUEST request with no parameters. Both bounds are zero and
 * SignatureParams returns the shared no-parameter text.
 */
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_ExtendedPanelVersionRequest : CProcedureRequest
    {

        #region Constructors

        public CITIProc_ExtendedPanelVersionRequest()
            : base()
        {
        }

        #endregion

        #region Operations
        protected override void Init()
        {
            base.Init();
            this.Name = "EXTENDED_PANEL_VERSION_REQUEST";
            this.MaxParams = 0;
            this.MinParams = 0;
            // The same Timeout as ACCT_REQUEST, and lower than the 10000 used by the load and peek
            // requests.
            this.Timeout = 9000;
        }

        protected override string SignatureParams
        {
            get { return CProcedureRequest.SignatureNoParams; }
        }
        #endregion

    }
}
