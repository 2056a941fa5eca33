/*
 * Defines the CSPHONE_REQUEST request, which takes no parameters. Both bounds are zero, the
 * Timeout is 10000, and SignatureParams returns the shared no-parameter text.
 */
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_CSPhoneRequest : CProcedureRequest
    {

        #region Constructors

        public CITIProc_CSPhoneRequest()
            : base()
        {
        }

        #endregion

        #region Operations
        protected override void Init()
        {
            base.Init();
            this.Name = "CSPHONE_REQUEST";
            this.MaxParams = 0;
            this.MinParams = 0;
            this.Timeout = 10000;
        }

        protected override string SignatureParams
        {
            get { return CProcedureRequest.SignatureNoParams; }
        }


        #endregion
    }
}
