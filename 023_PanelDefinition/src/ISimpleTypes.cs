namespace PanelDefinition
{
	//
	// Collection of the Simple Types of a definition file
	//
	public interface ISimpleTypes : IObjectTypes
	{
	}

	//
	// Collection of the Complex Types of a definition file
	//
	public interface IComplexTypes : IObjectTypes
	{
	}

	//
	// Collection of the Object Group Types of a definition file
	//
	public interface IObjectGroupTypes : IObjectTypes
	{
	}

	//
	// Collection of the Device Types of a definition file
	//
	public interface IDeviceTypes : IObjectTypes
	{
	}
}
