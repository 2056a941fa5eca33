/*
 * A TreeView that shows a panel's object hierarchy and reports selections. Assigning Panel clears
 * and rebuilds the tree. First, sub-devices are indexed by their parent object's full ID. Then
 * category groups, their viewable members and, recursively, complex and array children are added;
 * when a sub-device matches an object, it renames that object's node and adds its own groups under
 * it. The control then sets its width from the measured node text and selects the root, and each
 * selection raises ObjectSelected with the selected object or the group's members.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using PanelDefinition;
using System.ComponentModel;

namespace JDOUI.JDOUI
{
	public class TreeView_Job : TreeView
	{
		private IContainer components;
		
		protected IPanelInstance m_Panel;
		
		/// <summary>
		/// Cached drawing surface used to measure text. TreeViewGraphics creates it on demand, and
		/// assigning null releases it.
		/// </summary>
		protected Graphics m_TreeViewGraphics;
		
		private CSubDeviceList m_SubDeviceList;
		
		public TreeView_Job()
		{
			this.InitializeComponent();
			// Keeps the selected node highlighted when the tree loses focus.
			this.HideSelection = false;
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!Information.IsNothing(this.components))
				{
					this.components.Dispose();
				}
				// Assigning null disposes the cached Graphics through the property setter.
				this.TreeViewGraphics = null;
			}
			base.Dispose(disposing);
		}
		
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new Container();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		public IPanelInstance Panel
		{
			get
			{
				return this.m_Panel;
			}
			set
			{
				this.m_Panel = value;
				this.LoadPanelDetails(this.m_Panel);
			}
		}
		
		/// <summary>
		/// The getter creates a Graphics from the control on first use. The setter disposes the
		/// current one when null is assigned.
		/// </summary>
		protected Graphics TreeViewGraphics
		{
			get
			{
				if (Information.IsNothing(this.m_TreeViewGraphics))
				{
					this.m_TreeViewGraphics = this.CreateGraphics();
				}
				return this.m_TreeViewGraphics;
			}
			set
			{
				if (Information.IsNothing(value) & !Information.IsNothing(this.m_TreeViewGraphics))
				{
					this.m_TreeViewGraphics.Dispose();
				}
				this.m_TreeViewGraphics = value;
			}
		}
		
		/// <summary>
		/// Created on first use; each panel load clears it rather than replacing it.
		/// </summary>
		private CSubDeviceList SubDeviceList
		{
			get
			{
				if (Information.IsNothing(this.m_SubDeviceList))
				{
					this.m_SubDeviceList = new CSubDeviceList();
				}
				return this.m_SubDeviceList;
			}
		}
		private ObjectSelected_EventHandler ObjectSelectedEvent;
		
		/// <summary>
		/// Lock-free add and remove. The handler is combined or removed, and CompareExchange is
		/// retried until no other thread has changed the field in between.
		/// </summary>
		public event ObjectSelected_EventHandler ObjectSelected
		{
			add
			{
				ObjectSelected_EventHandler handler = this.ObjectSelectedEvent;
				ObjectSelected_EventHandler prevHandler;
				do
				{
					prevHandler = handler;
					ObjectSelected_EventHandler newHandler = (ObjectSelected_EventHandler)Delegate.Combine(prevHandler, value);
					handler = Interlocked.CompareExchange<ObjectSelected_EventHandler>(ref this.ObjectSelectedEvent, newHandler, prevHandler);
				}
				while (handler != prevHandler);
			}
			remove
			{
				ObjectSelected_EventHandler handler = this.ObjectSelectedEvent;
				ObjectSelected_EventHandler prevHandler;
				do
				{
					prevHandler = handler;
					ObjectSelected_EventHandler newHandler = (ObjectSelected_EventHandler)Delegate.Remove(prevHandler, value);
					handler = Interlocked.CompareExchange<ObjectSelected_EventHandler>(ref this.ObjectSelectedEvent, newHandler, prevHandler);
				}
				while (handler != prevHandler);
			}
		}
		
		/// <summary>
		/// Returns the widest measured text among all root nodes and their descendants, down to
		/// depth further levels. An empty tree gives 0.
		/// </summary>
		protected int WidestNodeText(int depth)
		{
			int result = default(int);
			foreach (TreeNode treeNode in this.Nodes)
			{
				result = Math.Max(result, this.WidestNodeText(treeNode, depth));
			}
			return result;
		}

		/// <summary>
		/// A negative depth gives 0. Otherwise the node itself is measured and each child is
		/// searched with depth reduced by one, so depth 0 measures this node alone.
		/// </summary>
		protected int WidestNodeText(TreeNode node, int depth)
		{
			bool flag = depth < 0;
			int result;
			if (flag)
			{
				result = 0;
			}
			else
			{
				int widest = 0;
				widest = Math.Max(widest, this.NodeTextWidth(node));
				foreach (object obj in node.Nodes)
				{
					TreeNode childNode = (TreeNode)obj;
					widest = Math.Max(widest, this.WidestNodeText(childNode, checked(depth - 1)));
				}
				result = widest;
			}
			return result;
		}
		
		/// <summary>
		/// Measures with the control's current font and rounds to whole pixels. The first call
		/// creates the cached Graphics.
		/// </summary>
		protected int NodeTextWidth(TreeNode node)
		{
			return checked((int)Math.Round((double)this.TreeViewGraphics.MeasureString(node.Text, this.Font).Width));
		}
		
		/// <summary>
		/// Worked example: widest text 120 pixels and Indent 19 give 120 + 4 × 19 = 196, plus two
		/// 3D border widths and the vertical scroll bar width. The four indent steps cover the root
		/// and three levels below it. The Graphics used for measuring is released afterwards.
		/// </summary>
		protected int DefaultWidth
		{
			get
			{
				int depth = 3;
				int result = checked(this.WidestNodeText(depth) + (depth + 1) * this.Indent + 2 * SystemInformation.Border3DSize.Width + SystemInformation.VerticalScrollBarWidth);
				this.TreeViewGraphics = null;
				return result;
			}
		}
		
		/// <summary>
		/// Clearing the selection first makes the assignment raise AfterSelect even when the root
		/// is already selected. The tree must hold at least one node.
		/// </summary>
		public void SelectRoot()
		{
			this.SelectedNode = null;
			this.SelectedNode = this.Nodes[0];
		}
		
		/// <summary>
		/// Runs on every Panel assignment. A null panel leaves an empty tree but still resets
		/// Width.
		/// </summary>
		private void LoadPanelDetails(IPanelInstance panel)
		{
			TreeNode treeNode = null;
			this.Nodes.Clear();
			this.SubDeviceList.Clear();
			// Each key is the sub-device's parent FullObjectID, which matches the FullObjectID
			// lookup in AddObjectTreeViewNode.
			if (!Information.IsNothing(panel) && !Information.IsNothing(panel.SubDevices))
			{
				foreach (object obj in ((IEnumerable)panel.SubDevices))
				{
					IDeviceInstance deviceInstance = (IDeviceInstance)obj;
					string fullObjectID = deviceInstance.Parent.FullObjectID;
					this.SubDeviceList.Add(fullObjectID, deviceInstance);
				}
			}
			if (!Information.IsNothing(panel))
			{
				treeNode = this.Nodes.Add(panel.Name);
				treeNode.Tag = panel;
				this.AddObjectGroupsTreeViewNode(treeNode, panel.ObjectGroups);
				treeNode.Expand();
			}
			// Selecting the root afterwards raises AfterSelect, so ObjectSelected fires during the
			// load.
			this.Width = this.DefaultWidth;
			if (!Information.IsNothing(treeNode))
			{
				this.SelectedNode = treeNode;
			}
		}
		
		/// <summary>
		/// Only groups whose GroupType is exactly "category" (the comparison is case-sensitive) and
		/// whose members are viewable get nodes. Any other group is skipped together with its
		/// members.
		/// </summary>
		private void AddObjectGroupsTreeViewNode(TreeNode tnParentNode, IObjectGroups iObjGroups)
		{
			foreach (object obj in ((IEnumerable)iObjGroups))
			{
				IObjectGroup iObjGroup = (IObjectGroup)obj;
				if (Operators.CompareString(iObjGroup.GroupType, "category", false) == 0 && iObjGroup.Members.Security.Viewable != COMPONENT_SCOPE.OBJECT_SCOPE_NONE)
				{
					this.AddObjectGroupTreeViewNode(tnParentNode, iObjGroup);
				}
			}
		}
		
		/// <summary>
		/// Adds a node tagged with the group, then one child per member. Members with no view scope
		/// are left out.
		/// </summary>
		private void AddObjectGroupTreeViewNode(TreeNode tnParentNode, IObjectGroup iObjGroup)
		{
			TreeNode treeNode = tnParentNode.Nodes.Add(iObjGroup.Name);
			treeNode.Tag = iObjGroup;
			foreach (object obj in ((IEnumerable)iObjGroup.Members))
			{
				IObjectInstance iObj = (IObjectInstance)obj;
				if (iObj.Security.Viewable != COMPONENT_SCOPE.OBJECT_SCOPE_NONE)
				{
					this.AddObjectTreeViewNode(treeNode, iObj);
				}
			}
		}
		
		/// <summary>
		/// Simple objects get no node and return null. Complex non-component objects recurse into
		/// their children; if a sub-device is keyed by their FullObjectID, the node takes its name
		/// and gets its groups. Non-component arrays recurse into their elements. Components and
		/// any other kind become leaf nodes.
		/// </summary>
		private TreeNode AddObjectTreeViewNode(TreeNode tnParentNode, IObjectInstance iObj)
		{
			TreeNode treeNode = null;
			IDeviceInstance deviceInstance = null;
			if (!iObj.IsSimple)
			{
				treeNode = tnParentNode.Nodes.Add(iObj.Name);
				treeNode.Tag = iObj;
				if (iObj.IsComplex)
				{
					if (!iObj.IsComponent)
					{
						foreach (object obj in ((IEnumerable)iObj.Children))
						{
							IObjectInstance childObj = (IObjectInstance)obj;
							this.AddObjectTreeViewNode(treeNode, childObj);
						}
						deviceInstance = this.SubDeviceList[iObj.FullObjectID];
						if (!Information.IsNothing(deviceInstance))
						{
							treeNode.Text = deviceInstance.Name;
							this.AddObjectGroupsTreeViewNode(treeNode, deviceInstance.ObjectGroups);
						}
					}
				}
				else
				{
					if (iObj.IsArray && !iObj.IsComponent)
					{
						IObjectInstanceArray objectInstanceArray = (IObjectInstanceArray)iObj;
						foreach (object element in ((IEnumerable)objectInstanceArray))
						{
							IObjectInstance elementObj = (IObjectInstance)element;
							this.AddObjectTreeViewNode(treeNode, elementObj);
						}
					}
				}
			}
			return treeNode;
		}
		
		/// <summary>
		/// An IObjectInstance tag produces single-object args, and an IObjectGroup tag produces the
		/// group's members. Any other non-null tag raises the event with null args. Nodes without a
		/// tag raise nothing.
		/// </summary>
		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			if (!Information.IsNothing(e.Node) && !Information.IsNothing(RuntimeHelpers.GetObjectValue(e.Node.Tag)))
			{
				CObjectSelectedEventArgs cObjectSelectedEventArgs = null;
				if (e.Node.Tag is IObjectInstance)
				{
					cObjectSelectedEventArgs = new CObjectSelectedEventArgs((IObjectInstance)e.Node.Tag);
				}
				else
				{
					if (e.Node.Tag is IObjectGroup)
					{
						cObjectSelectedEventArgs = new CObjectSelectedEventArgs(((IObjectGroup)e.Node.Tag).Members);
					}
				}
				ObjectSelected_EventHandler objectSelectedEvent = this.ObjectSelectedEvent;
				if (objectSelectedEvent != null)
				{
					objectSelectedEvent(this, cObjectSelectedEventArgs);
				}
			}
		}
	}
}
