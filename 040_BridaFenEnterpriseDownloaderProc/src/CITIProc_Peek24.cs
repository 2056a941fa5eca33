/*
 * Defines the PEEK_24 request. It is laid out like PEEK_16, except that the address at index 0 is
 * an Int32, which can hold values above the UInt16 limit of 65535; the UInt16 length at index 1 is
 * unchanged.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_Peek24 : CProcedureRequest
    {

        #region Constructors

        public CITIProc_Peek24()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "PEEK_24";
            this.MaxParams = 2;
            this.MinParams = 2;
            this.Timeout = 10000;
            m_Parameters.Add(new CProcedureParam("address", 0, typeof(Int32), false));
            m_Parameters.Add(new CProcedureParam("length", 1, typeof(UInt16), false));
        }


        #endregion

    }
}
