namespace PanelDefinition
{
	public interface IComplexType : IObjectType
	{
		//
		// The Child Descriptions (members)
		//
		IObjectDefinitions Children { get; }
		/// <summary>
		/// Generators for children created at run time, alongside the fixed Children.
		/// </summary>
		IDynamicObjectDefs DynamicObjectGenerators { get; }
	}
}
