/*
 * Represents a response named PhysicalOffsetReadResponse carrying one non-null IByteArray called
 * Data. On each set, OnSet runs the base logic and then validates index 0 against IByteArray. It
 * throws CProcedureParamTypeException when the value is null or of another type.
 */
using System;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_PhysicalOffsetReadResponse : CNXProcedureResponse 
  {
    #region Constructor

    public CNXProc_PhysicalOffsetReadResponse()
      : base()
    {
    }
    protected override void Init()
    {
      base.Init();
      Name = "PhysicalOffsetReadResponse";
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
        case 0:
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(IByteArray);
          param.CanBeNull = false;
          break;
      }
      // ValidateType receives newValue itself, so the captured runtime type is used only to report
      // the failure.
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
