/*
 * Defines one node of a job tree. It exposes the node's path, name, description, ID and index,
 * links to its JobTree, Parent, Root and First, Last, Next and Prev nodes, its Nodes collection
 * with counts, and capability flags.
 */
namespace JDOUI.JDOUI {
using System;


public interface IJobTreeNode {
    string FullPath {
    get;
    }

    string Name {
    get;
    }

    string Description {
    get;
    }

    string ID {
    get;
    }

    int Index {
    get;
    }

    IJobTree JobTree {
    get;
    }

    IJobTreeNode Parent {
    get;
    }

    IJobTreeNode Root {
    get;
    }

    IJobTreeNode FirstNode {
    get;
    }

    IJobTreeNode LastNode {
    get;
    }

    IJobTreeNode NextNode {
    get;
    }

    IJobTreeNode PrevNode {
    get;
    }

    IJobTreeNodes Nodes {
    get;
    }

    int GetNodeCount();
    int GetNodeCount(bool bIncludeSubTrees);

    int GetAllNodes(IJobTreeNodes nodes);
    int GetMinimumNodes(IJobTreeNodes nodes);

    /// <summary>
    /// Action is the only settable member; JOBACTION_SET equals SET_ALL and JOBACTION_CLEAR equals
    /// GET_ALL.
    /// </summary>
    JOBACTION Action {
    get;
    set;
    }

    bool IsDownloadable {
    get;
    }

    bool IsUploadable {
    get;
    }

    bool IsViewable {
    get;
    }

    bool IsDatabasePropertyOnly {
    get;
    }

    bool IsEditable {
    get;
    }

    bool IsDetail {
    get;
    }
}
}
