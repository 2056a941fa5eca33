/*
 * Defines the ACCT_RESPONSE response, which carries exactly four values. Each value assigned at an
 * index passes through OnSet. OnSet builds a CProcedureParam that describes the type expected at
 * that index and throws CProcedureParamTypeException when ValidateType rejects the value. The
 * nested ACCOUNTACTION enum is the type checked for the third value.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_AccountResponse : CProcedureResponse
    {

        #region Enumration for ACCOUNTACTION
        public enum ACCOUNTACTION : int
        {
            ACTION_DEFAULT = 0,
            ACTION_DOWNLOAD = 1,
            ACTION_UPLOAD = 2
        }
        #endregion

        #region Constructors
        public CITIProc_AccountResponse()
            : base()
        {
        }

        #endregion

        #region Operations
        protected override void Init()
        {
            base.Init();
            this.Name = "ACCT_RESPONSE";
            // With MinParams equal to MaxParams, all four values are required.
            this.MaxParams = 4;
            this.MinParams = 4;
        }

        /// <summary>
        /// The base hook runs first and the new value is checked afterwards, so base.OnSet has
        /// already run when a value is rejected. Indices 0 and 1 expect a byte, index 2 an
        /// ACCOUNTACTION and index 3 a string, and none of them may be null.
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            base.OnSet(index, oldValue, newValue);
            CProcedureParam procParam = new CProcedureParam();
            // Stays null for a null value, so in that case the exception reports no actual type.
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
                case 1:
                    procParam.ID = index.ToString();
                    procParam.Index = index;
                    procParam.ParamType = typeof(byte);
                    procParam.CanBeNull = false;
                    break;
                case 2:
                    procParam.ID = index.ToString();
                    procParam.Index = index;
                    procParam.ParamType = typeof(ACCOUNTACTION);
                    procParam.CanBeNull = false;
                    break;
                case 3:
                    procParam.ID = index.ToString();
                    procParam.Index = index;
                    procParam.ParamType = typeof(string);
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
        /// Describes the four values in order as text only; OnSet does not use it for its type
        /// check.
        /// </summary>
        protected override string SignatureParams
        {
            get
            {
                return
                    "UInt16 panelType, UInt16 revision, CITIProc_AccountResponse.ACCOUNTACTION action, string accountNumber";
                    
            }
        }

        #endregion

    }
}
