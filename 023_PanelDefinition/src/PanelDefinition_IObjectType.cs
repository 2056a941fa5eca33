/*
 * Declares an object type with its metatype, name and resolution state, and a read-only collection
 * of types indexed by position or key.
 */
namespace PanelDefinition;

public interface IObjectType
{
	bool IsResolved { get; }

	METATYPE MetaType { get; }

	string TypeName { get; }
}

public interface IObjectTypes : System.Collections.ICollection
{
	IObjectType this[int index] { get; }

	IObjectType this[string key] { get; }

	bool Contains(IObjectType value);

	bool Contains(string key);

	int IndexOf(IObjectType value);
}
