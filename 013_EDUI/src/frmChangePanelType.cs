using System;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;

namespace EDUI
{
    /// <summary>
    /// Moves an account to another panel type of the same panel model: the account is added again
    /// under the new type from that type's default template (number, extension, folder, customer,
    /// codes, phone and comment carried over) and the old account is deleted. Panel values that
    /// belong to the old type are not carried over.
    /// </summary>
    public class frmChangePanelType : Form
    {
        private System.ComponentModel.IContainer components = null;
        internal Label lblAccount;
        internal Label lblCurrentType;
        internal Label lblNewType;
        internal ComboBox cboPanelTypes;
        internal Button btnOK;
        internal Button btnCancel;

        private IPanelAccount m_Account;
        private IPanelAccountWorkflow m_Workflow;

        public delegate void RefreshAccountSummaryEventHandler(object sender, string strEvent);
        public event RefreshAccountSummaryEventHandler RefreshAccountSummary;

        public frmChangePanelType(IPanelAccount account, IPanelAccountWorkflow workflow)
        {
            InitializeComponent();
            this.Font = SystemFonts.MessageBoxFont;
            m_Account = account;
            m_Workflow = workflow;

            this.Text = EDUIRes.ResourceStrings.LoadString("CHNG_CHNGPNLTYPE");
            lblAccount.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_ACCNUM") + " " + account.AccountNumber;
            lblCurrentType.Text = EDUIRes.ResourceStrings.LoadString("1400") + ": " + account.Panel.Type.Name;
            lblNewType.Text = EDUIRes.ResourceStrings.LoadString("1650");
            btnOK.Text = EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_BTNOK");
            btnCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMFOLDMANAG_CANC");

            if (Workflow.IsPDO2(account.Panel.Type.ID))
            {
                foreach (PanelDefinition2.CDeviceDefinition def in m_Workflow.PanelDefinitions2)
                {
                    if (def.BaseObjectID != account.Panel.Type.ID)
                        cboPanelTypes.Items.Add(new TypeItem(def.BaseObjectID, def.Name));
                }
            }
            else
            {
                foreach (PanelDefinition.IPanelDefinition def in m_Workflow.PanelDefinitions)
                {
                    if (def.BaseObjectID != account.Panel.Type.ID)
                        cboPanelTypes.Items.Add(new TypeItem(def.BaseObjectID, def.Name));
                }
            }
            btnOK.Enabled = false;
        }

        protected __UIWorkFlow.__UIWorkFlow Workflow
        {
            get { return __UIWorkFlow.__UIWorkFlow.Instance; }
        }

        private class TypeItem
        {
            public TypeItem(int id, string name) { ID = id; Name = name; }
            public int ID { get; private set; }
            public string Name { get; private set; }
            public override string ToString() { return Name; }
        }

        private void cboPanelTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = cboPanelTypes.SelectedItem != null;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            TypeItem target = (TypeItem)cboPanelTypes.SelectedItem;
            if (MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("CHNG_CHNGPNLTYPE") + ": " + m_Account.AccountNumber + " -> " + target.Name + "?",
                this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;

            Cursor.Current = Cursors.WaitCursor;
            m_Workflow.GetAccount(m_Account);
            m_Workflow.ReleasePanelDetails(m_Account.Panel);
            IPanelAccount moved = new CPanelAccount();
            moved.Panel.Type.ID = target.ID;
            moved.Panel.Type.Name = target.Name;
            moved.Panel.Type.Revision = m_Workflow.PanelTypes[target.ID.ToString()].Revision;
            moved.AccountNumber = m_Account.AccountNumber;
            moved.AccountExtension = m_Account.AccountExtension;
            moved.Folder = m_Account.Folder;
            moved.Customer = m_Account.Customer;
            moved.DealerCode = m_Account.DealerCode;
            moved.DownloaderCode = m_Account.DownloaderCode;
            moved.PanelPhone = m_Account.PanelPhone;
            moved.Comment = m_Account.Comment;
            moved.CreatedBy = m_Workflow.GetLoginOperator().UserName;
            moved.CreationDate = DateTime.Now;
            moved.LastModifiedDate = DateTime.Now;

            bool done = m_Workflow.AddAccount(m_Workflow.GetPanelTemplateDefaultID(target.ID), moved) > 0
                && m_Workflow.DeleteAccount(m_Account.ID);
            Cursor.Current = Cursors.Default;
            if (!done)
            {
                MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPRNT_UNEXPERR"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (RefreshAccountSummary != null)
                RefreshAccountSummary(this, "RefreshAccountSummary");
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
            this.lblAccount = new System.Windows.Forms.Label();
            this.lblCurrentType = new System.Windows.Forms.Label();
            this.lblNewType = new System.Windows.Forms.Label();
            this.cboPanelTypes = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // lblAccount
            //
            this.lblAccount.Location = new System.Drawing.Point(12, 12);
            this.lblAccount.Name = "lblAccount";
            this.lblAccount.Size = new System.Drawing.Size(316, 20);
            //
            // lblCurrentType
            //
            this.lblCurrentType.Location = new System.Drawing.Point(12, 36);
            this.lblCurrentType.Name = "lblCurrentType";
            this.lblCurrentType.Size = new System.Drawing.Size(316, 20);
            //
            // lblNewType
            //
            this.lblNewType.Location = new System.Drawing.Point(12, 66);
            this.lblNewType.Name = "lblNewType";
            this.lblNewType.Size = new System.Drawing.Size(100, 20);
            //
            // cboPanelTypes
            //
            this.cboPanelTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPanelTypes.Location = new System.Drawing.Point(118, 63);
            this.cboPanelTypes.Name = "cboPanelTypes";
            this.cboPanelTypes.Size = new System.Drawing.Size(210, 21);
            this.cboPanelTypes.TabIndex = 0;
            this.cboPanelTypes.SelectedIndexChanged += new System.EventHandler(this.cboPanelTypes_SelectedIndexChanged);
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(172, 100);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(253, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            //
            // frmChangePanelType
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(340, 135);
            this.Controls.Add(this.lblAccount);
            this.Controls.Add(this.lblCurrentType);
            this.Controls.Add(this.lblNewType);
            this.Controls.Add(this.cboPanelTypes);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmChangePanelType";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
