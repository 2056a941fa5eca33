/*
 * Defines the PEEK_RESPONSE response, which carries one required data block. OnSet builds a
 * CProcedureParam for the index being assigned and throws CProcedureParamTypeException when
 * ValidateType rejects the new value.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_PeekResponse : CProcedureResponse
    {

        #region Constructors

        public CITIProc_PeekResponse()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "PEEK_RESPONSE";
            this.MaxParams = 1;
            // Exactly one value, at index 0. In OnSet, any other index keeps procParam's
            // constructor defaults.
            this.MinParams = 1;
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // base.OnSet runs before the type check, so it also sees values that are then
            // rejected.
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
                    // Checked against the concrete CByteArray class, and null is not allowed.
                    procParam.ParamType = typeof(CByteArray);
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
                    "IByteArray data";
            }
        }
        #endregion

    }
}
