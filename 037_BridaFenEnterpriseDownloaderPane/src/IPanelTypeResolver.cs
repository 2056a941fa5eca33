namespace BridaFen.Enterprise.Downloader.Panels
{
    /// <summary>
    /// Interface for typeresolver
    /// Takes a panel type and panel values and validates if that panel type is compatible
    /// </summary>
    public interface IPanelTypeResolver
    {
        /// <summary>
        /// The panel type in question
        /// </summary>
        IPanelTypeInfo PanelTypeInfo { get; set; }
        /// <summary>
        /// The values
        /// </summary>
        IDeviceValues PanelValues { get; }
        /// <summary>
        /// Does the PanelType match the Values?
        /// </summary>
        bool IsValid { get; }
        /// <summary>
        /// Takes the type and values as arguments, so it can be used without setting PanelTypeInfo
        /// or PanelValues first.
        /// </summary>
        bool ValuesAreCompatible(IPanelTypeInfo panelType, IDeviceValues values);   // Function should be static to the object.

    }
}
