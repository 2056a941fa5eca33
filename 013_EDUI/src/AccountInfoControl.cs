using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using PanelDefinition;

namespace EDUI
{
    /// <summary>
    /// Account information tab of the old-model account editor (PanelEditControl): the account
    /// fields on the left and the account's customer (CustomerInfoControl) on the right. Edits are
    /// written into the account when a field is left; the account number and extension are also
    /// written into the panel values, and LinkedValueChanged tells the grid. AccountInfoControl2
    /// is the new-model counterpart.
    /// </summary>
    public class AccountInfoControl : UserControl
    {
        public delegate void LinkedValueChangedEventHandler(IObjectInstance obj);
        public delegate void UnlockCellEventHandler(IObjectInstance obj);
        public event ValueChangedEventHandler ValueChanged;
        public event LinkCustomerEventHandler LinkCustomer;
        public event LinkedValueChangedEventHandler LinkedValueChanged;
        public event UnlockCellEventHandler UnlockCell;

        private IPanelAccountWorkflow m_Workflow;
        private IPanelAccount m_CurrentAccount;
        private string m_OriginalPhone;

        public AccountInfoControl(IPanelAccountWorkflow workflow, IPanelAccount account)
        {
            InitializeComponent();
            m_Workflow = workflow;
            m_CurrentAccount = account;

            m_CustomerInfo = new CustomerInfoControl(account);
            m_CustomerInfo.Dock = DockStyle.Fill;
            m_CustomerInfo.ValueChanged += CustomerInfo_ValueChanged;
            m_CustomerInfo.LinkCustomer += CustomerInfo_LinkCustomer;
            this.Controls.Add(m_CustomerInfo);
            m_CustomerInfo.BringToFront();

            lblAcct.Text = EDUIRes.ResourceStrings.LoadString("1305");
            lblAcctExtension.Text = EDUIRes.ResourceStrings.LoadString("1304");
            lblPanelVersion.Text = EDUIRes.ResourceStrings.LoadString("1301");
            lblFolder.Text = EDUIRes.ResourceStrings.LoadString("2119");
            lblInstallDate.Text = EDUIRes.ResourceStrings.LoadString("ACCNTINFO_INSTDATE");
            lblPanelPhone.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_PANPHN");
            lblComment.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_COMMENT");
            lblSerialNumber.Text = EDUIRes.ResourceStrings.LoadString("SRCHFLD_39") + ":";
            grpAccount.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_ACCNTDET");

            foreach (IAccountExtension ext in m_Workflow.AccountExtensions)
            {
                cboAcctExtension.Items.Add(ext);
                if (ext.ID == account.AccountExtension.ID)
                    cboAcctExtension.SelectedItem = ext;
            }
            foreach (IAccountFolder folder in m_Workflow.Folders)
            {
                cboFolder.Items.Add(folder);
                if (account.Folder != null && folder.Name == account.Folder.Name)
                    cboFolder.SelectedItem = folder;
            }

            txtAcctNumber.Text = account.AccountNumber;
            txtPanelVersion.Text = account.Panel.Type.Revision;
            txtPanelPhone.Text = account.PanelPhone;
            m_OriginalPhone = account.PanelPhone;
            txtComment.Text = account.Comment;
            txtSerialNumber.Text = account.SerialNumber;
            if (account.InstallationDate > DateTimePicker.MinimumDateTime)
                dtInstallDate.Value = account.InstallationDate;
            if (account.PanelContacted)
                txtAcctNumber.ReadOnly = true;

            txtAcctNumber.Validating += Field_Validating;
            cboAcctExtension.Validating += Field_Validating;
            cboFolder.Validating += Field_Validating;
            txtPanelPhone.Validating += Field_Validating;
            txtComment.Validating += Field_Validating;
            txtSerialNumber.Validating += Field_Validating;
            dtInstallDate.Validating += Field_Validating;
        }

        #region "Properties"

        public bool IsDirty { get; set; }

        public bool AccountInfoIsDirty { get; set; }

        public bool PanelPhoneChanged
        {
            get { return m_CurrentAccount.PanelPhone != m_OriginalPhone; }
        }

        internal ICustomer Customer
        {
            get { return m_CustomerInfo.Customer; }
            set { m_CustomerInfo.Customer = value; }
        }

        internal CUSTOMER_STATE CustomerInfoState
        {
            get { return m_CustomerInfo.CustomerInfoState; }
        }

        #endregion

        #region "Methods"

        internal void SetCustomerInfo(ICustomer customer)
        {
            m_CustomerInfo.SetCustomerInfo(customer);
        }

        internal void SetPanelRevision(string revision)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => SetPanelRevision(revision)));
                return;
            }
            txtPanelVersion.Text = revision;
            m_CurrentAccount.Panel.Type.Revision = revision;
            IsDirty = true;
        }

        /// <summary>
        /// A panel value edited in the grid: the account number and extension boxes follow the
        /// panel's account number and extension properties.
        /// </summary>
        public void PanelValueChanged(IObjectInstance obj)
        {
            IPropertyAlias alias = m_Workflow.PropertyAliases[PROPERTY_ALIAS.ACCOUNT_ACCOUNT_NUMBER, m_CurrentAccount.Panel.Type];
            if (alias != null && alias.PropID == obj.FullObjectID && obj.Value != null)
            {
                txtAcctNumber.Text = obj.Value.ToString();
                m_CurrentAccount.AccountNumber = txtAcctNumber.Text;
                AccountInfoIsDirty = true;
                IsDirty = true;
            }
        }

        private IObjectInstance PanelProperty(PROPERTY_ALIAS propertyAlias)
        {
            IPropertyAlias alias = m_Workflow.PropertyAliases[propertyAlias, m_CurrentAccount.Panel.Type];
            if (alias == null || m_CurrentAccount.Panel.PanelDetails == null || !m_CurrentAccount.Panel.PanelDetails.Contains(alias.PropID))
                return null;
            return m_CurrentAccount.Panel.PanelDetails[alias.PropID];
        }

        #endregion

        #region "Event Handlers"

        private void Field_Validating(object sender, CancelEventArgs e)
        {
            bool changed = false;
            if (sender == txtAcctNumber)
            {
                if (txtAcctNumber.Text != m_CurrentAccount.AccountNumber)
                {
                    IObjectInstance obj = PanelProperty(PROPERTY_ALIAS.ACCOUNT_ACCOUNT_NUMBER);
                    if (obj != null && !obj.Validate(txtAcctNumber.Text))
                    {
                        txtAcctNumber.Text = m_CurrentAccount.AccountNumber;
                        return;
                    }
                    m_CurrentAccount.AccountNumber = txtAcctNumber.Text;
                    if (obj != null)
                    {
                        obj.Value = txtAcctNumber.Text;
                        if (LinkedValueChanged != null) LinkedValueChanged(obj);
                    }
                    AccountInfoIsDirty = true;
                    changed = true;
                }
            }
            else if (sender == cboAcctExtension)
            {
                IAccountExtension ext = cboAcctExtension.SelectedItem as IAccountExtension;
                if (ext != null && ext.ID != m_CurrentAccount.AccountExtension.ID)
                {
                    m_CurrentAccount.AccountExtension = ext;
                    IObjectInstance obj = PanelProperty(PROPERTY_ALIAS.ACCOUNT_EXT);
                    if (obj != null && ext.PanelExtensionValue != null && ext.PanelExtensionValue.Trim().Length > 0)
                    {
                        obj.Value = ext.PanelExtensionValue;
                        if (LinkedValueChanged != null) LinkedValueChanged(obj);
                    }
                    AccountInfoIsDirty = true;
                    changed = true;
                }
            }
            else if (sender == cboFolder)
            {
                IAccountFolder folder = cboFolder.SelectedItem as IAccountFolder;
                if (folder != null && (m_CurrentAccount.Folder == null || m_CurrentAccount.Folder.ID != folder.ID))
                {
                    m_CurrentAccount.Folder = folder;
                    changed = true;
                }
            }
            else if (sender == txtPanelPhone)
            {
                changed = txtPanelPhone.Text != m_CurrentAccount.PanelPhone;
                m_CurrentAccount.PanelPhone = txtPanelPhone.Text;
            }
            else if (sender == txtComment)
            {
                changed = txtComment.Text != m_CurrentAccount.Comment;
                m_CurrentAccount.Comment = txtComment.Text;
            }
            else if (sender == txtSerialNumber)
            {
                changed = txtSerialNumber.Text != m_CurrentAccount.SerialNumber;
                m_CurrentAccount.SerialNumber = txtSerialNumber.Text;
            }
            else if (sender == dtInstallDate)
            {
                changed = dtInstallDate.Value != m_CurrentAccount.InstallationDate;
                m_CurrentAccount.InstallationDate = dtInstallDate.Value;
            }

            if (changed)
            {
                IsDirty = true;
                if (ValueChanged != null) ValueChanged();
            }
        }

        private void CustomerInfo_ValueChanged()
        {
            if (ValueChanged != null) ValueChanged();
        }

        private void CustomerInfo_LinkCustomer()
        {
            if (LinkCustomer != null) LinkCustomer();
        }

        #endregion

        #region "Designer"

        private System.ComponentModel.IContainer components = null;
        private CustomerInfoControl m_CustomerInfo;
        internal GroupBox grpAccount;
        internal Label lblAcct;
        internal TextBox txtAcctNumber;
        internal Label lblAcctExtension;
        internal ComboBox cboAcctExtension;
        internal Label lblPanelVersion;
        internal TextBox txtPanelVersion;
        internal Label lblFolder;
        internal ComboBox cboFolder;
        internal Label lblInstallDate;
        internal DateTimePicker dtInstallDate;
        internal Label lblPanelPhone;
        internal TextBox txtPanelPhone;
        internal Label lblSerialNumber;
        internal TextBox txtSerialNumber;
        internal Label lblComment;
        internal TextBox txtComment;
        internal GroupBox GroupBox1;
        internal Button btnAdvanced;
        internal Button btnArmDisarm;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void AddField(Label label, Control field, int row)
        {
            label.Location = new System.Drawing.Point(10, 24 + row * 28);
            label.Size = new System.Drawing.Size(120, 20);
            field.Location = new System.Drawing.Point(136, 21 + row * 28);
            field.Size = new System.Drawing.Size(200, 20);
            field.TabIndex = row;
            this.grpAccount.Controls.Add(label);
            this.grpAccount.Controls.Add(field);
        }

        private void InitializeComponent()
        {
            this.grpAccount = new System.Windows.Forms.GroupBox();
            this.lblAcct = new System.Windows.Forms.Label();
            this.txtAcctNumber = new System.Windows.Forms.TextBox();
            this.lblAcctExtension = new System.Windows.Forms.Label();
            this.cboAcctExtension = new System.Windows.Forms.ComboBox();
            this.lblPanelVersion = new System.Windows.Forms.Label();
            this.txtPanelVersion = new System.Windows.Forms.TextBox();
            this.lblFolder = new System.Windows.Forms.Label();
            this.cboFolder = new System.Windows.Forms.ComboBox();
            this.lblInstallDate = new System.Windows.Forms.Label();
            this.dtInstallDate = new System.Windows.Forms.DateTimePicker();
            this.lblPanelPhone = new System.Windows.Forms.Label();
            this.txtPanelPhone = new System.Windows.Forms.TextBox();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.txtSerialNumber = new System.Windows.Forms.TextBox();
            this.lblComment = new System.Windows.Forms.Label();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.btnAdvanced = new System.Windows.Forms.Button();
            this.btnArmDisarm = new System.Windows.Forms.Button();
            this.grpAccount.SuspendLayout();
            this.GroupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // grpAccount
            //
            this.grpAccount.Dock = System.Windows.Forms.DockStyle.Left;
            this.grpAccount.Name = "grpAccount";
            this.grpAccount.Width = 350;
            this.AddField(this.lblAcct, this.txtAcctNumber, 0);
            this.AddField(this.lblAcctExtension, this.cboAcctExtension, 1);
            this.AddField(this.lblPanelVersion, this.txtPanelVersion, 2);
            this.AddField(this.lblFolder, this.cboFolder, 3);
            this.AddField(this.lblInstallDate, this.dtInstallDate, 4);
            this.AddField(this.lblPanelPhone, this.txtPanelPhone, 5);
            this.AddField(this.lblSerialNumber, this.txtSerialNumber, 6);
            this.AddField(this.lblComment, this.txtComment, 7);
            this.cboAcctExtension.DisplayMember = "Extension";
            this.cboAcctExtension.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFolder.DisplayMember = "Name";
            this.cboFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.txtPanelVersion.ReadOnly = true;
            this.txtComment.MaxLength = 50;
            this.dtInstallDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            //
            // GroupBox1
            //
            this.GroupBox1.Controls.Add(this.btnAdvanced);
            this.GroupBox1.Controls.Add(this.btnArmDisarm);
            this.GroupBox1.Location = new System.Drawing.Point(10, 250);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(326, 56);
            this.grpAccount.Controls.Add(this.GroupBox1);
            //
            // btnAdvanced
            //
            this.btnAdvanced.Location = new System.Drawing.Point(10, 20);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(140, 24);
            this.btnAdvanced.Text = "Advanced...";
            //
            // btnArmDisarm
            //
            this.btnArmDisarm.Location = new System.Drawing.Point(170, 20);
            this.btnArmDisarm.Name = "btnArmDisarm";
            this.btnArmDisarm.Size = new System.Drawing.Size(140, 24);
            this.btnArmDisarm.Text = "Arm/Disarm...";
            //
            // AccountInfoControl
            //
            this.Controls.Add(this.grpAccount);
            this.Name = "AccountInfoControl";
            this.Size = new System.Drawing.Size(760, 330);
            this.grpAccount.ResumeLayout(false);
            this.GroupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
