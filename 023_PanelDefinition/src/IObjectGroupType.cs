namespace PanelDefinition
{
	//
	// The Type of an Object Group
	//
	public interface IObjectGroupType : IObjectType
	{
		/// <summary>
		/// Group type names its kind; Members lists the definitions inside it.
		/// </summary>
		string GroupType { get; }
		IObjectDefinitions Members { get; }
	}
}
