/*
 * Defines the GOODBYE_FROM_PANEL response, which carries one required GOODBYECALLBACKCODES value.
 * OnSet builds a CProcedureParam for the index being assigned and throws
 * CProcedureParamTypeException when ValidateType rejects the value.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public class CITIProc_GoodbyeFromPanel : CProcedureResponse
    {

        #region Enumeration for GOODBYECALLBACKCODES
        /// <summary>
        /// This nested enum is a distinct type from CITIProc_GoodbyeToPanel.GOODBYECALLBACKCODES,
        /// even though values 0 and 1 coincide. C# needs an explicit cast to move a value from one
        /// to the other.
        /// </summary>
        public enum GOODBYECALLBACKCODES : int
        {
            WILLNOTCALLBACK = 0,
            WILLCALLBACK = 1,
            CALLBACKCODE_ALREADYONLINE = 2
        }
        #endregion

        #region Constructors

        public CITIProc_GoodbyeFromPanel()
            : base()
        {
        }

        #endregion

        #region Operations

        protected override void Init()
        {
            base.Init();
            this.Name = "GOODBYE_FROM_PANEL";
            this.MaxParams = 1;
            // Both bounds are 1, so the callback code is mandatory.
            this.MinParams = 1;
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            base.OnSet(index, oldValue, newValue);
            CProcedureParam procParam = new CProcedureParam();
            Type newValueType = null;
            // Left null when the value is null, so the exception then carries no actual type.
            if ( newValue != null )
                newValueType = newValue.GetType();

            switch(index)
            {
                case 0:
                    procParam.ID = index.ToString();
                    procParam.Index = index;
                    procParam.ParamType = typeof(GOODBYECALLBACKCODES);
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
                    "CITIProc_GoodbyeFromPanel iWillCallback";
                    
            }
        }

        #endregion

    }
}
