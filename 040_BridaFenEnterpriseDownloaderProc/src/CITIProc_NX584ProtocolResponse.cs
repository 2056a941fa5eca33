/*
 * Describes the NX_584_PROTOCOL_RESPONSE procedure response as a list of exactly two typed values:
 * a byte at position 0 and a CByteArray at position 1. Init sets the name and the parameter
 * bounds. The OnSet override, which the base OnInsert also calls, throws
 * CProcedureParamTypeException when a value's type does not match its position.
 */
using System;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{

    // NX-584 Specific Commands

    public class CITIProc_NX584ProtocolResponse : CProcedureResponse
    {
        public CITIProc_NX584ProtocolResponse()
        {
        }

        protected override void Init()
        {
            // The base Init resets every field to -1 or null, so it must run before the values
            // below are assigned.
            base.Init();

            Name = "NX_584_PROTOCOL_RESPONSE";
            // With MaxParams at 2, appends at count 0 and 1 pass, and a third append finds
            // List.Count 2 >= 2 and throws.
            MaxParams = 2;
            MinParams = 2;
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            base.OnSet(index, oldValue, newValue);

            CProcedureParam param = new CProcedureParam();

            Type newType = null;
            if (newValue != null)
                newType = newValue.GetType();

            switch (index)
            {
                case 0:
                    param.ID = index.ToString();
                    param.Index = index;
                    param.ParamType = typeof(byte);
                    param.CanBeNull = false;
                    break;
                case 1:
                    param.ID = index.ToString();
                    param.Index = index;
                    param.ParamType = typeof(CByteArray);
                    param.CanBeNull = false;
                    break;
                default:
                    break;
            }
            
            if (!param.ValidateType(newValue))
            {
                throw new CProcedureParamTypeException(this, param, newType);
            }
        }

        protected override string SignatureParams
        {
            get
            {
                return "Byte NX 584 proto Response Command, IByteArray data";
            }
        }
    }
}
