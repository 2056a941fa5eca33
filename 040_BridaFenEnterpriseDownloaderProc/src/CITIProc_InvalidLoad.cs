/*
 * Defines the INVALID_LOAD request, which takes no parameters. As in the other requests, Init
 * calls base.Init before it sets zero bounds and a Timeout of 10000, and SignatureParams returns
 * the shared no-parameter text.
 */
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_InvalidLoad : CProcedureRequest
    {
        public CITIProc_InvalidLoad()
            : base()
        {
        }

        protected override void Init()
        {
            base.Init();
            this.Name = "INVALID_LOAD";
            this.MaxParams = 0;
            this.MinParams = 0;
            this.Timeout = 10000;
        }

        protected override string SignatureParams
        {
            get { return CProcedureRequest.SignatureNoParams; }
        }
    }
}
