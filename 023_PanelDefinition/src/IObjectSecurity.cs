/*
 * Public security settings: each of seven component actions or traits, such as viewing or
 * persisting, maps to a settable COMPONENT_SCOPE.
 */
namespace PanelDefinition;

public interface IObjectSecurity
{
	COMPONENT_SCOPE Viewable { get; set; }

	COMPONENT_SCOPE Editable { get; set; }

	COMPONENT_SCOPE Uploadable { get; set; }

	COMPONENT_SCOPE Downloadable { get; set; }

	COMPONENT_SCOPE Persistable { get; set; }

	COMPONENT_SCOPE Componential { get; set; }

	COMPONENT_SCOPE IsDatabasePropertyOnly { get; set; }
}
