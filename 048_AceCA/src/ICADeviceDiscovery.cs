namespace Ace.CA {
    using System;
    using System.Net.NetworkInformation;

    /// <summary>
    /// Provides basic information about the CA device.
    /// </summary>
    public interface ICADeviceDiscovery {
        /// <summary>
        /// Gets type of the device.
        /// </summary>
        CADeviceType DeviceType { get; }

        /// <summary>
        /// Gets name of the device.
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Gets model of the device.
        /// </summary>
        string Model { get; }

        /// <summary>
        /// Gets version of the device.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets identification number of the device.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Gets physical address of the device.
        /// </summary>
        PhysicalAddress Mac { get; }

        /// <summary>
        /// Gets encryption mode of the user passwords.
        /// </summary>
        EncryptionMode EncryptionMode { get; }
    }
}
