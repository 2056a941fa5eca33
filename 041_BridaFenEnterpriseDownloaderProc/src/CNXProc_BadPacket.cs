/*
 * Declares a response named BadPacket that carries no parameters. Both bounds are zero, and the
 * signature falls back to the base class's no-parameter text.
 */
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_BadPacket : CNXProcedureResponse 
  {
    #region Constructor

    public CNXProc_BadPacket()
        : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "BadPacket";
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
