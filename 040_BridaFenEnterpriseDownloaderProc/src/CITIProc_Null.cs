/*
 * Defines the NULL request, which takes no parameters. Both bounds are zero and SignatureParams
 * returns the shared no-parameter text; its Timeout of 4000 is the shortest among the requests
 * here.
 */
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_Null : CProcedureRequest
    {

        #region Constructors

        public CITIProc_Null()
            : base()
        {
        }

        #endregion

        #region Operations
        protected override void Init()
        {
            base.Init();
            this.Name = "NULL";
            this.MaxParams = 0;
            this.MinParams = 0;
            this.Timeout = 4000;
        }

        protected override string SignatureParams
        {
            get { return CProcedureRequest.SignatureNoParams; }
        }

        #endregion

    }
}
