using System;
using System.Windows.Forms;
using System.Drawing;
using PanelDefinition2;

namespace JDOUI2
{
   /// <summary>
   /// Summary description for TreeView_Job.
   /// </summary>
   public class TreeView_Job : System.Windows.Forms.TreeView
   {
      #region Constructors & Destructors
      /// <summary>
      /// HideSelection set to false keeps the selected node highlighted while focus is in the
      /// detail side.
      /// </summary>
      public TreeView_Job()
      {
         //
         // Required for Windows.Forms Class Composition Designer support
         //
         InitializeComponent();

         //
         // Note: Modify the TreeView to stay selected.
         //
         HideSelection = false;
      }
      #endregion
      private System.ComponentModel.IContainer components;

      #region Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // Setting null goes through the property setter, which disposes the cached
                // Graphics.
                TreeViewGraphics = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        //Required method for Designer support - do not modify 
        //the contents of this method with the code editor.
        [System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region Variables

        protected CDeviceInstance m_Panel;

        /// <summary>
        /// Gets the graphics object for this control.
        /// </summary>
        protected Graphics m_TreeViewGraphics;

        // Array of job groups associated with the Panel
        private CSubDeviceList m_SubDeviceList = null;
        #endregion
        
        #region Paint Event
        /// <summary>
        /// OnPaint handler in order to use arrow key selection
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
         }
        #endregion

        #region Properties
        public CDeviceInstance Panel 
      {
         get { return m_Panel; }
         set 
         { 
            m_Panel = value;
            LoadPanelDetails(m_Panel);
         }
      }
      /// <summary>
      /// The Graphics object is created lazily for text measuring; setting null disposes it, and
      /// the next read creates a new one.
      /// </summary>
      protected Graphics TreeViewGraphics 
      {
         get 
         {
            if (m_TreeViewGraphics == null) 
            {
               m_TreeViewGraphics = this.CreateGraphics();
            }
            return m_TreeViewGraphics;
         }
         set 
         {
            // Use Dispose if the new value is null and we have a current value
            if (value == null && m_TreeViewGraphics != null) 
            {
               m_TreeViewGraphics.Dispose();
            }
            m_TreeViewGraphics = value;
         }
      }
      private CSubDeviceList SubDeviceList 
      {
         get 
         {
            if (m_SubDeviceList == null) 
            {
               m_SubDeviceList = new CSubDeviceList();
            }
            return m_SubDeviceList;
         }
      }
      #endregion

      #region Event delegates
      //event ObjectSelected_EventHandler
      public event ObjectSelected_EventHandler ObjectSelected;
      #endregion

      #region Protected methods
        /// <summary>
        /// Calculates the width of the widest node text in the tree to the requested depth.
        /// </summary>
        protected int WidestNodeText(int depth) 
        {
            int maxWidth = 0;
            foreach (TreeNode node in Nodes) 
            {
                maxWidth = Convert.ToInt32(Math.Max(maxWidth, (WidestNodeText(node, depth))));
            }

            return maxWidth;
        }

        /// <summary>
        /// Calculates the width of the widest node text for the passed node and 
        /// all subnodes to the requested depth.
        /// </summary>
        protected int WidestNodeText(TreeNode node, int depth)
        {
            int maxWidth = 0;

            // Check for recursion termination
            if (depth < 0)
            {
                return maxWidth;
            }

            maxWidth = Convert.ToInt32(Math.Max(maxWidth, NodeTextWidth(node)));

            foreach (TreeNode item in node.Nodes)
            {
                maxWidth = Convert.ToInt32(Math.Max(maxWidth, WidestNodeText(item, depth - 1)));
            }
            return maxWidth;
        }
        #endregion

        #region Private methods
        protected int NodeTextWidth(TreeNode node) 
        {
            // Measure necessary striong width for this node
            return Convert.ToInt32(TreeViewGraphics.MeasureString(node.Text, this.Font).Width);
        }

        /// <summary>
        /// Calculate the minimum width for the control
        /// </summary>
        protected int DefaultWidth 
        {
            get 
            {
                // With depth 3 and Indent 19, the indent allowance is 4 * 19 = 76 pixels, plus two
                // 3D borders and one vertical scrollbar.
                int searchDepth = 3;

                int minWidth = (this.WidestNodeText(searchDepth) + ((searchDepth + 1) * Indent) + (2 * SystemInformation.Border3DSize.Width) + SystemInformation.VerticalScrollBarWidth);

                // use Dispose if the new value is null to release the handle
                TreeViewGraphics = null;

                return minWidth;
            }
        }

        public void SelectRoot()
        {
            // Clearing the selection first makes AfterSelect fire even when the root is already
            // selected, so listeners always get a fresh selection event.
            SelectedNode = null;
            SelectedNode = Nodes[0];
        }
        /// <summary>
        /// Loades the panel details.
        /// </summary>
        /// <param name="panel">The panel.</param>
        private void LoadPanelDetails(CDeviceInstance panel)
        {
            TreeNode rootNode = null;
            Nodes.Clear();
            try
            {
                // The sub-device lookup must be filled before the tree is built, because object
                // nodes are matched to sub-devices by FullObjectID.
                SubDeviceList.Clear();
                if (panel != null && panel.SubDevices != null)
                {
                    foreach (CDeviceInstance item in panel.SubDevices)
                    {
                        string key = item.Parent.FullObjectID;
                        // KeyedCollection throws on a duplicate FullObjectID; the catch below
                        // would show that as a message and leave the tree only partly built.
                        SubDeviceList.Add(item);
                    }
                }

                if (panel != null)
                {
                    rootNode = Nodes.Add(panel.Name);
                    rootNode.Tag = panel;
                    AddObjectGroupsTreeViewNode(rootNode, panel.ObjectGroups);
                    rootNode.Expand();
                }

                // Define the size of the control
                Width = DefaultWidth;

                if (rootNode != null)
                {
                    // required for first-time loading of a device
                    // selects the first node in the tree
                    SelectedNode = rootNode;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception in TreeView_Jobs.cs_LoadPanelDetails" + ex.Message);
            }
        }
        /// <summary>
        /// Adds the tree view node with the object groups.
        /// </summary>
        /// <param name="tnParentNode">The tn parent node.</param>
        /// <param name="iObjGroups">The i obj groups.</param>
        private void AddObjectGroupsTreeViewNode(TreeNode tnParentNode, CObjectGroups iObjGroups)
        {
            foreach (CObjectGroup objGrp in iObjGroups)
            {
                // Only groups of type "category" that have at least one viewable member become
                // tree nodes.
                if (objGrp.GroupType == "category" && (objGrp.Members.Viewable != 0))
                {
                    AddObjectGroupTreeViewNode(tnParentNode, objGrp);
                }
            }
        }
        /// <summary>
        /// Adds the tree view node with the object group
        /// </summary>
        /// <param name="tnParentNode">The tn parent node.</param>
        /// <param name="iObjGroup">The i obj group.</param> 
        private void AddObjectGroupTreeViewNode(TreeNode tnParentNode, CObjectGroup iObjGroup)
        {
            TreeNode groupNode = tnParentNode.Nodes.Add(iObjGroup.Name);
            groupNode.Tag = iObjGroup;
            foreach (CObjectInstance iObj in iObjGroup.Members)
            {
                if (iObj.Security.Viewable != 0)
                {
                    AddObjectTreeViewNode(groupNode, iObj);
                }
            }
        }
        /// <summary>
        /// Adds the tree view node with the object.
        /// </summary>
        /// <param name="tnParentNode">The tn parent node.</param>
        /// <param name="iObj">The object instance.</param>
        /// <returns></returns>
        private TreeNode AddObjectTreeViewNode(TreeNode tnParentNode, CObjectInstance iObj)
        {
            TreeNode newNode = null;
            CDeviceInstance deviceInstance = null;
            // Simple objects get no tree node and return null; they appear only in the detail
            // side.
            if (!iObj.IsSimple)
            {
                newNode = tnParentNode.Nodes.Add(iObj.Name);
                newNode.Tag = iObj;
                if (iObj.IsComplex)
                {
                    if (!iObj.IsComponent)
                    {
                        foreach (CObjectInstance item in iObj.Children)
                        {
                            AddObjectTreeViewNode(newNode, item);
                        }
                        // A complex object whose FullObjectID matches a sub-device is shown under
                        // the sub-device name, and that device's own categories are added beneath
                        // its children.
                        if(SubDeviceList.Contains(iObj.FullObjectID))
                        {
                            deviceInstance = SubDeviceList.Item(iObj.FullObjectID);
                        }
                        if (deviceInstance != null)
                        {
                            newNode.Text = deviceInstance.Name;
                          
                            AddObjectGroupsTreeViewNode(newNode, deviceInstance.ObjectGroups);
                        }
                    }
                }
                else if (iObj.IsArray)
                {
                    if (!iObj.IsComponent)
                    {
                        foreach (CObjectInstance grid in iObj.Children)
                        {
                            if (grid.FullObjectID.Contains("310.2(2)"))
                            {
                                // The matched grids have all leaf descendants set to CS_NONE, and
                                // this happens before their nodes are built.
                                SetDownloadableProperties(grid.Children, COMPONENT_SCOPE.CS_NONE);
                            }
                            else if (grid.FullObjectID.Contains("310.3(1)"))
                            {
                                SetDownloadableProperties(grid.Children, COMPONENT_SCOPE.CS_NONE);
                            }
                            else if (grid.FullObjectID.Contains("310.3(2)"))
                            {
                                SetDownloadableProperties(grid.Children, COMPONENT_SCOPE.CS_NONE);
                            }
                            else if (grid.FullObjectID.Contains("310.3(5)"))
                            {
                                SetDownloadableProperties(grid.Children, COMPONENT_SCOPE.CS_NONE);
                            }
                            AddObjectTreeViewNode(newNode, grid);
                        }
                    }
                }
            }
            return newNode;
        }

        public void SetDownloadableProperties(CObjectInstances children, COMPONENT_SCOPE cs)
        {
            // Recurses through array and complex items; only leaves are changed, and a failure on
            // a leaf is ignored so the rest are still set.
            foreach (CObjectInstance item in children)
            {
                if (item.IsArray)
                {

                    SetDownloadableProperties(item.Children, cs);
                }
                else if (item.IsComplex)
                {
                    SetDownloadableProperties(item.Children, cs);
                }

                else
                {
                    try { item.Security.Downloadable = cs; }
                    catch (Exception) { }
                }
            }
        }
        #endregion

        #region Event Handling
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            if (e.Node != null)
            {
                if (e.Node.Tag != null)
                {
                    CObjectSelectedEventArgs selectedArgs = null;
                    // Object nodes pass the single instance, group nodes pass the member
                    // collection; the device root has a Tag that is neither, so it passes null
                    // args.
                    if (e.Node.Tag is CObjectInstance)
                    {
                        selectedArgs = new CObjectSelectedEventArgs((CObjectInstance)e.Node.Tag); 
                    }
                    else if (e.Node.Tag is CObjectGroup)
                    {
                        selectedArgs = new CObjectSelectedEventArgs(((CObjectGroup)e.Node.Tag).Members); 
                    }
                    // base.OnAfterSelect is not called, so the public AfterSelect event never
                    // fires for this tree.
                    if (ObjectSelected != null)
                    {
                        ObjectSelected(this, selectedArgs);
                    }
                }
            }
        }
        #endregion
    }

   #region Event Arguments Class
   /// <summary>
   /// Exactly one of the two properties is set; the other is null.
   /// </summary>
   public class CObjectSelectedEventArgs: System.EventArgs 
    {
        protected CObjectInstance m_ObjectInstance;
        protected CObjectInstances m_ObjectInstances;

        public CObjectSelectedEventArgs(CObjectInstance obj)
        {
            m_ObjectInstance = obj;
            m_ObjectInstances = null;
        }

        public CObjectSelectedEventArgs(CObjectInstances objs)
        {
            m_ObjectInstances = objs;
            m_ObjectInstance = null;
        }

        public CObjectInstance ObjectInstance
        {
            get
            {
                return m_ObjectInstance;
            }
        }

        public CObjectInstances ObjectInstances
        {
            get
            {
                return m_ObjectInstances;
            }
        }
    }
    #endregion
}
