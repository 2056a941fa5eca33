/*
 * Declares a navigable tree of object instances. The tree exposes its root, its top-level nodes
 * and a separate AllNodes collection. Each node carries an instance and links to its parent, root,
 * first and last children, and next and previous siblings. Node collections allow lookup by index
 * or key, plus Add, and nodes report counts with or without subtrees.
 */
namespace PanelDefinition;
using System;

public interface IObjectTree
{
	IObjectTreeNode RootNode { get; }

	IObjectTreeNodes Nodes { get; }

	IObjectTreeNodes AllNodes { get; }

	bool Clear();
}

public interface IObjectTreeNode
{
	string FullPath { get; }

	string Name { get; }

	string Description { get; }

	string ID { get; }

	IObjectInstance NodeItem { get; }

	int Index { get; }

	IObjectTreeNode Parent { get; }

	IObjectTreeNode Root { get; }

	IObjectTreeNode FirstNode { get; }

	IObjectTreeNode LastNode { get; }

	IObjectTreeNode NextNode { get; }

	IObjectTreeNode PrevNode { get; }

	IObjectTreeNodes Nodes { get; }

	int GetNodeCount();

	int GetNodeCount(bool bIncludeSubTrees);

	int GetAllNodes(out IObjectTreeNodes nodes);
}

public interface IObjectTreeNodes : System.Collections.ICollection
{
	IObjectTreeNode this[int index] { get; }

	IObjectTreeNode this[string key] { get; }

	bool Contains(IObjectTreeNode value);

	bool Contains(string key);

	int IndexOf(IObjectTreeNode value);

	int Add(IObjectTreeNode value);
}
