/*
 * Shows a customer summary grid driven by an IPanelAccountWorkflow, which supplies localized
 * strings, the logged-in operator's rights and the customer search, add, change and delete calls.
 * When the control loads it colors and titles the grid, then PopulateList runs a search from the
 * shared search criteria. PopulateList fills the rows, each tagged with its customer ID string,
 * and writes a count and filter summary to the label. Toolbar buttons, double-clicks and keys open
 * edit dialogs or delete confirmations, and each of these re-runs PopulateList afterwards. Search
 * and close requests go out as events for the host to handle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using CommonTools;
using EDUIHelp;
using MelraRio;

namespace EDUI
{
	public class ctlCustomer : UserControl
	{
		#region " Constructors "
		/// <summary>
		/// The workflow must be stored before any LoadString call, because every label and menu
		/// text below reads m_Workflow. A null oSearchCriteria leaves the criteria to be created
		/// lazily on first read.
		/// </summary>
		public ctlCustomer(IPanelAccountWorkflow workflow, ISearchCriteria oSearchCriteria) : base()
        {
            Load += new EventHandler(ctlCustomer_Load);
            Disposed += new EventHandler(ctlCustomer_Disposed);

			// This call is required by the Windows Form Designer.
			InitializeComponent();
            // The customer strip sits 16 pixels from the left edge, and the second strip is
            // right-aligned 16 pixels from the panel's right edge; for example, a 600 px panel
            // with a 200 px strip puts it at x = 384.
            tsCustomer.Location = new System.Drawing.Point(16, 0);
            ToolStrip2.Location = new System.Drawing.Point(Panel1.Width - ToolStrip2.Width - 16, 0);

			// Add any initialization after the InitializeComponent() call
			WorkFlowProp = workflow;
            lblFilterInfo.Text = m_Workflow.LoadString("716");
            tsbAdd.Text = m_Workflow.LoadString("718");
            tsbEdit.Text = m_Workflow.LoadString("719");
            tsbDelete.Text = m_Workflow.LoadString("720");
            tsbSearch.Text = m_Workflow.LoadString("724");
            tsbRefresh.Text = m_Workflow.LoadString("725");
            tsbClose.Text = m_Workflow.LoadString("726");
            tsbHelp.Text = m_Workflow.LoadString("727");
            mnuCustomers.Text = m_Workflow.LoadString("713");
            mnuCustomersEdit.Text = m_Workflow.LoadString("719");       // Edit
            mnuCustomersDelete.Text = m_Workflow.LoadString("720");     // Delete
            mnuAccounts.Text = m_Workflow.LoadString("714");
            mnuAccountsGet.Text = m_Workflow.LoadString("721");         // Get
            mnuJobs.Text = m_Workflow.LoadString("715");
            mnuJobsGet.Text = m_Workflow.LoadString("721");

			// Add, Edit and Delete stay disabled until CheckUserRights finds a matching right
			// during PopulateList.
			tsbAdd.Enabled = false;
			tsbEdit.Enabled = false;
			tsbDelete.Enabled = false;

            if (oSearchCriteria != null)
            {
                SearchCriteria = oSearchCriteria;
            }
		}
		#region " Events "
		/// <summary>
		/// The string argument is a fixed tag: "CustomerChanged", "Search" or "Close", depending on
		/// which handler raises it.
		/// </summary>
		public delegate void CustomerChangedEventHandler(object sender,string e);
		public event CustomerChangedEventHandler CustomerChanged;

        public delegate void DisplayCustSearchEventHandler(object sender, string e);
        public event DisplayCustSearchEventHandler DisplayCustSearch;

        public delegate void CloseControlEventHandler(object sender, string e);
		public event CloseControlEventHandler CloseControl;
		#endregion

		#endregion
		#region " Fields "
        /// <summary>
        /// Passed by ref into frmEditCustomer, so the dialog works against the same workflow
        /// instance this control uses.
        /// </summary>
        protected IPanelAccountWorkflow m_Workflow;
        /// <summary>
        /// Created on first read by the SearchCriteria getter, and set back to null on close so the
        /// next showing starts from fresh criteria.
        /// </summary>
        private ISearchCriteria m_SearchCriteria;
        /// <summary>
        /// Set only by PrepareGridForLinkCustomer; once true, CheckUserRights no longer turns the
        /// edit buttons on.
        /// </summary>
        private bool blnCalledFromLinkCustomer = false;

        /// <summary>
        /// Holds the collection from the most recent SearchCustomers call; row tags are used as
        /// string keys into it to find the customer behind a selected row.
        /// </summary>
        private ICustomers m_oCustomers;
		#endregion

		#region " Windows Form Designer generated code "
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.DataGridView dgvCustomerSummary;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        internal System.Windows.Forms.DataGridViewTextBoxColumn LastName;
        internal System.Windows.Forms.DataGridViewTextBoxColumn FirstName;
        internal System.Windows.Forms.DataGridViewTextBoxColumn MI;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Street;
        internal System.Windows.Forms.DataGridViewTextBoxColumn City;
        internal System.Windows.Forms.DataGridViewTextBoxColumn State;
        internal System.Windows.Forms.DataGridViewTextBoxColumn ZipCode;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Country;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Phone;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Fax;
        internal System.Windows.Forms.DataGridViewTextBoxColumn ContactPhone2;
        internal System.Windows.Forms.DataGridViewTextBoxColumn ContactPhone3;
        internal System.Windows.Forms.DataGridViewTextBoxColumn ContactPhone4;
        internal System.Windows.Forms.DataGridViewTextBoxColumn ContactPhone5;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Password;
        internal System.Windows.Forms.DataGridViewTextBoxColumn BranchOffice;
        internal System.Windows.Forms.ToolStrip ToolStrip2;
        internal System.Windows.Forms.ToolStripButton tsbSearch;
        internal System.Windows.Forms.ToolStripButton tsbRefresh;
        internal System.Windows.Forms.ToolStripButton tsbClose;
        internal System.Windows.Forms.ToolStripButton tsbHelp;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.ToolStrip tsCustomer;
        internal System.Windows.Forms.ToolStripButton tsbAdd;
        internal System.Windows.Forms.ToolStripButton tsbEdit;
        internal System.Windows.Forms.ToolStripButton tsbDelete;
        internal System.Windows.Forms.Label lblFilterInfo;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn1;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn2;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn3;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn4;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn5;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn6;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn7;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn8;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn9;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn10;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn11;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn12;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn13;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn14;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn15;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn16;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn17;
        internal System.Windows.Forms.ContextMenu ContextMenu1;
        internal System.Windows.Forms.MenuItem mnuActions;
        internal System.Windows.Forms.MenuItem mnuCustomers;
        internal System.Windows.Forms.MenuItem mnuAccounts;
        internal System.Windows.Forms.MenuItem mnuJobs;
        internal System.Windows.Forms.MenuItem mnuCustomersEdit;
        internal System.Windows.Forms.MenuItem mnuCustomersDelete;
        internal System.Windows.Forms.MenuItem mnuAccountsGet;
        internal System.Windows.Forms.MenuItem mnuJobsGet;

        /// <summary>
        /// Disposes the designer component container when disposing explicitly, then lets the base
        /// class release the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid's seventeen columns are added in the order Column1 through BranchOffice, and
        /// PrepareGrid and PopulateCustomersList address them by index in that same order.
        /// tsbHelp's Tag holds the help topic that both the Help button and F1 pass to
        /// ShowHTMLHelp.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctlCustomer));
            System.Windows.Forms.DataGridViewCellStyle alternatingRowStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle columnHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.ToolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsbSearch = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.ContextMenu1 = new System.Windows.Forms.ContextMenu();
            this.mnuActions = new System.Windows.Forms.MenuItem();
            this.mnuCustomers = new System.Windows.Forms.MenuItem();
            this.mnuCustomersEdit = new System.Windows.Forms.MenuItem();
            this.mnuCustomersDelete = new System.Windows.Forms.MenuItem();
            this.mnuAccounts = new System.Windows.Forms.MenuItem();
            this.mnuAccountsGet = new System.Windows.Forms.MenuItem();
            this.mnuJobs = new System.Windows.Forms.MenuItem();
            this.mnuJobsGet = new System.Windows.Forms.MenuItem();
            this.dgvCustomerSummary = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LastName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FirstName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Street = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.City = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.State = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ZipCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Country = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Phone = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Fax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContactPhone2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContactPhone3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContactPhone4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContactPhone5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Password = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BranchOffice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.lblFilterInfo = new System.Windows.Forms.Label();
            this.tsCustomer = new System.Windows.Forms.ToolStrip();
            this.tsbAdd = new System.Windows.Forms.ToolStripButton();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.DataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn13 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn14 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn15 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn16 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn17 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ToolStrip2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCustomerSummary)).BeginInit();
            this.Panel1.SuspendLayout();
            this.tsCustomer.SuspendLayout();
            this.SuspendLayout();
            // 
            // ToolStrip2
            // 
            resources.ApplyResources(this.ToolStrip2, "ToolStrip2");
            this.ToolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsbSearch,
                this.tsbRefresh,
                this.tsbClose,
                this.tsbHelp});
            this.ToolStrip2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.ToolStrip2.Name = "ToolStrip2";
            // 
            // tsbSearch
            // 
            resources.ApplyResources(this.tsbSearch, "tsbSearch");
            this.tsbSearch.Name = "tsbSearch";
            this.tsbSearch.Click += new System.EventHandler(this.tsbSearch_Click);
            // 
            // tsbRefresh
            // 
            resources.ApplyResources(this.tsbRefresh, "tsbRefresh");
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            // 
            // tsbClose
            // 
            resources.ApplyResources(this.tsbClose, "tsbClose");
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            // 
            // tsbHelp
            // 
            resources.ApplyResources(this.tsbHelp, "tsbHelp");
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Tag = "EDUI\\CustomerSummary.htm";
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            // 
            // ContextMenu1
            // 
            this.ContextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.mnuActions});
            // 
            // mnuActions
            // 
            this.mnuActions.Index = 0;
            this.mnuActions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.mnuCustomers,
                this.mnuAccounts,
                this.mnuJobs});
            resources.ApplyResources(this.mnuActions, "mnuActions");
            // 
            // mnuCustomers
            // 
            this.mnuCustomers.Index = 0;
            this.mnuCustomers.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.mnuCustomersEdit,
                this.mnuCustomersDelete});
            resources.ApplyResources(this.mnuCustomers, "mnuCustomers");
            // 
            // mnuCustomersEdit
            // 
            this.mnuCustomersEdit.Index = 0;
            resources.ApplyResources(this.mnuCustomersEdit, "mnuCustomersEdit");
            // 
            // mnuCustomersDelete
            // 
            this.mnuCustomersDelete.Index = 1;
            resources.ApplyResources(this.mnuCustomersDelete, "mnuCustomersDelete");
            // 
            // mnuAccounts
            // 
            this.mnuAccounts.Index = 1;
            this.mnuAccounts.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.mnuAccountsGet});
            resources.ApplyResources(this.mnuAccounts, "mnuAccounts");
            // 
            // mnuAccountsGet
            // 
            this.mnuAccountsGet.Index = 0;
            resources.ApplyResources(this.mnuAccountsGet, "mnuAccountsGet");
            // 
            // mnuJobs
            // 
            this.mnuJobs.Index = 2;
            this.mnuJobs.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.mnuJobsGet});
            resources.ApplyResources(this.mnuJobs, "mnuJobs");
            // 
            // mnuJobsGet
            // 
            this.mnuJobsGet.Index = 0;
            resources.ApplyResources(this.mnuJobsGet, "mnuJobsGet");
            // 
            // dgvCustomerSummary
            // 
            this.dgvCustomerSummary.AllowUserToAddRows = false;
            this.dgvCustomerSummary.AllowUserToDeleteRows = false;
            this.dgvCustomerSummary.AllowUserToResizeRows = false;
            alternatingRowStyle.BackColor = System.Drawing.Color.LemonChiffon;
            this.dgvCustomerSummary.AlternatingRowsDefaultCellStyle = alternatingRowStyle;
            resources.ApplyResources(this.dgvCustomerSummary, "dgvCustomerSummary");
            this.dgvCustomerSummary.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            columnHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeaderStyle.Font = new System.Drawing.Font("Tahoma", 8.25F);
            columnHeaderStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            columnHeaderStyle.Padding = new System.Windows.Forms.Padding(2);
            columnHeaderStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvCustomerSummary.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            this.dgvCustomerSummary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCustomerSummary.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this.Column1,
                this.LastName,
                this.FirstName,
                this.MI,
                this.Street,
                this.City,
                this.State,
                this.ZipCode,
                this.Country,
                this.Phone,
                this.Fax,
                this.ContactPhone2,
                this.ContactPhone3,
                this.ContactPhone4,
                this.ContactPhone5,
                this.Password,
                this.BranchOffice});
            this.dgvCustomerSummary.Name = "dgvCustomerSummary";
            this.dgvCustomerSummary.ReadOnly = true;
            this.dgvCustomerSummary.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvCustomerSummary.RowHeadersVisible = false;
            this.dgvCustomerSummary.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvCustomerSummary.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCustomerSummary_DoubleClick);
            this.dgvCustomerSummary.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvCustomerSummary_KeyDown);
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // LastName
            // 
            resources.ApplyResources(this.LastName, "LastName");
            this.LastName.Name = "LastName";
            this.LastName.ReadOnly = true;
            // 
            // FirstName
            // 
            resources.ApplyResources(this.FirstName, "FirstName");
            this.FirstName.Name = "FirstName";
            this.FirstName.ReadOnly = true;
            // 
            // MI
            // 
            resources.ApplyResources(this.MI, "MI");
            this.MI.Name = "MI";
            this.MI.ReadOnly = true;
            // 
            // Street
            // 
            resources.ApplyResources(this.Street, "Street");
            this.Street.Name = "Street";
            this.Street.ReadOnly = true;
            // 
            // City
            // 
            resources.ApplyResources(this.City, "City");
            this.City.Name = "City";
            this.City.ReadOnly = true;
            // 
            // State
            // 
            resources.ApplyResources(this.State, "State");
            this.State.Name = "State";
            this.State.ReadOnly = true;
            // 
            // ZipCode
            // 
            resources.ApplyResources(this.ZipCode, "ZipCode");
            this.ZipCode.Name = "ZipCode";
            this.ZipCode.ReadOnly = true;
            // 
            // Country
            // 
            resources.ApplyResources(this.Country, "Country");
            this.Country.Name = "Country";
            this.Country.ReadOnly = true;
            // 
            // Phone
            // 
            resources.ApplyResources(this.Phone, "Phone");
            this.Phone.Name = "Phone";
            this.Phone.ReadOnly = true;
            // 
            // Fax
            // 
            resources.ApplyResources(this.Fax, "Fax");
            this.Fax.Name = "Fax";
            this.Fax.ReadOnly = true;
            // 
            // ContactPhone2
            // 
            resources.ApplyResources(this.ContactPhone2, "ContactPhone2");
            this.ContactPhone2.Name = "ContactPhone2";
            this.ContactPhone2.ReadOnly = true;
            // 
            // ContactPhone3
            // 
            resources.ApplyResources(this.ContactPhone3, "ContactPhone3");
            this.ContactPhone3.Name = "ContactPhone3";
            this.ContactPhone3.ReadOnly = true;
            // 
            // ContactPhone4
            // 
            resources.ApplyResources(this.ContactPhone4, "ContactPhone4");
            this.ContactPhone4.Name = "ContactPhone4";
            this.ContactPhone4.ReadOnly = true;
            // 
            // ContactPhone5
            // 
            resources.ApplyResources(this.ContactPhone5, "ContactPhone5");
            this.ContactPhone5.Name = "ContactPhone5";
            this.ContactPhone5.ReadOnly = true;
            // 
            // Password
            // 
            resources.ApplyResources(this.Password, "Password");
            this.Password.Name = "Password";
            this.Password.ReadOnly = true;
            // 
            // BranchOffice
            // 
            resources.ApplyResources(this.BranchOffice, "BranchOffice");
            this.BranchOffice.Name = "BranchOffice";
            this.BranchOffice.ReadOnly = true;
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.lblFilterInfo);
            this.Panel1.Controls.Add(this.tsCustomer);
            this.Panel1.Controls.Add(this.ToolStrip2);
            resources.ApplyResources(this.Panel1, "Panel1");
            this.Panel1.Name = "Panel1";
            // 
            // lblFilterInfo
            // 
            resources.ApplyResources(this.lblFilterInfo, "lblFilterInfo");
            this.lblFilterInfo.Name = "lblFilterInfo";
            // 
            // tsCustomer
            // 
            resources.ApplyResources(this.tsCustomer, "tsCustomer");
            this.tsCustomer.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsCustomer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsbAdd,
                this.tsbEdit,
                this.tsbDelete});
            this.tsCustomer.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.tsCustomer.Name = "tsCustomer";
            // 
            // tsbAdd
            // 
            resources.ApplyResources(this.tsbAdd, "tsbAdd");
            this.tsbAdd.Name = "tsbAdd";
            this.tsbAdd.Click += new System.EventHandler(this.tsbAdd_Click);
            // 
            // tsbEdit
            // 
            resources.ApplyResources(this.tsbEdit, "tsbEdit");
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.tsbEdit.Click += new System.EventHandler(this.tsbEdit_Click);
            // 
            // tsbDelete
            // 
            resources.ApplyResources(this.tsbDelete, "tsbDelete");
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // DataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn1, "DataGridViewTextBoxColumn1");
            this.DataGridViewTextBoxColumn1.Name = "DataGridViewTextBoxColumn1";
            // 
            // DataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn2, "DataGridViewTextBoxColumn2");
            this.DataGridViewTextBoxColumn2.Name = "DataGridViewTextBoxColumn2";
            // 
            // DataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn3, "DataGridViewTextBoxColumn3");
            this.DataGridViewTextBoxColumn3.Name = "DataGridViewTextBoxColumn3";
            // 
            // DataGridViewTextBoxColumn4
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn4, "DataGridViewTextBoxColumn4");
            this.DataGridViewTextBoxColumn4.Name = "DataGridViewTextBoxColumn4";
            // 
            // DataGridViewTextBoxColumn5
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn5, "DataGridViewTextBoxColumn5");
            this.DataGridViewTextBoxColumn5.Name = "DataGridViewTextBoxColumn5";
            // 
            // DataGridViewTextBoxColumn6
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn6, "DataGridViewTextBoxColumn6");
            this.DataGridViewTextBoxColumn6.Name = "DataGridViewTextBoxColumn6";
            // 
            // DataGridViewTextBoxColumn7
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn7, "DataGridViewTextBoxColumn7");
            this.DataGridViewTextBoxColumn7.Name = "DataGridViewTextBoxColumn7";
            // 
            // DataGridViewTextBoxColumn8
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn8, "DataGridViewTextBoxColumn8");
            this.DataGridViewTextBoxColumn8.Name = "DataGridViewTextBoxColumn8";
            // 
            // DataGridViewTextBoxColumn9
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn9, "DataGridViewTextBoxColumn9");
            this.DataGridViewTextBoxColumn9.Name = "DataGridViewTextBoxColumn9";
            // 
            // DataGridViewTextBoxColumn10
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn10, "DataGridViewTextBoxColumn10");
            this.DataGridViewTextBoxColumn10.Name = "DataGridViewTextBoxColumn10";
            // 
            // DataGridViewTextBoxColumn11
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn11, "DataGridViewTextBoxColumn11");
            this.DataGridViewTextBoxColumn11.Name = "DataGridViewTextBoxColumn11";
            // 
            // DataGridViewTextBoxColumn12
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn12, "DataGridViewTextBoxColumn12");
            this.DataGridViewTextBoxColumn12.Name = "DataGridViewTextBoxColumn12";
            // 
            // DataGridViewTextBoxColumn13
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn13, "DataGridViewTextBoxColumn13");
            this.DataGridViewTextBoxColumn13.Name = "DataGridViewTextBoxColumn13";
            // 
            // DataGridViewTextBoxColumn14
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn14, "DataGridViewTextBoxColumn14");
            this.DataGridViewTextBoxColumn14.Name = "DataGridViewTextBoxColumn14";
            // 
            // DataGridViewTextBoxColumn15
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn15, "DataGridViewTextBoxColumn15");
            this.DataGridViewTextBoxColumn15.Name = "DataGridViewTextBoxColumn15";
            // 
            // DataGridViewTextBoxColumn16
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn16, "DataGridViewTextBoxColumn16");
            this.DataGridViewTextBoxColumn16.Name = "DataGridViewTextBoxColumn16";
            // 
            // DataGridViewTextBoxColumn17
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn17, "DataGridViewTextBoxColumn17");
            this.DataGridViewTextBoxColumn17.Name = "DataGridViewTextBoxColumn17";
            // 
            // ctlCustomer
            // 
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.dgvCustomerSummary);
            resources.ApplyResources(this, "$this");
            this.Name = "ctlCustomer";
            this.ToolStrip2.ResumeLayout(false);
            this.ToolStrip2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCustomerSummary)).EndInit();
            this.Panel1.ResumeLayout(false);
            this.Panel1.PerformLayout();
            this.tsCustomer.ResumeLayout(false);
            this.tsCustomer.PerformLayout();
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// Always returns a non-null instance, creating a CSearchCriteria when none exists yet.
		/// </summary>
		public ISearchCriteria SearchCriteria
		{
			get
			{
				if (m_SearchCriteria == null) {
					m_SearchCriteria = new __UIWorkFlow.CSearchCriteria();
				}
				return m_SearchCriteria;
			}
			// Copies the four fields into the control's own instance rather than keeping the
			// caller's object, so later changes to the caller's object do not reach this control.
			// Reading SearchCriteria first guarantees m_SearchCriteria exists before the remaining
			// assignments.
			set
			{
				SearchCriteria.SearchIDs = value.SearchIDs;
				m_SearchCriteria.MaxRecords = value.MaxRecords;
				m_SearchCriteria.LookFor = value.LookFor;
				m_SearchCriteria.Filter = value.Filter;

			}
		}
		#region " Properties "
		public IPanelAccountWorkflow WorkFlowProp
		{
			get
			{
				return m_Workflow;
			}
			set
			{
				m_Workflow = value;
			}
		}
		#endregion
		/// <summary>
		/// Column indexes 0 to 16 must match the AddRange order in InitializeComponent; the first
		/// eleven headers use numeric string IDs, the last six use CUSTHDR keys.
		/// </summary>
		private void PrepareGrid()
		{
			dgvCustomerSummary.Columns[0].HeaderText = WorkFlowProp.LoadString("700");  // Customer Account
            dgvCustomerSummary.Columns[1].HeaderText = WorkFlowProp.LoadString("702");
            dgvCustomerSummary.Columns[2].HeaderText = WorkFlowProp.LoadString("703");
            dgvCustomerSummary.Columns[3].HeaderText = WorkFlowProp.LoadString("704");
            dgvCustomerSummary.Columns[4].HeaderText = WorkFlowProp.LoadString("705");
            dgvCustomerSummary.Columns[5].HeaderText = WorkFlowProp.LoadString("706");
            dgvCustomerSummary.Columns[6].HeaderText = WorkFlowProp.LoadString("707");
            dgvCustomerSummary.Columns[7].HeaderText = WorkFlowProp.LoadString("708");
            dgvCustomerSummary.Columns[8].HeaderText = WorkFlowProp.LoadString("709");
            dgvCustomerSummary.Columns[9].HeaderText = WorkFlowProp.LoadString("710");
            dgvCustomerSummary.Columns[10].HeaderText = WorkFlowProp.LoadString("711");
			dgvCustomerSummary.Columns[11].HeaderText = WorkFlowProp.LoadString("CUSTHDR13");
			dgvCustomerSummary.Columns[12].HeaderText = WorkFlowProp.LoadString("CUSTHDR14");
			dgvCustomerSummary.Columns[13].HeaderText = WorkFlowProp.LoadString("CUSTHDR15");
			dgvCustomerSummary.Columns[14].HeaderText = WorkFlowProp.LoadString("CUSTHDR16");
			dgvCustomerSummary.Columns[15].HeaderText = WorkFlowProp.LoadString("CUSTHDR17");
			dgvCustomerSummary.Columns[16].HeaderText = WorkFlowProp.LoadString("CUSTHDR18");
		}
		/// <summary>
		/// Skipped entirely in link-customer mode. Rights containing "1" enable Add, Edit and
		/// Delete, and rights containing "11" enable only Add and Edit. This method only ever
		/// enables buttons; disabling them is left to the constructor and PopulateList.
		/// </summary>
		private void CheckUserRights(bool bAcctsExist)
		{
			if (blnCalledFromLinkCustomer) {
				return;
			}

			if (m_Workflow.GetLoginOperator().UserRights.Contains("1")) {
				tsbAdd.Enabled = true;
				tsbEdit.Enabled = true;
				tsbDelete.Enabled = true;
			}
			// Giving edit rights for a customer as just partial rights on management

			if (m_Workflow.GetLoginOperator().UserRights.Contains("11")) {
				tsbAdd.Enabled = true;
				tsbEdit.Enabled = true;
			}
		}
		/// <summary>
		/// Builds the filter description first, then searches, refills the grid and rewrites the
		/// label with the result count. It is called on load, on refresh and after every add, edit
		/// or delete.
		/// </summary>
		public void PopulateList()
		{
            string strTmpFilter = null;
            string strTmpLookFor = "";
            int lRetVal = 0;
            Cursor.Current = Cursors.WaitCursor;

            // An empty filter, or one equal to the "all" string (ID 1150), shows that string
            // unchanged.
            if (string.IsNullOrEmpty(SearchCriteria.Filter))
            {
                this.lblFilterInfo.Text = m_Workflow.LoadString("1150");
            }
            else
            {
                if (SearchCriteria.Filter == m_Workflow.LoadString("1150"))
                {
                    this.lblFilterInfo.Text = m_Workflow.LoadString("1150");
                }
                else
                {
                    // Trims a trailing separator for display, e.g. Filter "Name, City, " becomes
                    // "Name, City". LookFor "Smith," becomes "Smith", while a LookFor of one
                    // character or less is left out of the label.
                    if (SearchCriteria.Filter.EndsWith(", "))
                    {
                        strTmpFilter = SearchCriteria.Filter.Substring(0, SearchCriteria.Filter.Length - 2);
                    }
                    else
                    {
                        strTmpFilter = SearchCriteria.Filter;
                    }
                    if (SearchCriteria.LookFor.Length > 1)
                    {
                        if (SearchCriteria.LookFor.EndsWith(","))
                        {
                            strTmpLookFor = SearchCriteria.LookFor.Substring(0, SearchCriteria.LookFor.Length - 1);
                        }
                        else
                        {
                            strTmpLookFor = SearchCriteria.LookFor;
                        }
                    }

                    this.lblFilterInfo.Text = strTmpFilter + m_Workflow.LoadString("1151") + strTmpLookFor;
                }
            }
			// A targeted search runs only when both SearchIDs and LookFor are non-empty; otherwise
			// the else branch resets the criteria.
			if ((!string.IsNullOrEmpty(SearchCriteria.SearchIDs)) & (!string.IsNullOrEmpty(SearchCriteria.LookFor)))
			{
				lRetVal = m_Workflow.SearchCustomers(out m_oCustomers,SearchCriteria);

			}
			else
			{
				// Generates the case when the program is loaded for a least once.
				// or when the user sets filter as ALL subsequently.
				SearchCriteria.SearchIDs = "1";
                // The criteria are set to ID "1", an empty LookFor and 500 records for the first
                // search, then cleared for a second search. lRetVal and m_oCustomers hold what the
                // second call returns.
                SearchCriteria.LookFor = "";
				SearchCriteria.MaxRecords = 500;
				lRetVal = m_Workflow.SearchCustomers(out m_oCustomers,SearchCriteria);

				SearchCriteria.Clear();
				lRetVal = m_Workflow.SearchCustomers(out   m_oCustomers,SearchCriteria);
				this.lblFilterInfo.Text = m_Workflow.LoadString("1150");
			}
			// Called before the result is known, so the buttons reflect the operator's rights even
			// when the search finds nothing.
			CheckUserRights(false);

			dgvCustomerSummary.Rows.Clear();

			// A positive lRetVal is treated as the number of customers found; zero or less leaves
			// the grid empty.
			if (lRetVal > 0) {
				int lrtnSelRow;
				int lrtnFDisRow;
                // The row indexes read here are passed to SetSelected once the rows have been
                // refilled.
                lrtnSelRow = dgvCustomerSummary.GetSelectedRowIndex();
                lrtnFDisRow = dgvCustomerSummary.GetFirstDisplayedRowIndex();

				// Populates the CustomersList form with data from Customers instance.
				PopulateCustomersList(m_oCustomers);

				// Enable multiple selection of the accounts in the summary
				dgvCustomerSummary.MultiSelect = true;
				dgvCustomerSummary.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

                dgvCustomerSummary.SetSelected(lrtnSelRow, lrtnFDisRow);
				Cursor.Current = Cursors.Default;

				CheckUserRights(true);
			}
            else
            {
                // With no rows there is nothing to edit or delete, so these two are turned off
                // even when rights allow them; Add keeps its state.
                this.tsbDelete.Enabled = false;
                this.tsbEdit.Enabled = false;
            }

			// The final label reads "count, customers label (criteria label: filter text)"; for
			// example, 42 results with filter text "All" gives "42 <713> (<criteria>: All)".
			string strTmpVar = this.lblFilterInfo.Text.Trim();
			this.lblFilterInfo.Text = string.Format("{0} {1} ({2}: {3})",
				lRetVal,
				m_Workflow.LoadString("713"),
				m_Workflow.LoadString("FRMACCSUM_SEARCHCRITERIA"),
				strTmpVar);
            Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// A null collection leaves the grid as it is. Setting RowCount first creates exactly one
		/// row per customer, so indexing Rows[index] in the loop stays in range.
		/// </summary>
		public void PopulateCustomersList(ICustomers custs)
		{
			int index = 0;

            if (custs != null)
            {
                dgvCustomerSummary.RowCount = custs.Count;

                int selRow;
                int firstRow;
                selRow = dgvCustomerSummary.GetSelectedRowIndex();
                firstRow = dgvCustomerSummary.GetFirstDisplayedRowIndex();

                foreach (ICustomer cust in custs)
                {
                    DataGridViewRow row = dgvCustomerSummary.Rows[index];
                    row.Cells[0].Value = cust.CustomerAccount;
                    row.Cells[1].Value = cust.LastName;
                    row.Cells[2].Value = cust.FirstName;
                    row.Cells[3].Value = cust.MiddleInitial;
                    row.Cells[4].Value = cust.Street;
                    row.Cells[5].Value = cust.City;
                    row.Cells[6].Value = cust.State;
                    row.Cells[7].Value = cust.ZipCode;
                    row.Cells[8].Value = cust.Country;                    
                    row.Cells[9].Value = cust.Phone;
                    row.Cells[10].Value = cust.Fax;
                    row.Cells[11].Value = cust.ContactPhone2;
                    row.Cells[12].Value = cust.ContactPhone3;
                    row.Cells[13].Value = cust.ContactPhone4;
                    row.Cells[14].Value = cust.ContactPhone5;
                    row.Cells[15].Value = cust.Password;
                    row.Cells[16].Value = cust.BranchOffice;
                    // The ID string stored in the tag is the key used to look the customer up
                    // again in m_oCustomers for editing and deleting.
                    row.Tag = cust.ID.ToString();

				    index += 1;
                }
            }
		}
		/// <summary>
		/// Clears the stored criteria, then asks the host through CloseControl to close this
		/// control.
		/// </summary>
		private void btnClose_Click(object sender, EventArgs e)
		{
			// The search string has to be reset so the next time the view customers is clicked 
			//	it will take the empty string.
			m_SearchCriteria = null;
			if (CloseControl != null) {
				CloseControl(sender, "Close");
			}
		}
		/// <summary>
		/// Edits only the first selected row. An OK result sends the customer to ChangeCustomer,
		/// raises CustomerChanged only if that returns true, and repopulates the grid either way.
		/// Any exception resets the cursor, disposes the dialog and shows a critical error.
		/// </summary>
		private void btnCustomerEdit_Click(object sender, EventArgs e)
		{
			// Edit the Customer
			frmEditCustomer frmEditCust = null;
			try {
				if (dgvCustomerSummary.SelectedRows.Count > 0) {
					ICustomer objCustEdit = null;
					Cursor.Current = Cursors.WaitCursor;
                    objCustEdit = m_oCustomers[Convert.ToString(this.dgvCustomerSummary.SelectedRows[0].Tag)];
					frmEditCust = new frmEditCustomer(ref objCustEdit,ref m_Workflow);
					if (frmEditCust.ShowDialog(this) == DialogResult.OK) {
						if (m_Workflow.ChangeCustomer(objCustEdit)) {
							if (CustomerChanged != null) {
								CustomerChanged(this,"CustomerChanged");
							}
						}
						PopulateList();
					}
					Cursor.Current = Cursors.Default;
					frmEditCust.Dispose();
				}
			} catch (Exception ex) {
				Cursor.Current = Cursors.Default;
				if (frmEditCust != null) {
					frmEditCust.Dispose();
				}
				__UIError.CError error = new __UIError.CError();
				error.DisplayMessageOnly(ex, ErrorStatus.CRITICAL, ErrorSkip.NONE, DisplayButtons.CANCEL, MessageBoxType.ERROR_MESSAGE, DefaultButton.BUTTON1, MessageAlignment.MESSAGE_DEFAULT_OPTION);
			}
		}
		/// <summary>
		/// Creates an empty customer, and on OK adds it through the workflow. A result of zero or
		/// less shows message 752. The list is refreshed after OK whether or not the add succeeded,
		/// and the dialog is disposed on both paths.
		/// </summary>
		private void btnCustomerNew_Click(object sender, EventArgs e)
		{
			// Add new Customer.
            ICustomer objCust = null;
			objCust = new __UIWorkFlow.CCustomer();
			frmEditCustomer frmEditCust = new frmEditCustomer(ref objCust,ref m_Workflow);
			if (frmEditCust.ShowDialog(this) == DialogResult.OK) {
                Cursor.Current = Cursors.WaitCursor;
				if (m_Workflow.AddCustomer(objCust) <= 0) {
					MessageBox.Show(m_Workflow.LoadString("752"),"Customer Details",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				}
				Cursor.Current = Cursors.Default;
				tsbRefresh_Click(this,e);
			}			
			frmEditCust.Dispose();
		}
        /// <summary>
        /// Returns null when nothing is selected; otherwise it returns a new collection of the
        /// selected customers looked up by row tag. The names, with the account number in
        /// parentheses when one exists, are appended to strCustomerNames for the confirmation text.
        /// </summary>
        public ICustomers GetSelectedCustomers(ref string strCustomerNames)
        {
            ICustomers custsDelete = null;
            ICustomer custDelete = null;
            custsDelete = new __UIWorkFlow.CCustomers();
            custDelete = new __UIWorkFlow.CCustomer();
            int i;
            if (dgvCustomerSummary.SelectedRows.Count == 0)
            {
                return null;
            }
            for (i = 0; i <= dgvCustomerSummary.SelectedRows.Count - 1; i++)
            {
                custDelete = m_oCustomers[Convert.ToString(dgvCustomerSummary.SelectedRows[i].Tag)];
                custsDelete.Add(custDelete);
                if (custDelete.CustomerAccount.Length > 0)
                {
                    strCustomerNames = strCustomerNames + custDelete.FirstName + " " + custDelete.LastName + custDelete.MiddleInitial + "(" + custDelete.CustomerAccount + ")";
                }
                else
                {
                    strCustomerNames = strCustomerNames + custDelete.FirstName + " " + custDelete.LastName + custDelete.MiddleInitial;
                }
            }
            return custsDelete;
        }
		/// <summary>
		/// Puts the control into a pick-only mode: the add, edit and delete strip is disabled,
		/// Search stays enabled and focused, and Refresh, Close and Help are turned off. The flag
		/// also stops PopulateList from re-enabling the edit buttons.
		/// </summary>
		public void PrepareGridForLinkCustomer()
		{
			blnCalledFromLinkCustomer = true;
			tsCustomer.Enabled = false;
            tsbSearch.Enabled = true;
            tsbSearch.Select();
			tsbRefresh.Enabled = false;
			tsbClose.Enabled = false;
            tsbHelp.Enabled = false;
        }

        /// <summary>
        /// Runs when the control is disposed, so the module-level subscriptions are dropped
        /// together with the control.
        /// </summary>
        private void ctlCustomer_Disposed(object sender, System.EventArgs e)
		{
			RemoveAllEventHandlers();
		}
		/// <summary>
		/// Detaches CustomerMod.ctlCustomerEvents from all three events on modMain.g_ctlCustomer.
		/// </summary>
		private void RemoveAllEventHandlers()
		{
			//------------------------------------------------------------
			//   I would assume that all event handlers are removed after the
			//     component is disposed. This is just extra.
			//------------------------------------------------------------
			modMain.g_ctlCustomer.CloseControl -= CustomerMod.ctlCustomerEvents;
			modMain.g_ctlCustomer.DisplayCustSearch -= CustomerMod.ctlCustomerEvents;
			modMain.g_ctlCustomer.CustomerChanged -= CustomerMod.ctlCustomerEvents;
		}

        /// <summary>
        /// Order matters here: the grid is colored and given its headers before PopulateList fills
        /// the rows and label.
        /// </summary>
        private void ctlCustomer_Load(object sender, EventArgs e)
        {
            SetGridColor();
            PrepareGrid();
            PopulateList();
        }
        /// <summary>
        /// Replaces the designer's alternating row style with one whose back color comes from the
        /// configured ARGB integer.
        /// </summary>
        void SetGridColor()
        {
            DataGridViewCellStyle style = new DataGridViewCellStyle();
            style.BackColor = Color.FromArgb(EDUIConfig.EDUIConfigManager.EDUIConfig.GridColor);

            dgvCustomerSummary.AlternatingRowsDefaultCellStyle = style;
        }

        HelpManager objUIHelp = new HelpManager();
        /// <summary>
        /// Opens HelpID as a topic keyword in the file named by HelpManager.UIFileName; any failure
        /// is shown as a critical error instead of being thrown.
        /// </summary>
        public void ShowHTMLHelp(System.Windows.Forms.Control Control, string HelpID)
        {
            try
            {
                System.Windows.Forms.Help.ShowHelp(Control, objUIHelp.UIFileName, HelpID);
            }
            catch (Exception ex)
            {
                __UIError.CError error = new __UIError.CError();
                error.DisplayMessageOnly(ex, ErrorStatus.CRITICAL, ErrorSkip.NONE, DisplayButtons.CANCEL, MessageBoxType.ERROR_MESSAGE, DefaultButton.BUTTON1, MessageAlignment.MESSAGE_DEFAULT_OPTION);
            }
        }
        /// <summary>
        /// Ignores header double-clicks (RowIndex -1) and respects the Edit button's state, so
        /// double-clicking cannot get around the operator's rights.
        /// </summary>
        private void dgvCustomerSummary_DoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || !tsbEdit.Enabled)
            {
                return;
            }
            this.btnCustomerEdit_Click(this, e);
        }

        /// <summary>
        /// Delete follows the Delete button's enabled state, F5 refreshes, and F1 opens the topic
        /// stored in tsbHelp's Tag.
        /// </summary>
        private void dgvCustomerSummary_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (tsbDelete.Enabled)
                {
                    tsbDelete_Click(sender, e);
                }
                return;
            }
            else if (e.KeyCode == Keys.F5)
            {
                tsbRefresh_Click(sender, e);
                return;
            }
            else if (e.KeyCode == Keys.F1)
            {
                ShowHTMLHelp(this, tsbHelp.Tag.ToString());
            }
        }
        /// <summary>
        /// Same flow as btnCustomerNew_Click: on OK, add the new customer, report a result of zero
        /// or less with message 752, and always refresh.
        /// </summary>
        private void tsbAdd_Click(object sender, EventArgs e)
        {
            // Add new Customer.
            ICustomer objCust = null;
            objCust = new __UIWorkFlow.CCustomer();
            frmEditCustomer frmEditCust = new frmEditCustomer(ref objCust, ref m_Workflow);
            if (frmEditCust.ShowDialog(this) == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                if (m_Workflow.AddCustomer(objCust) <= 0)
                {
                    MessageBox.Show(m_Workflow.LoadString("752"), "Customer Details", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
                Cursor.Current = Cursors.Default;
                tsbRefresh_Click(this, e);
            }
            frmEditCust.Dispose();
        }

        /// <summary>
        /// Same flow as btnCustomerEdit_Click: edit the first selected customer, raise
        /// CustomerChanged only when ChangeCustomer succeeds, and repopulate after OK.
        /// </summary>
        private void tsbEdit_Click(object sender, EventArgs e)
        {
            // Edit the Customer
            frmEditCustomer frmEditCust = null;
            try
            {
                if (dgvCustomerSummary.SelectedRows.Count > 0)
                {
                    ICustomer objCustEdit = null;
                    Cursor.Current = Cursors.WaitCursor;
                    objCustEdit = m_oCustomers[Convert.ToString(this.dgvCustomerSummary.SelectedRows[0].Tag)];
                    frmEditCust = new frmEditCustomer(ref objCustEdit, ref m_Workflow);
                    if (frmEditCust.ShowDialog(this) == DialogResult.OK)
                    {
                        if (m_Workflow.ChangeCustomer(objCustEdit))
                        {
                            if (CustomerChanged != null)
                            {
                                CustomerChanged(this, "CustomerChanged");
                            }
                        }
                        PopulateList();
                    }
                    Cursor.Current = Cursors.Default;
                    frmEditCust.Dispose();
                }
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                if (frmEditCust != null)
                {
                    frmEditCust.Dispose();
                }
                __UIError.CError error = new __UIError.CError();
                error.DisplayMessageOnly(ex, ErrorStatus.CRITICAL, ErrorSkip.NONE, DisplayButtons.CANCEL, MessageBoxType.ERROR_MESSAGE, DefaultButton.BUTTON1, MessageAlignment.MESSAGE_DEFAULT_OPTION);
            }
        }

        /// <summary>
        /// The outer selection check means GetSelectedCustomers returns a collection rather than
        /// null here.
        /// </summary>
        private void tsbDelete_Click(object sender, EventArgs e)
        {
            if (dgvCustomerSummary.SelectedRows.Count > 0)
            {
                ICustomer custDelete = null;
                ICustomers custsDelete = null;
                string strCustomerNames = "";
                Cursor.Current = Cursors.WaitCursor;

                custsDelete = new __UIWorkFlow.CCustomers();
                custDelete = new __UIWorkFlow.CCustomer();

                custsDelete = GetSelectedCustomers(ref strCustomerNames);
                if (custsDelete.Count == 0)
                {
                    MessageBox.Show(m_Workflow.LoadString("2509"), m_Workflow.LoadString("2509"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // Two Yes/No confirmations must both be answered Yes, and each defaults to No
                // (Button2). Only then is every selected customer deleted by ID and the list
                // repopulated.
                if (MessageBox.Show(m_Workflow.LoadString("728") + Environment.NewLine + m_Workflow.LoadString("729") + strCustomerNames + "?",
                                    m_Workflow.LoadString("730"), MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    if (MessageBox.Show(m_Workflow.LoadString("731") + Environment.NewLine + strCustomerNames + m_Workflow.LoadString("732"),
                        m_Workflow.LoadString("730"), MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        foreach (ICustomer cust in custsDelete)
                        {
                            custDelete = cust;
                            m_Workflow.DeleteCustomer(custDelete.ID);
                        }
                        PopulateList();
                    }
                }
                Cursor.Current = Cursors.Default;
            }
        }

        
        /// <summary>
        /// The control does not search on its own; the host handles DisplayCustSearch and is
        /// expected to supply new criteria.
        /// </summary>
        private void tsbSearch_Click(object sender, EventArgs e)
		{
			// Opens New Search Criteria
            if (DisplayCustSearch != null)
            {
                DisplayCustSearch(sender, "Search");
            }
        }
        /// <summary>
        /// Refreshes using the current SearchCriteria, so the last filter stays in effect.
        /// </summary>
        private void tsbRefresh_Click(object sender, EventArgs e)
		{
			//Set the new Cursor
			Cursor.Current = Cursors.WaitCursor;
			PopulateList();
			//Reset the cursor
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Clearing m_SearchCriteria means the next read of SearchCriteria creates empty criteria.
		/// Any CloseControl subscriber is then notified with "Close".
		/// </summary>
		private void tsbClose_Click(object sender, EventArgs e)
		{
			// Exit the Customers

			// The search string has to be reset so the next time the view customers is clicked 
			//	it will take the empty string.
			m_SearchCriteria = null;
            if (CloseControl != null)
            {
                CloseControl(sender, "Close");
            }
		}

		/// <summary>
		/// The help topic comes from the button's Tag, which InitializeComponent sets.
		/// </summary>
		private void tsbHelp_Click(object sender, EventArgs e)
		{
            ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }
    }
}
