/*
 * Describes a request named Read that requires five parameters in a fixed order: bit addressing,
 * byte count and device address as bytes, then an int memory address and a string memory type.
 * OnSet runs the base logic first. It then sets up the expected type for the index and throws
 * CProcedureParamTypeException when the new value is null or fails the check.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_Read : CNXProcedureRequest 
  {
    #region Constructor

    public CNXProc_Read()
        : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "Read";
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
      // Indexes 0 to 2 are all byte and differ only by position; index 3 is int and index 4 is
      // string, matching SignatureParams. For example, a string placed at index 3 is checked
      // against typeof(int), not string.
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
          param.ParamType = typeof(byte);
          param.CanBeNull = false;
          break;          
        case 3:
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(int);
          param.CanBeNull = false;
          break;
        case 4:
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
        return "byte BitAddressing, byte ByteCount, byte DeviceAddress, int MemoryAddress, string MemoryType";
      }
    }
    #endregion Methods
  }
}
