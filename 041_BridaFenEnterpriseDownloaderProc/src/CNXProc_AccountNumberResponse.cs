/*
 * Describes a one-parameter response named AccountNumberResponse whose single argument must be a
 * non-null string. Each time a parameter is set, OnSet lets the base class handle the change. It
 * then builds a CProcedureParam for that index and throws CProcedureParamTypeException if the new
 * value fails its type check.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_AccountNumberResponse: CNXProcedureResponse 
  {
    #region Constructor

    public CNXProc_AccountNumberResponse()
        : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "AccountNumberResponse";
      MaxParams = 1;
      MinParams = 1;
    }    
    #endregion Constructor
     
    #region Methods

    protected override void OnSet(int index, object oldValue, object newValue)
    {
      base.OnSet(index, oldValue, newValue);
      CProcedureParam param = new CProcedureParam();
      // Stays null when the value is null, so the exception then reports no runtime type.
      Type type = null;
      if (newValue != null)
      {
        type = newValue.GetType();
      }
      switch (index)
      {
        case 0://"string accountNumber"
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
        return "string accountNumber";
      }
    }
    #endregion Methods
  }
}
