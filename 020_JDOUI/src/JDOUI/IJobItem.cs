/*
 * A read-only contract for one job item. It gives the item's identity, path and description, flags
 * for its kind and for the operations it allows, and a method that adds its nodes under a tree
 * parent.
 */
using PanelDefinition;

namespace JDOUI.JDOUI
{
	public interface IJobItem
	{
		
		string ID { get; }
		
		string Name { get; }
		
		string FullPath { get; }
		
		string Description { get; }
		
		bool IsSimple { get; }
		
		bool IsComplex { get; }
		
		bool IsArray { get; }
		
		bool IsComponentMember { get; }
		
		IJobItem ComponentRoot { get; }
		
		bool IsDetail { get; }
		
		bool IsGroup { get; }
		
		bool IsDownloadable { get; }
		
		bool IsUploadable { get; }
		
		bool IsViewable { get; }
		
		bool IsDatabasePropertyOnly { get; }
		
		bool IsEditable { get; }
		
		void GenerateTree(IJobTreeNode parent);
	}
}
