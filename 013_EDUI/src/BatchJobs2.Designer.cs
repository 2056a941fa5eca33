using System;
using System.Windows.Forms;

namespace EDUI
{
    partial class BatchJobs2
    {
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SplitContainer = new System.Windows.Forms.SplitContainer();
            this.dgvAccounts = new System.Windows.Forms.DataGridView();
            this.dojobs = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.AccountNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AccountExtension = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PanelType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PhoneNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusOfJob = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Folder = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvPropOptions = new System.Windows.Forms.DataGridView();
            this.DataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.DataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbSelectAllAcc = new System.Windows.Forms.ToolStripButton();
            this.tsbSelectNoneAcc = new System.Windows.Forms.ToolStripButton();
            this.ToolStrip3 = new System.Windows.Forms.ToolStrip();
            this.tsbSelectAllProp = new System.Windows.Forms.ToolStripButton();
            this.tsbSelectNoneProp = new System.Windows.Forms.ToolStripButton();
            this.ToolStrip4 = new System.Windows.Forms.ToolStrip();
            this.tsbSearch = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnSelectedPath = new System.Windows.Forms.ToolStripButton();
            this.tstxtPath = new System.Windows.Forms.ToolStripTextBox();
            this.tsbViewLog = new System.Windows.Forms.ToolStripButton();
            this.ToolStrip6 = new System.Windows.Forms.ToolStrip();
            this.tslblpaneltype = new System.Windows.Forms.ToolStripLabel();
            this.tsCboPanelType = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tslblselectfolder = new System.Windows.Forms.ToolStripLabel();
            this.tsCboSelectFolder = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tslblJobStatus = new System.Windows.Forms.ToolStripLabel();
            this.tsJobStatus = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStrip5 = new System.Windows.Forms.ToolStrip();
            this.tslbljobtemplate = new System.Windows.Forms.ToolStripLabel();
            this.tsCboJobTemplate = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsblblselectpaneltemplate = new System.Windows.Forms.ToolStripLabel();
            this.tscboPanelTemplate = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.btnJobOptions = new System.Windows.Forms.ToolStripButton();
            this.tsbRingHangRing = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbUpdateOnly = new System.Windows.Forms.ToolStripButton();
            this.ToolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsbRun = new System.Windows.Forms.ToolStripButton();
            this.tsbCancel = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tspbProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.tslblProgressInfo = new System.Windows.Forms.ToolStripLabel();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.lblFilterInfo = new System.Windows.Forms.Label();
            this.stbStatus = new System.Windows.Forms.StatusBar();
            this.StatusBarPanelCancel = new System.Windows.Forms.StatusBarPanel();
            this.sb1 = new System.Windows.Forms.StatusBarPanel();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tmDelay = new System.Windows.Forms.Timer(this.components);
            this.ErrorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.SplitContainer.Panel1.SuspendLayout();
            this.SplitContainer.Panel2.SuspendLayout();
            this.SplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAccounts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPropOptions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanelCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sb1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider1)).BeginInit();
            this.SuspendLayout();
            //
            // SplitContainer
            //
            this.SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainer.Name = "SplitContainer";
            this.SplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.SplitContainer.Panel1.Controls.Add(this.dgvAccounts);
            this.SplitContainer.Panel1.Controls.Add(this.ToolStrip1);
            this.SplitContainer.Panel2.Controls.Add(this.dgvPropOptions);
            this.SplitContainer.Panel2.Controls.Add(this.ToolStrip3);
            this.SplitContainer.Size = new System.Drawing.Size(800, 420);
            this.SplitContainer.SplitterDistance = 210;
            //
            // dgvAccounts
            //
            this.dgvAccounts.AllowUserToAddRows = false;
            this.dgvAccounts.AllowUserToDeleteRows = false;
            this.dgvAccounts.AllowUserToResizeRows = false;
            this.dgvAccounts.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.LemonChiffon;
            this.dgvAccounts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAccounts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dojobs,
            this.AccountNumber,
            this.AccountExtension,
            this.PanelType,
            this.PhoneNumber,
            this.StatusOfJob,
            this.Folder});
            this.dgvAccounts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvAccounts.Name = "dgvAccounts";
            this.dgvAccounts.RowHeadersVisible = false;
            this.dgvAccounts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvAccounts_KeyDown);
            //
            // dojobs
            //
            this.dojobs.Name = "dojobs";
            this.dojobs.Width = 60;
            //
            // AccountNumber
            //
            this.AccountNumber.Name = "AccountNumber";
            this.AccountNumber.Width = 140;
            this.AccountNumber.ReadOnly = true;
            //
            // AccountExtension
            //
            this.AccountExtension.Name = "AccountExtension";
            this.AccountExtension.Width = 140;
            this.AccountExtension.ReadOnly = true;
            //
            // PanelType
            //
            this.PanelType.Name = "PanelType";
            this.PanelType.Width = 140;
            this.PanelType.ReadOnly = true;
            //
            // PhoneNumber
            //
            this.PhoneNumber.Name = "PhoneNumber";
            this.PhoneNumber.Width = 140;
            this.PhoneNumber.ReadOnly = true;
            //
            // StatusOfJob
            //
            this.StatusOfJob.Name = "StatusOfJob";
            this.StatusOfJob.Width = 140;
            this.StatusOfJob.ReadOnly = true;
            //
            // Folder
            //
            this.Folder.Name = "Folder";
            this.Folder.Width = 140;
            this.Folder.ReadOnly = true;
            //
            // dgvPropOptions
            //
            this.dgvPropOptions.AllowUserToAddRows = false;
            this.dgvPropOptions.AllowUserToDeleteRows = false;
            this.dgvPropOptions.AllowUserToResizeRows = false;
            this.dgvPropOptions.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.LemonChiffon;
            this.dgvPropOptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPropOptions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DataGridViewTextBoxColumn1,
            this.DataGridViewTextBoxColumn2,
            this.DataGridViewTextBoxColumn3});
            this.dgvPropOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPropOptions.Name = "dgvPropOptions";
            this.dgvPropOptions.RowHeadersVisible = false;
            this.dgvPropOptions.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvPropOptions_KeyDown);
            this.dgvPropOptions.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvPropOptions_CellEndEdit);
            this.dgvPropOptions.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvPropOptions_CellValidating);
            this.dgvPropOptions.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvPropOptions_DataError);
            //
            // DataGridViewTextBoxColumn1
            //
            this.DataGridViewTextBoxColumn1.Name = "DataGridViewTextBoxColumn1";
            this.DataGridViewTextBoxColumn1.Width = 60;
            //
            // DataGridViewTextBoxColumn2
            //
            this.DataGridViewTextBoxColumn2.Name = "DataGridViewTextBoxColumn2";
            this.DataGridViewTextBoxColumn2.Width = 140;
            this.DataGridViewTextBoxColumn2.ReadOnly = true;
            //
            // DataGridViewTextBoxColumn3
            //
            this.DataGridViewTextBoxColumn3.Name = "DataGridViewTextBoxColumn3";
            this.DataGridViewTextBoxColumn3.Width = 140;
            //
            // ToolStrip1
            //
            this.ToolStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSelectAllAcc,
            this.tsbSelectNoneAcc,
            this.tspbProgress,
            this.tslblProgressInfo});
            this.ToolStrip1.Name = "ToolStrip1";
            //
            // ToolStrip3
            //
            this.ToolStrip3.Dock = System.Windows.Forms.DockStyle.Top;
            this.ToolStrip3.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSelectAllProp,
            this.tsbSelectNoneProp});
            this.ToolStrip3.Name = "ToolStrip3";
            //
            // ToolStrip4
            //
            this.ToolStrip4.Dock = System.Windows.Forms.DockStyle.Top;
            this.ToolStrip4.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSearch,
            this.tsbRefresh,
            this.ToolStripSeparator1,
            this.tsbtnSelectedPath,
            this.tstxtPath,
            this.tsbViewLog});
            this.ToolStrip4.Name = "ToolStrip4";
            //
            // ToolStrip6
            //
            this.ToolStrip6.Dock = System.Windows.Forms.DockStyle.Top;
            this.ToolStrip6.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip6.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslblpaneltype,
            this.tsCboPanelType,
            this.ToolStripSeparator2,
            this.tslblselectfolder,
            this.tsCboSelectFolder,
            this.ToolStripSeparator4,
            this.tslblJobStatus,
            this.tsJobStatus});
            this.ToolStrip6.Name = "ToolStrip6";
            //
            // ToolStrip5
            //
            this.ToolStrip5.Dock = System.Windows.Forms.DockStyle.Top;
            this.ToolStrip5.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip5.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslbljobtemplate,
            this.tsCboJobTemplate,
            this.ToolStripSeparator5,
            this.tsblblselectpaneltemplate,
            this.tscboPanelTemplate,
            this.ToolStripSeparator6,
            this.btnJobOptions,
            this.tsbRingHangRing,
            this.tsbUpdateOnly});
            this.ToolStrip5.Name = "ToolStrip5";
            //
            // ToolStrip2
            //
            this.ToolStrip2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ToolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbRun,
            this.tsbCancel,
            this.ToolStripSeparator8,
            this.tsbClose,
            this.tsbHelp});
            this.ToolStrip2.Name = "ToolStrip2";
            //
            // tsbSelectAllAcc
            //
            this.tsbSelectAllAcc.Name = "tsbSelectAllAcc";
            this.tsbSelectAllAcc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbSelectAllAcc.Click += new System.EventHandler(this.tsbSelectAllAcc_Click);
            //
            // tsbSelectNoneAcc
            //
            this.tsbSelectNoneAcc.Name = "tsbSelectNoneAcc";
            this.tsbSelectNoneAcc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbSelectNoneAcc.Click += new System.EventHandler(this.tsbSelectNoneAcc_Click);
            //
            // tsbSelectAllProp
            //
            this.tsbSelectAllProp.Name = "tsbSelectAllProp";
            this.tsbSelectAllProp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbSelectAllProp.Click += new System.EventHandler(this.tsbSelectAllProp_Click);
            //
            // tsbSelectNoneProp
            //
            this.tsbSelectNoneProp.Name = "tsbSelectNoneProp";
            this.tsbSelectNoneProp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbSelectNoneProp.Click += new System.EventHandler(this.tsbSelectNoneProp_Click);
            //
            // tsbSearch
            //
            this.tsbSearch.Name = "tsbSearch";
            this.tsbSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbSearch.Click += new System.EventHandler(this.tsbSearch_Click);
            //
            // tsbRefresh
            //
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            //
            // tsbtnSelectedPath
            //
            this.tsbtnSelectedPath.Name = "tsbtnSelectedPath";
            this.tsbtnSelectedPath.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtnSelectedPath.Click += new System.EventHandler(this.tsbtnSelectedPath_Click);
            //
            // tsbViewLog
            //
            this.tsbViewLog.Name = "tsbViewLog";
            this.tsbViewLog.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbViewLog.Click += new System.EventHandler(this.tsbViewLog_Click);
            //
            // btnJobOptions
            //
            this.btnJobOptions.Name = "btnJobOptions";
            this.btnJobOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnJobOptions.Click += new System.EventHandler(this.btnJobOptions_Click);
            //
            // tsbUpdateOnly
            //
            this.tsbUpdateOnly.Name = "tsbUpdateOnly";
            this.tsbUpdateOnly.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbUpdateOnly.Click += new System.EventHandler(this.tsbUpdateOnly_Click);
            //
            // tsbRun
            //
            this.tsbRun.Name = "tsbRun";
            this.tsbRun.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbRun.Click += new System.EventHandler(this.tsbRun_Click);
            //
            // tsbCancel
            //
            this.tsbCancel.Name = "tsbCancel";
            this.tsbCancel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbCancel.Click += new System.EventHandler(this.tsbCancel_Click);
            //
            // tsbClose
            //
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            this.tsbClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tsbClose_MouseDown);
            //
            // tsbHelp
            //
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            this.tsbHelp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbHelp.Tag = "BatchJobs";
            this.tsbtnSelectedPath.Visible = false;
            this.tstxtPath.Visible = false;
            //
            // tstxtPath
            //
            this.tstxtPath.Name = "tstxtPath";
            this.tstxtPath.ReadOnly = true;
            this.tstxtPath.Size = new System.Drawing.Size(260, 25);
            this.tstxtPath.TextBox.MinimumSize = this.tstxtPath.TextBox.MaximumSize = new System.Drawing.Size(260, 0);
            //
            // tsCboPanelType
            //
            this.tsCboPanelType.Name = "tsCboPanelType";
            this.tsCboPanelType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsCboPanelType.Size = new System.Drawing.Size(160, 25);
            this.tsCboPanelType.SelectedIndexChanged += new System.EventHandler(this.tsCboPanelType_SelectedIndexChanged);
            //
            // tsCboSelectFolder
            //
            this.tsCboSelectFolder.Name = "tsCboSelectFolder";
            this.tsCboSelectFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsCboSelectFolder.Size = new System.Drawing.Size(160, 25);
            //
            // tsJobStatus
            //
            this.tsJobStatus.Name = "tsJobStatus";
            this.tsJobStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsJobStatus.Size = new System.Drawing.Size(110, 25);
            this.tsJobStatus.Items.AddRange(new object[] { CONST_JOBSTATUS_ALL, CONST_JOBSTATUS_COMPLETED, CONST_JOBSTATUS_INCOMPLETE });
            this.tsJobStatus.SelectedIndexChanged += new System.EventHandler(this.tsJobStatus_SelectedIndexChanged);
            //
            // tsCboJobTemplate
            //
            this.tsCboJobTemplate.Name = "tsCboJobTemplate";
            this.tsCboJobTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsCboJobTemplate.Size = new System.Drawing.Size(160, 25);
            this.tsCboJobTemplate.SelectedIndexChanged += new System.EventHandler(this.tsCboJobTemplate_SelectedIndexChanged);
            this.tsCboJobTemplate.Enter += new System.EventHandler(this.tsCboJobTemplate_Enter);
            //
            // tscboPanelTemplate
            //
            this.tscboPanelTemplate.Name = "tscboPanelTemplate";
            this.tscboPanelTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tscboPanelTemplate.Size = new System.Drawing.Size(160, 25);
            this.tscboPanelTemplate.SelectedIndexChanged += new System.EventHandler(this.tsbcboPanelTemplate_SelectedIndexChanged);
            //
            // tslblpaneltype
            //
            this.tslblpaneltype.Name = "tslblpaneltype";
            //
            // tslblselectfolder
            //
            this.tslblselectfolder.Name = "tslblselectfolder";
            //
            // tslblJobStatus
            //
            this.tslblJobStatus.Name = "tslblJobStatus";
            //
            // tslbljobtemplate
            //
            this.tslbljobtemplate.Name = "tslbljobtemplate";
            //
            // tsblblselectpaneltemplate
            //
            this.tsblblselectpaneltemplate.Name = "tsblblselectpaneltemplate";
            //
            // tslblProgressInfo
            //
            this.tslblProgressInfo.Name = "tslblProgressInfo";
            //
            // tsbRingHangRing
            //
            this.tsbRingHangRing.Name = "tsbRingHangRing";
            //
            // tspbProgress
            //
            this.tspbProgress.Name = "tspbProgress";
            this.tspbProgress.Size = new System.Drawing.Size(150, 22);
            //
            // lblFilterInfo
            //
            this.lblFilterInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblFilterInfo.Name = "lblFilterInfo";
            this.lblFilterInfo.Height = 20;
            //
            // stbStatus
            //
            this.stbStatus.Name = "stbStatus";
            this.stbStatus.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.StatusBarPanelCancel,
            this.sb1});
            this.stbStatus.ShowPanels = true;
            this.StatusBarPanelCancel.Width = 120;
            this.sb1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            //
            // tmDelay
            //
            this.tmDelay.Interval = 500;
            this.tmDelay.Tick += new System.EventHandler(this.tmDelay_Tick);
            //
            // ErrorProvider1
            //
            this.ErrorProvider1.ContainerControl = this;
            //
            // BatchJobs2
            //
            this.Controls.Add(this.SplitContainer);
            this.Controls.Add(this.lblFilterInfo);
            this.Controls.Add(this.ToolStrip5);
            this.Controls.Add(this.ToolStrip6);
            this.Controls.Add(this.ToolStrip4);
            this.Controls.Add(this.ToolStrip2);
            this.Controls.Add(this.stbStatus);
            this.Name = "BatchJobs2";
            this.Size = new System.Drawing.Size(800, 560);
            this.SplitContainer.Panel1.ResumeLayout(false);
            this.SplitContainer.Panel1.PerformLayout();
            this.SplitContainer.Panel2.ResumeLayout(false);
            this.SplitContainer.Panel2.PerformLayout();
            this.SplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAccounts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPropOptions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanelCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sb1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
