using System;
using System.Drawing;
using System.Windows.Forms;

namespace EDUI
{
	/// <summary>
	/// Window that shows communication log lines as they are added.
	/// </summary>
	public class frmLogWindow : Form
	{
		private System.ComponentModel.IContainer components = null;
		internal TextBox txtLog;

		public frmLogWindow()
		{
			InitializeComponent();
			this.Font = SystemFonts.MessageBoxFont;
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
			this.txtLog = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			//
			// txtLog
			//
			this.txtLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtLog.Multiline = true;
			this.txtLog.Name = "txtLog";
			this.txtLog.ReadOnly = true;
			this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtLog.WordWrap = false;
			//
			// frmLogWindow
			//
			this.ClientSize = new System.Drawing.Size(520, 320);
			this.Controls.Add(this.txtLog);
			this.Name = "frmLogWindow";
			this.ShowInTaskbar = false;
			this.Text = "Log";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
