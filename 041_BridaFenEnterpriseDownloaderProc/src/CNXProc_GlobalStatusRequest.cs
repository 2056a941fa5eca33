/*
 * Builds a request named GlobalStatusRequest that needs exactly two byte parameters, Partition
 * then BroadcastNumber. OnSet defers to the base class and then checks the new value against the
 * byte type for its index. It throws CProcedureParamTypeException on a mismatch or a null.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_GlobalStatusRequest : CNXProcedureRequest 
  {
    #region Constructor

    public CNXProc_GlobalStatusRequest()
        : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "GlobalStatusRequest";
      MaxParams = 2;
      MinParams = 2;
    }      
    #endregion Constructor
     
    #region Methods

    protected override void OnSet(int index, object oldValue, object newValue)
    {      
      base.OnSet(index, oldValue, newValue);
      CProcedureParam param = new CProcedureParam();
      // Captured before the switch so the exception can report the type actually supplied, or
      // null.
      Type type = null;
      if (newValue != null)
      {
        type = newValue.GetType();
      }
      // Both indexes get identical rules, so only the position, which follows the signature order,
      // tells the two bytes apart.
      switch (index)
      {        
        case 0://Partition
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(byte);
          param.CanBeNull = false;
          break;
        case 1://BroadcastNumber
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(byte);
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
        return "byte Partition, byte BroadcastNumber";
      }
    }
    #endregion Methods
  }
}
