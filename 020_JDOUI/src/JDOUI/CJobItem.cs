/*
 * Wraps either a single object instance or an object group as one job item and expands it into
 * child tree nodes. Each constructor stores exactly one of the two, so most properties check
 * m_Object first and fall back to the group. Group-level security flags are true when any member
 * has a scope other than none. GenerateTree adds CJobTreeNode children under a given parent from
 * the group's members, a device's category groups, a complex object's children or an array's
 * elements. For complex objects it also checks the owning tree's
 * IJobTreeCreationMgr.SubDeviceList, which the CJobTree constructor fills before the root is
 * built.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using PanelDefinition;
using System;
using System.Collections;

namespace JDOUI.JDOUI
{
  public class CJobItem : IJobItem
  {
    /// <summary>
    /// Exactly one of m_Object and m_ObjectGroup is non-null after construction; the other is set
    /// to null explicitly.
    /// </summary>
    protected IObjectInstance m_Object;
    protected IObjectGroup m_ObjectGroup;
    /// <summary>
    /// Tree node this item belongs to; it may be null, and GenerateTree overwrites it with the
    /// parent it is given.
    /// </summary>
    protected IJobTreeNode m_JobNode;

    /// <summary>
    /// Rejects a null object with NullReferenceException before anything is assigned; node is
    /// stored as given, even if null.
    /// </summary>
    public CJobItem(IJobTreeNode node, IObjectInstance obj)
    {
      if (!Information.IsNothing(obj))
      {
        this.m_Object = obj;
        this.m_ObjectGroup = (IObjectGroup) null;
      }
      else
        throw new NullReferenceException();
      this.JobNode = node;
    }

    /// <summary>
    /// Group counterpart of the other constructor: a null group throws, and m_Object is left null
    /// so the getters take their group branch.
    /// </summary>
    public CJobItem(IJobTreeNode node, IObjectGroup grp)
    {
      if (!Information.IsNothing(grp))
      {
        this.m_Object = (IObjectInstance) null;
        this.m_ObjectGroup = grp;
      }
      else
        throw new NullReferenceException();
      this.JobNode = node;
    }

    internal IJobTreeNode JobNode
    {
      get
      {
        return this.m_JobNode;
      }
      set
      {
        this.m_JobNode = value;
      }
    }

    public string Description
    {
      get
      {
        string str;
        if (!Information.IsNothing(this.m_Object))
          str = this.m_Object.Description;
        else
          str = this.m_ObjectGroup.Description;
        return str;
      }
    }

    /// <summary>
    /// For a group only its Name is used, so FullPath and Name return the same string for groups.
    /// </summary>
    public string FullPath
    {
      get
      {
        string str;
        if (!Information.IsNothing(this.m_Object))
          str = this.m_Object.FullName;
        else
          str = this.m_ObjectGroup.Name;
        return str;
      }
    }

    /// <summary>
    /// Objects return their FullObjectID. CJobTree keys sub-devices by a parent's FullObjectID,
    /// which is why GenerateTree can look a sub-device up by this value. Groups return their Key
    /// instead.
    /// </summary>
    public string ID
    {
      get
      {
        string str;
        if (!Information.IsNothing(this.m_Object))
          str = this.m_Object.FullObjectID;
        else
          str = this.m_ObjectGroup.Key;
        return str;
      }
    }

    /// <summary>
    /// Array, complex, simple and component-member checks are always false for a group;
    /// GenerateTree tests IsGroup before any of them.
    /// </summary>
    public bool IsArray
    {
      get
      {
        bool flag;
        if (!Information.IsNothing(this.m_Object))
          flag = this.m_Object.IsArray;
        else
          flag = false;
        return flag;
      }
    }

    public bool IsComplex
    {
      get
      {
        bool flag;
        if (!Information.IsNothing(this.m_Object))
          flag = this.m_Object.IsComplex;
        else
          flag = false;
        return flag;
      }
    }

    /// <summary>
    /// Only objects that report IsComponentMember and have a job node can resolve a root. The
    /// root's FullObjectID is looked up in the tree's AllNodes, and the match is cast to
    /// CJobTreeNode to return its JobItem. Any missing link along the way returns null.
    /// </summary>
    public IJobItem ComponentRoot
    {
      get
      {
        // The & operator evaluates both null checks; && then skips IsComponentMember when either
        // check failed.
        if (!Information.IsNothing(this.m_Object) & !Information.IsNothing(this.JobNode) && this.m_Object.IsComponentMember)
        {
          IObjectInstance componentRoot = this.m_Object.ComponentRoot;
          if (!Information.IsNothing(componentRoot))
          {
            IJobTreeNode jobTreeNode = this.JobNode.JobTree.AllNodes[componentRoot.FullObjectID];
            if (!Information.IsNothing(jobTreeNode))
              return (IJobItem) ((CJobTreeNode) jobTreeNode).JobItem;
          }
        }
        return (IJobItem) null;
      }
    }

    public bool IsComponentMember
    {
      get
      {
        bool flag;
        if (!Information.IsNothing(this.m_Object))
          flag = this.m_Object.IsComponentMember;
        else
          flag = false;
        return flag;
      }
    }

    /// <summary>
    /// True for an object instance that is not a device instance; false for a device instance and
    /// for a group.
    /// </summary>
    public bool IsDetail
    {
      get
      {
        if (this.JobObject is IObjectInstance)
          return !(this.JobObject is IDeviceInstance);
        return false;
      }
    }

    /// <summary>
    /// A single object is downloadable when its Downloadable scope is above COMPONENT_SCOPE_NONE. A
    /// group is downloadable as soon as one member's scope differs from NONE. For example, members
    /// with NONE, NONE and then another scope return true at the third member; an empty group
    /// returns false.
    /// </summary>
    public bool IsDownloadable
    {
      get
      {
        bool flag;
        if (!Information.IsNothing(this.m_Object))
        {
          flag = this.m_Object.Security.Downloadable > COMPONENT_SCOPE.COMPONENT_SCOPE_NONE;
        }
        else
        {
          IEnumerator enumerator = null;
          try
          {
            // Members is walked with an explicit enumerator so the finally block can dispose it
            // even when the loop returns early.
            enumerator = this.m_ObjectGroup.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
              if (((IObjectInstance) enumerator.Current).Security.Downloadable != COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
              {
                flag = true;
                return flag;
              }
            }
          }
          finally
          {
            if (enumerator is IDisposable)
              (enumerator as IDisposable).Dispose();
          }
          flag = false;
        }
        return flag;
      }
    }

    /// <summary>
    /// Same rule as IsDownloadable, applied to the Editable scope.
    /// </summary>
    public bool IsEditable
    {
      get
      {
        bool flag;
        if (!Information.IsNothing(this.m_Object))
        {
          flag = this.m_Object.Security.Editable > COMPONENT_SCOPE.COMPONENT_SCOPE_NONE;
        }
        else
        {
          IEnumerator enumerator = null;
          try
          {
            enumerator = this.m_ObjectGroup.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
              if (((IObjectInstance) enumerator.Current).Security.Editable != COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
              {
                flag = true;
                return flag;
              }
            }
          }
          finally
          {
            if (enumerator is IDisposable)
              (enumerator as IDisposable).Dispose();
          }
          flag = false;
        }
        return flag;
      }
    }

    /// <summary>
    /// Same rule as IsDownloadable, applied to the Viewable scope.
    /// </summary>
    public bool IsViewable
    {
      get
      {
        bool flag;
        if (!Information.IsNothing(this.m_Object))
        {
          flag = this.m_Object.Security.Viewable > COMPONENT_SCOPE.COMPONENT_SCOPE_NONE;
        }
        else
        {
          IEnumerator enumerator = null;
          try
          {
            enumerator = this.m_ObjectGroup.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
              if (((IObjectInstance) enumerator.Current).Security.Viewable != COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
              {
                flag = true;
                return flag;
              }
            }
          }
          finally
          {
            if (enumerator is IDisposable)
              (enumerator as IDisposable).Dispose();
          }
          flag = false;
        }
        return flag;
      }
    }

    public bool IsDatabasePropertyOnly
    {
      get
      {
        bool flag;
        if (!Information.IsNothing(this.m_Object))
        {
          flag = this.m_Object.Security.IsDatabasePropertyOnly == COMPONENT_SCOPE.COMPONENT_SCOPE_NONE;
        }
        else
        {
          IEnumerator enumerator = null;
          try
          {
            enumerator = this.m_ObjectGroup.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
              if (((IObjectInstance) enumerator.Current).Security.Viewable != COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
              {
                flag = true;
                return flag;
              }
            }
          }
          finally
          {
            if (enumerator is IDisposable)
              (enumerator as IDisposable).Dispose();
          }
          flag = false;
        }
        return flag;
      }
    }

    /// <summary>
    /// Derived only from which field the constructor filled: true exactly when no object instance
    /// is held.
    /// </summary>
    public bool IsGroup
    {
      get
      {
        bool flag;
        if (!Information.IsNothing(this.m_Object))
          flag = false;
        else
          flag = true;
        return flag;
      }
    }

    public bool IsSimple
    {
      get
      {
        bool flag;
        if (!Information.IsNothing(this.m_Object))
          flag = this.m_Object.IsSimple;
        else
          flag = false;
        return flag;
      }
    }

    /// <summary>
    /// Same rule as IsDownloadable, applied to the Uploadable scope.
    /// </summary>
    public bool IsUploadable
    {
      get
      {
        bool flag;
        if (!Information.IsNothing(this.m_Object))
        {
          flag = this.m_Object.Security.Uploadable > COMPONENT_SCOPE.COMPONENT_SCOPE_NONE;
        }
        else
        {
          IEnumerator enumerator = null;
          try
          {
            enumerator = this.m_ObjectGroup.Members.GetEnumerator();
            while (enumerator.MoveNext())
            {
              if (((IObjectInstance) enumerator.Current).Security.Uploadable != COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
              {
                flag = true;
                return flag;
              }
            }
          }
          finally
          {
            if (enumerator is IDisposable)
              (enumerator as IDisposable).Dispose();
          }
          flag = false;
        }
        return flag;
      }
    }

    /// <summary>
    /// Returns the held instance or group as object so callers, including GenerateTree and
    /// IsDetail, can type-test it with is.
    /// </summary>
    public object JobObject
    {
      get
      {
        object obj;
        if (!Information.IsNothing(this.m_Object))
          obj = this.m_Object;
        else
          obj = this.m_ObjectGroup;
        return obj;
      }
    }

    public string Name
    {
      get
      {
        string str;
        if (!Information.IsNothing(this.m_Object))
          str = this.m_Object.Name;
        else
          str = this.m_ObjectGroup.Name;
        return str;
      }
    }

    /// <summary>
    /// Expands this item by one level: the new child nodes go into parent.Nodes, not into this
    /// item. Branch order matters: groups first, then device instances, then non-simple objects
    /// split into complex or array. Simple objects add nothing.
    /// </summary>
    public void GenerateTree(IJobTreeNode parent)
    {
      // The item is rebound to the node it expands under, so later ComponentRoot lookups use that
      // node's tree.
      this.JobNode = parent;
      IDeviceInstance subDevice = null;
      IJobTreeCreationMgr jobTreeCreationMgr = null;
      if (!Information.IsNothing(this.JobNode))
        jobTreeCreationMgr = (IJobTreeCreationMgr) this.JobNode.JobTree;
      if (this.IsGroup)
      {
        foreach (IObjectInstance objectInstance in this.m_ObjectGroup.Members)
          parent.Nodes.Add(new CJobTreeNode(parent, objectInstance));
      }
      else if (this.JobObject is IDeviceInstance)
      {
        foreach (IObjectGroup objectGroup in ((IDeviceInstance) this.JobObject).ObjectGroups)
        {
          // Only object groups whose GroupType is exactly "category" (case-sensitive binary
          // compare) become child nodes; other group types are skipped.
          if (Operators.CompareString(objectGroup.GroupType, "category", false) == 0)
            parent.Nodes.Add(new CJobTreeNode(parent, objectGroup));
        }
      }
      else if (!this.IsSimple)
      {
        if (this.IsComplex)
        {
          foreach (IObjectInstance objectInstance in ((IObjectInstance) this.JobObject).Children)
            parent.Nodes.Add(new CJobTreeNode(parent, objectInstance));
          // After its children, a complex object gets one extra child if a sub-device was
          // registered under its ID, and the method returns right after adding it.
          if (jobTreeCreationMgr != null)
          {
            subDevice = jobTreeCreationMgr.SubDeviceList[this.ID];
            if (!Information.IsNothing(subDevice))
            {
              IJobTreeNode jobTreeNode = new CJobTreeNode(parent, (IObjectInstance) subDevice);
              parent.Nodes.Add(jobTreeNode);
              return;
            }
          }
        }
        else if (this.IsArray)
        {
          // The array itself is enumerated, and each element becomes a child node.
          foreach (IObjectInstance objectInstance in (IObjectInstanceArray) this.JobObject)
            parent.Nodes.Add(new CJobTreeNode(parent, objectInstance));
        }
      }
    }
  }
}
