using CommonTools.Collections.Interfaces;

namespace BridaFen.Enterprise.Downloader.Panels
{
    /// <summary>
    /// Used for the definition of the name-values collection container for panel property values
    /// on incoming packages. 
    /// This interface inherits INamedValues because it is used within the context of packages.
    /// </summary>
    public interface IDeviceValues : INamedValues
    {
        /// <summary>
        /// Indicates if the object is empty.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Resets the object to the original state (when the object is just created).
        /// </summary>
        void Reset();
    }
}
