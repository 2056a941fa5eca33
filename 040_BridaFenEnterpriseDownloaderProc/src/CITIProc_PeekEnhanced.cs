/*
 * Defines the PEEK_ENHANCED request, which has the same UInt16 address and length as PEEK_16 but
 * checks each value in OnSet instead of declaring parameters in Init. OnSet builds a
 * CProcedureParam for the index being assigned and throws CProcedureParamTypeException when
 * ValidateType rejects the new value.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_PeekEnhanced : CProcedureRequest
    {

        #region Constructors

        public CITIProc_PeekEnhanced()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "PEEK_ENHANCED";
            this.MaxParams = 2;
            // Bounds of 2 and 2 require both the address and the length.
            this.MinParams = 2;
            this.Timeout = 10000;
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            base.OnSet(index, oldValue, newValue);
            CProcedureParam procParam = new CProcedureParam();
            Type newValueType = null;
            // Left null for null input, in which case the exception reports no actual type.
            if ( newValue != null )
                newValueType = newValue.GetType();

            // Both indices expect a non-null UInt16. Any other index keeps procParam's constructor
            // defaults.
            switch (index)
            {
                case 0:
                    procParam.ID = index.ToString();
                    procParam.Index = index;
                    procParam.ParamType = typeof(UInt16);
                    procParam.CanBeNull = false;
                    break;
                case 1:
                    procParam.ID = index.ToString();
                    procParam.Index = index;
                    procParam.ParamType = typeof(UInt16);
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
            get { 
                return 
                    "UInt16 address, UInt16 length";
            }
        }
        #endregion

    }
}
