using System;
using System.Runtime.InteropServices;


namespace BridaFen.Enterprise.Downloader.Panels.Session
{
    /// <summary>
    /// Interface for session results
    /// </summary>
    [Guid("6FEF2F95-A052-4932-BB4D-E146875EA960"), InterfaceType(ComInterfaceType.InterfaceIsDual)] 
    public interface IPanelSessionResults
    {
        /// <summary>
        /// Identification info for the panel that we were connected to
        /// </summary>
        IPanelID PanelID { get; }

        /// <summary>
        /// OEM code found on the panel we are connected to (only applies to NCP)
        /// 0 means OEM code was not part of the information download
        /// </summary>
        Int32 OEMCode { get; set; }

        /// <summary>
        /// Result of the last OEM code download attempted
        /// </summary>
        OEMRESULT OEMResult { get; set; }
        /// <summary>
        /// Result from the last session
        /// </summary>
        COMMRESULT SessionResult { get; set; }

        /// <summary>
        /// Verification value that failed if the session result was that verification was necessary
        /// </summary>
        string WrongVerificationVal { get; set; }

   
    }
}
