using System;

namespace JDOUI2
{
	/// <summary>
	/// Summary description for JDOUIControl.
	/// </summary>
	public class JDOUIControl : System.Windows.Forms.UserControl
	{
		#region Constructors etc.
		
		/// <summary>
		/// Layout is deferred to the Load handler, so the tree and detail controls are created and
		/// docked only when the control is first shown.
		/// </summary>
		public JDOUIControl()
		{
			Load += new System.EventHandler(this.JDOUIControl_Load);
			Disposed += new System.EventHandler(JDOUIControl_Disposed);
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// The spread control exists only if SpreadControl was read; the handlers are
				// removed only then, so disposal never creates it.
				if (m_JDOSpreadControl != null)
				{
					// Removing a newly built delegate works because delegate equality compares
					// target and method, which match the ones added in SpreadControl.
					TreeControl.ObjectSelected -= new ObjectSelected_EventHandler(m_JDOSpreadControl.ObjectSelectedEventHandler);
					m_JDOSpreadControl.JobChanged -= new JobChanged_EventHandler(this.JobChangedEventHandler);
				}
                Load -= new System.EventHandler(JDOUIControl_Load);
            }
            base.Dispose(disposing);
		}
		#endregion

		#region Event Handlers, listeners
		private void JDOUIControl_Disposed(object sender, EventArgs e) 
		{
			// Runs after Dispose and drops the last handler this control added to itself.
			RemoveAllHandlers();
		}

		private void RemoveAllHandlers() 
		{
			Disposed -= new System.EventHandler(JDOUIControl_Disposed);
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
            this.Splitter1 = new System.Windows.Forms.Splitter();
			this.SuspendLayout();
			// 
			// Splitter1
			// 
			this.Splitter1.Location = new System.Drawing.Point(216, 0);
			this.Splitter1.MinExtra = 200;
			this.Splitter1.MinSize = 200;
			this.Splitter1.Name = "Splitter1";
			this.Splitter1.Size = new System.Drawing.Size(3, 480);
			this.Splitter1.TabIndex = 2;
			this.Splitter1.TabStop = false;
			// 
			// JDOUIControl
			// 
			this.Name = "JDOUIControl";
			this.Size = new System.Drawing.Size(640, 480);
			this.ResumeLayout(false);

		}
		#endregion
		private System.ComponentModel.IContainer components;

		internal System.Windows.Forms.Splitter Splitter1;

		#region Class members
		protected PanelDefinition2.CDeviceInstance m_Panel; 
		/// <summary>
		/// Reference to the control that displays the job tree
		/// </summary>
		protected TreeView_Job m_JDOTreeControl;
		/// <summary>
		/// Created on first use, so callers may read it in any order; the tree control is only
		/// added to Controls in the Load handler.
		/// </summary>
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



		/// <summary>
		/// Reference to the control that displays the job details
		/// </summary>
		protected JDOSpreadControl m_JDOSpreadControl;
		protected JDOSpreadControl SpreadControl 
		{
			get 
			{
				// The first read also wires tree selection to the spread control and forwards
				// JobChanged, so the wiring happens exactly once.
				if (m_JDOSpreadControl == null) 
				{
					m_JDOSpreadControl = new JDOSpreadControl();
					
					// Connect selection changes in the JDOTreeControl with the JDOSpreadControl
					TreeControl.ObjectSelected += new ObjectSelected_EventHandler(m_JDOSpreadControl.ObjectSelectedEventHandler);

					// The JDOSpreadControl triggers the OnJobChanged event
					// The JDOUIControl passes it on
					SpreadControl.JobChanged += new JobChanged_EventHandler(this.JobChangedEventHandler);
				}
				return m_JDOSpreadControl;
			}
		}

		public PanelDefinition2.CDeviceInstance Panel 
		{
			get { return m_Panel; }
            // Setting the panel reloads both the tree and the detail side at once; setting null
            // clears the tree.
            set 
			{
				m_Panel = value;
                LoadPanelDetails(value);
			}
		}

		#endregion

		#region Exposed methods

		public JDOUI2.CJobTreeNodes AllJobNodes 
		{
			get 
			{	
				return SpreadControl.JobTree.AllNodes;
			}
		}

		public int GetJobNodes(JDOUI2.CJobTreeNodes nodes) 
		{
			return SpreadControl.JobTree.GetMinimumNodes (nodes);
		}

		public JDOUI2.IJobTree JobTree 
		{
			get 
			{	
				return SpreadControl.JobTree;
			}
		}

		//Exposed methods - the minimum for the control that hosts us

		public void Clear()
		{
			SpreadControl.Clear();
			// SelectRoot reads Nodes[0], so this throws if no panel is loaded and the tree is
			// empty.
			TreeControl.SelectRoot();
		}

		public void SelectRoot()
		{
			TreeControl.SelectRoot();
		}

		/// <summary>
		/// This hides Control.Enabled and only switches the detail side; the tree stays enabled.
		/// </summary>
		public bool Enabled 
		{
			get 
			{
				return SpreadControl.Enabled;
			}
			set 
			{
				SpreadControl.Enabled = value;
			}
		}
		#endregion

		//event JobChanged_EventHandler
		public event JobChanged_EventHandler JobChanged;

		#region Event Handlers
		private void JDOUIControl_Load(object sender, System.EventArgs e)
		{
			// The order passed to AddRange matters for docking: the Fill control is added first so
			// the Left-docked tree and splitter are laid out before it.
			TreeControl.Dock = System.Windows.Forms.DockStyle.Left;
			Splitter1.Dock = System.Windows.Forms.DockStyle.Left;
			Splitter1.MinExtra = 200;
			Splitter1.MinSize = 200;
			SpreadControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {SpreadControl, Splitter1, TreeControl});
		}
		#endregion

		/// <summary>
		/// The spread control gets the panel before the tree does, because loading the tree selects
		/// the root and raises ObjectSelected to the spread control.
		/// </summary>
		public void LoadPanelDetails(PanelDefinition2.CDeviceInstance panel)
		{
			SpreadControl.Panel = panel;
			TreeControl.Panel = panel;
		}
		/// <summary>
		/// The original sender is passed on unchanged, so hosts see the spread control as the
		/// sender and not this control.
		/// </summary>
		public void JobChangedEventHandler(object sender, CJobChangedEventArgs e)
		{
			//Trigger the event for the hosts of this control
			if (JobChanged != null) 
			{
				JobChanged(sender, e);
			}
		}
	}
}
