/*
 * Hosts a DataGridView that shows job-tree nodes for whatever objects are selected elsewhere. A
 * selection event clears the grid through the spread manager. Each selected object is looked up in
 * JobTree.AllNodes by FullObjectID, and the node found is added to the grid, which is then
 * completed. The grid, the job tree and the spread manager are each created on first access. The
 * job tree is built from the current Panel and dropped whenever Panel is set, so the next access
 * rebuilds it. Node changes from the manager are passed on as JobChanged, which carries the job
 * tree.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PanelDefinition2;

namespace JDOUI2
{
    public class JDOSpreadControl : UserControl
    {
        protected DataGridView m_Spread;
        protected IJobTree m_JobTree;
        protected CDeviceInstance m_Panel;
        private JDOSpreadManager _spreadMgr;

        public JDOSpreadControl()
            : base()
        {
            Load += new System.EventHandler(JDOSpreadControl_Load);
            this.Disposed += new EventHandler(JDOSpreadControl_Disposed);

            //This call is required by the Windows Form Designer.
            InitializeComponent();

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs after disposal so the manager's handles on the grid and this control's own Disposed
        /// subscription are released.
        /// </summary>
        void JDOSpreadControl_Disposed(object sender, EventArgs e)
        {
            // Remove any solid references to GUI elements so that the GC CAN collect this object
            RemoveAllHandlers();
        }

        private void RemoveAllHandlers(){
            Disposed -= JDOSpreadControl_Disposed;
            if (m_SpreadMgr != null)
            {
                m_SpreadMgr.RemoveAllHandles(Spread);
            }
        }


        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            SuspendLayout();
            //
            //JDOSpreadControl
            //
            Name = "JDOSpreadControl";
            Size = new System.Drawing.Size(312, 376);
            ResumeLayout(false);
        }

        /// <summary>
        /// Moves the HelpRequestedEvent subscription from the old manager to the new one, so a
        /// replaced manager keeps no reference to this control; JobNodeChanged is hooked only by
        /// the SpreadMgr getter when it creates the manager.
        /// </summary>
        public JDOSpreadManager m_SpreadMgr
        {
            get
            {
                return _spreadMgr;
            }
            set
            {
                if (_spreadMgr != null)
                {
                    _spreadMgr.HelpRequestedEvent -= m_SpreadMgr_HelpRequestedEvent;
                }
                _spreadMgr = value;
                if (_spreadMgr != null)
                {
                    _spreadMgr.HelpRequestedEvent += m_SpreadMgr_HelpRequestedEvent;
                }
            }
        }

        /// <summary>
        /// Gets / sets the Panel that this spreadsheet represents
        /// </summary>
        public CDeviceInstance Panel
        {
            get { return m_Panel; }
            // Refuses a change only when an existing job tree is populating; it does not create a
            // tree just to check. After assignment the old tree is discarded.
            set
            {
                if (m_JobTree != null) {
                    if (m_JobTree.IsPopulating) {
                        throw new System.InvalidOperationException("Cannot modify the current PanelInstance while populating the IJobTree object.");
                    }
                }
                m_Panel = value;
                this.LoadPanelDetails(value);
            }
        }

        protected DataGridView Spread
        {
            // Creating the grid goes through SpreadMgr, so the first access also creates the
            // manager, and the new grid is cleared before use.
            get
            {
                if (m_Spread == null)
                {
                    m_Spread = new DataGridView();
                    SpreadMgr.JobSpread_Clear(m_Spread);

                }
                return m_Spread;
            }
        }

        /// <summary>
        /// Gets / Sets the IJobTree to use to populate the spreadsheet
        /// </summary>
        public IJobTree JobTree
        {
            // Built lazily from Panel, so after a panel change the first reader gets a tree for
            // the new panel.
            get
            {
                if (m_JobTree == null)
                {
                    m_JobTree = new CJobTree(Panel);
                }
                return m_JobTree;
            }
        }

        protected JDOSpreadManager SpreadMgr
        {
            get
            {
                if (m_SpreadMgr == null)
                {
                    m_SpreadMgr = new JDOSpreadManager();
                    m_SpreadMgr.JobNodeChanged += new JobNodeChanged_EventHandler(JobNodeChangedEventHandler);
                }
                return m_SpreadMgr;
            }
        }

        /// <summary>
        /// Clears the spreadsheet and the IJobTree
        /// </summary>
        public void Clear()
        {
            // The tree is cleared before the grid.
            JobTree.Clear();
            ClearSpread();
        }

        protected void ClearSpread()
        {
            SpreadMgr.JobSpread_Clear(Spread);
        }

        protected void CompleteSpread()
        {
            SpreadMgr.JobSpread_Complete(Spread);
        }

        /// <summary>
        /// A multi-selection (ObjectInstances) takes precedence over the single ObjectInstance.
        /// Either way the grid is cleared, filled, then completed in that order.
        /// </summary>
        public void ObjectSelectedEventHandler(object sender, CObjectSelectedEventArgs e)
        {
            if (e.ObjectInstances != null)
            {
                ClearSpread();
                ShowJobDetails(e.ObjectInstances);
                CompleteSpread();
            }
            else
            {
                ClearSpread();
                ShowJobDetails(e.ObjectInstance);
                CompleteSpread();
            }

        }

        protected void ShowJobDetails(CObjectInstances objs)
        {
            IJobTreeNode node = null;

            // A single-item collection goes through the single-object overload so it still gets
            // the top-level, array and complex handling. Larger sets add each node plainly. For
            // three objects where one ID is missing from AllNodes, two nodes are added.
            if (objs.Count == 1)
            {
                ShowJobDetails(objs[0]);
            }
            else
            {
                foreach (CObjectInstance obj in objs)
                {
                    node = JobTree.AllNodes[obj.FullObjectID];
                    if (node != null)
                    {
                        SpreadMgr.JobSpread_AddObject(Spread, node);
                    }
                }
            }
        }

        protected void ShowJobDetails(CObjectInstance obj)
        {
            IJobTreeNode node = null;

            // Top-level and complex objects add their own node with the extra flag set to true.
            // Arrays add each child's node instead of the array's own node. Any other object adds
            // its node without the flag. In every branch, IDs with no node in the tree are
            // skipped.
            if (obj.Parent == null)
            {
                // At the top level of the device
                 node = JobTree.AllNodes[obj.FullObjectID];
                 if (node != null)
                 {
                     SpreadMgr.JobSpread_AddObject(Spread, node, true);
                 }
            }
            else if (obj.IsArray)
            {
                foreach (CObjectInstance o in obj.Children)
                {
                    node = JobTree.AllNodes[o.FullObjectID];
                    if (node != null)
                    {
                        SpreadMgr.JobSpread_AddObject(Spread, node);
                    }
                }
            }
            else if (obj.IsComplex)
            {
                node = JobTree.AllNodes[obj.FullObjectID];
                if (node != null)
                {
                    SpreadMgr.JobSpread_AddObject(Spread, node, true);
                }
            }
            else
            {
                node = JobTree.AllNodes[obj.FullObjectID];
                if (node != null)
                {
                    SpreadMgr.JobSpread_AddObject(Spread, node);
                }
            }
        }

        /// <summary>
        /// Setting the field to null is enough, because the JobTree getter rebuilds the tree on its
        /// next use.
        /// </summary>
        protected void LoadPanelDetails(CDeviceInstance m_Panel)
        {
            // Panel has changed Clear out the old tree
            m_JobTree = null;
        }

        /// <summary>
        /// The grid is docked and added only when the control loads; the Spread getter creates it
        /// here if nothing accessed it earlier.
        /// </summary>
        void JDOSpreadControl_Load(object sender, EventArgs e)
        {
            Spread.Dock = DockStyle.Fill;
            this.Controls.Add(Spread);
        }

        internal event JobChanged_EventHandler JobChanged;

        /// <summary>
        /// Re-raised with the original sender, and the job tree is attached as the event data;
        /// reading JobTree here creates the tree if it does not yet exist.
        /// </summary>
        public void JobNodeChangedEventHandler(object sender, CJobNodeChangedEventArgs e)
        {
            if (JobChanged != null)
            {
                JobChanged(sender, new CJobChangedEventArgs(JobTree));
            }
        }

        private void m_SpreadMgr_HelpRequestedEvent(object sender, JDOSpreadManager.HelpDataSend HelpDataSend)
        {
        }
    }
}
