/*
 * A job tree contract that exposes its root and node sets, clearing, and bracketed population.
 */
namespace JDOUI.JDOUI
{
	public interface IJobTree
	{
		
		IJobTreeNode RootNode { get; }
		
		IJobTreeNodes Nodes { get; }
		
		IJobTreeNodes AllNodes { get; }
		
		bool Clear();
		
		int GetMinimumNodes(IJobTreeNodes nodes);
		
		void BeginPopulate();
		
		void EndPopulate();
		
		bool IsPopulating { get; }
	}
}
