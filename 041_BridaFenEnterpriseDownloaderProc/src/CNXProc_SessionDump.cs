/*
 * Declares a response named SessionDump that carries no parameters. Both bounds are zero, and the
 * signature uses the base class's no-parameter text.
 */
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_SessionDump : CNXProcedureResponse 
  {
    #region Constructor

    public CNXProc_SessionDump()
        : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "SessionDump";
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
