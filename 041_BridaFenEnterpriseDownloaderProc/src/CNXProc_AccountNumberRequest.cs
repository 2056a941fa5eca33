/*
 * Defines a request named AccountNumberRequest that takes no parameters. Init fixes both parameter
 * bounds at zero, and the signature falls back to the base class's no-parameter text.
 */
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_AccountNumberRequest : CNXProcedureRequest 
  {
    #region Constructor

    public CNXProc_AccountNumberRequest()
      : base()
    {
    }
    protected override void Init()
    {
      // Runs first, so the name and bounds assigned below replace any that the base sets.
      base.Init();
      Name = "AccountNumberRequest";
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
