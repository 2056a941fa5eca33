/*
 * Declares an internal interface that gives one IComponentProperty for each kind of component
 * property.
 */
namespace PanelDefinition
{
	interface IComponentObjectMgr
	{
		IComponentProperty Viewable { get; }
		IComponentProperty Editable { get; }
		IComponentProperty Uploadable { get; }
		IComponentProperty Downloadable { get; }
		IComponentProperty Persistable { get; }
		IComponentProperty Componential { get; }
		IComponentProperty IsDatabasePropertyOnly { get; }
	}
}
