/*
 * Defines the CSPHONE_RESPONSE response, which holds at most one value. OnSet builds a
 * CProcedureParam for the index being assigned and throws CProcedureParamTypeException when
 * ValidateType rejects the new value.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_CSPhoneResponse : CProcedureResponse
    {
        public CITIProc_CSPhoneResponse()
            : base()
        {
        }

        protected override void Init()
        {
            base.Init();
            this.Name = "CSPHONE_RESPONSE";
            this.MaxParams = 1;
            // A MinParams of 0 lets the response arrive with no value at all, and CanBeNull below
            // allows null, so the single value may be either absent or null.
            this.MinParams = 0;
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
                    procParam.ParamType = typeof(IByteArray);
                    // Index 0 expects an IByteArray and, unlike most response values, may be null.
                    procParam.CanBeNull = true;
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
                    "string CSPhoneNumber";
                    
            }
        }

    }
}
