using System;
using System.Drawing;
using System.Windows.Forms;
using Ace.CA;

namespace EDUI
{
	/// <summary>
	/// Shows what a panel plugged in by USB reported about itself.
	/// </summary>
	internal class frmDiscovery : Form
	{
		private System.ComponentModel.IContainer components = null;
		internal ListView lvInfo;
		internal Button btnClose;

		public frmDiscovery(UsbDeviceMonitor.DetectEventArgs args, ICADeviceDiscovery info)
		{
			InitializeComponent();
			this.Font = SystemFonts.MessageBoxFont;

			AddRow("Device type", info.DeviceType.ToString());
			AddRow("Device name", info.DeviceName);
			AddRow("Model", info.Model);
			AddRow("Version", info.Version);
			AddRow("Serial number", info.SerialNumber);
		}

		private void AddRow(string name, string value)
		{
			lvInfo.Items.Add(new ListViewItem(new string[] { name, value ?? "" }));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lvInfo = new System.Windows.Forms.ListView();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// lvInfo
			//
			this.lvInfo.Columns.Add("", 120);
			this.lvInfo.Columns.Add("", 220);
			this.lvInfo.FullRowSelect = true;
			this.lvInfo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvInfo.Location = new System.Drawing.Point(12, 12);
			this.lvInfo.Name = "lvInfo";
			this.lvInfo.Size = new System.Drawing.Size(360, 120);
			this.lvInfo.View = System.Windows.Forms.View.Details;
			//
			// btnClose
			//
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(297, 140);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.Text = EDUIRes.ResourceStrings.LoadString("1109");
			//
			// frmDiscovery
			//
			this.AcceptButton = this.btnClose;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(384, 175);
			this.Controls.Add(this.lvInfo);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmDiscovery";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Panel discovered";
			this.ResumeLayout(false);
		}
	}
}
