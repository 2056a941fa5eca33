using System;
using System.Windows.Forms;

namespace E3JobServerUI
{
	/// <summary>
	/// Edits one row of the options' default downloader codes: a panel type and its code.
	/// </summary>
	public class frmEditDLCode : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblPanelType;
		private System.Windows.Forms.Label lblDefaultDLCode;
		private System.Windows.Forms.TextBox txtPanelType;
		private System.Windows.Forms.TextBox txtDefaultDLCode;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		public frmEditDLCode(string sPanelType, string sDefaultDLCode)
		{
			InitializeComponent();
			this.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.CAPTION");
			lblPanelType.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LVPANELDEFAULTDLCODE_PANELTYPE");
			lblDefaultDLCode.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LVPANELDEFAULTDLCODE_DEFAULTDLCODE");
			btnOk.Text = E3JobRes.ResourceStrings.LoadString("BTN_OK");
			btnCancel.Text = E3JobRes.ResourceStrings.LoadString("BTN_CANCEL");
			txtPanelType.Text = sPanelType;
			txtDefaultDLCode.Text = sDefaultDLCode;
		}

		public string PanelType
		{
			get { return txtPanelType.Text; }
		}

		public string DefaultDLCode
		{
			get { return txtDefaultDLCode.Text; }
		}

		private void InitializeComponent()
		{
			this.lblPanelType = new System.Windows.Forms.Label();
			this.lblDefaultDLCode = new System.Windows.Forms.Label();
			this.txtPanelType = new System.Windows.Forms.TextBox();
			this.txtDefaultDLCode = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblPanelType.Location = new System.Drawing.Point(12, 15);
			this.lblPanelType.Size = new System.Drawing.Size(120, 16);
			this.txtPanelType.Location = new System.Drawing.Point(140, 12);
			this.txtPanelType.Size = new System.Drawing.Size(120, 21);
			this.txtPanelType.TabIndex = 0;
			this.lblDefaultDLCode.Location = new System.Drawing.Point(12, 44);
			this.lblDefaultDLCode.Size = new System.Drawing.Size(120, 16);
			this.txtDefaultDLCode.Location = new System.Drawing.Point(140, 41);
			this.txtDefaultDLCode.Size = new System.Drawing.Size(120, 21);
			this.txtDefaultDLCode.TabIndex = 1;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(104, 76);
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 2;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(185, 76);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(274, 111);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblPanelType, this.txtPanelType, this.lblDefaultDLCode, this.txtDefaultDLCode, this.btnOk, this.btnCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmEditDLCode";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
