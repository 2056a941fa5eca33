/*
 * Defines the POKE_16 request, which requires an Int32 address and a block of data, neither of
 * which may be null. Init declares them in m_Parameters at indices 0 and 1 and sets a Timeout of
 * 10000.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_Poke16 : CProcedureRequest
    {

        #region Constructors

        public CITIProc_Poke16()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "POKE_16";
            this.MaxParams = 2;
            this.MinParams = 2;
            this.Timeout = 10000;
            m_Parameters.Add(new CProcedureParam("address", 0, typeof(Int32), false));
            m_Parameters.Add(new CProcedureParam("data", 1, typeof(IByteArray), false));
        }
        #endregion

    }
}
