/*
 * Defines the POKE_CONSTANT_BLOCK request, which carries an address, a length and a single data
 * byte. OnSet builds a CProcedureParam for the index being assigned and throws
 * CProcedureParamTypeException when ValidateType rejects the new value.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_PokeConstantBlock : CProcedureRequest
    {

        #region Constructors

        public CITIProc_PokeConstantBlock()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "POKE_CONSTANT_BLOCK";
            this.MaxParams = 3;
            // All three values are required, and none of them may be null.
            this.MinParams = 3;
            this.Timeout = 10000;
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // base.OnSet runs first, before the type of the new value is checked.
            base.OnSet(index, oldValue, newValue);
            CProcedureParam procParam = new CProcedureParam();
            Type newValueType = null;
            // Captured for the exception message; it is null when newValue is null.
            if ( newValue != null )
                newValueType = newValue.GetType();

            // Indices 0 and 1 expect a UInt16 and index 2 a byte. The byte is a single value, not
            // a block like the IByteArray data of POKE_16.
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
                case 2:
                    procParam.ID = index.ToString();
                    procParam.Index = index;
                    procParam.ParamType = typeof(byte);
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
                    "UInt16 address, UInt16 length , Byte data";
            }
        }
        #endregion

    }
}
