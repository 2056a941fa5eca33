using System;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;

namespace EDUI
{
    /// <summary>
    /// Lists the customers so one can be linked to an account. OK (or a double click) raises
    /// CustomerSelected and closes with DialogResult.OK; SelectedCustomer holds the choice.
    /// </summary>
    public class frmLinkCust : Form
    {
        private System.ComponentModel.IContainer components = null;
        internal DataGridView dgvCustomers;
        internal DataGridViewTextBoxColumn colAccount;
        internal DataGridViewTextBoxColumn colLastName;
        internal DataGridViewTextBoxColumn colFirstName;
        internal DataGridViewTextBoxColumn colCity;
        internal Button btnOK;
        internal Button btnCancel;

        protected IPanelAccountWorkflow m_Workflow;

        public delegate void CustomerSelectedEventHandler(object sender, CCustomerEventArgs e);
        public event CustomerSelectedEventHandler CustomerSelected;

        public frmLinkCust(IPanelAccountWorkflow workflow)
        {
            InitializeComponent();
            this.Font = SystemFonts.MessageBoxFont;
            m_Workflow = workflow;

            this.Text = m_Workflow.LoadString("713");
            colAccount.HeaderText = m_Workflow.LoadString("700");
            colLastName.HeaderText = m_Workflow.LoadString("702");
            colFirstName.HeaderText = m_Workflow.LoadString("703");
            colCity.HeaderText = m_Workflow.LoadString("706");

            foreach (ICustomer customer in m_Workflow.Customers)
            {
                int row = dgvCustomers.Rows.Add(customer.CustomerAccount, customer.LastName, customer.FirstName, customer.City);
                dgvCustomers.Rows[row].Tag = customer;
            }
        }

        public ICustomer SelectedCustomer { get; private set; }

        private void SelectCustomer()
        {
            if (dgvCustomers.SelectedRows.Count == 0)
                return;

            SelectedCustomer = (ICustomer)dgvCustomers.SelectedRows[0].Tag;
            if (CustomerSelected != null)
                CustomerSelected(this, new CCustomerEventArgs(SelectedCustomer));

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SelectCustomer();
        }

        private void dgvCustomers_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
                SelectCustomer();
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
            this.dgvCustomers = new System.Windows.Forms.DataGridView();
            this.colAccount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLastName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFirstName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCustomers)).BeginInit();
            this.SuspendLayout();
            //
            // dgvCustomers
            //
            this.dgvCustomers.AllowUserToAddRows = false;
            this.dgvCustomers.AllowUserToDeleteRows = false;
            this.dgvCustomers.AllowUserToResizeRows = false;
            this.dgvCustomers.AlternatingRowsDefaultCellStyle.BackColor = modMain.gbl_DataGridViewAlternateBackColor;
            this.dgvCustomers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvCustomers.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvCustomers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colAccount,
            this.colLastName,
            this.colFirstName,
            this.colCity});
            this.dgvCustomers.Location = new System.Drawing.Point(12, 12);
            this.dgvCustomers.MultiSelect = false;
            this.dgvCustomers.Name = "dgvCustomers";
            this.dgvCustomers.ReadOnly = true;
            this.dgvCustomers.RowHeadersVisible = false;
            this.dgvCustomers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvCustomers.Size = new System.Drawing.Size(460, 260);
            this.dgvCustomers.TabIndex = 0;
            this.dgvCustomers.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCustomers_CellDoubleClick);
            //
            // colAccount
            //
            this.colAccount.Name = "colAccount";
            //
            // colLastName
            //
            this.colLastName.Name = "colLastName";
            //
            // colFirstName
            //
            this.colFirstName.Name = "colFirstName";
            //
            // colCity
            //
            this.colCity.Name = "colCity";
            //
            // btnOK
            //
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(316, 282);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_BTNOK");
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(397, 282);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMFOLDMANAG_CANC");
            //
            // frmLinkCust
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 317);
            this.Controls.Add(this.dgvCustomers);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.Name = "frmLinkCust";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.dgvCustomers)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
