/*
 * Common base for these request procedures. Its Init calls the base version and then sets Timeout
 * to 5000.
 */
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public abstract class CNXProcedureRequest : CProcedureRequest
  {
    #region Constructor

    public CNXProcedureRequest()
        : base()
    {
    }
    protected override void Init()
    {
      base.Init();
      Timeout = 5000;
    }

    #endregion Constructor
  }
}
