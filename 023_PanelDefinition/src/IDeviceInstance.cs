namespace PanelDefinition
{
	/// <summary>
	/// A live device: properties, groups and child sub-devices.
	/// </summary>
	public interface IDeviceInstance : IObjectInstance
	{
		/// <summary>
		/// The instance indexer looks up by key, in the same way Contains does.
		/// </summary>
		IObjectInstance this[string key] { get; }
		bool Contains(string key);

		// 
		// Properties
		//
		IObjectInstances Properties { get; }

		//
		// Instance Groups
		//
		IObjectGroups ObjectGroups { get; }

		// 
		// Children SUb-Devices -properties of a sub-device live in .Properties, but children 'other' 'non-properties'  and Sub-Devices live here
		//
		IDeviceInstances SubDevices { get; }

		//
		// The Instantiation of the children device attributes
		//
		IDeviceDefinitions SupportedSubDevices { get; }
	}
}
