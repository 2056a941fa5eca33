/*
 * Defines the EXTENDED_PANEL_VERSION_RESPONSE response, which carries seven to ten values. OnSet
 * builds a CProcedureParam for the index being assigned and throws CProcedureParamTypeException
 * when ValidateType rejects the new value.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_ExtendedPanelVersionResponse : CProcedureResponse
    {

        #region Constructors

        public CITIProc_ExtendedPanelVersionResponse()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "EXTENDED_PANEL_VERSION_RESPONSE";
            this.MaxParams = 10;
            // Bounds of 7 and 10 make the last three values optional, matching the three entries
            // marked optional in SignatureParams.
            this.MinParams = 7;
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            base.OnSet(index, oldValue, newValue);
            CProcedureParam procParam = new CProcedureParam();
            Type newValueType = null;
            if ( newValue != null )
                newValueType = newValue.GetType();

            // Only indices 0 and 1 get a type here: a byte and a non-null IByteArray. For indices
            // 2 to 9, procParam keeps whatever its parameterless constructor set, so
            // ValidateType's outcome for them rests on those defaults.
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
                    procParam.ParamType = typeof(IByteArray);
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

        /// <summary>
        /// Lists ten UInt16 fields in order as descriptive text; OnSet's check does not use it.
        /// </summary>
        protected override string SignatureParams
        {
            get { 
                return 
                    "UInt16 languageID, UInt16 appMajorRev, UInt16 appMinorRev, UInt16 voiceMajorRev, UInt16 voiceMinorRev, UInt16 evacMajorRev, UInt16 evacMinorRev, UInt16 countryCode (optional), UInt16 firmwarePatchRev(optional), UInt16 OEMCode(optional)";
            }
        }

        #endregion

    }
}
