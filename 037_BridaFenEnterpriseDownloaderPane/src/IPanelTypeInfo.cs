namespace BridaFen.Enterprise.Downloader.Panels
{
    /// <summary>
    /// Interface for panel type information
    /// </summary>
    public interface IPanelTypeInfo : IDeviceTypeInfo
    {
        /// <summary>
        /// Does the panel type support OEM codes?
        /// </summary>
        bool SupportsOEM { get; }
     
        /// <summary>
        /// BaudRate for this panel type when doing a Direct Connect session
        /// </summary>
        int DirectConnectBaudRate { get; }
        /// <summary>
        /// BaudRate for this panel type when doing a Modem session
        /// </summary>
        int ModemBaudRate { get; }
        /// <summary>
        /// Gets the Property IDs for this panel type, based off an alias
        /// </summary>
        string GetPropID(PanelPropertyAlias alias);
    }

    /// <summary>
    /// Aliases for panel properties whose IDs depend on the panel type
    /// </summary>
    public enum PanelPropertyAlias
    {
        /// <summary>
        /// Values are given explicitly so an alias keeps its number if the list is reordered or
        /// extended.
        /// </summary>
        AccountNumber = 0,
        AccountExtension = 1,
        Revision = 2,
        CultureCode = 3,
        DownloaderCode = 4,
        DealerCode = 5,

        // Names the callers use for the aliases above.
        PANEL_ACCT = AccountNumber,
        PANEL_LETTER = AccountNumber,
        ACCOUNT_EXT = AccountExtension,
        ACCOUNT_EXTENSION = AccountExtension,
        MAIN_FW = Revision,
        COMM_FW = Revision,
        XMT_FW = Revision,
        DOWNLOAD_CODE = DownloaderCode,
        DL_ENTRY = DownloaderCode,
        DEALER_CODE = DealerCode,
    }
}
