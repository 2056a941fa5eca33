using System;
using System.Runtime.InteropServices;

namespace BridaFen.Enterprise.Downloader.Panels.Session
{
    /// <summary>
    /// Session interface that also acts a a data container for all session related settings and results
    /// </summary>
    [Guid("B5E524CA-234A-4466-8EEF-F18104A13204"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPanelSession
    {

        /// <summary>
        /// Settings to use for this session
        /// </summary>
        IPanelSessionSettings Settings { get; set; }
        /// <summary>
        /// The current results obtained in the session
        /// </summary>
        IPanelSessionResults Results { get; }

        /// <summary>
        /// In this implementation the session Reset does nothing, so results are not cleared by
        /// calling it.
        /// </summary>
        void Reset();
    }
}
