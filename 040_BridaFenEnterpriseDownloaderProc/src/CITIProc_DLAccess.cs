/*
 * Defines the DL_ACCESS request, which takes one required string. Init declares it by adding a
 * non-nullable string parameter at index 0 to m_Parameters and sets a Timeout of 5000;
 * SignatureParams gives the matching text.
 */
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_DLAccess : CProcedureRequest
    {

        #region Constructors

        public CITIProc_DLAccess()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "DL_ACCESS";
            this.MaxParams = 1;
            this.MinParams = 1;
            this.Timeout = 5000;
            m_Parameters.Add(new CProcedureParam("DLCode", 0, typeof(string), false));
        }

        protected override string SignatureParams
        {
            get { return "string DLCode"; }
        }

        #endregion

    }
}
