/*
 * Describes a request named Write that requires five parameters: bit addressing and device address
 * as bytes, an int memory address, a string memory type and the IByteArray data to write. OnSet
 * lets the base class act first. It then sets up the expected type for the index and throws
 * CProcedureParamTypeException if the value is null or does not match.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_Write : CNXProcedureRequest 
  {
    #region Constructor

    public CNXProc_Write()
        : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "Write";
      MaxParams = 5;
      MinParams = 5;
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
      // Unlike Read, there is no byte count here; the layout is byte, byte, int, string,
      // IByteArray. Positions past index 0 therefore carry different fields in Read and Write.
      switch (index)
      {
        case 0:
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(byte);
          param.CanBeNull = false;
          break;
        case 1:
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(byte);
          param.CanBeNull = false;
          break;
        case 2:
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(int);
          param.CanBeNull = false;
          break;
        case 3:
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(string);
          param.CanBeNull = false;
          break;
        case 4:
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
        return "byte BitAddressing, byte DeviceAddress, int MemoryAddress, string MemoryType, IByteArray data";
      }
    }
    #endregion Methods
  }
}
