using System;

namespace BridaFen.Enterprise.Downloader.Panels
{
    /// <summary>
    /// Interface for typeresolver
    /// Takes a type info and values and validates if that type is compatible
    /// </summary>
    public interface IDeviceTypeResolver
    {
        /// <summary>
        /// Type info of the device
        /// </summary>
        IDeviceTypeInfo DeviceTypeInfo { get; set; }
        /// <summary>
        /// values
        /// </summary>
        IDeviceValues DeviceValues { get; }
        /// <summary>
        /// Does the TypeInfo match the Values?
        /// </summary>
        bool IsValid { get; }
    }
}
