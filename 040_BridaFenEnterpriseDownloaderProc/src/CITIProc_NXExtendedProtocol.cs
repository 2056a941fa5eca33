/*
 * Defines the NX_EXTENDED_PROTOCOL request. Apart from its Name, its bounds, Timeout and per-index
 * checks are the same as in CITIProc_NX584Protocol. OnSet builds a CProcedureParam for the index
 * being assigned and throws CProcedureParamTypeException when ValidateType rejects the new value.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_NXExtendedProtocol : CProcedureRequest
    {

        #region Constructors

        public CITIProc_NXExtendedProtocol()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "NX_EXTENDED_PROTOCOL";
            this.MaxParams = 2;
            // Two values are required: a command byte and a data slot that may hold null.
            this.MinParams = 2;
            this.Timeout = 10000;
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
                    procParam.ParamType = typeof(byte);
                    procParam.CanBeNull = false;
                    break;
                // Typed IByteArray and nullable here, whereas CITIProc_NXExtendedProtocolResponse
                // types its data slot as a non-null CByteArray.
                case 1:
                    procParam.ID = index.ToString();
                    procParam.Index = index;
                    procParam.ParamType = typeof(IByteArray);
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
                // The text reuses the NX584 parameter names.
                return
                    "Byte NX584ProtoCmd, IByteArray cmdData";
            }
        }
        #endregion

    }
}
