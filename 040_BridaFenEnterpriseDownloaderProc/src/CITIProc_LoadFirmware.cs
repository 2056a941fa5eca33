/*
 * Defines the LOAD_FIRMWARE request, which carries a packet number, a status byte and optional
 * data. OnSet builds a CProcedureParam for the index being assigned and throws
 * CProcedureParamTypeException when ValidateType rejects the new value.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_LoadFirmware : CProcedureRequest
    {

        #region Constructors

        public CITIProc_LoadFirmware()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "LOAD_FIRMWARE";
            this.MaxParams = 3;
            // With MinParams 2 and MaxParams 3, the data block is the only optional value, and
            // when it is present it may also be null.
            this.MinParams = 2;
            this.Timeout = 10000;
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            base.OnSet(index, oldValue, newValue);
            CProcedureParam procParam = new CProcedureParam();
            Type newValueType = null;
            // Recorded before the check so that the exception can report the rejected type; it
            // stays null for null input.
            if ( newValue != null )
                newValueType = newValue.GetType();

            // Index 0 expects a UInt16, index 1 a byte, and index 2 a CByteArray with null
            // allowed. Any other index keeps procParam's constructor defaults.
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
                    procParam.ParamType = typeof(byte);
                    procParam.CanBeNull = false;
                    break;
                case 2:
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
                    "UInt16 Packet Number, Byte Status, IByteArray BinaryFirmwareData";
            }
        }

        #endregion

    }
}
