using System;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;

namespace EDUI
{
    /// <summary>
    /// Name, description and rights of a user group. OK copies them into the group and closes with
    /// DialogResult.OK; the caller saves the group.
    /// </summary>
    public class frmGroupProperties : Form
    {
        private System.ComponentModel.IContainer components = null;
        internal Label lblName;
        internal TextBox txtName;
        internal Label lblDescription;
        internal TextBox txtDescription;
        internal CheckedListBox clbRights;
        internal Button btnOK;
        internal Button btnCancel;

        private IUserGroup m_UserGroup;
        private IPanelAccountWorkflow m_Workflow;

        public frmGroupProperties(ref IUserGroup userGroup, ref IPanelAccountWorkflow workflow)
        {
            InitializeComponent();
            this.Font = SystemFonts.MessageBoxFont;
            m_UserGroup = userGroup;
            m_Workflow = workflow;

            this.Text = m_Workflow.LoadString("2542");
            lblName.Text = m_Workflow.LoadString("2559");
            lblDescription.Text = m_Workflow.LoadString("2553");

            txtName.Text = m_UserGroup.Name;
            txtDescription.Text = m_UserGroup.Description;
            foreach (IUserRight right in __UIWorkFlow.__UIWorkFlow.Instance.UserRights)
            {
                clbRights.Items.Add(new RightItem(right), m_UserGroup.Rights.Contains(right.ID.ToString()));
            }
        }

        private class RightItem
        {
            public RightItem(IUserRight right) { Right = right; }
            public IUserRight Right { get; private set; }
            public override string ToString() { return Right.Name; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (txtName.Text.Trim().Length == 0)
            {
                txtName.Focus();
                return;
            }
            m_UserGroup.Name = txtName.Text.Trim();
            m_UserGroup.Description = txtDescription.Text;

            IUserRights rights = new CUserRights();
            foreach (RightItem item in clbRights.CheckedItems)
            {
                rights.Add(item.Right);
            }
            m_UserGroup.Rights = rights;

            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.clbRights = new System.Windows.Forms.CheckedListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // lblName
            //
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(90, 20);
            //
            // txtName
            //
            this.txtName.Location = new System.Drawing.Point(108, 12);
            this.txtName.MaxLength = 50;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(250, 20);
            this.txtName.TabIndex = 0;
            //
            // lblDescription
            //
            this.lblDescription.Location = new System.Drawing.Point(12, 45);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(90, 20);
            //
            // txtDescription
            //
            this.txtDescription.Location = new System.Drawing.Point(108, 42);
            this.txtDescription.MaxLength = 255;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(250, 20);
            this.txtDescription.TabIndex = 1;
            //
            // clbRights
            //
            this.clbRights.CheckOnClick = true;
            this.clbRights.Location = new System.Drawing.Point(12, 72);
            this.clbRights.Name = "clbRights";
            this.clbRights.Size = new System.Drawing.Size(346, 184);
            this.clbRights.TabIndex = 2;
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(202, 266);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_BTNOK");
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(283, 266);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMFOLDMANAG_CANC");
            //
            // frmGroupProperties
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(370, 301);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.clbRights);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGroupProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
