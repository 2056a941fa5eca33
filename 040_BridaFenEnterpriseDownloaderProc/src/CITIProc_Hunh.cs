/*
 * Defines the HUNH response, which carries an optional REASONCODES value. OnSet builds a
 * CProcedureParam for the index being assigned and throws CProcedureParamTypeException when
 * ValidateType rejects the value.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_Hunh : CProcedureResponse
    {

        #region Enumeration for REASONCODES
        /// <summary>
        /// The values are not contiguous: they run from 0 to 8 and then from 28 to 45, leaving 9 to
        /// 27 unassigned. A number in that gap can still be cast to REASONCODES, but Enum.IsDefined
        /// reports it as undefined and ToString returns the bare number.
        /// </summary>
        public enum REASONCODES : int
        {
            REASON_UNKNOWN = 0,
            REASON_UNSUPPORTED_COMMAND = 1,
            REASON_UNSUPPORTED_TOKEN_ID = 2,
            REASON_VALUE_OUT_OF_RANGE = 3,
            REASON_MSG_TOO_LONG = 4,
            REASON_UNSUPPORTED_PARAMETER = 5,
            REASON_BLOCK_MODE_NOT_SET = 6,
            REASON_DATA_CHECKSUM_ERR = 7,
            REASON_FLASH_PROGRAMMING = 8,
            REASON_INCORRECT_PIN = 28,
            REASON_ACK_OK = 29,
            REASON_COMMAND_CORRUPTED = 30,
            REASON_MSG_REJECTED_SENSOR_UNBYPASSABLE = 31,

            // Call-in refusals, which the job processors name.
            CI_REASONCODE_DEADPHONELINE = 32,
            CI_REASONCODE_OTHERPHONELINEINUSE = 33,
            CI_REASONCODE_DNISBLOCKED = 34,
            CI_REASONCODE_INSTALLERSUBSCRIBERIDBLOCKED = 35,
            CI_REASONCODE_SUBSCRIBERIDNOMATCH = 36,
            CI_REASONCODE_AUTHENTICATIONFAILED = 37,
            CI_REASONCODE_SERIALNUMFAILED = 38,
            CI_REASONCODE_IPACTIVATIONCODENOMATCH = 39,
            CI_REASONCODE_CONTROLPANELNOTENROLLED = 40,
            CI_REASONCODE_CONTROLPANELNOLONGERENROLLED = 41,
            CI_REASONCODE_ACTION_NOT_SUPPORTED_BY_CONTROL_PANEL = 42,
            CI_REASONCODE_ACTION_NOT_SUPPORTED_BY_HANDSET = 43,
            CI_REASONCODE_CI_NA = 44,
            CI_REASONCODE_CI_UNSPECIFIED = 45
        }
        #endregion

        #region Constructors

        public CITIProc_Hunh()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "HUNH";
            this.MaxParams = 1;
            // A MinParams of 0 lets a HUNH arrive with no reason at all, in addition to the null
            // allowed at index 0.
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
                    procParam.ParamType = typeof(REASONCODES);
                    // Marked nullable, unlike the callback and result codes of the other
                    // single-code responses.
                    procParam.CanBeNull = true;
                    break;

            }

            // Any index other than 0 leaves procParam with its constructor defaults, so the check
            // for that index depends on those defaults.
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
                    "CITIProc_Hunh.REASONCODES reasonCode";
                    
            }
        }

        #endregion

    }
}
