namespace PanelDefinition
{
	//
	// The definition of a panel: a device definition that can be listed among the panel definitions.
	//
	public interface IPanelDefinition : IDeviceDefinition
	{
	}

	//
	// An instance of a panel definition.
	//
	public interface IPanelInstance : IDeviceInstance
	{
	}
}
