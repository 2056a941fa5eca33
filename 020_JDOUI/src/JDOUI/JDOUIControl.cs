/*
 * Combines a job tree and a spread editor in one control, creating each lazily on first access
 * through TreeControl and SpreadControl. Building the spread also routes the tree's ObjectSelected
 * event into it and subscribes to the spread's JobChanged, which this control raises again to its
 * own subscribers. Setting Panel hands the same panel to both children, and the Load handler docks
 * them and adds them.
 */
using JDOUI.JDOUI;
using PanelDefinition;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace JDOUI.JDOUI
{
	public class JDOUIControl : UserControl
	{
		// UserControl overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// Required by the Windows Form Designer
		private IContainer components;

		// NOTE: The following procedure is required by the Windows Form Designer
		// It can be modified using the Windows Form Designer.  
		// Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.Splitter1 = new System.Windows.Forms.Splitter();
			this.SuspendLayout();
			//Splitter1
			this.Splitter1.Location = new System.Drawing.Point(216, 0);
			this.Splitter1.MinExtra = 200;
			this.Splitter1.MinSize = 200;
			this.Splitter1.Name = "Splitter1";
			this.Splitter1.Size = new System.Drawing.Size(3, 480);
			this.Splitter1.TabIndex = 2;
			this.Splitter1.TabStop = false;
			this.Controls.Add(this.Splitter1);
			this.Name = "JDOUIControl";
			this.Size = new System.Drawing.Size(640, 480);
			this.ResumeLayout(false);

		}
		internal virtual Splitter Splitter1 { get; set; }

		#region Controls of component

		#region JDOTree
		private TreeView_Job _m_JDOTreeControl;

		protected virtual TreeView_Job m_JDOTreeControl
		{
			get { return _m_JDOTreeControl; }
			set { _m_JDOTreeControl = value; }
		}

		#endregion
		#region   JDOSpread

		private JDOSpreadControl _m_JDOSpreadControl;

		protected virtual JDOSpreadControl m_JDOSpreadControl
		{
			get { return _m_JDOSpreadControl; }
			set { _m_JDOSpreadControl = value; }
		}

		#endregion

		#endregion

		protected TreeView_Job TreeControl
		{
			get
			{
				if (m_JDOTreeControl == null)
				{
					m_JDOTreeControl = new TreeView_Job();
				}
				return m_JDOTreeControl;
			}
		}

		protected JDOSpreadControl SpreadControl
		{
			get
			{
				if ((m_JDOSpreadControl == null))
				{
					m_JDOSpreadControl = new JDOSpreadControl();
					// The tree is fetched through TreeControl so that it is created if needed;
					// this wiring runs once, when the spread is first built.
					TreeControl.ObjectSelected += m_JDOSpreadControl.ObjectSelectedEventHandler;
					m_JDOSpreadControl.JobChanged += this.JobChangedEventHandler;
				}

				return m_JDOSpreadControl;

			}
		}

		protected IPanelInstance m_Panel;
		public IPanelInstance Panel
		{
			get { return m_Panel; }
			set
			{
				m_Panel = value;
				// Every assignment, null included, is passed straight on to both child controls.
				LoadPanelDetails((IPanelInstance)m_Panel);
			}
		}

		public IJobTreeNodes AllJobNodes
		{
			get { return SpreadControl.JobTree.AllNodes; }
		}

		public int GetJobNodes(IJobTreeNodes nodes)
		{
			// Works on the caller's nodes collection; the method returns 0 whatever happens.
			SpreadControl.JobTree.GetMinimumNodes(nodes);
			return 0;
		}

		public IJobTree JobTree
		{
			get { return SpreadControl.JobTree; }
		}

		public void Clear()
		{
			SpreadControl.Clear();
			TreeControl.SelectRoot();
		}

		public void SelectRoot()
		{
			TreeControl.SelectRoot();
		}

		/// <summary>
		/// Reads and writes only the spread's Enabled state; the tree is not affected.
		/// </summary>
		public bool Enabled
		{
			get { return SpreadControl.Enabled; }
			set { SpreadControl.Enabled = value; }
		}

		#region Event

		public event JobChanged_EventHandler JobChanged
		{
			add { JobChangedEvent += value; }
			remove { JobChangedEvent -= value; }
		}
		#endregion

		private void JDOUIControl_Load(object sender, EventArgs e)
		{
			TreeControl.Dock = DockStyle.Left;
			Splitter1.Dock = DockStyle.Left;
			Splitter1.MinExtra = 200;
			Splitter1.MinSize = 200;
			SpreadControl.Dock = DockStyle.Fill;
			// Docking is laid out from the last control in the collection backward, so the tree
			// takes the left edge first, the splitter sits beside it, and the spread fills the
			// rest.
			this.Controls.AddRange(new Control[] { SpreadControl, Splitter1, TreeControl });
		}

		private void LoadPanelDetails(IPanelInstance panel)
		{
			// Touching SpreadControl here creates the spread and the tree if Panel is set before
			// Load has run.
			SpreadControl.Panel = panel;
			TreeControl.Panel = panel;
		}

		public void JobChangedEventHandler(object sender, CJobChangedEventArgs e)
		{
			// Copying the delegate first keeps an unsubscribe on another thread from nulling it
			// between the test and the call.
			var handler = this.JobChangedEvent;
			if (handler != null)
			{
				handler(RuntimeHelpers.GetObjectValue(sender), e);
			}
		}

		private JobChanged_EventHandler JobChangedEvent;

		public JDOUIControl()
		{
			// The children are docked and added only when Load fires, not during construction.
			this.Load += JDOUIControl_Load;

			//This call is required by the Windows Form Designer.
			this.InitializeComponent();
		}
	}
}
