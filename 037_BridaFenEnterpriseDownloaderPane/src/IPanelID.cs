using System;
using System.Runtime.InteropServices;


namespace BridaFen.Enterprise.Downloader.Panels
{
    /// <summary>
    /// The fixed GUID and dual interface type are the COM identity of this interface, so changing
    /// either breaks COM callers bound to it.
    /// </summary>
    [Guid("D9AF1273-FA91-410f-8598-DEE4CC6865C8"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPanelID
    {
        /// <summary>
        /// Panel type information
        /// </summary>
        IPanelTypeInfo Type { get; set; }
        /// <summary>
        /// Account number for the panel
        /// </summary>
        string AccountNumber { get; set; }
        /// <summary>
        /// Account number extension
        /// </summary>
        string AccountExtension { get; set; }
        /// <summary>
        /// Serial Number for the panel
        /// </summary>
        string SerialNumber { get; set; }

    }
}
