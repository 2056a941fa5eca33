/*
 * Describes a request named PhysicalOffsetRead that requires exactly five parameters: a byte
 * count, an int memory address, a string memory type and two sequence bytes. OnSet lets the base
 * class see the change. It then sets up the expected type for the index and throws
 * CProcedureParamTypeException if the value is null or fails the check.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_PhysicalOffsetRead : CNXProcedureRequest 
  {
    #region Constructor

    public CNXProc_PhysicalOffsetRead()
      : base()
    {
    }
    protected override void Init()
    {
      base.Init();
      Name = "PhysicalOffsetRead";
      MaxParams = 5;
      MinParams = 5;
    }          
    #endregion Constructor
     
    #region Methods

    protected override void OnSet(int index, object oldValue, object newValue)
    {      
      // The base call comes before the type check, so it receives the new value even when the
      // check then throws.
      base.OnSet(index, oldValue, newValue);
      CProcedureParam param = new CProcedureParam();
      Type type = null;
      if (newValue != null)
      {
        type = newValue.GetType();
      }
      // Cases follow the signature order: 0 ByteCount byte, 1 MemoryAddress int, 2 MemoryType
      // string, 3 SequenceByteCount byte, 4 SequenceOffset byte. Reordering one without the other
      // makes the signature describe the wrong types.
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
          param.ParamType = typeof(int);
          param.CanBeNull = false;
          break;
        case 2:
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(string);
          param.CanBeNull = false;
          break;
        case 3:
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(byte);
          param.CanBeNull = false;
          break;
        case 4:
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
        return "byte ByteCount, int MemoryAddress, string MemoryType, byte SequenceByteCount, byte SequenceOffset";
      }
    }
    #endregion Methods
  }
}
