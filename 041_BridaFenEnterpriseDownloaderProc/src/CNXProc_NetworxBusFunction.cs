/*
 * Defines a request named NetworxBusFunction whose one required parameter is an IByteArray, listed
 * as function in the signature. OnSet hands each change to the base class and then rejects a null
 * or mistyped value at index 0 with CProcedureParamTypeException. As a CNXProcedureRequest, it
 * gets the Timeout that class's Init assigns.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_NetworxBusFunction : CNXProcedureRequest 
  {
    #region Constructor

    public CNXProc_NetworxBusFunction()
      : base()
    {
    }
    protected override void Init()
    {
      base.Init();
      Name = "NetworxBusFunction";
      MaxParams = 1;
      MinParams = 1;
    }            
    #endregion Constructor
     
    #region Methods

    protected override void OnSet(int index, object oldValue, object newValue)
    {      
      base.OnSet(index, oldValue, newValue);
      CProcedureParam param = new CProcedureParam();
      // Captured before the switch so the exception can report what was actually supplied, or
      // null.
      Type type = null;
      if (newValue != null)
      {
        type = newValue.GetType();
      }
      switch (index)
      {
        case 0:
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(IByteArray);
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
        return "IByteArray function";
      }
    }
    #endregion Methods
  }
}
