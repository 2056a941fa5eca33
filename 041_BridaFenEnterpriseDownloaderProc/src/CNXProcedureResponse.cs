/*
 * Common base for these response procedures, adding nothing beyond a constructor that calls the
 * base one.
 */
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Procedures.NX_Procedures
{
  public abstract class CNXProcedureResponse : CProcedureResponse
  {
    #region Constructor

    public CNXProcedureResponse()
        : base()
    {}
    #endregion Constructor
  }
}
