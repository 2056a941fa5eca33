/*
 * Defines the LOAD_PATCH request, which carries a status byte and optional data. OnSet builds a
 * CProcedureParam for the index being assigned and throws CProcedureParamTypeException when
 * ValidateType rejects the new value.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_LoadPatch : CProcedureRequest
    {
        public CITIProc_LoadPatch()
            : base()
        {
        }

        protected override void Init()
        {
            base.Init();
            this.Name = "LOAD_PATCH";
            this.MaxParams = 2;
            // With MinParams 1 and MaxParams 2, the status byte is required and the data block may
            // be left off.
            this.MinParams = 1;
            // The same Timeout as LOAD_FIRMWARE.
            this.Timeout = 10000;
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            base.OnSet(index, oldValue, newValue);
            CProcedureParam procParam = new CProcedureParam();
            Type newValueType = null;
            if ( newValue != null )
                newValueType = newValue.GetType();

            // Index 0 expects a non-null byte and index 1 a CByteArray that may be null. This is
            // the LOAD_FIRMWARE layout without the leading packet number.
            switch(index)
            {
                case 0:
                    procParam.ID = index.ToString();
                    procParam.Index = index;
                    procParam.ParamType = typeof(byte);
                    procParam.CanBeNull = false;
                    break;
                case 1:
                    procParam.ID = index.ToString();
                    procParam.Index = index;
                    procParam.ParamType = typeof(CByteArray);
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
                    "Byte Status, IByteArray BinaryPatchData";
            }
        }

    }
}
