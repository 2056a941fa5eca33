namespace BridaFen.Enterprise.Downloader.Panels
{
    /// <summary>
    /// Interface for a culturecode resolver.
    /// Takes a culture code and culture code values and validates if that culture code is compatible
    /// </summary>
    public interface ICultureCodeResolver
    {
        /// <summary>
        /// The culture code in question
        /// </summary>
        string CultureCode { get; set; }
        /// <summary>
        /// The values
        /// </summary>
        IDeviceValues PanelValues { get; }
        /// <summary>
        /// Does the CultureCode match the Values?
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Takes the culture code and values as arguments, so it can be used without setting
        /// CultureCode or PanelValues first.
        /// </summary>
        bool ValuesAreCompatible(string sCultureCode, IDeviceValues values);   // Function should be static to the object.
    }
}
