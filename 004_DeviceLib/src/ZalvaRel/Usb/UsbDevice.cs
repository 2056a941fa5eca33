/*
 * Locates a USB device on its parent hub and reads its device descriptor through Windows SetupAPI,
 * the configuration manager and hub IOCTLs. GetDeviceLocation resolves a device interface path:
 * SetupAPI gives the device's driver key and its parent's instance ID, the parent ID becomes an
 * openable hub path, and hub ports are queried until one reports the same driver key.
 * GetDeviceDescriptor takes the resulting UsbLocation (hub path plus one-based port), reopens the
 * hub and asks that port for its descriptor. Unmanaged buffers and handles are released in finally
 * blocks or using statements before each method returns.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace ZalvaRel.Usb
{
    public static class UsbDevice
    {
        public static IUsbDeviceDescriptor GetDeviceDescriptor(string path)
        {
            // Two steps with separate hub opens: the location lookup opens the hub to scan ports
            // and closes it, then the overload below opens it again for the descriptor.
            return GetDeviceDescriptor(GetDeviceLocation(path));
        }

        public static IUsbDeviceDescriptor GetDeviceDescriptor(UsbLocation location)
        {
            // The hub handle only has to live for the single IOCTL, so the descriptor is copied
            // out into a managed wrapper before the using block disposes it.
            using (SafeFileHandle hubHandle = OpenHubDevice(location.HubDevicePath))
            { 
                return new UsbDeviceDescriptor(GetNodeConnectionInformationEx(hubHandle, location.Port).DeviceDescriptor);
            }
        }

        public static UsbLocation GetDeviceLocation(string path)
        {
            string driver = null;
            string parentPath = null;

            // The lambda writes into the captured locals, because the SetupAPI handles it reads
            // from are valid only while AccessDeviceDetails is running.
            Action<IntPtr, NativeMethods.SP_DEVINFO_DATA> deviceAction = (deviceInfoSet, devInfoData) =>
            {
                driver = GetDeviceStringProperty(deviceInfoSet, devInfoData, NativeMethods.SPDRP.DRIVER);
                uint ptrParent = GetParentDeviceId(devInfoData.DevInst);
                parentPath = GetDeviceId(ptrParent);
            };

            AccessDeviceDetails(path, deviceAction);

            // Builds an interface path from the parent's instance ID by swapping backslashes for
            // '#' and adding a prefix and a fixed GUID suffix; for example an ID "A\B\C" becomes
            // \\?\A#B#C#{...}, which OpenHubDevice can pass to CreateFile.
            string hubPath = @"\\?\" + parentPath.Replace('\\', '#') + "#{f18a0e88-c30c-11d0-8815-00a0c906bed8}";
            // The device is matched to its port by driver key name, so the port number is only as
            // good as that string comparison.
            int port = GetDevicePort(hubPath, driver);

            return new UsbLocation(hubPath, port);
        }

        // Helper methods

        private static int GetDevicePort(string hubPath, string deviceDriver)
        {
            using (SafeFileHandle hubHandle = OpenHubDevice(hubPath))
            {
                NativeMethods.USB_HUB_NODE_INFORMATION hubInfo = GetHubInfo(hubHandle);
                // Hub ports are numbered from 1 up to bNumberOfPorts inclusive, so a hub reporting
                // 4 ports is asked about ports 1, 2, 3 and 4.
                for (int port = 1; port <= hubInfo.bNumberOfPorts; ++port)
                {
                    NativeMethods.USB_NODE_CONNECTION_INFORMATION_EX connectionInfo = GetNodeConnectionInformationEx(hubHandle, port);
                    if (connectionInfo.ConnectionStatus == NativeMethods.USB_CONNECTION_STATUS.DeviceConnected)
                    {
                        // The driver key is fetched only for ports with a connected device, and
                        // the comparison ignores case.
                        if (StringComparer.InvariantCultureIgnoreCase.Equals(deviceDriver, GetNodeConnectionDriverKeyName(hubHandle, port)))
                        {
                            return connectionInfo.ConnectionIndex;
                        }
                    }
                }
            }
            // No port matched; because real ports start at 1, a result of 0 marks a failed search
            // rather than a port.
            return 0;
        }

        private static uint GetParentDeviceId(uint deviceHandle)
        {
            uint ptrParent = 0;
            // Any nonzero configuration manager return code is treated as failure, and only the
            // function name goes into the exception message.
            if (NativeMethods.CM_Get_Parent(out ptrParent, deviceHandle, 0) != 0)
            {
                throw new InvalidOperationException("CM_Get_Parent");
            }
            return ptrParent;
        }

        private static string GetDeviceId(uint ptrParent)
        {
            int bufferLen;
            if (NativeMethods.CM_Get_Device_ID_Size(out bufferLen, ptrParent, 0) != 0)
            {
                throw new InvalidOperationException("CM_Get_Device_ID_Size");
            }

            // The reported size does not count the terminator, so two extra bytes are allocated;
            // with a 20-character ID the buffer is 22 bytes and 21 is passed as its length.
            IntPtr ptrBuffer = Marshal.AllocHGlobal(bufferLen + 2);
            try
            {
                if (NativeMethods.CM_Get_Device_ID(ptrParent, ptrBuffer, bufferLen + 1, 0) != 0)
                {
                    throw new InvalidOperationException("CM_Get_Device_ID");
                }

                // Writes the terminator at offset bufferLen, right after the last ID character, so
                // the ANSI conversion below stops at the ID's reported length.
                Marshal.WriteByte(ptrBuffer, bufferLen, 0);

                return Marshal.PtrToStringAnsi(ptrBuffer);
            }
            finally
            {
                Marshal.FreeHGlobal(ptrBuffer);
            }
        }

        private static NativeMethods.USB_HUB_NODE_INFORMATION GetHubInfo(SafeFileHandle hubHandle)
        {
            int size = Marshal.SizeOf(typeof(NativeMethods.USB_HUB_NODE_INFORMATION));
            IntPtr ptrInput = Marshal.AllocHGlobal(size);
            try
            {
                int bytesReturned;
                // The same unmanaged block serves as both input and output buffer, so the
                // structure read back below is whatever the driver wrote into it.
                if (!NativeMethods.DeviceIoControl(hubHandle, NativeMethods.IOCTL_USB_GET_NODE_INFORMATION, ptrInput, size, ptrInput, size, out bytesReturned, IntPtr.Zero))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                return (NativeMethods.USB_HUB_NODE_INFORMATION)Marshal.PtrToStructure(ptrInput, typeof(NativeMethods.USB_HUB_NODE_INFORMATION));
            }
            finally
            {
                Marshal.FreeHGlobal(ptrInput);
            }
        }

        private static NativeMethods.USB_NODE_CONNECTION_INFORMATION_EX GetNodeConnectionInformationEx(SafeFileHandle hubHandle, int port)
        {
            int size = Marshal.SizeOf(typeof(NativeMethods.USB_NODE_CONNECTION_INFORMATION_EX));
            IntPtr ptrInput = Marshal.AllocHGlobal(size);
            try
            {
                // The port number is placed in ConnectionIndex before the call because the hub
                // uses it to select which port to describe; the call then overwrites the block
                // with that port's data.
                Marshal.StructureToPtr(new NativeMethods.USB_NODE_CONNECTION_INFORMATION_EX { ConnectionIndex = port }, ptrInput, true);

                int bytesReturned;
                if (!NativeMethods.DeviceIoControl(hubHandle, NativeMethods.IOCTL_USB_GET_NODE_CONNECTION_INFORMATION_EX, ptrInput, size, ptrInput, size, out bytesReturned, IntPtr.Zero))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                return (NativeMethods.USB_NODE_CONNECTION_INFORMATION_EX)Marshal.PtrToStructure(ptrInput, typeof(NativeMethods.USB_NODE_CONNECTION_INFORMATION_EX));
            }
            finally
            {
                Marshal.FreeHGlobal(ptrInput);
            }
        }

        private static string GetNodeConnectionDriverKeyName(SafeFileHandle hubHandle, int port)
        {
            int size = Marshal.SizeOf(typeof(NativeMethods.USB_NODE_CONNECTION_DRIVERKEY_NAME));
            IntPtr ptrInput = Marshal.AllocHGlobal(size);
            try
            {
                // As with connection information, ConnectionIndex chooses the port, and the same
                // buffer returns the name.
                Marshal.StructureToPtr(new NativeMethods.USB_NODE_CONNECTION_DRIVERKEY_NAME { ConnectionIndex = port }, ptrInput, true);

                int bytesReturned;
                if (!NativeMethods.DeviceIoControl(hubHandle, NativeMethods.IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME, ptrInput, size, ptrInput, size, out bytesReturned, IntPtr.Zero))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                NativeMethods.USB_NODE_CONNECTION_DRIVERKEY_NAME result = ((NativeMethods.USB_NODE_CONNECTION_DRIVERKEY_NAME)Marshal.PtrToStructure(ptrInput, typeof(NativeMethods.USB_NODE_CONNECTION_DRIVERKEY_NAME)));
                // The structure has a fixed size, so the returned name is limited to whatever its
                // marshalled DriverKeyName field can hold.
                return result.DriverKeyName;
            }
            finally
            {
                Marshal.FreeHGlobal(ptrInput);
            }
        }

        private static SafeFileHandle OpenHubDevice(string hubDevicePath)
        {
            SafeFileHandle hubHandle = NativeMethods.CreateFile(hubDevicePath, /*GENERIC_WRITE*/0x40000000,  /*FILE_SHARE_WRITE*/ 0x00000002, IntPtr.Zero, /*OPEN_EXISTING*/ 0x00000003, /*normal*/ 0x00000000, IntPtr.Zero);
            // The last error is read straight after CreateFile, before any other call can
            // overwrite it, so the exception reports the open failure itself.
            int error = Marshal.GetLastWin32Error();
            if (hubHandle.IsInvalid)
            { 
                throw new Win32Exception(error);
            }
            return hubHandle;
        }

        private static string GetDeviceStringProperty(IntPtr deviceInfoSet, NativeMethods.SP_DEVINFO_DATA devInfoData, NativeMethods.SPDRP property)
        {
            Int32 type = 0;
            Int32 requiredSize = 0;

            // First call just to get the required buffer size.
            if (!NativeMethods.SetupDiGetDeviceRegistryProperty(deviceInfoSet, ref devInfoData, property, ref type, IntPtr.Zero, 0, ref requiredSize))
            {
                Marshal.ThrowExceptionForHR(Marshal.GetLastWin32Error());
            }
            // Only plain string properties are accepted; any other registry type stops here before
            // a buffer is allocated.
            if (type != NativeMethods.REG_SZ)
                throw new InvalidCastException();

            IntPtr buffer = Marshal.AllocHGlobal(requiredSize);
            try
            {
                if (!NativeMethods.SetupDiGetDeviceRegistryProperty(deviceInfoSet, ref devInfoData, property, ref type, buffer, requiredSize, ref requiredSize))
                {
                    Marshal.ThrowExceptionForHR(Marshal.GetLastWin32Error());
                }
                // The buffer is read as a null-terminated string in the platform's default
                // character set and copied into a managed string before the buffer is freed.
                return Marshal.PtrToStringAuto(buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Opens the interface path in a temporary device information set and hands the set plus
        /// its device data to the callback; both are destroyed when this returns, so the callback
        /// must not keep them.
        /// </summary>
        private static void AccessDeviceDetails(string path, Action<IntPtr, NativeMethods.SP_DEVINFO_DATA> action)
        {
            IntPtr deviceInfoSet = IntPtr.Zero;
            try
            {
                // Starts from an empty set not bound to any setup class, so opening the interface
                // below adds exactly the one device named by path.
                deviceInfoSet = NativeMethods.SetupDiCreateDeviceInfoList(IntPtr.Zero, IntPtr.Zero);
                if (deviceInfoSet == IntPtr.Zero)
                {
                    Marshal.ThrowExceptionForHR(Marshal.GetLastWin32Error());
                }

                bool interfaceOpened = false;
                NativeMethods.SP_DEVICE_INTERFACE_DATA interfaceData = new NativeMethods.SP_DEVICE_INTERFACE_DATA();
                interfaceData.cbSize = (uint)Marshal.SizeOf(interfaceData);
                try
                {
                    interfaceOpened = NativeMethods.SetupDiOpenDeviceInterface(deviceInfoSet, path, 0, ref interfaceData);

                    if (!interfaceOpened)
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }

                    // First time we don't have the required buffer size. We know what we want from the call so we only
                    // must wrap the unmanage pointer in marshalling code
                    uint requiredSize = 0;
                    NativeMethods.SP_DEVINFO_DATA devInfoData = new NativeMethods.SP_DEVINFO_DATA();
                    devInfoData.cbSize = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(devInfoData);
                    // The detail buffer itself is never requested; this call only fills
                    // devInfoData, which is set even when it reports an insufficient buffer.
                    if (!NativeMethods.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, IntPtr.Zero, 0, ref requiredSize, ref devInfoData))
                    {
                        int errorCode = Marshal.GetLastWin32Error();
                        // ERROR_INSUFFICIENT_BUFFER is 122, defined in winerror.h
                        // SetupDiGetDeviceInterfaceDetail has set requiredSize output param to be the required size.
                        if (errorCode != 122)
                        {
                            throw new Win32Exception(errorCode);
                        }
                    }

                    // The callback runs only after both the interface open and the detail query
                    // have succeeded.
                    action(deviceInfoSet, devInfoData);
                }
                finally
                {
                    // Cleanup runs in reverse order of creation: the interface entry is removed
                    // first, then the whole set is destroyed in the outer finally.
                    if (interfaceOpened)
                    {
                        NativeMethods.SetupDiDeleteDeviceInterfaceData(deviceInfoSet, ref interfaceData);
                    }
                }
            }
            finally
            {
                if (deviceInfoSet != IntPtr.Zero)
                {
                    NativeMethods.SetupDiDestroyDeviceInfoList(deviceInfoSet);
                }
            }
        }
    }

    /// <summary>
    /// Read-only view over a copied native descriptor; every interface member reads a field of that
    /// one stored value.
    /// </summary>
    internal sealed class UsbDeviceDescriptor : IUsbDeviceDescriptor
    { 
        private readonly NativeMethods.USB_DEVICE_DESCRIPTOR descriptor;
        
        internal UsbDeviceDescriptor(NativeMethods.USB_DEVICE_DESCRIPTOR descriptor)
        {
            this.descriptor = descriptor;
        }

        /// <summary>
        /// The high byte becomes the major number and the low byte the minor, so 0x0200 gives
        /// version 2.0.
        /// </summary>
        Version IUsbDeviceDescriptor.UsbVersion { get { return new Version(descriptor.bcdUSB >> 8, descriptor.bcdUSB & 0xFF); } }
        byte IUsbDeviceDescriptor.DeviceClass { get { return descriptor.bDeviceClass; } }
        byte IUsbDeviceDescriptor.DeviceSubClass { get { return descriptor.bDeviceSubClass; } }
        byte IUsbDeviceDescriptor.DeviceProtocol { get { return descriptor.bDeviceProtocol; } }
        byte IUsbDeviceDescriptor.MaxPacketSize0 { get { return descriptor.bMaxPacketSize0; } }        
        /// <summary>
        /// Vendor and product IDs are widened to int for the interface.
        /// </summary>
        int IUsbDeviceDescriptor.Vendor { get { return descriptor.idVendor; } }
        int IUsbDeviceDescriptor.Product { get { return descriptor.idProduct; } }
        /// <summary>
        /// Splits the device release number the same way as UsbVersion.
        /// </summary>
        Version IUsbDeviceDescriptor.DeviceVersion { get { return new Version(descriptor.bcdDevice >> 8, descriptor.bcdDevice & 0xFF); } }
        byte IUsbDeviceDescriptor.ManufacturerIndex { get { return descriptor.iManufacturer; } }
        byte IUsbDeviceDescriptor.ProductIndex { get { return descriptor.iProduct; } }
        byte IUsbDeviceDescriptor.SerialNumberIndex { get { return descriptor.iSerialNumber; } }
        byte IUsbDeviceDescriptor.ConfigurationsCount { get { return descriptor.bNumConfigurations; } }
    }

    /// <summary>
    /// Identifies a device position as a hub interface path plus a one-based port number, where 0
    /// means no port was found.
    /// </summary>
    public struct UsbLocation
    {
        private string hubDevicePath;
        private int port;

        public UsbLocation(string hubDevicePath, int port)
        {
            this.hubDevicePath = hubDevicePath;
            this.port = port;
        }

        public string HubDevicePath { get { return this.hubDevicePath; } }

        public int Port { get { return this.port; } }

        public static bool operator ==(UsbLocation left, UsbLocation right)
        {
            if (object.ReferenceEquals(left, right))
                return true;
            if ((object)left == null || (object)right == null)
                return false;
            // Hub paths are compared ordinally ignoring case and ports must be equal, so two
            // locations differing only in path letter case are the same.
            return StringComparer.OrdinalIgnoreCase.Equals(left.HubDevicePath, right.HubDevicePath) && left.port == right.port;
        }

        public static bool operator !=(UsbLocation left, UsbLocation right)
        {
            return !(left == right);
        }

        public override int GetHashCode()
        {
            // Hashes the path with the same case-insensitive comparer that equality uses, so equal
            // locations always produce equal hash codes; a null path contributes 0.
            return (hubDevicePath == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(hubDevicePath)) ^ port;
        }

        public override bool Equals(object obj)
        {
            // Anything that is not a UsbLocation, including null, is unequal; other values go to
            // the == operator.
            if (obj == null || !(obj is UsbLocation))
                return false;
            return this == (UsbLocation)obj;
        }
    }
}
