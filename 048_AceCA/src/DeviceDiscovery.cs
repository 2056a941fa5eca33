/*
 * Read-only view over a discovery reply message. Each property reads its field on demand,
 * returning null, or None for enums, when the message does not mark that field as supported.
 * String fields are stripped of trailing NUL padding.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Ace.CA
{
	/// <summary>Discovery object containing device identification.</summary>
	/// <threadsafety static="true" instance="false"/>
	internal class DeviceDiscovery : ICADeviceDiscovery
	{
		private readonly IMessage response;

		internal DeviceDiscovery(IMessage discoveryResponse)
		{
			response = discoveryResponse;
		}

		CADeviceType ICADeviceDiscovery.DeviceType
		{
			get
			{
				// Only the two known model strings map to a device type; any other or missing
				// model yields None.
				switch (GetStringProperty("model"))
				{
				case "CC5":
					return CADeviceType.Concord5;
				case "AIOUS":
					return CADeviceType.AllInOne;
				}
				return CADeviceType.None;
			}
		}

		string ICADeviceDiscovery.DeviceName
		{
			get
			{
				return GetStringProperty("name");
			}
		}

		string ICADeviceDiscovery.Model
		{
			get
			{
				return GetStringProperty("model");
			}
		}

		string ICADeviceDiscovery.Version
		{
			get
			{
				return GetStringProperty("version");
			}
		}

		string ICADeviceDiscovery.SerialNumber
		{
			get
			{
				return GetStringProperty("serial");
			}
		}

		PhysicalAddress ICADeviceDiscovery.Mac
		{
			get
			{
				if (response.GetPropertyStatus("MAC", 0) != PropertyStatus.IsSupported)
					return null;
				var value = (byte[])response.GetProperty("MAC", 0, typeof(byte[]));
				// A MAC of all zero bytes is reported as null, the same as an unsupported field.
				if (value.All(b => b == 0))
					return null;
				return new PhysicalAddress(value);
			}
		}

		EncryptionMode ICADeviceDiscovery.EncryptionMode
		{
			get
			{
				if (response.GetPropertyStatus("encryption", 0) != PropertyStatus.IsSupported)
					return EncryptionMode.None;
				// The raw integer is cast without validation, so unknown codes pass through as
				// unnamed enum values.
				var mode = (int)response.GetProperty("encryption", 0, typeof(int));
				return (EncryptionMode)mode;
			}
		}

		private string GetStringProperty(string name)
		{
			if (response.GetPropertyStatus(name, 0) != PropertyStatus.IsSupported)
				return null;
			var value = (string)response.GetProperty(name, 0, typeof(string));
			// Trailing NULs are removed, so a padded "CC5\0\0" compares equal to "CC5" in
			// DeviceType.
			return value.TrimEnd('\0');
		}
	}
}
