/*
 * Hosts one editing control in m_Panel (a spread grid, a device editor tab control or any other
 * control) above a toolbar for reading and writing properties. Toolbar clicks become
 * ReadWritePropertiesEvent notifications carrying a job type and the spread now shown; the owner
 * runs the job and reports back through UpdateStatus and SetConnectionState, which move themselves
 * onto the UI thread. Value changes from the tab control are relayed through ValueChangedEvent.
 * The shown spread is looked up again from the panel's first child on each use.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using MelraRio;
namespace PDOUI
{
	public partial class frmFpSpread : Form
	{
		/// <summary>
		/// Hosts nothing, so CurrentSpread stays null and toolbar events carry a null spread.
		/// </summary>
		public frmFpSpread()
		{
			InitializeComponent();
		}
		public frmFpSpread(string caption, DataGridViewSpread spread)
		{
			this.Load += new System.EventHandler(this.frmFpSpread_Load);
			this.InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;
			Text = caption;
			this.ShowInTaskbar = false;
			SetSpread(spread);
		}
		public frmFpSpread(string caption, PDOUI.Controls.TabControl_PDODeviceEditor tabctl)
		{
			this.Load += new System.EventHandler(this.frmFpSpread_Load);
			this.InitializeComponent();
			// Set after InitializeComponent so it replaces the designer's Segoe UI font; the
			// spread constructor keeps the designer font.
			this.Font = SystemFonts.MessageBoxFont;
			StartPosition = FormStartPosition.CenterParent;
			Text = caption;
			this.ShowInTaskbar = false;
			SetTabControl(tabctl);
		}

		public event ValueChangedEventHandler ValueChangedEvent;

		public frmFpSpread(string caption, Control customControl)
		{
			this.Load += new System.EventHandler(this.frmFpSpread_Load);
			this.InitializeComponent();
			this.Font = SystemFonts.MessageBoxFont;
			StartPosition = FormStartPosition.CenterParent;
			Text = caption;
			this.ShowInTaskbar = false;
			SetCustomControl(customControl);
		}
		protected void SetCustomControl(Control customControl)
		{
			customControl.Top = 0;
			customControl.Left = 0;
			customControl.Width = customControl.Width + 600;
			customControl.Height = customControl.Height - 3;
			// Fill docking makes the panel's size decide the final bounds once the control is
			// added, whatever width and height were set above.
			customControl.Dock = DockStyle.Fill;
			m_Panel.Controls.Add(customControl);
			customControl.Refresh();
		}

		protected void SetSpread(DataGridViewSpread spread)
		{
			// Each column gets its preferred width over all cells but never less than 50: a
			// preferred width of 30 becomes 50, one of 120 stays 120.
			foreach (DataGridViewColumn col in spread.ActiveSheetView.Columns)
			{
				int maxColumnWidth = 50;
				col.Width = Math.Max(col.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false), maxColumnWidth);
			}
			spread.Top = 0;
			spread.Left = 0;
			spread.Width = m_Panel.Width;
			spread.Height = m_Panel.Height - 3;
			spread.Dock = DockStyle.Fill;
			m_Panel.Controls.Add(spread);
			spread.Refresh();
		}
		protected void SetTabControl(PDOUI.Controls.TabControl_PDODeviceEditor tabctl)
		{
			tabctl.Top = 0;
			tabctl.Left = 0;
			tabctl.Width = m_Panel.Width;
			tabctl.Height = m_Panel.Height - 3;
			tabctl.Dock = DockStyle.Fill;
			m_Panel.Controls.Add(tabctl);
			tabctl.Refresh();
			// Subscribing here lets the form pass the tab control's changes on through its own
			// ValueChangedEvent.
			tabctl.ValueChangedEvent += new ValueChangedEventHandler(this.PanelTabs_ValueChangedEvent);
		}

		private void PanelTabs_ValueChangedEvent(object sender, ValueChangedEventArgs e)
		{
			if (this.ValueChangedEvent != null)
				this.ValueChangedEvent(sender, e);
		}
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}


		//#################################################################################

		public event ReadWritePropertiesEventHandler ReadWritePropertiesEvent;

		/// <summary>
		/// Only the first child of m_Panel is checked, so each form is expected to host one
		/// control; an empty panel or any other control type gives null.
		/// </summary>
		public DataGridViewSpread CurrentSpread
		{
			get
			{
				if (m_Panel.Controls.Count > 0)
				{
					if (m_Panel.Controls[0] is PDOUI.Controls.TabControl_PDODeviceEditor)
						return (m_Panel.Controls[0] as PDOUI.Controls.TabControl_PDODeviceEditor).CurrentSpread;
					else if (m_Panel.Controls[0] is DataGridViewSpread)
						return (m_Panel.Controls[0] as DataGridViewSpread);
					else if (m_Panel.Controls[0] is ATSFilterControl)
						return (m_Panel.Controls[0] as ATSFilterControl).CurrentSpread;
				}

				return null;
			}
		}

		/// <summary>
		/// Handlers receive these as ints (READ_PROPERTY 0, READ_PAGE 1, WRITE_PROPERTY 3,
		/// WRITE_PAGE 4), so reordering the members changes what they receive.
		/// </summary>
		private enum GETJOBTYPE
		{
			READ_PROPERTY,
			READ_PAGE,
			READ_PANEL,
			WRITE_PROPERTY,
			WRITE_PAGE,
			WRITE_PANEL,
		}

		/// <summary>
		/// The split button's main face and its first menu item send the same READ_PROPERTY job.
		/// </summary>
		private void tssbReadProp_ButtonClick(object sender, EventArgs e)
		{
			if (this.ReadWritePropertiesEvent != null)
				this.ReadWritePropertiesEvent.Invoke(sender, new ReadWritePropertiesEventArgs((int)GETJOBTYPE.READ_PROPERTY, CurrentSpread));
		}

		private void tssbWriteProp_ButtonClick(object sender, EventArgs e)
		{
			if (this.ReadWritePropertiesEvent != null)
				this.ReadWritePropertiesEvent.Invoke(sender, new ReadWritePropertiesEventArgs((int)GETJOBTYPE.WRITE_PROPERTY, CurrentSpread));
		}
		private void tsmReadProp_Click(object sender, EventArgs e)
		{
			if (this.ReadWritePropertiesEvent != null)
				this.ReadWritePropertiesEvent.Invoke(sender, new ReadWritePropertiesEventArgs((int)GETJOBTYPE.READ_PROPERTY, CurrentSpread));
		}

		private void tsmReadPage_Click(object sender, EventArgs e)
		{
			if (this.ReadWritePropertiesEvent != null)
				this.ReadWritePropertiesEvent.Invoke(sender, new ReadWritePropertiesEventArgs((int)GETJOBTYPE.READ_PAGE, CurrentSpread));
		}

		private void tsmWriteProp_Click(object sender, EventArgs e)
		{
			if (this.ReadWritePropertiesEvent != null)
				this.ReadWritePropertiesEvent.Invoke(sender, new ReadWritePropertiesEventArgs((int)GETJOBTYPE.WRITE_PROPERTY, CurrentSpread));
		}

		private void tsmWritePage_Click(object sender, EventArgs e)
		{
			if (this.ReadWritePropertiesEvent != null)
				this.ReadWritePropertiesEvent.Invoke(sender, new ReadWritePropertiesEventArgs((int)GETJOBTYPE.WRITE_PAGE, CurrentSpread));
		}
		//#################################################################################
		public void UpdateStatus(String status, int lJobProgress, bool enableReadWrite, bool isConnecting)
		{
			// Calls from other threads are queued with BeginInvoke and return at once, so the
			// controls change later on the UI thread.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new System.Action(delegate {
					UpdateStatus(status, lJobProgress, enableReadWrite, isConnecting);
				}));

				return;
			}

			if (this.Disposing)
				return;

			// A null status keeps the current text, letting callers update only the progress.
			if (status != null)
				this.tslStatus.Text = status;

			// A value outside 0 to 100, such as -1, leaves the bar unchanged but still takes the
			// last branch below, disabling Abort.
			if ((lJobProgress >= 0) & (lJobProgress <= 100))
				this.tspProgressBar.Value = lJobProgress;

			if (isConnecting)
			{
				this.tsbAbort.Enabled = true;
			}
			else if ((lJobProgress > 0) & (lJobProgress < 100))
			{
				this.tsbAbort.Enabled = true;
				if (enableReadWrite)
				{
					this.tssbReadProp.Enabled = false;
					this.tssbWriteProp.Enabled = false;
				}
			}
			else
			{
				this.tsbAbort.Enabled = false;
				if (enableReadWrite)
				{
					this.tssbReadProp.Enabled = true;
					this.tssbWriteProp.Enabled = true;
				}
			}
			// Repaints the active cell so it shows values the finished job may have changed.
			if (CurrentSpread != null)
			{
				DataGridViewSpread s = CurrentSpread;
				if (s.ActiveSheet != null && s.ActiveCell != null)
					s.ActiveSheet.InvalidateCell(s.ActiveCell);
			}

			this.tslStatus.Invalidate();
			// Refresh repaints at once instead of waiting for the next paint cycle.
			this.ToolStrip1.Refresh();
		}
		public void SetConnectionState(bool bConnected)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new System.Action(delegate {
					SetConnectionState(bConnected);
				}));

				return;
			}

			if (this.Disposing)
				return;

			// Connecting leaves Abort as it was; disconnecting turns it off together with read and
			// write.
			if (bConnected)
			{
				this.tssbReadProp.Enabled = true;
				this.tssbWriteProp.Enabled = true;
			}
			else
			{
				this.tssbReadProp.Enabled = false;
				this.tssbWriteProp.Enabled = false;
				this.tsbAbort.Enabled = false;
			}
		}
		private void frmFpSpread_Load(object sender, EventArgs e)
		{

			// The OK caption comes from the resource strings each time the form loads.
			btnOK.Text = EDUIRes.ResourceStrings.LoadString("FRMPDOUISPREAD_OK");


		}
	}
}
