using System;
using System.Drawing;
using System.Windows.Forms;

namespace EDUI
{
	/// <summary>
	/// Progress window shown while an account is printed or exported.
	/// </summary>
	public class frmPrintingStatus : Form
	{
		private System.ComponentModel.IContainer components = null;
		internal Label lblMessage;
		internal ProgressBar pbProgress;

		public frmPrintingStatus()
		{
			InitializeComponent();
			this.Font = SystemFonts.MessageBoxFont;
			lblMessage.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_WT");
			this.Text = EDUIRes.ResourceStrings.LoadString("FRMPRNT_PRNTNG");
		}

		public int ProgressMaximum
		{
			get { return pbProgress.Maximum; }
			set { pbProgress.Maximum = Math.Max(value, 1); }
		}

		public string ProgressTitle
		{
			get { return this.Text; }
			set { this.Text = value; }
		}

		public void UpdateMessage(string message)
		{
			lblMessage.Text = message;
			Application.DoEvents();
		}

		public void PerformStep()
		{
			if (pbProgress.Value < pbProgress.Maximum) {
				pbProgress.PerformStep();
			}
			Application.DoEvents();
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
			this.lblMessage = new System.Windows.Forms.Label();
			this.pbProgress = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			//
			// lblMessage
			//
			this.lblMessage.Location = new System.Drawing.Point(12, 12);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(360, 20);
			//
			// pbProgress
			//
			this.pbProgress.Location = new System.Drawing.Point(12, 40);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new System.Drawing.Size(360, 20);
			this.pbProgress.Step = 1;
			//
			// frmPrintingStatus
			//
			this.ClientSize = new System.Drawing.Size(384, 74);
			this.ControlBox = false;
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.pbProgress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "frmPrintingStatus";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
	}
}
