namespace PanelDefinition
{
	//
	// A conditional 'DynamicObjectManager': its object exists while ShouldExist holds.
	//
	public interface IObjectConditional : IDynamicObjectManager
	{
	}
}
