/*
 * Declares a collection of object instances reachable by position or string key, with dirty
 * tracking, shared security settings, a culture code and grouping.
 */
namespace PanelDefinition;

public interface IObjectInstances : System.Collections.ICollection
{
	IObjectInstance this[int index] { get; }

	IObjectInstance this[string key] { get; }

	bool Contains(IObjectInstance value);

	bool Contains(string key);

	int IndexOf(IObjectInstance value);

	bool IsDirty { get; }

	void Clean();

	IObjectSecurity Security { get; }

	string CultureCode { get; set; }

	int ObjectCount { get; }

	IObjectGroup Group(IObjectInstance parent, string grpType);
}
