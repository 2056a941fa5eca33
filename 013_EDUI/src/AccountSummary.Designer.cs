namespace EDUI
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class AccountSummary : System.Windows.Forms.UserControl
    {

        //UserControl overrides dispose to clean up the component list.

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        //Required by the Windows Form Designer

        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccountSummary));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lvAccountSummary = new System.Windows.Forms.DataGridView();
            this.AcctExt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AcctNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PanelType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PanelRev = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.JobStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Modified = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Created = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CustName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Folder = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PanelStatus = new MelraRio.TextAndImageColumn();
            this.Comment = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SerialNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuManageAccounts = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuArchive = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAssignToFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuChangePanelType = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuImport = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExport = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCompare = new System.Windows.Forms.ToolStripMenuItem();
            this.remoteUpgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.ToolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsbSearch = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.lblFilterInfo = new System.Windows.Forms.Label();
            this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbPrint = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbDifferences = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbJobs = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsmNewJob = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmJobHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmBatchJobs = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tstxAccount = new System.Windows.Forms.ToolStripTextBox();
            this.tsbFindAccount = new System.Windows.Forms.ToolStripButton();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ImageList1 = new System.Windows.Forms.ImageList(this.components);
            this.DataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TextAndImageColumn1 = new MelraRio.TextAndImageColumn();
            this.DataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SecurityExtender1 = new WinAuth.SecurityExtender();
            ((System.ComponentModel.ISupportInitialize)(this.lvAccountSummary)).BeginInit();
            this.ContextMenuStrip1.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.ToolStrip2.SuspendLayout();
            this.ToolStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            //lvAccountSummary
            //
            this.lvAccountSummary.AllowUserToAddRows = false;
            this.lvAccountSummary.AllowUserToDeleteRows = false;
            this.lvAccountSummary.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LemonChiffon;
            this.lvAccountSummary.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.lvAccountSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25f);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(2);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.lvAccountSummary.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.lvAccountSummary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.lvAccountSummary.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.AcctExt,
            this.AcctNum,
            this.PanelType,
            this.PanelRev,
            this.JobStatus,
            this.Modified,
            this.Created,
            this.CustName,
            this.Folder,
            this.PanelStatus,
            this.Comment,
            this.SerialNumber});
            this.lvAccountSummary.ContextMenuStrip = this.ContextMenuStrip1;
            this.lvAccountSummary.Location = new System.Drawing.Point(8, 8);
            this.lvAccountSummary.Name = "lvAccountSummary";
            this.lvAccountSummary.ReadOnly = true;
            this.lvAccountSummary.RowHeadersVisible = false;
            this.lvAccountSummary.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.lvAccountSummary.Size = new System.Drawing.Size(912, 384);
            this.lvAccountSummary.TabIndex = 19;
            this.lvAccountSummary.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.lvAccountSummary_DoubleClick);
            this.lvAccountSummary.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.lvAccountSummary_CellMouseEnter);
            this.lvAccountSummary.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvAccountSummary_KeyDown);
            this.lvAccountSummary.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvAccountSummary_MouseDown);
            //
            //AcctExt
            //
            this.AcctExt.HeaderText = "Account Extension";
            this.AcctExt.Name = "AcctExt";
            this.AcctExt.ReadOnly = true;
            //
            //AcctNum
            //
            this.AcctNum.HeaderText = "Account Number";
            this.AcctNum.Name = "AcctNum";
            this.AcctNum.ReadOnly = true;
            this.AcctNum.Width = 120;
            //
            //PanelType
            //
            this.PanelType.HeaderText = "Panel Type";
            this.PanelType.Name = "PanelType";
            this.PanelType.ReadOnly = true;
            //
            //PanelRev
            //
            this.PanelRev.HeaderText = "Panel Revision";
            this.PanelRev.Name = "PanelRev";
            this.PanelRev.ReadOnly = true;
            //
            //JobStatus
            //
            this.JobStatus.HeaderText = "Job Status";
            this.JobStatus.Name = "JobStatus";
            this.JobStatus.ReadOnly = true;
            //
            //Modified
            //
            this.Modified.HeaderText = "Modified";
            this.Modified.Name = "Modified";
            this.Modified.ReadOnly = true;
            this.Modified.Width = 125;
            //
            //Created
            //
            dataGridViewCellStyle3.Format = "G";
            dataGridViewCellStyle3.NullValue = null;
            this.Created.DefaultCellStyle = dataGridViewCellStyle3;
            this.Created.HeaderText = "Created";
            this.Created.Name = "Created";
            this.Created.ReadOnly = true;
            this.Created.Width = 125;
            //
            //CustName
            //
            this.CustName.HeaderText = "Customer Name";
            this.CustName.Name = "CustName";
            this.CustName.ReadOnly = true;
            this.CustName.Width = 115;
            //
            //Folder
            //
            this.Folder.HeaderText = "Folder Name";
            this.Folder.Name = "Folder";
            this.Folder.ReadOnly = true;
            //
            //PanelStatus
            //
            this.PanelStatus.HeaderText = "Panel Status";
            this.PanelStatus.Image = null;
            this.PanelStatus.Name = "PanelStatus";
            this.PanelStatus.ReadOnly = true;
            this.PanelStatus.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.PanelStatus.Width = 120;
            //
            //Comment
            //
            this.Comment.HeaderText = "Comment";
            this.Comment.Name = "Comment";
            this.Comment.ReadOnly = true;
            this.Comment.Width = 110;
            //
            //SerialNumber
            //
            this.SerialNumber.HeaderText = "Serial Number";
            this.SerialNumber.Name = "SerialNumber";
            this.SerialNumber.ReadOnly = true;
            this.SerialNumber.Width = 130;
            //
            //ContextMenuStrip1
            //
            this.ContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEdit,
            this.mnuDelete,
            this.ToolStripMenuItem2,
            this.mnuManageAccounts});
            this.ContextMenuStrip1.Name = "ContextMenuStrip1";
            this.ContextMenuStrip1.Size = new System.Drawing.Size(171, 76);
            //
            //mnuEdit
            //
            this.mnuEdit.Image = (System.Drawing.Image)resources.GetObject("mnuEdit.Image");
            this.mnuEdit.Name = "mnuEdit";
            this.mnuEdit.Size = new System.Drawing.Size(170, 22);
            this.mnuEdit.Text = "Edit";
            this.mnuEdit.Click += new System.EventHandler(this.mnuEdit_Click);
            //
            //mnuDelete
            //
            this.mnuDelete.Image = (System.Drawing.Image)resources.GetObject("mnuDelete.Image");
            this.mnuDelete.Name = "mnuDelete";
            this.mnuDelete.Size = new System.Drawing.Size(170, 22);
            this.mnuDelete.Text = "Delete";
            this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
            //
            //ToolStripMenuItem2
            //
            this.ToolStripMenuItem2.Name = "ToolStripMenuItem2";
            this.ToolStripMenuItem2.Size = new System.Drawing.Size(167, 6);
            //
            //mnuManageAccounts
            //
            this.mnuManageAccounts.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuArchive,
            this.mnuAssignToFolder,
            this.mnuChangePanelType,
            this.mnuImport,
            this.mnuExport,
            this.mnuCompare,
            this.remoteUpgradeToolStripMenuItem});
            this.mnuManageAccounts.Name = "mnuManageAccounts";
            this.mnuManageAccounts.Size = new System.Drawing.Size(170, 22);
            this.mnuManageAccounts.Text = "Manage Accounts";
            //
            //mnuArchive
            //
            this.mnuArchive.Image = global::EDUI.Properties.Resources.save_archive;
            this.mnuArchive.Name = "mnuArchive";
            this.mnuArchive.Size = new System.Drawing.Size(176, 22);
            this.mnuArchive.Text = "Archive Accounts";
            this.mnuArchive.Click += new System.EventHandler(this.mnuArchive_Click);
            //
            //mnuAssignToFolder
            //
            this.mnuAssignToFolder.Image = global::EDUI.Properties.Resources.openfolderHS;
            this.mnuAssignToFolder.Name = "mnuAssignToFolder";
            this.mnuAssignToFolder.Size = new System.Drawing.Size(176, 22);
            this.mnuAssignToFolder.Text = "Assign to Folder";
            this.mnuAssignToFolder.Click += new System.EventHandler(this.mnuAssignToFolder_Click);
            //
            //mnuChangePanelType
            //
            this.mnuChangePanelType.Name = "mnuChangePanelType";
            this.mnuChangePanelType.Size = new System.Drawing.Size(176, 22);
            this.mnuChangePanelType.Text = "Change Panel Type";
            this.mnuChangePanelType.Click += new System.EventHandler(this.mnuChangePanelType_Click);
            //
            //mnuImport
            //
            this.mnuImport.Name = "mnuImport";
            this.mnuImport.Size = new System.Drawing.Size(176, 22);
            this.mnuImport.Text = "Import from XML";
            this.mnuImport.Click += new System.EventHandler(this.mnuImport_Click);
            //
            //mnuExport
            //
            this.mnuExport.Name = "mnuExport";
            this.mnuExport.Size = new System.Drawing.Size(176, 22);
            this.mnuExport.Text = "Export to XML";
            this.mnuExport.Click += new System.EventHandler(this.mnuExport_Click);
            //
            //mnuCompare
            //
            this.mnuCompare.Name = "mnuCompare";
            this.mnuCompare.Size = new System.Drawing.Size(176, 22);
            this.mnuCompare.Text = "Compare";
            this.mnuCompare.Click += new System.EventHandler(this.CompareToolStripMenuItem_Click);
            //
            //remoteUpgradeToolStripMenuItem
            //
            this.remoteUpgradeToolStripMenuItem.Name = "remoteUpgradeToolStripMenuItem";
            this.remoteUpgradeToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.remoteUpgradeToolStripMenuItem.Text = "Remote Upgrade";
            this.remoteUpgradeToolStripMenuItem.Click += new System.EventHandler(this.remoteUpgradeToolStripMenuItem_Click);
            //
            //Panel1
            //
            this.Panel1.Controls.Add(this.ToolStrip2);
            this.Panel1.Controls.Add(this.lblFilterInfo);
            this.Panel1.Controls.Add(this.ToolStrip1);
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Panel1.Location = new System.Drawing.Point(0, 408);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(928, 72);
            this.Panel1.TabIndex = 22;
            //
            //ToolStrip2
            //
            this.ToolStrip2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ToolStrip2.Dock = System.Windows.Forms.DockStyle.None;
            this.ToolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSearch,
            this.tsbRefresh,
            this.tsbClose,
            this.tsbHelp});
            this.ToolStrip2.Location = new System.Drawing.Point(679, 0);
            this.ToolStrip2.Name = "ToolStrip2";
            this.ToolStrip2.Size = new System.Drawing.Size(239, 25);
            this.ToolStrip2.TabIndex = 20;
            this.ToolStrip2.Text = "ToolStrip2";
            //
            //tsbSearch
            //
            this.tsbSearch.Image = (System.Drawing.Image)resources.GetObject("tsbSearch.Image");
            this.tsbSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSearch.Name = "tsbSearch";
            this.tsbSearch.Size = new System.Drawing.Size(62, 22);
            this.tsbSearch.Text = "Search";
            this.tsbSearch.Click += new System.EventHandler(this.tsbSearch_Click);
            //
            //tsbRefresh
            //
            this.tsbRefresh.Image = (System.Drawing.Image)resources.GetObject("tsbRefresh.Image");
            this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Size = new System.Drawing.Size(66, 22);
            this.tsbRefresh.Text = "Refresh";
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            //
            //tsbClose
            //
            this.tsbClose.Image = (System.Drawing.Image)resources.GetObject("tsbClose.Image");
            this.tsbClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Size = new System.Drawing.Size(56, 22);
            this.tsbClose.Text = "Close";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            //
            //tsbHelp
            //
            this.tsbHelp.Image = (System.Drawing.Image)resources.GetObject("tsbHelp.Image");
            this.tsbHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Size = new System.Drawing.Size(52, 22);
            this.tsbHelp.Tag = "EDUI\\AccountSummary.htm";
            this.tsbHelp.Text = "Help";
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            //
            //lblFilterInfo
            //
            this.lblFilterInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblFilterInfo.AutoEllipsis = true;
            this.lblFilterInfo.AutoSize = true;
            this.lblFilterInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblFilterInfo.Location = new System.Drawing.Point(16, 48);
            this.lblFilterInfo.Name = "lblFilterInfo";
            this.lblFilterInfo.Size = new System.Drawing.Size(0, 13);
            this.lblFilterInfo.TabIndex = 8;
            //
            //ToolStrip1
            //
            this.ToolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.ToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbEdit,
            this.tsbDelete,
            this.tsbPrint,
            this.ToolStripSeparator3,
            this.tsbDifferences,
            this.ToolStripSeparator1,
            this.tsbJobs,
            this.ToolStripSeparator2,
            this.tstxAccount,
            this.tsbFindAccount});
            this.ToolStrip1.Location = new System.Drawing.Point(16, 0);
            this.ToolStrip1.Name = "ToolStrip1";
            this.ToolStrip1.Size = new System.Drawing.Size(546, 25);
            this.ToolStrip1.TabIndex = 19;
            this.ToolStrip1.Text = "ToolStrip1";
            //
            //tsbEdit
            //
            this.tsbEdit.Image = (System.Drawing.Image)resources.GetObject("tsbEdit.Image");
            this.tsbEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Size = new System.Drawing.Size(47, 22);
            this.tsbEdit.Text = "Edit";
            this.tsbEdit.Click += new System.EventHandler(this.tsbEdit_Click);
            //
            //tsbDelete
            //
            this.tsbDelete.Image = (System.Drawing.Image)resources.GetObject("tsbDelete.Image");
            this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new System.Drawing.Size(60, 22);
            this.tsbDelete.Text = "Delete";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            //
            //tsbPrint
            //
            this.tsbPrint.Image = (System.Drawing.Image)resources.GetObject("tsbPrint.Image");
            this.tsbPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPrint.Name = "tsbPrint";
            this.tsbPrint.Size = new System.Drawing.Size(52, 22);
            this.tsbPrint.Text = "Print";
            this.tsbPrint.Click += new System.EventHandler(this.tsbPrint_Click);
            //
            //ToolStripSeparator3
            //
            this.ToolStripSeparator3.Name = "ToolStripSeparator3";
            this.ToolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            //
            //tsbDifferences
            //
            this.tsbDifferences.Image = (System.Drawing.Image)resources.GetObject("tsbDifferences.Image");
            this.tsbDifferences.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDifferences.Name = "tsbDifferences";
            this.tsbDifferences.Size = new System.Drawing.Size(86, 22);
            this.tsbDifferences.Text = "Differences";
            this.tsbDifferences.Click += new System.EventHandler(this.tsbDifferences_Click);
            //
            //ToolStripSeparator1
            //
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            this.ToolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            //
            //tsbJobs
            //
            this.tsbJobs.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmNewJob,
            this.tsmJobHistory,
            this.ToolStripMenuItem1,
            this.tsmBatchJobs});
            this.tsbJobs.Image = (System.Drawing.Image)resources.GetObject("tsbJobs.Image");
            this.tsbJobs.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbJobs.Name = "tsbJobs";
            this.tsbJobs.Size = new System.Drawing.Size(59, 22);
            this.tsbJobs.Text = "Jobs";
            //
            //tsmNewJob
            //
            this.tsmNewJob.Image = global::EDUI.Properties.Resources.EditTable;
            this.tsmNewJob.Name = "tsmNewJob";
            this.tsmNewJob.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.tsmNewJob.Size = new System.Drawing.Size(184, 22);
            this.tsmNewJob.Text = "View / New / Edit";
            this.tsmNewJob.Click += new System.EventHandler(this.tsmNewJob_Click);
            //
            //tsmJobHistory
            //
            this.tsmJobHistory.Image = global::EDUI.Properties.Resources.SaveAllHS;
            this.tsmJobHistory.Name = "tsmJobHistory";
            this.tsmJobHistory.Size = new System.Drawing.Size(184, 22);
            this.tsmJobHistory.Text = "History";
            this.tsmJobHistory.Click += new System.EventHandler(this.tsmJobHistory_Click);
            //
            //ToolStripMenuItem1
            //
            this.ToolStripMenuItem1.Name = "ToolStripMenuItem1";
            this.ToolStripMenuItem1.Size = new System.Drawing.Size(181, 6);
            //
            //tsmBatchJobs
            //
            this.tsmBatchJobs.Image = global::EDUI.Properties.Resources.BatchJobs2;
            this.tsmBatchJobs.Name = "tsmBatchJobs";
            this.tsmBatchJobs.Size = new System.Drawing.Size(184, 22);
            this.tsmBatchJobs.Text = "Batch Jobs";
            this.tsmBatchJobs.Click += new System.EventHandler(this.tsmBatchJobs_Click);
            //
            //ToolStripSeparator2
            //
            this.ToolStripSeparator2.Name = "ToolStripSeparator2";
            this.ToolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            //
            //tstxAccount
            //
            this.tstxAccount.MaxLength = 0;
            this.tstxAccount.Name = "tstxAccount";
            this.tstxAccount.Size = new System.Drawing.Size(121, 25);
            this.tstxAccount.TextBox.MinimumSize = this.tstxAccount.TextBox.MaximumSize = new System.Drawing.Size(121, 0);
            this.tstxAccount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tstxAccount_KeyPress);
            //
            //tsbFindAccount
            //
            this.tsbFindAccount.Image = (System.Drawing.Image)resources.GetObject("tsbFindAccount.Image");
            this.tsbFindAccount.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFindAccount.Name = "tsbFindAccount";
            this.tsbFindAccount.Size = new System.Drawing.Size(98, 22);
            this.tsbFindAccount.Text = "Find Account";
            this.tsbFindAccount.Click += new System.EventHandler(this.tsbFindAccount_Click);
            //
            //ImageList1
            //
            this.ImageList1.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("ImageList1.ImageStream");
            this.ImageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageList1.Images.SetKeyName(0, "PanelStatus.gif");
            //
            //DataGridViewTextBoxColumn1
            //
            this.DataGridViewTextBoxColumn1.HeaderText = "Account Extension";
            this.DataGridViewTextBoxColumn1.Name = "DataGridViewTextBoxColumn1";
            this.DataGridViewTextBoxColumn1.Width = 125;
            //
            //DataGridViewTextBoxColumn2
            //
            this.DataGridViewTextBoxColumn2.HeaderText = "Account Number";
            this.DataGridViewTextBoxColumn2.Name = "DataGridViewTextBoxColumn2";
            this.DataGridViewTextBoxColumn2.Width = 115;
            //
            //DataGridViewTextBoxColumn3
            //
            this.DataGridViewTextBoxColumn3.HeaderText = "Panel Version";
            this.DataGridViewTextBoxColumn3.Name = "DataGridViewTextBoxColumn3";
            this.DataGridViewTextBoxColumn3.Width = 105;
            //
            //DataGridViewTextBoxColumn4
            //
            this.DataGridViewTextBoxColumn4.HeaderText = "Panel Revision";
            this.DataGridViewTextBoxColumn4.Name = "DataGridViewTextBoxColumn4";
            this.DataGridViewTextBoxColumn4.Width = 105;
            //
            //DataGridViewTextBoxColumn5
            //
            this.DataGridViewTextBoxColumn5.HeaderText = "Folder Name";
            this.DataGridViewTextBoxColumn5.Name = "DataGridViewTextBoxColumn5";
            this.DataGridViewTextBoxColumn5.Width = 96;
            //
            //DataGridViewTextBoxColumn6
            //
            this.DataGridViewTextBoxColumn6.HeaderText = "Customer Name";
            this.DataGridViewTextBoxColumn6.Name = "DataGridViewTextBoxColumn6";
            this.DataGridViewTextBoxColumn6.Width = 115;
            //
            //DataGridViewTextBoxColumn7
            //
            dataGridViewCellStyle4.Format = "G";
            dataGridViewCellStyle4.NullValue = null;
            this.DataGridViewTextBoxColumn7.DefaultCellStyle = dataGridViewCellStyle4;
            this.DataGridViewTextBoxColumn7.HeaderText = "Created";
            this.DataGridViewTextBoxColumn7.Name = "DataGridViewTextBoxColumn7";
            this.DataGridViewTextBoxColumn7.Width = 110;
            //
            //DataGridViewTextBoxColumn8
            //
            this.DataGridViewTextBoxColumn8.HeaderText = "Panel Status";
            this.DataGridViewTextBoxColumn8.Name = "DataGridViewTextBoxColumn8";
            //
            //TextAndImageColumn1
            //
            this.TextAndImageColumn1.HeaderText = "Panel Status";
            this.TextAndImageColumn1.Image = null;
            this.TextAndImageColumn1.Name = "TextAndImageColumn1";
            this.TextAndImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            //
            //DataGridViewTextBoxColumn9
            //
            this.DataGridViewTextBoxColumn9.HeaderText = "Job Status";
            this.DataGridViewTextBoxColumn9.Name = "DataGridViewTextBoxColumn9";
            this.DataGridViewTextBoxColumn9.Width = 110;
            //
            //DataGridViewTextBoxColumn10
            //
            this.DataGridViewTextBoxColumn10.HeaderText = "Comment";
            this.DataGridViewTextBoxColumn10.Name = "DataGridViewTextBoxColumn10";
            this.DataGridViewTextBoxColumn10.Width = 110;
            //
            //AccountSummary
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.lvAccountSummary);
            this.Name = "AccountSummary";
            this.Size = new System.Drawing.Size(928, 480);
            ((System.ComponentModel.ISupportInitialize)(this.lvAccountSummary)).EndInit();
            this.ContextMenuStrip1.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.Panel1.PerformLayout();
            this.ToolStrip2.ResumeLayout(false);
            this.ToolStrip2.PerformLayout();
            this.ToolStrip1.ResumeLayout(false);
            this.ToolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        internal System.Windows.Forms.DataGridView lvAccountSummary;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.ToolStrip ToolStrip2;
        internal System.Windows.Forms.ToolStripButton tsbSearch;
        internal System.Windows.Forms.ToolStripButton tsbRefresh;
        internal System.Windows.Forms.ToolStripButton tsbClose;
        internal System.Windows.Forms.ToolStripButton tsbHelp;
        internal System.Windows.Forms.Label lblFilterInfo;
        internal System.Windows.Forms.ToolStrip ToolStrip1;
        internal System.Windows.Forms.ToolStripButton tsbEdit;
        internal System.Windows.Forms.ToolStripButton tsbDelete;
        internal System.Windows.Forms.ToolStripButton tsbPrint;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator3;
        internal System.Windows.Forms.ToolStripButton tsbDifferences;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator1;
        internal System.Windows.Forms.ToolStripDropDownButton tsbJobs;
        internal System.Windows.Forms.ToolStripMenuItem tsmNewJob;
        internal System.Windows.Forms.ToolStripMenuItem tsmJobHistory;
        internal System.Windows.Forms.ToolStripSeparator ToolStripMenuItem1;
        internal System.Windows.Forms.ToolStripMenuItem tsmBatchJobs;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator2;
        internal System.Windows.Forms.ToolStripTextBox tstxAccount;
        internal System.Windows.Forms.ToolStripButton tsbFindAccount;
        internal System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
        internal System.Windows.Forms.ToolStripMenuItem mnuEdit;
        internal System.Windows.Forms.ToolStripMenuItem mnuDelete;
        internal System.Windows.Forms.ToolTip ToolTip1;
        internal WinAuth.SecurityExtender SecurityExtender1;
        internal System.Windows.Forms.ImageList ImageList1;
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
        internal MelraRio.TextAndImageColumn TextAndImageColumn1;
        internal System.Windows.Forms.ToolStripMenuItem mnuManageAccounts;
        internal System.Windows.Forms.ToolStripMenuItem mnuArchive;
        internal System.Windows.Forms.ToolStripMenuItem mnuChangePanelType;
        internal System.Windows.Forms.ToolStripMenuItem mnuAssignToFolder;
        internal System.Windows.Forms.ToolStripMenuItem mnuExport;
        internal System.Windows.Forms.ToolStripSeparator ToolStripMenuItem2;
        internal System.Windows.Forms.ToolStripMenuItem mnuCompare;
        internal System.Windows.Forms.ToolStripMenuItem mnuImport;
        private System.Windows.Forms.ToolStripMenuItem remoteUpgradeToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn AcctExt;
        private System.Windows.Forms.DataGridViewTextBoxColumn AcctNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn PanelType;
        private System.Windows.Forms.DataGridViewTextBoxColumn PanelRev;
        private System.Windows.Forms.DataGridViewTextBoxColumn JobStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn Modified;
        private System.Windows.Forms.DataGridViewTextBoxColumn Created;
        private System.Windows.Forms.DataGridViewTextBoxColumn CustName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Folder;
        private MelraRio.TextAndImageColumn PanelStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn Comment;
        private System.Windows.Forms.DataGridViewTextBoxColumn SerialNumber;
    }
}
