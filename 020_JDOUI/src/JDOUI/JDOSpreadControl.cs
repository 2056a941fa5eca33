/*
 * A user control that shows the details of selected job objects in a DataGridView whose rows are
 * filled and finished by a JDOSpreadManager. A selection arrives through
 * ObjectSelectedEventHandler, each selected object is looked up in the job tree by its
 * FullObjectID, and the matching nodes are handed to the manager between a clear step and a
 * complete step. The grid, the manager and the job tree are each created lazily on first access,
 * and the job tree is built from the current Panel. Node changes raised by the manager are passed
 * on to JobChanged subscribers together with this control's job tree.
 */
namespace JDOUI.JDOUI
{
    using MelraRio;
    using EDUIRes;
    using Microsoft.VisualBasic;
    using PanelDefinition;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;
    using System.Windows.Forms.Layout;

    public class JDOSpreadControl : UserControl
    {
        /// <summary>
        /// Backing delegate for the JobChanged event; it is replaced as a whole by the add and
        /// remove accessors rather than changed in place.
        /// </summary>
        private JobChanged_EventHandler JobChangedEvent;
        private IContainer components;
        /// <summary>
        /// Backing field for the m_SpreadMgr property, whose setter moves the help-request
        /// subscription from the old manager to the new one.
        /// </summary>
        [AccessedThroughProperty("m_SpreadMgr")]
        private JDOSpreadManager _m_SpreadMgr;
        protected IJobTree m_JobTree;
        protected IPanelInstance m_Panel;
        protected DataGridView m_Spread;

        /// <summary>
        /// The Load handler is hooked before InitializeComponent runs, so the grid is docked and
        /// added once the control first loads.
        /// </summary>
        public JDOSpreadControl()
        {
            base.Load += new EventHandler(this.JDOSpreadControl_Load);
            this.InitializeComponent();
        }

        public void Clear()
        {
            // Reading JobTree builds a new tree from Panel if none exists yet, so Clear works even
            // before any selection has been shown.
            this.JobTree.Clear();
            this.ClearSpread();
        }

        protected void ClearSpread()
        {
            // Reading Spread and SpreadMgr here creates the grid and the manager if they do not
            // exist yet.
            this.SpreadMgr.JobSpread_Clear(this.Spread);
        }

        protected void CompleteSpread()
        {
            this.SpreadMgr.JobSpread_Complete(this.Spread);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
 
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "JDOSpreadControl";
            this.Size = new Size(0x138, 0x178);
            this.ResumeLayout(false);
        }
 

        private void JDOSpreadControl_Load(object sender, EventArgs e)
        {
            // Reading Spread creates the grid on first use, and DockStyle.Fill makes it take the
            // whole client area of the control.
            this.Spread.Dock = DockStyle.Fill;
            this.Controls.Add(this.Spread);
        }

        /// <summary>
        /// Wired by the SpreadMgr getter to the manager's JobNodeChanged event; it raises
        /// JobChanged with this control's JobTree in place of the original event arguments.
        /// </summary>
        public void JobNodeChangedEventHandler(object sender, CJobNodeChangedEventArgs e)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from leaving it null
            // between the check and the call.
            JobChanged_EventHandler jobChangedEvent = this.JobChangedEvent;
            if (jobChangedEvent != null)
            {
                jobChangedEvent(RuntimeHelpers.GetObjectValue(sender), new CJobChangedEventArgs(this.JobTree));
            }
        }

        protected void LoadPanelDetails(IPanelInstance m_Panel)
        {
            this.m_JobTree = null;
        }

        /// <summary>
        /// A multi-object selection is preferred; the single ObjectInstance is used only when
        /// ObjectInstances is absent. Both paths clear the grid, add rows, then complete it, in
        /// that order.
        /// </summary>
        public void ObjectSelectedEventHandler(object sender, CObjectSelectedEventArgs e)
        {
            if (!Information.IsNothing(e.ObjectInstances))
            {
                this.ClearSpread();
                this.ShowJobDetails(e.ObjectInstances);
                this.CompleteSpread();
            }
            else
            {
                this.ClearSpread();
                this.ShowJobDetails(e.ObjectInstance);
                this.CompleteSpread();
            }
        }

        private void m_SpreadMgr_HelpRequestedEvent(object sender, JDOSpreadManager.HelpDataSend HelpDataSend)
        {
        }

        /// <summary>
        /// Chooses the last argument passed to JobSpread_AddObject by object kind. Objects with no
        /// parent and complex objects pass true, array elements and simple objects pass false. An
        /// object with no node in AllNodes adds nothing.
        /// </summary>
        protected void ShowJobDetails(IObjectInstance obj)
        {
            if (Information.IsNothing(RuntimeHelpers.GetObjectValue(obj.Parent)))
            {
                IJobTreeNode node = this.JobTree.AllNodes[obj.FullObjectID];
                if (!Information.IsNothing(node))
                {
                    this.SpreadMgr.JobSpread_AddObject(this.Spread, node, true);
                }
            }
            else if (obj.IsArray)
            {
                // An array object is expanded into its elements, and each element is looked up
                // under its own FullObjectID rather than the array's.
                IEnumerator enumerator = ((IEnumerable)(IObjectInstanceArray)obj).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        IObjectInstance instance = (IObjectInstance)RuntimeHelpers.GetObjectValue(enumerator.Current);
                        IJobTreeNode elementNode = this.JobTree.AllNodes[instance.FullObjectID];
                        if (!Information.IsNothing(elementNode))
                        {
                            this.SpreadMgr.JobSpread_AddObject(this.Spread, elementNode, false);
                        }
                    }
                }
                finally
                {
                    if (enumerator is IDisposable)
                    {
                        ((IDisposable)enumerator).Dispose();
                    }
                }
            }
            else if (obj.IsComplex)
            {
                IJobTreeNode node = this.JobTree.AllNodes[obj.FullObjectID];
                if (!Information.IsNothing(node))
                {
                    this.SpreadMgr.JobSpread_AddObject(this.Spread, node, true);
                }
            }
            else
            {
                IJobTreeNode node = this.JobTree.AllNodes[obj.FullObjectID];
                if (!Information.IsNothing(node))
                {
                    this.SpreadMgr.JobSpread_AddObject(this.Spread, node, false);
                }
            }
        }

        /// <summary>
        /// A collection of exactly one object goes through the single-object path, so its parent,
        /// array and complex checks apply. With any other count, each object is added with false
        /// and arrays are not expanded.
        /// </summary>
        protected void ShowJobDetails(IObjectInstances objs)
        {
            if (((ICollection)objs).Count == 1)
            {
                this.ShowJobDetails(objs[0]);
            }
            else
            {
                IEnumerator enumerator = ((IEnumerable)objs).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        IObjectInstance instance = (IObjectInstance)RuntimeHelpers.GetObjectValue(enumerator.Current);
                        IJobTreeNode node = this.JobTree.AllNodes[instance.FullObjectID];
                        if (!Information.IsNothing(node))
                        {
                            this.SpreadMgr.JobSpread_AddObject(this.Spread, node, false);
                        }
                    }
                }
                finally
                {
                    if (enumerator is IDisposable)
                    {
                        ((IDisposable)enumerator).Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// The add and remove accessors swap in a combined or reduced delegate with a
        /// compare-exchange loop, so handlers can subscribe from several threads without a lock.
        /// </summary>
        internal event JobChanged_EventHandler JobChanged
        {
            add
            {
                JobChanged_EventHandler prevHandler;
                JobChanged_EventHandler handler = this.JobChangedEvent;
                do
                {
                    prevHandler = handler;
                    JobChanged_EventHandler newHandler = (JobChanged_EventHandler)Delegate.Combine(prevHandler, value);
                    // If another thread changed the field since it was read, CompareExchange
                    // returns that newer value, the test below fails, and the combine is retried
                    // on it.
                    handler = Interlocked.CompareExchange<JobChanged_EventHandler>(ref this.JobChangedEvent, newHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
            remove
            {
                JobChanged_EventHandler prevHandler;
                JobChanged_EventHandler handler = this.JobChangedEvent;
                do
                {
                    prevHandler = handler;
                    JobChanged_EventHandler newHandler = (JobChanged_EventHandler)Delegate.Remove(prevHandler, value);
                    handler = Interlocked.CompareExchange<JobChanged_EventHandler>(ref this.JobChangedEvent, newHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
        }

        /// <summary>
        /// Lazily creates the grid and has the manager reset it before it is first returned.
        /// </summary>
        protected DataGridView Spread
        {
            get
            {
                if (this.m_Spread == null)
                {
                    this.m_Spread = new DataGridView();
                    this.SpreadMgr.JobSpread_Clear(this.m_Spread);
                }
                return this.m_Spread;
            }
        }

        protected JDOSpreadManager SpreadMgr
        {
            get
            {
                // The manager is created once, and its node-change event is routed into
                // JobNodeChangedEventHandler so that changes surface as JobChanged.
                if (this.m_SpreadMgr == null)
                {
                    this.m_SpreadMgr = new JDOSpreadManager();
                    this.m_SpreadMgr.JobNodeChanged += new JobNodeChanged_EventHandler(this.JobNodeChangedEventHandler);
                }
                return this.m_SpreadMgr;
            }
        }

        private JDOSpreadManager m_SpreadMgr
        {
            get
            {
                return this._m_SpreadMgr;
            }
            // The setter is synchronized on the instance. It removes the help-request handler from
            // the previous manager before storing the new value, so a replaced manager no longer
            // calls back into this control.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                JDOSpreadManager.JDOHelpRequestedOnSpread handler = new JDOSpreadManager.JDOHelpRequestedOnSpread(this.m_SpreadMgr_HelpRequestedEvent);
                if (this._m_SpreadMgr != null)
                {
                    this._m_SpreadMgr.HelpRequestedEvent -= handler;
                }
                this._m_SpreadMgr = value;
                if (this._m_SpreadMgr != null)
                {
                    this._m_SpreadMgr.HelpRequestedEvent += handler;
                }
            }
        }

        /// <summary>
        /// The tree is built from Panel at the moment of first access and cached until
        /// LoadPanelDetails drops it.
        /// </summary>
        public IJobTree JobTree
        {
            get
            {
                if (this.m_JobTree == null)
                {
                    this.m_JobTree = new CJobTree(this.Panel);
                }
                return this.m_JobTree;
            }
        }

        public IPanelInstance Panel
        {
            get
            {
                return this.m_Panel;
            }
            // Changing the panel is refused while the cached tree is populating. Otherwise
            // LoadPanelDetails drops the cached tree, so the next JobTree read builds one for the
            // new panel.
            set
            {
                if ((this.m_JobTree != null) && this.m_JobTree.IsPopulating)
                {
                    throw new InvalidOperationException("Cannot modify the current PanelInstance while populating the IJobTree object.");
                }
                this.m_Panel = value;
                this.LoadPanelDetails(this.m_Panel);
            }
        }
    }
}
