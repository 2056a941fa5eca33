/*
 * Defines a request named ConfigurationStringRequest with no parameters. Both bounds are set to
 * zero, and the signature uses the base class's no-parameter text.
 */
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_ConfigurationStringRequest : CNXProcedureRequest 
  {
    #region Constructor

    public CNXProc_ConfigurationStringRequest()
      : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "ConfigurationStringRequest";      
      MaxParams = 0;
      MinParams = 0;
    }     
    #endregion Constructor
     
    #region Methods

    protected override string SignatureParams
    {
      get
      {
        return SignatureNoParams;
      }
    }
    #endregion Methods
  }
}
