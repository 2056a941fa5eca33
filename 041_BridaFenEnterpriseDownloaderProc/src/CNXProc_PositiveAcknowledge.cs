/*
 * Declares a response named PositiveAcknowledge with no parameters. Both bounds are zero, and the
 * signature uses the base class's no-parameter text.
 */
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public class CNXProc_PositiveAcknowledge : CNXProcedureResponse 
  {
    #region Constructor

    public CNXProc_PositiveAcknowledge()
        : base()
    {}
    protected override void Init()
    {
      base.Init();
      Name = "PositiveAcknowledge"; 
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
