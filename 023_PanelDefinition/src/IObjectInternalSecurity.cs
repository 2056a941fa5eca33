/*
 * Read-only form of the security scopes plus Reset; with no access modifier, this interface is
 * internal to its assembly.
 */
namespace PanelDefinition;

interface IObjectInternalSecurity
{
	void Reset();

	COMPONENT_SCOPE Viewable { get; }

	COMPONENT_SCOPE Editable { get; }

	COMPONENT_SCOPE Uploadable { get; }

	COMPONENT_SCOPE Downloadable { get; }

	COMPONENT_SCOPE Persistable { get; }

	COMPONENT_SCOPE Componential { get; }

	COMPONENT_SCOPE IsDatabasePropertyOnly { get; }
}
