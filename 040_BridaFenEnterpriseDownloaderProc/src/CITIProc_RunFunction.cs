/*
 * Defines the RUN_FUNCTION request, which requires one Int32 address. Init declares it in
 * m_Parameters at index 0 and sets a Timeout of 10000, and SignatureParams gives the matching
 * text.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_RunFunction : CProcedureRequest
    {

        #region Constructors

        public CITIProc_RunFunction()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "RUN_FUNCTION";
            this.MinParams = 1;
            this.MaxParams = 1;
            this.Timeout = 10000;
            m_Parameters.Add(new CProcedureParam("address", 0, typeof(Int32), false));
        }

        protected override string SignatureParams
        {
            get 
            {
                return "Int32 address";
            }
        }

        #endregion

    }
}
