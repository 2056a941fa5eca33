/*
 * Represents a response named GlobalStatusResponse holding a single non-null IByteArray, shown in
 * the signature as Data. OnSet calls the base class first and then type-checks the value at index
 * 0. It raises CProcedureParamTypeException when the value is null or not of the expected type.
 */
using System;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_GlobalStatusResponse : CNXProcedureResponse 
  {
    #region Constructor

    public CNXProc_GlobalStatusResponse()
        : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "GlobalStatusResponse";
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
      // Any index other than 0 leaves the param as newly constructed before it is validated.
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
