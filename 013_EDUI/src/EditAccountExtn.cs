using System;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;

namespace EDUI
{
	/// <summary>
	/// Adds or edits one account extension. A null extension means a new one. OK saves it through
	/// the workflow and closes with DialogResult.OK.
	/// </summary>
	public class EditAccountExtn : Form
	{
		private System.ComponentModel.IContainer components = null;
		internal Label lblExtension;
		internal TextBox txtExtension;
		internal Label lblDescription;
		internal TextBox txtDescription;
		internal Label lblMapping;
		internal TextBox txtMapping;
		internal Button btnOK;
		internal Button btnCancel;

		private IAccountExtension m_Extension;
		private IPanelAccountWorkflow m_Workflow;

		public EditAccountExtn(ref IAccountExtension extension, IPanelAccountWorkflow workflow)
		{
			InitializeComponent();
			this.Font = SystemFonts.MessageBoxFont;
			m_Workflow = workflow;
			if (extension == null) {
				extension = new CAccountExtension();
			}
			m_Extension = extension;

			this.Text = EDUIRes.ResourceStrings.LoadString("FRMACCEXTN_ACCEXTN");
			lblExtension.Text = EDUIRes.ResourceStrings.LoadString("2438");
			lblDescription.Text = EDUIRes.ResourceStrings.LoadString("2440");
			lblMapping.Text = EDUIRes.ResourceStrings.LoadString("2439");

			txtExtension.Text = m_Extension.Extension;
			txtDescription.Text = m_Extension.Description;
			txtMapping.Text = m_Extension.PanelExtensionValue;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (txtExtension.Text.Trim().Length == 0) {
				txtExtension.Focus();
				return;
			}
			m_Extension.Extension = txtExtension.Text.Trim();
			m_Extension.Description = txtDescription.Text;
			m_Extension.PanelExtensionValue = txtMapping.Text.Trim();

			bool saved;
			if (m_Extension.ID <= 0) {
				saved = m_Workflow.AddAccountExtension(m_Extension) > 0;
			} else {
				saved = ((__UIWorkFlow.__UIWorkFlow)m_Workflow).ChangeAccountExtension(m_Extension);
			}
			if (!saved) {
				MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("2509"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			this.DialogResult = DialogResult.OK;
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
			this.lblExtension = new System.Windows.Forms.Label();
			this.txtExtension = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblMapping = new System.Windows.Forms.Label();
			this.txtMapping = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// lblExtension
			//
			this.lblExtension.Location = new System.Drawing.Point(12, 15);
			this.lblExtension.Name = "lblExtension";
			this.lblExtension.Size = new System.Drawing.Size(160, 20);
			//
			// txtExtension
			//
			this.txtExtension.Location = new System.Drawing.Point(178, 12);
			this.txtExtension.MaxLength = 50;
			this.txtExtension.Name = "txtExtension";
			this.txtExtension.Size = new System.Drawing.Size(200, 20);
			this.txtExtension.TabIndex = 0;
			//
			// lblDescription
			//
			this.lblDescription.Location = new System.Drawing.Point(12, 45);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(160, 20);
			//
			// txtDescription
			//
			this.txtDescription.Location = new System.Drawing.Point(178, 42);
			this.txtDescription.MaxLength = 255;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new System.Drawing.Size(200, 20);
			this.txtDescription.TabIndex = 1;
			//
			// lblMapping
			//
			this.lblMapping.Location = new System.Drawing.Point(12, 75);
			this.lblMapping.Name = "lblMapping";
			this.lblMapping.Size = new System.Drawing.Size(160, 20);
			//
			// txtMapping
			//
			this.txtMapping.Location = new System.Drawing.Point(178, 72);
			this.txtMapping.MaxLength = 50;
			this.txtMapping.Name = "txtMapping";
			this.txtMapping.Size = new System.Drawing.Size(200, 20);
			this.txtMapping.TabIndex = 2;
			//
			// btnOK
			//
			this.btnOK.Location = new System.Drawing.Point(222, 106);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_BTNOK");
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(303, 106);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMFOLDMANAG_CANC");
			//
			// EditAccountExtn
			//
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(390, 141);
			this.Controls.Add(this.lblExtension);
			this.Controls.Add(this.txtExtension);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.lblMapping);
			this.Controls.Add(this.txtMapping);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditAccountExtn";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
