using System;
using System.Reflection;
using System.Windows.Forms;

namespace E3JobServerUI
{
	/// <summary>
	/// Shows the manager window's name and version.
	/// </summary>
	public class frmAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.Button btnOk;

		public frmAbout()
		{
			InitializeComponent();
			this.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.MNUHELPABOUT").TrimEnd('.');
			lblInfo.Text = E3JobRes.ResourceStrings.LoadString("FRMJOBSERVICEMANAGER.CAPTION") + Environment.NewLine
				+ Assembly.GetExecutingAssembly().GetName().Version.ToString();
			btnOk.Text = E3JobRes.ResourceStrings.LoadString("BTN_OK");
		}

		private void InitializeComponent()
		{
			this.lblInfo = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblInfo.Location = new System.Drawing.Point(12, 12);
			this.lblInfo.Size = new System.Drawing.Size(260, 40);
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(197, 60);
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 0;
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnOk;
			this.ClientSize = new System.Drawing.Size(284, 95);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblInfo, this.btnOk });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAbout";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
