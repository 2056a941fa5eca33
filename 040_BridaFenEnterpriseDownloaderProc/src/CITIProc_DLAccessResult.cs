/*
 * Defines the DL_ACCESS_RESULT response, whose single required value is a DLRESULTCODES code.
 * OnSet builds a CProcedureParam for the index being assigned and throws
 * CProcedureParamTypeException when ValidateType rejects the value. The enum is nested in the
 * class, so OnSet checks against this nested type.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_DLAccessResult : CProcedureResponse
    {

        #region Enumeration for DLRESULTCODES
        /// <summary>
        /// The codes run from 80 to 84 and the later members reuse those values. Two names can
        /// therefore stand for one number, and Enum.ToString on such a value may return either
        /// name.
        /// </summary>
        public enum DLRESULTCODES : int
        {
            RESULT_DISALLOWED = 80,
            RESULT_WRONGCODE = 81,
            RESULT_CALLBACK = 82,
            RESULT_GRANTED = 83,
            DL_ACCESSLIMITED = 84,

            // Names the job processors use for the results above.
            DL_NOACCESS = RESULT_DISALLOWED,
            DL_WRONGCODE = RESULT_WRONGCODE,
            /// <summary>
            /// Shares the value 83 with RESULT_GRANTED, so a comparison against either name matches
            /// the same code.
            /// </summary>
            DL_ACCESSLOCKED = RESULT_GRANTED
        }
        #endregion

        #region Constructors

        public CITIProc_DLAccessResult()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "DL_ACCESS_RESULT";
            this.MaxParams = 1;
            // Both bounds are 1, so the result code is mandatory.
            this.MinParams = 1;
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            base.OnSet(index, oldValue, newValue);
            CProcedureParam procParam = new CProcedureParam();
            Type newValueType = null;
            if ( newValue != null )
                newValueType = newValue.GetType();

            switch(index)
            {
                case 0:
                    procParam.ID = index.ToString();
                    procParam.Index = index;
                    procParam.ParamType = typeof(DLRESULTCODES);
                    procParam.CanBeNull = false;
                    break;

            }

            if (!procParam.ValidateType(newValue))
            {
                throw new CProcedureParamTypeException(
                    this, 
                    procParam,
                    newValueType);
            }
        }

        protected override string SignatureParams
        {
            get
            {
                return
                    "CITIProc_DLAccessResult.DLRESULTCODES resultCode";
                    
            }
        }

        #endregion

    }
}
