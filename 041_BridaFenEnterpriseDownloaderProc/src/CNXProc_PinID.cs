/*
 * Defines a request named PinID that takes a single non-null string, AccessCode. OnSet passes each
 * change to the base class and then checks index 0 against string. When the check fails, it throws
 * CProcedureParamTypeException with the supplied runtime type.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_PinID:CNXProcedureRequest 
  {
    #region Constructor

    public CNXProc_PinID()
        : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "PinID";
      // Exactly one parameter is allowed, so the switch only needs case 0.
      MaxParams = 1;
      MinParams = 1;
    }       
    #endregion Constructor
     
    #region Methods

    protected override void OnSet(int index, object oldValue, object newValue)
    {      
      base.OnSet(index, oldValue, newValue);
      CProcedureParam param = new CProcedureParam();
      Type type = null;
      if (newValue != null)
      {
        type = newValue.GetType();
      }
      switch (index)
      {        
        case 0://"string AccessCode");
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(string);
          param.CanBeNull = false;
          break;        
      }
      if (!param.ValidateType(newValue))
      {
        throw new CProcedureParamTypeException(this, param, type);
      }
    }

    protected override string SignatureParams
    {
      get
      {
        return "string AccessCode";
      }
    }
    #endregion Methods
  }
}
