using System;

namespace PanelDefinition
{
	//
	// A Group of Object Instances within a Device Instance
	//
	public interface IObjectGroup
	{
		string GroupType { get; }
		/// <summary>
		/// The key that IObjectGroups' string indexer looks up.
		/// </summary>
		string Key { get; }
		string Name { get; }
		string HelpID { get; }
		string Description { get; }

		IObjectInstances Members { get; }

		string FullObjectName { get; }
		/// <summary>
		/// The group should be resolved before its Members are relied on.
		/// </summary>
		bool IsResolved { get; }

		bool Contains(IObjectInstance value);
		bool Contains(string key);
	}

	//
	// Groups within the Device Instance
	//
	public interface IObjectGroups : System.Collections.ICollection, System.Collections.IEnumerable
	{
		IObjectGroup this[int index] { get; }
		IObjectGroup this[string key] { get; }

		bool Contains(IObjectGroup value);
		bool Contains(string key);

		int IndexOf(IObjectGroup value);
	}
}
