namespace PanelDefinition
{
	//
	// The Type of a Device, a Complex Type with groups and supported sub-devices
	//
	public interface IDeviceType : IComplexType
	{
		/// <summary>
		/// Device types add groups, attributes and supported sub-device definitions to a complex
		/// type.
		/// </summary>
		IObjectDefGroups ObjectGroups { get; }
		ICDDAttributes Attributes { get; }
		IDeviceDefinitions SupportedSubDevices { get; }
	}
}
