using System;
using System.Windows.Forms;

namespace JDOUI2
{
    #region IJDOJob, JDOJob
    /// <summary>
    /// IJDOJob
    /// </summary>
    public interface IJobItem
	{
		/// <summary>
		/// Used as a unique key, so two items must not share an ID.
		/// </summary>
		String ID { get; }   //Unique ID - will be Full Object ID for CJDOJob
		String Name { get; }   //Name - Display name
		String FullPath { get; }   //Full path - with \ separators
		String Description { get; }   //Description
        bool IsSimple { get; }  // Is a simple downloadable Item
        /// <summary>
        /// Complex and array items are containers; only simple items carry a downloadable value.
        /// </summary>
        bool IsComplex { get; }  // Is a multidimensional item - no Download ability
        bool IsArray { get; }  // Is an array item - no Download ability
        bool IsComponentMember { get; }  // returns true if this item is a member of a component object
        /// <summary>
        /// Only meaningful when IsComponentMember is true.
        /// </summary>
        IJobItem ComponentRoot { get; }  // returns component root if this item is a member of a component object
        bool IsDetail { get; } //Detail field or view only
        bool IsGroup { get; } // group?
        bool IsDownloadable { get; } // IsDownLoadable
        bool IsUploadable { get; } // IsUpLoadable
        bool IsViewable { get; } // Visible and read only
        bool IsDatabasePropertyOnly { get; } // DB property only
        bool IsEditable { get; } // Editable all
        //Tree generation
		// This method is the heart of generating the nodes in the tree - it will be called once for each item requested for population.
		// The item becomes responsible for generating its own tree nodes if desired as follows:
		//		Determine whether it wants to include itself, also whether it wants to include any descendants
		//		If a req to include a child
		//			Determine parents action setting.  This is determined as follows:
		//			- Search for an action setting in parents
		//			– Give it to the child
		//
		// So, an atomic job would have to check the action property of its parent.  If the JDO job were created 
		// Based on a device instance, it could inherit that completely - no problem.
		//
		// So, on to create the tree - it is theoretically impossible to ask all members to add their nodes to the
		// tree because we don't know all the leaf nodes in advance.  However, we can accomplish the effect
		// if each item checks the action setting of its parent - 
		void GenerateTree(IJobTreeNode parent);   //Based on param, recursively generate tree

	}
	#endregion

	#region IJDOJobTree, CJDOJobTree
	/// <summary>
	/// IJDOJobTree
	/// </summary>
	public interface IJobTree
	{
		// Provide access to the root node and to the tree below it
		IJobTreeNode RootNode { get; }   //Root node

        // Returns a collection of all child nodes - does not recurse
		CJobTreeNodes Nodes { get; }     //First level nodes - collection
		
		// Returns a collection of all nodes that descend from the root - complete tree
		CJobTreeNodes AllNodes { get; }      //All items in the collection

		//Clear operation - should populate each (root-level) node with action = NONE and should then 
		// clear each node in the tree.
		bool Clear();

		//Minimum set of tree nodes - returns the minimum tree below the root node that will reproduct the exact semantics
		// of the entire tree when requesting new values for every item in the tree.
		int GetMinimumNodes(CJobTreeNodes nodes);

        // BeginPopulate() and EndPopulate() are intended to be used together to minimize refreshing of UI components
        // when updating a Tree.
        // BeginPopulate() may disable UI refreshing until an operation completes
        // EndPopulate() may re-enable UI refreshing after an operation completes

        void BeginPopulate();
        void EndPopulate();
        bool IsPopulating { get; }
    }
	#endregion

    #region IJDOJobTreeCreationMgr, CJDOJobTreeCreationMgr
    /// <summary>
    /// IJDOJobTreeCreationMgr
	/// Job tree creation object manager
    /// </summary>
    public interface IJobTreeCreationMgr
	{
        /// <summary>
        /// Gives tree creation the same FullObjectID-keyed sub-device lookup that the view uses.
        /// </summary>
        CSubDeviceList SubDeviceList { get; }
	}
	#endregion

	#region IJDOJobTreeNode, CJDOJobTreeNode
	/// <summary>
	/// IJDOJobTreeNode
	/// </summary>
	public interface IJobTreeNode
	{
		String FullPath { get; }//       : String;  Read Only
		String Name { get; }    //        :  String;  Read Only
		String Description { get; }//  :  String;  Read Only
		String ID { get; }  //          :  String;  Read Only
		int Index { get; }//          :  Integer;  Read Only

		IJobTree JobTree { get; }//     :  IJDOJobTree;  Read Only
		IJobTreeNode Parent { get; }//     :  IJDOJobItem;  Read Only
		IJobTreeNode Root { get; }// : IJDOJobItem;  Read Only
		IJobTreeNode FirstNode { get; }// : IJDOJobItem;  Read Only
		IJobTreeNode LastNode { get; }// : IJDOJobItem;  Read Only
		IJobTreeNode NextNode { get; }// : IJDOJobItem;  Read Only
		IJobTreeNode PrevNode { get; }// : IJDOJobItem;  Read Only

        /// <summary>
        /// Without an argument this is taken to count only direct children; the overload with
        /// bIncludeSubTrees controls whether descendants are counted too.
        /// </summary>
        int GetNodeCount();
        int GetNodeCount(bool bIncludeSubTrees);
        CJobTreeNodes Nodes { get; }
		/// <summary>
		/// Both methods fill the caller's collection and return a count; GetMinimumNodes adds only
		/// the smallest set of nodes that yields the same result as the full tree.
		/// </summary>
		int GetAllNodes(CJobTreeNodes nodes);
		int GetMinimumNodes(CJobTreeNodes nodes);

		//Tree Generation
		JOBACTION Action {get; set;} 
		bool IsDownloadable { get; } // IsDownLoadable
		bool IsUploadable { get; } // IsUpLoadable
		bool IsViewable { get; } // Visible and read only
		bool IsDatabasePropertyOnly { get; } // DB property only
		bool IsEditable { get; } // Editable all
		bool IsDetail { get; } //Detail field or view only

	}
	#endregion

	#region Delegates
	/// <summary>
	/// JobChanged_EventHandler
	/// </summary>
	public delegate void JobChanged_EventHandler(Object sender, CJobChangedEventArgs e);
	/// <summary>
	/// ObjectSelected_EventHandler - internal to the JDOUIControl
	/// </summary>
    public delegate void ObjectSelected_EventHandler(Object sender, CObjectSelectedEventArgs e);
	/// <summary>
	/// JobNodeChanged_EventHandler - internal to the JDOUIControl
	/// </summary>
	internal delegate void JobNodeChanged_EventHandler(Object sender, CJobNodeChangedEventArgs e);
    #endregion
    #region Enums
    /// <summary>
    /// JOBACTION
    /// </summary>
    public enum JOBACTION {JOBACTION_NONE,
        /// <summary>
        /// GET and SET name the read and write directions, ALL covers a whole subtree, and PARTIAL
        /// means only some descendants are selected.
        /// </summary>
        JOBACTION_GET_ALL,
		JOBACTION_SET_ALL,
		JOBACTION_GETANDSET_PARTIAL,
		JOBACTION_GET_PARTIAL,
		JOBACTION_SET_PARTIAL,
		// Names the job template editor uses for a read (upload) and a write (download) detail.
		READ = JOBACTION_GET_ALL,
		WRITE = JOBACTION_SET_ALL
	}
	#endregion

}
