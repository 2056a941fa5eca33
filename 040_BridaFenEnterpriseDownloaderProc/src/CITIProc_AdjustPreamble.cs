/*
 * Defines the ADJUST_PREAMBLE request with one required UInt16 value. Instead of checking values
 * in OnSet, Init declares the parameter after base.Init has run, by adding a non-nullable UInt16
 * entry at index 0 to m_Parameters.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_AdjustPreamble : CProcedureRequest
    {

        #region Constructors

        public CITIProc_AdjustPreamble()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "ADJUST_PREAMBLE";
            this.MaxParams = 1;
            this.MinParams = 1;
            this.Timeout = 5000;
            m_Parameters.Add(new CProcedureParam("preamble", 0, typeof(UInt16), false));
        }

        protected override string SignatureParams
        {
            get { 
                return 
                    "UInt16 adjustment";
            }
        }
        #endregion

    }
}
