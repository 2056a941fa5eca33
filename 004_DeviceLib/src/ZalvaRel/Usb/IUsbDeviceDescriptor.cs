using System;

namespace ZalvaRel.Usb
{
    /// <summary>
    /// The standard USB device descriptor of a device, as UsbDevice.GetDeviceDescriptor reads it
    /// from the device's hub.
    /// </summary>
    public interface IUsbDeviceDescriptor
    {
        Version UsbVersion { get; }
        byte DeviceClass { get; }
        byte DeviceSubClass { get; }
        byte DeviceProtocol { get; }
        byte MaxPacketSize0 { get; }
        int Vendor { get; }
        int Product { get; }
        Version DeviceVersion { get; }
        byte ManufacturerIndex { get; }
        byte ProductIndex { get; }
        byte SerialNumberIndex { get; }
        byte ConfigurationsCount { get; }
    }
}
