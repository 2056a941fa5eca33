/*
 * Builds and tracks a job tree rooted at a panel instance, and serves as the creation manager that
 * CJobItem.GenerateTree casts to when it expands nodes. The constructor first indexes the panel's
 * sub-devices by their parent's FullObjectID and then creates the root node, so the index is
 * filled before the root node is created. Nodes and AllNodes are built lazily and cached.
 * GetMinimumNodes reduces the tree to the nodes a job needs based on the root's action, and
 * BeginPopulate/EndPopulate toggle the flag exposed by IsPopulating.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using PanelDefinition;
using System;
using System.Collections;

namespace JDOUI.JDOUI
{
  public class CJobTree : IJobTree, IJobTreeCreationMgr
  {
    protected IJobTreeNode m_RootNode;
    protected IJobTreeNodes m_Nodes;
    protected IJobTreeNodes m_AllNodes;
    protected bool m_IsPopulating;
    /// <summary>
    /// Created on first access through SubDeviceList; maps a parent object's FullObjectID to its
    /// sub-device.
    /// </summary>
    private CSubDeviceList m_SubDeviceList;

    public CJobTree(PanelDefinition.IPanelInstance panel)
    {
      if (!Information.IsNothing(panel) && !Information.IsNothing(panel.SubDevices))
      {
        IEnumerator enumerator = null;
        try
        {
          enumerator = panel.SubDevices.GetEnumerator();
          while (enumerator.MoveNext())
          {
            IDeviceInstance deviceInstance = (IDeviceInstance) enumerator.Current;
            // Keyed by the parent's ID so that a complex object can find its sub-device by its own
            // ID while the tree is generated.
            string key = deviceInstance.Parent.FullObjectID;
            this.SubDeviceList.Add(key, deviceInstance);
          }
        }
        finally
        {
          if (enumerator is IDisposable)
            (enumerator as IDisposable).Dispose();
        }
      }
      this.m_RootNode = new CJobTreeNode((IJobTree) this, (IObjectInstance) panel);
      this.m_IsPopulating = false;
    }

    /// <summary>
    /// Resets the root's action to JOBACTION_NONE and always returns false.
    /// </summary>
    public bool Clear()
    {
      this.RootNode.Action = JOBACTION.JOBACTION_NONE;
      return false;
    }

    public IJobTreeNodes AllNodes
    {
      get
      {
        // Built once on first read, with the root added first and then its descendants via
        // GetAllNodes; this class never resets the cache.
        if (Information.IsNothing(this.m_AllNodes))
        {
          this.m_AllNodes = new CJobTreeNodes((IJobTree) this);
          this.m_AllNodes.Add(this.RootNode);
          this.RootNode.GetAllNodes(this.m_AllNodes);
        }
        return this.m_AllNodes;
      }
    }

    public int GetMinimumNodes(IJobTreeNodes nodes)
    {
      // A GET_ALL root collapses to the root alone, unless the root has a "Modules" child, in
      // which case the root gathers the minimal nodes itself. SET_ALL always collapses to the
      // root, and any other action delegates to the root. The returned nodes.Count includes
      // anything already in the passed collection.
      if (this.RootNode.Action == JOBACTION.JOBACTION_GET_ALL & this.NodesContainModules(this.Nodes))
        this.RootNode.GetMinimumNodes(nodes);
      else if (this.RootNode.Action == JOBACTION.JOBACTION_GET_ALL | this.RootNode.Action == JOBACTION.JOBACTION_SET_ALL)
        nodes.Add(this.RootNode);
      else
        this.RootNode.GetMinimumNodes(nodes);
      return nodes.Count;
    }

    public bool NodesContainModules(IJobTreeNodes nodes)
    {
      // Only nodes whose FullPath matches the root's are inspected, and only their direct children
      // are compared with "Modules" (case-sensitive).
      IEnumerator nodeEnumerator = null;
      try
      {
        nodeEnumerator = nodes.GetEnumerator();
        while (nodeEnumerator.MoveNext())
        {
          IJobTreeNode jobTreeNode = (IJobTreeNode) nodeEnumerator.Current;
          if (Operators.CompareString(jobTreeNode.FullPath, this.RootNode.FullPath, false) == 0)
          {
            IEnumerator childEnumerator = null;
            try
            {
              childEnumerator = jobTreeNode.Nodes.GetEnumerator();
              while (childEnumerator.MoveNext())
              {
                if (Operators.CompareString(((IJobTreeNode) childEnumerator.Current).FullPath, "Modules", false) == 0)
                {
                  return true;
                }
              }
            }
            finally
            {
              if (childEnumerator is IDisposable)
                (childEnumerator as IDisposable).Dispose();
            }
          }
        }
      }
      finally
      {
        if (nodeEnumerator is IDisposable)
          (nodeEnumerator as IDisposable).Dispose();
      }
      return false;
    }

    public IJobTreeNode RootNode
    {
      get
      {
        return this.m_RootNode;
      }
    }

    public IJobTreeNodes Nodes
    {
      get
      {
        if (Information.IsNothing(this.m_Nodes))
        {
          // Top-level collection, holding just the root node.
          this.m_Nodes = new CJobTreeNodes((IJobTree) this);
          this.m_Nodes.Add(this.RootNode);
        }
        return this.m_Nodes;
      }
    }

    public bool IsPopulating
    {
      get
      {
        return this.m_IsPopulating;
      }
    }

    internal CSubDeviceList SubDeviceList
    {
      get
      {
        if (Information.IsNothing(this.m_SubDeviceList))
          this.m_SubDeviceList = new CSubDeviceList();
        return this.m_SubDeviceList;
      }
    }

    CSubDeviceList IJobTreeCreationMgr.SubDeviceList
    {
      get
      {
        return this.SubDeviceList;
      }
    }

    /// <summary>
    /// Sets IsPopulating; the constructor starts it as false, and EndPopulate clears it again.
    /// </summary>
    public void BeginPopulate()
    {
      this.m_IsPopulating = true;
    }

    public void EndPopulate()
    {
      this.m_IsPopulating = false;
    }
  }
}
