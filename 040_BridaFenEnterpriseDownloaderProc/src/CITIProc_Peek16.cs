/*
 * Defines the PEEK_16 request, which requires a UInt16 address and a UInt16 length. Init declares
 * them in m_Parameters at indices 0 and 1, in that order, and sets a Timeout of 10000.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_Peek16 : CProcedureRequest
    {

        #region Constructors

        public CITIProc_Peek16()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "PEEK_16";
            this.MaxParams = 2;
            this.MinParams = 2;
            this.Timeout = 10000;
            m_Parameters.Add(new CProcedureParam("address", 0, typeof(UInt16), false));
            m_Parameters.Add(new CProcedureParam("length", 1, typeof(UInt16), false));
        }


        #endregion

    }
}
