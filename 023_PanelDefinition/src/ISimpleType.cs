/*
 * Simple object type exposing its data type name and default restrictions.
 */
namespace PanelDefinition;

public interface ISimpleType : IObjectType
{
	string DataType { get; }

	IValueRestrictions DefaultRestrictions { get; }
}
