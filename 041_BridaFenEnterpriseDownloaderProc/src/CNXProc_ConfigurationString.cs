/*
 * Describes a response named ConfigurationString that carries four to six parameters, each
 * validated as it is set. OnSet passes the change to the base class first. It then fills a
 * CProcedureParam with the expected type and nullability for the index and throws
 * CProcedureParamTypeException when the value fails that check. The order in SignatureParams
 * matches the switch, so the signature text and the validation rules must be edited together.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_ConfigurationString : CNXProcedureResponse 
  {
    #region Constructor

    public CNXProc_ConfigurationString()
        : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "ConfigurationString";      
      MaxParams = 6;
      // With a minimum of four and a maximum of six, a four-parameter message fills indexes 0 to 3
      // only, leaving out OEMCode and countryCode.
      MinParams = 4;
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
        case 0://"string manufacturersCode"
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(string);
          param.CanBeNull = false;
          break;
        case 1://"string productCode"
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(string);
          param.CanBeNull = false;
          break;
        case 2://"string revisionLevel"
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(string);
          param.CanBeNull = false;
          break;
        case 3://"int bufferSize"
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(int);
          param.CanBeNull = false;
          break;
        case 4://"byte OEMCode"
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(byte);
          param.CanBeNull = false;
          break;
        case 5://"string countryCode";
          param.ID = index.ToString();
          param.Index = index;
          param.ParamType = typeof(string);
          // Only countryCode accepts null; every other index here sets CanBeNull to false.
          param.CanBeNull = true;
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
        return "string manufacturersCode, string productCode, string revisionLevel, int bufferSize, byte OEMCode, string countryCode";
      }
    }
    #endregion Methods
  }
}
