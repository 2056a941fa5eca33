/*
 * Represents a response named ReadResponse with one required, non-null IByteArray parameter named
 * Data. OnSet forwards each change to the base class and then validates index 0. When validation
 * fails, it throws CProcedureParamTypeException carrying this response, the expected param and the
 * supplied runtime type.
 */
using System;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_ReadResponse : CNXProcedureResponse 
  {
    #region Constructor

    public CNXProc_ReadResponse()
        : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "ReadResponse";
      MaxParams = 1;
      MinParams = 1;
    }       
    #endregion Constructor
     
    #region Methods

    protected override void OnSet(int index, object oldValue, object newValue)
    {
      base.OnSet(index, oldValue, newValue);
      CProcedureParam param = new CProcedureParam();
      // Left null for a null value, since GetType cannot be called on null.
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
        return "IByteArray Data";
      }
    }
    #endregion Methods
  }
}
