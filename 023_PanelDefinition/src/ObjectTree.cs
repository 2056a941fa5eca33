/*
 * Defines a tree node, a node collection and a tree. CObjectTreeNode takes its name, full path,
 * description and ID from its item instance. The other members here return fixed values (null,
 * zero or false), and no member stores or links any child nodes.
 */
using System;
using System.Collections;

namespace PanelDefinition
{
	public class CObjectTreeNode : IObjectTreeNode
	{
		#region Interface
		public CObjectTreeNode() 
		{
		}
		#endregion

		#region Member Variables
		/// <summary>
		/// Returned by Parent. Only derived classes can assign it.
		/// </summary>
		protected IObjectTreeNode m_Parent;
		protected IObjectTreeNodes m_Nodes;
		/// <summary>
		/// Instance the node describes. The text properties dereference it, so reading them while
		/// it is null throws NullReferenceException.
		/// </summary>
		protected IObjectInstance m_Item;
		#endregion
		#region Properties
		/// <summary>
		/// The item's FullName, not a path built by walking parent nodes.
		/// </summary>
		public string FullPath
		{
			get
			{
				return ( this.NodeItem.FullName );
			}
		}
		public string Name
		{
			get
			{
				return ( this.NodeItem.Name );
			}
		}
		public string Description
		{
			get
			{
				return ( this.NodeItem.Description );
			}
		}
		/// <summary>
		/// Taken from the item's FullObjectID rather than any node-level identifier.
		/// </summary>
		public string ID
		{
			get
			{
				return ( this.NodeItem.FullObjectID );
			}
		}
		public IObjectInstance NodeItem
		{
			get
			{
				return ( m_Item );
			}
		}


		/// <summary>
		/// Always 0, whatever the node's position.
		/// </summary>
		public int Index
		{
			get
			{
				return ( 0 );
			}
		}
		public IObjectTreeNode Parent
		{
			get
			{
				return ( m_Parent );
			}
		}
		public IObjectTreeNode Root
		{
			get
			{
				return ( null );
			}
		}
		public IObjectTreeNode FirstNode
		{
			get
			{
				return ( null );
			}
		}
		public IObjectTreeNode LastNode
		{
			get
			{
				return ( null );
			}
		}
		public IObjectTreeNode NextNode
		{
			get
			{
				return ( null );
			}
		}
		public IObjectTreeNode PrevNode
		{
			get
			{
				return ( null );
			}
		}
		
		public IObjectTreeNodes Nodes
		{
			get
			{
				return ( null );
			}
		}
		public int GetNodeCount()
		{
			return ( 0 );
		}
		int IObjectTreeNode.GetNodeCount(bool bIncludeSubTrees)
		{
			return ( 0 );
		}

		public int GetAllNodes(out IObjectTreeNodes nodes)
		{
			nodes = null;
			return ( 0 );
		}
		#endregion
	}

	/// <summary>
	/// Keeps no nodes: Count is 0, the indexers and GetEnumerator return null, and CopyTo copies
	/// nothing.
	/// </summary>
	public class CObjectTreeNodes : IObjectTreeNodes
	{
		#region Interface
		public CObjectTreeNodes() 
		{
		}
		#endregion
		#region ICollection Interface methods
		public IObjectTreeNode this[int index] 
		{	
			get	
			{
				return ( null );
			}
		}
		IObjectTreeNode IObjectTreeNodes.this[string key] 
		{	
			get	
			{
				return ( null );
			}
		}

		/// <summary>
		/// Every lookup reports no match, and IndexOf returns 0.
		/// </summary>
		public bool Contains(IObjectTreeNode value)
		{
			return ( false );
		}
		bool IObjectTreeNodes.Contains(string key)
		{
			return ( false );
		}

		public int IndexOf(IObjectTreeNode value)
		{
			return ( 0 );
		}

		public int Add(IObjectTreeNode value)
		{
			return ( 0 ) ;
		}
		public bool IsSynchronized 
		{	
			get	
			{
				return ( false );
			}
		}
		public int Count 
		{	
			get	
			{
				return ( 0 );
			}
		}
		public void CopyTo(Array array, int index)
		{
		}
		public object SyncRoot 
		{	
			get	
			{
				return ( null );
			}
		}
		public IEnumerator GetEnumerator()
		{
			return ( null );
		}
		#endregion
	}

	/// <summary>
	/// Root and node lists are null, and Clear reports false.
	/// </summary>
	public class CObjectTree : IObjectTree
	{
		#region Interface
		public CObjectTree()
		{
		}
		#endregion

		public IObjectTreeNode RootNode
		{
			get
			{
				return ( null );
			}
		}
		public IObjectTreeNodes Nodes
		{
			get
			{
				return ( null );
			}
		}
		public IObjectTreeNodes AllNodes
		{
			get
			{
				return ( null );
			}
		}
		public bool Clear()  
		{
			return ( false );
		}
	}
}
