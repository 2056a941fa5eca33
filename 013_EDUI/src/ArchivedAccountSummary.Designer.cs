namespace EDUI
{
    public partial class ArchivedAccountSummary
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.DataGridView lvArchivedAccountSummary;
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
        internal System.Windows.Forms.ToolStripTextBox tstxAccount;
        internal System.Windows.Forms.ToolStripButton tsbFindAccount;
        internal System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
        internal System.Windows.Forms.ToolStripMenuItem mnuEdit;
        internal System.Windows.Forms.ToolStripMenuItem mnuDelete;
        internal System.Windows.Forms.ToolStripSeparator mnuSep1;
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
        internal System.Windows.Forms.ToolStripMenuItem mnuRestore;
        internal System.Windows.Forms.DataGridViewTextBoxColumn AcctExt;
        internal System.Windows.Forms.DataGridViewTextBoxColumn AcctNum;
        internal System.Windows.Forms.DataGridViewTextBoxColumn PanelType;
        internal System.Windows.Forms.DataGridViewTextBoxColumn PanelRev;
        internal System.Windows.Forms.DataGridViewTextBoxColumn JobStatus;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Modified;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Created;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Archivedby;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Archiveddate;
        internal System.Windows.Forms.DataGridViewTextBoxColumn RestoreError;
        internal System.Windows.Forms.DataGridViewTextBoxColumn CustName;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Folder;
        internal MelraRio.TextAndImageColumn PanelStatus;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Comment;
        internal System.Windows.Forms.ToolStripButton tsbRestore;
        internal System.Windows.Forms.ToolStripMenuItem mnuCompare;

        [System.Diagnostics.DebuggerNonUserCode]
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

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle alternatingRowStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle columnHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle createdCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchivedAccountSummary));
            System.Windows.Forms.DataGridViewCellStyle createdCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lvArchivedAccountSummary = new System.Windows.Forms.DataGridView();
            this.AcctExt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AcctNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PanelType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PanelRev = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.JobStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Modified = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Created = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Archivedby = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Archiveddate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RestoreError = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CustName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Folder = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PanelStatus = new MelraRio.TextAndImageColumn();
            this.Comment = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuRestore = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCompare = new System.Windows.Forms.ToolStripMenuItem();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.ToolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsbSearch = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.lblFilterInfo = new System.Windows.Forms.Label();
            this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbRestore = new System.Windows.Forms.ToolStripButton();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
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
            ((System.ComponentModel.ISupportInitialize)(this.lvArchivedAccountSummary)).BeginInit();
            this.ContextMenuStrip1.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.ToolStrip2.SuspendLayout();
            this.ToolStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // lvArchivedAccountSummary
            //
            this.lvArchivedAccountSummary.AllowUserToAddRows = false;
            this.lvArchivedAccountSummary.AllowUserToDeleteRows = false;
            this.lvArchivedAccountSummary.AllowUserToResizeRows = false;
            alternatingRowStyle.BackColor = System.Drawing.Color.LemonChiffon;
            this.lvArchivedAccountSummary.AlternatingRowsDefaultCellStyle = alternatingRowStyle;
            this.lvArchivedAccountSummary.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            columnHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeaderStyle.Font = new System.Drawing.Font("Tahoma", 8.25f);
            columnHeaderStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            columnHeaderStyle.Padding = new System.Windows.Forms.Padding(2);
            columnHeaderStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.lvArchivedAccountSummary.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            this.lvArchivedAccountSummary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.lvArchivedAccountSummary.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this.AcctExt,
                this.AcctNum,
                this.PanelType,
                this.PanelRev,
                this.JobStatus,
                this.Modified,
                this.Created,
                this.Archivedby,
                this.Archiveddate,
                this.RestoreError,
                this.CustName,
                this.Folder,
                this.PanelStatus,
                this.Comment});
            this.lvArchivedAccountSummary.ContextMenuStrip = this.ContextMenuStrip1;
            this.lvArchivedAccountSummary.Location = new System.Drawing.Point(8, 8);
            this.lvArchivedAccountSummary.Name = "lvArchivedAccountSummary";
            this.lvArchivedAccountSummary.ReadOnly = true;
            this.lvArchivedAccountSummary.RowHeadersVisible = false;
            this.lvArchivedAccountSummary.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.lvArchivedAccountSummary.Size = new System.Drawing.Size(912, 384);
            this.lvArchivedAccountSummary.TabIndex = 19;
            this.lvArchivedAccountSummary.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.lvAccountSummary_DoubleClick);
            this.lvArchivedAccountSummary.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.lvAccountSummary_CellMouseEnter);
            this.lvArchivedAccountSummary.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvAccountSummary_KeyDown);
            this.lvArchivedAccountSummary.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvArchivedAccountSummary_MouseDown);
            //
            // AcctExt
            //
            this.AcctExt.HeaderText = "Account Extension";
            this.AcctExt.Name = "AcctExt";
            this.AcctExt.ReadOnly = true;
            //
            // AcctNum
            //
            this.AcctNum.HeaderText = "Account Number";
            this.AcctNum.Name = "AcctNum";
            this.AcctNum.ReadOnly = true;
            this.AcctNum.Width = 110;
            //
            // PanelType
            //
            this.PanelType.HeaderText = "Panel Type";
            this.PanelType.Name = "PanelType";
            this.PanelType.ReadOnly = true;
            //
            // PanelRev
            //
            this.PanelRev.HeaderText = "Panel Revision";
            this.PanelRev.Name = "PanelRev";
            this.PanelRev.ReadOnly = true;
            //
            // JobStatus
            //
            this.JobStatus.HeaderText = "Job Status";
            this.JobStatus.Name = "JobStatus";
            this.JobStatus.ReadOnly = true;
            this.JobStatus.Visible = false;
            //
            // Modified
            //
            this.Modified.HeaderText = "Modified";
            this.Modified.Name = "Modified";
            this.Modified.ReadOnly = true;
            this.Modified.Width = 125;
            //
            // Created
            //
            createdCellStyle.Format = "G";
            createdCellStyle.NullValue = null;
            this.Created.DefaultCellStyle = createdCellStyle;
            this.Created.HeaderText = "Created";
            this.Created.Name = "Created";
            this.Created.ReadOnly = true;
            this.Created.Width = 125;
            //
            // Archivedby
            //
            this.Archivedby.HeaderText = "Archived By";
            this.Archivedby.Name = "Archivedby";
            this.Archivedby.ReadOnly = true;
            //
            // Archiveddate
            //
            this.Archiveddate.HeaderText = "Archived Date";
            this.Archiveddate.Name = "Archiveddate";
            this.Archiveddate.ReadOnly = true;
            //
            // RestoreError
            //
            this.RestoreError.HeaderText = "Failed Restore Message";
            this.RestoreError.Name = "RestoreError";
            this.RestoreError.ReadOnly = true;
            this.RestoreError.Visible = false;
            //
            // CustName
            //
            this.CustName.HeaderText = "Customer Name";
            this.CustName.Name = "CustName";
            this.CustName.ReadOnly = true;
            this.CustName.Width = 115;
            //
            // Folder
            //
            this.Folder.HeaderText = "Folder Name";
            this.Folder.Name = "Folder";
            this.Folder.ReadOnly = true;
            //
            // PanelStatus
            //
            this.PanelStatus.HeaderText = "Panel Status";
            this.PanelStatus.Image = null;
            this.PanelStatus.Name = "PanelStatus";
            this.PanelStatus.ReadOnly = true;
            this.PanelStatus.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.PanelStatus.Visible = false;
            this.PanelStatus.Width = 120;
            //
            // Comment
            //
            this.Comment.HeaderText = "Comment";
            this.Comment.Name = "Comment";
            this.Comment.ReadOnly = true;
            this.Comment.Width = 110;
            //
            // ContextMenuStrip1
            //
            this.ContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.mnuEdit,
                this.mnuDelete,
                this.mnuSep1,
                this.mnuRestore,
                this.mnuCompare});
            this.ContextMenuStrip1.Name = "ContextMenuStrip1";
            this.ContextMenuStrip1.Size = new System.Drawing.Size(124, 98);
            //
            // mnuEdit
            //
            this.mnuEdit.Image = (System.Drawing.Image)resources.GetObject("mnuEdit.Image");
            this.mnuEdit.Name = "mnuEdit";
            this.mnuEdit.Size = new System.Drawing.Size(123, 22);
            this.mnuEdit.Text = "View";
            this.mnuEdit.Click += new System.EventHandler(this.mnuEdit_Click);
            //
            // mnuDelete
            //
            this.mnuDelete.Image = (System.Drawing.Image)resources.GetObject("mnuDelete.Image");
            this.mnuDelete.Name = "mnuDelete";
            this.mnuDelete.Size = new System.Drawing.Size(123, 22);
            this.mnuDelete.Text = "Delete";
            this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
            //
            // mnuSep1
            //
            this.mnuSep1.Name = "mnuSep1";
            this.mnuSep1.Size = new System.Drawing.Size(120, 6);
            //
            // mnuRestore
            //
            this.mnuRestore.Image = EDUI.Properties.Resources.Restore;
            this.mnuRestore.Name = "mnuRestore";
            this.mnuRestore.Size = new System.Drawing.Size(123, 22);
            this.mnuRestore.Text = "Restore";
            this.mnuRestore.Click += new System.EventHandler(this.mnuRestore_Click);
            //
            // mnuCompare
            //
            this.mnuCompare.Name = "mnuCompare";
            this.mnuCompare.Size = new System.Drawing.Size(123, 22);
            this.mnuCompare.Text = "Compare";
            this.mnuCompare.Click += new System.EventHandler(this.mnuCompare_Click);
            //
            // Panel1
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
            // ToolStrip2
            //
            this.ToolStrip2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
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
            // tsbSearch
            //
            this.tsbSearch.Image = (System.Drawing.Image)resources.GetObject("tsbSearch.Image");
            this.tsbSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSearch.Name = "tsbSearch";
            this.tsbSearch.Size = new System.Drawing.Size(62, 22);
            this.tsbSearch.Text = "Search";
            this.tsbSearch.Click += new System.EventHandler(this.tsbSearch_Click);
            //
            // tsbRefresh
            //
            this.tsbRefresh.Image = (System.Drawing.Image)resources.GetObject("tsbRefresh.Image");
            this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Size = new System.Drawing.Size(66, 22);
            this.tsbRefresh.Text = "Refresh";
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            //
            // tsbClose
            //
            this.tsbClose.Image = (System.Drawing.Image)resources.GetObject("tsbClose.Image");
            this.tsbClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Size = new System.Drawing.Size(56, 22);
            this.tsbClose.Text = "Close";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            //
            // tsbHelp
            //
            this.tsbHelp.Enabled = false;
            this.tsbHelp.Image = (System.Drawing.Image)resources.GetObject("tsbHelp.Image");
            this.tsbHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Size = new System.Drawing.Size(52, 22);
            this.tsbHelp.Tag = "EDUI\\AccountSummary.htm";
            this.tsbHelp.Text = "Help";
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            //
            // lblFilterInfo
            //
            this.lblFilterInfo.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblFilterInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblFilterInfo.Location = new System.Drawing.Point(16, 48);
            this.lblFilterInfo.Name = "lblFilterInfo";
            this.lblFilterInfo.Size = new System.Drawing.Size(888, 24);
            this.lblFilterInfo.TabIndex = 8;
            //
            // ToolStrip1
            //
            this.ToolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.ToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsbRestore,
                this.tsbEdit,
                this.tsbDelete,
                this.tstxAccount,
                this.tsbFindAccount});
            this.ToolStrip1.Location = new System.Drawing.Point(16, 0);
            this.ToolStrip1.Name = "ToolStrip1";
            this.ToolStrip1.Size = new System.Drawing.Size(402, 25);
            this.ToolStrip1.TabIndex = 19;
            this.ToolStrip1.Text = "ToolStrip1";
            //
            // tsbRestore
            //
            this.tsbRestore.Image = EDUI.Properties.Resources.Restore;
            this.tsbRestore.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRestore.Name = "tsbRestore";
            this.tsbRestore.Size = new System.Drawing.Size(66, 22);
            this.tsbRestore.Text = "Restore";
            this.tsbRestore.Click += new System.EventHandler(this.tsbRestore_Click);
            //
            // tsbEdit
            //
            this.tsbEdit.Image = (System.Drawing.Image)resources.GetObject("tsbEdit.Image");
            this.tsbEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Size = new System.Drawing.Size(52, 22);
            this.tsbEdit.Text = "View";
            this.tsbEdit.Click += new System.EventHandler(this.tsbEdit_Click);
            //
            // tsbDelete
            //
            this.tsbDelete.Image = (System.Drawing.Image)resources.GetObject("tsbDelete.Image");
            this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new System.Drawing.Size(60, 22);
            this.tsbDelete.Text = "Delete";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            //
            // tstxAccount
            //
            this.tstxAccount.MaxLength = 0;
            this.tstxAccount.Name = "tstxAccount";
            this.tstxAccount.Size = new System.Drawing.Size(121, 25);
            this.tstxAccount.TextBox.MinimumSize = this.tstxAccount.TextBox.MaximumSize = new System.Drawing.Size(121, 0);
            this.tstxAccount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tstxAccount_KeyPress);
            //
            // tsbFindAccount
            //
            this.tsbFindAccount.Image = (System.Drawing.Image)resources.GetObject("tsbFindAccount.Image");
            this.tsbFindAccount.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFindAccount.Name = "tsbFindAccount";
            this.tsbFindAccount.Size = new System.Drawing.Size(98, 22);
            this.tsbFindAccount.Text = "Find Account";
            this.tsbFindAccount.Click += new System.EventHandler(this.tsbFindAccount_Click);
            //
            // ImageList1
            //
            this.ImageList1.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("ImageList1.ImageStream");
            this.ImageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageList1.Images.SetKeyName(0, "PanelStatus.gif");
            //
            // DataGridViewTextBoxColumn1
            //
            this.DataGridViewTextBoxColumn1.HeaderText = "Account Extension";
            this.DataGridViewTextBoxColumn1.Name = "DataGridViewTextBoxColumn1";
            this.DataGridViewTextBoxColumn1.Width = 125;
            //
            // DataGridViewTextBoxColumn2
            //
            this.DataGridViewTextBoxColumn2.HeaderText = "Account Number";
            this.DataGridViewTextBoxColumn2.Name = "DataGridViewTextBoxColumn2";
            this.DataGridViewTextBoxColumn2.Width = 115;
            //
            // DataGridViewTextBoxColumn3
            //
            this.DataGridViewTextBoxColumn3.HeaderText = "Panel Version";
            this.DataGridViewTextBoxColumn3.Name = "DataGridViewTextBoxColumn3";
            this.DataGridViewTextBoxColumn3.Width = 105;
            //
            // DataGridViewTextBoxColumn4
            //
            this.DataGridViewTextBoxColumn4.HeaderText = "Panel Revision";
            this.DataGridViewTextBoxColumn4.Name = "DataGridViewTextBoxColumn4";
            this.DataGridViewTextBoxColumn4.Width = 105;
            //
            // DataGridViewTextBoxColumn5
            //
            this.DataGridViewTextBoxColumn5.HeaderText = "Folder Name";
            this.DataGridViewTextBoxColumn5.Name = "DataGridViewTextBoxColumn5";
            this.DataGridViewTextBoxColumn5.Width = 96;
            //
            // DataGridViewTextBoxColumn6
            //
            this.DataGridViewTextBoxColumn6.HeaderText = "Customer Name";
            this.DataGridViewTextBoxColumn6.Name = "DataGridViewTextBoxColumn6";
            this.DataGridViewTextBoxColumn6.Width = 115;
            //
            // DataGridViewTextBoxColumn7
            //
            createdCellStyle2.Format = "G";
            createdCellStyle2.NullValue = null;
            this.DataGridViewTextBoxColumn7.DefaultCellStyle = createdCellStyle2;
            this.DataGridViewTextBoxColumn7.HeaderText = "Created";
            this.DataGridViewTextBoxColumn7.Name = "DataGridViewTextBoxColumn7";
            this.DataGridViewTextBoxColumn7.Width = 110;
            //
            // DataGridViewTextBoxColumn8
            //
            this.DataGridViewTextBoxColumn8.HeaderText = "Panel Status";
            this.DataGridViewTextBoxColumn8.Name = "DataGridViewTextBoxColumn8";
            //
            // TextAndImageColumn1
            //
            this.TextAndImageColumn1.HeaderText = "Panel Status";
            this.TextAndImageColumn1.Image = null;
            this.TextAndImageColumn1.Name = "TextAndImageColumn1";
            this.TextAndImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            //
            // DataGridViewTextBoxColumn9
            //
            this.DataGridViewTextBoxColumn9.HeaderText = "Job Status";
            this.DataGridViewTextBoxColumn9.Name = "DataGridViewTextBoxColumn9";
            this.DataGridViewTextBoxColumn9.Width = 110;
            //
            // DataGridViewTextBoxColumn10
            //
            this.DataGridViewTextBoxColumn10.HeaderText = "Comment";
            this.DataGridViewTextBoxColumn10.Name = "DataGridViewTextBoxColumn10";
            this.DataGridViewTextBoxColumn10.Width = 110;
            //
            // ArchivedAccountSummary
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.lvArchivedAccountSummary);
            this.Name = "ArchivedAccountSummary";
            this.Size = new System.Drawing.Size(928, 480);
            ((System.ComponentModel.ISupportInitialize)(this.lvArchivedAccountSummary)).EndInit();
            this.ContextMenuStrip1.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.Panel1.PerformLayout();
            this.ToolStrip2.ResumeLayout(false);
            this.ToolStrip2.PerformLayout();
            this.ToolStrip1.ResumeLayout(false);
            this.ToolStrip1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
