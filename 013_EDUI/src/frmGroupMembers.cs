using System;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;

namespace EDUI
{
    /// <summary>
    /// Operators that belong to a user group. OK saves each operator whose membership changed and
    /// closes with DialogResult.OK.
    /// </summary>
    public class frmGroupMembers : Form
    {
        private System.ComponentModel.IContainer components = null;
        internal CheckedListBox clbOperators;
        internal Button btnOK;
        internal Button btnCancel;

        private IUserGroup m_UserGroup;
        private IPanelAccountWorkflow m_Workflow;

        public frmGroupMembers(ref IUserGroup userGroup, ref IPanelAccountWorkflow workflow)
        {
            InitializeComponent();
            this.Font = SystemFonts.MessageBoxFont;
            m_UserGroup = userGroup;
            m_Workflow = workflow;

            this.Text = m_Workflow.LoadString("2572") + " - " + m_UserGroup.Name;
            foreach (IOperator op in m_Workflow.Operators)
            {
                clbOperators.Items.Add(new OperatorItem(op), IsMember(op));
            }
        }

        private class OperatorItem
        {
            public OperatorItem(IOperator op) { Operator = op; }
            public IOperator Operator { get; private set; }
            public override string ToString() { return Operator.UserName; }
        }

        private bool IsMember(IOperator op)
        {
            return op.UserGroups != null && op.UserGroups.Contains(m_UserGroup.ID.ToString());
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < clbOperators.Items.Count; i++)
            {
                IOperator op = ((OperatorItem)clbOperators.Items[i]).Operator;
                bool member = clbOperators.GetItemChecked(i);
                if (member == IsMember(op))
                    continue;

                if (op.UserGroups == null)
                    op.UserGroups = new CUserGroups();
                if (member)
                    op.UserGroups.Add(m_UserGroup);
                else
                    op.UserGroups.Remove(m_UserGroup.ID.ToString());

                if (!m_Workflow.ChangeOperator(op))
                {
                    MessageBox.Show(this, m_Workflow.LoadString("2514"), m_Workflow.LoadString("2535"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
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
            this.clbOperators = new System.Windows.Forms.CheckedListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // clbOperators
            //
            this.clbOperators.CheckOnClick = true;
            this.clbOperators.Location = new System.Drawing.Point(12, 12);
            this.clbOperators.Name = "clbOperators";
            this.clbOperators.Size = new System.Drawing.Size(296, 214);
            this.clbOperators.TabIndex = 0;
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(152, 236);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_BTNOK");
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(233, 236);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMFOLDMANAG_CANC");
            //
            // frmGroupMembers
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(320, 271);
            this.Controls.Add(this.clbOperators);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGroupMembers";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
