namespace Ace.CA {
    using System;

    /// <summary>
    /// Describes the purpose for establishing connection to the panel (i.e. logging in).
    /// </summary>
    [Flags]
    public enum CALoginPurpose {

        /// <summary>
        /// No purpose was supplied.
        /// </summary>
        None = 0,
        /// <summary>
        /// Used for uploading of the panel configuration.
        /// </summary>
        Upload = 0x01,
        /// <summary>
        /// Used for downloading of the panel configuration.
        /// </summary>
        Download = 0x02,
        /// <summary>
        /// Used for controlling of the configured area state.
        /// </summary>
        Control = 0x04,
        /// <summary>
        /// Used for monitoring status of the panel.
        /// </summary>
        Monitor = 0x08,
        /// <summary>
        /// Used for diagnostics of the panel.
        /// </summary>
        Diagnostics = 0x10,
        /// <summary>
        /// Used for viewing logs.
        /// </summary>
        LogView = 0x20,
        /// <summary>
        /// Used for identifying the panel and reading its configuration.
        /// </summary>
        DeviceDetection = Upload,
        /// <summary>
        /// Used by the installer or downloader for reading and writing the panel configuration.
        /// </summary>
        InstallerDownloaderAccess = Upload | Download
    }
}
