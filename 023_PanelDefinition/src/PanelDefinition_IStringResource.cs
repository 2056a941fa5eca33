/*
 * Declares string resources as key/value pairs that may be localizable, a collection of them with
 * a culture code and a Load call, and a location given by base path, object name and culture code.
 */
namespace PanelDefinition;

public interface IStringResource
{
	bool IsLocalizable { get; }

	string Key { get; }

	string Value { get; }
}

public interface IStringResources : System.Collections.ICollection
{
	IStringResource this[int index] { get; }

	IStringResource this[string key] { get; }

	bool Contains(IStringResource value);

	bool Contains(string key);

	int IndexOf(IStringResource value);

	string CultureCode { get; set; }

	bool Load();
}

public interface IStringResourcesLocation
{
	string BasePath { get; }

	string ObjectName { get; }

	string CultureCode { get; }
}
