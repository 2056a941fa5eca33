using EDUIAppResourceHelper = EDUI.Properties.Resources;
namespace EDUI
{
	public partial class ctlJobHistory : System.Windows.Forms.UserControl
	{
		//UserControl overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		internal System.Windows.Forms.Label lblAccountNum;
		internal System.Windows.Forms.Label lblAcctNum;
		internal System.Windows.Forms.Label lblPnlType;
		internal System.Windows.Forms.Label lblPanelType;
		internal System.Windows.Forms.GroupBox grpAccDetails;
		internal System.Windows.Forms.GroupBox grpJobDetail;
		internal System.Windows.Forms.Label lblJobType;
		internal System.Windows.Forms.Label lblStatus;
		internal System.Windows.Forms.Label lblCommTime;
		internal System.Windows.Forms.Label lblJobOwner;
		internal System.Windows.Forms.Label lblJobTypeData;
		internal System.Windows.Forms.Label lblStatusData;
		internal System.Windows.Forms.Label lblCommTimeData;
		internal System.Windows.Forms.Label lblOwnerData;
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.DataGridView dgvJobHistory;
        internal System.Windows.Forms.DataGridView dgvDataHistory;
        internal System.Windows.Forms.DataGridView dgvPropertyHistory;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn4;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn5;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn6;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Account;
        internal System.Windows.Forms.DataGridViewTextBoxColumn JobType;
        internal System.Windows.Forms.DataGridViewTextBoxColumn StatusID;
        internal System.Windows.Forms.DataGridViewTextBoxColumn JobCommTime;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Owner;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn1;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn2;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn3;
        internal System.Windows.Forms.DataGridViewTextBoxColumn JobCommDate;
        internal System.Windows.Forms.ToolStrip ToolStrip2;
        internal System.Windows.Forms.ToolStripButton tsbClose;
        internal System.Windows.Forms.ToolStripButton tsbHelp;
        internal System.Windows.Forms.ToolStrip ToolStrip1;
        internal System.Windows.Forms.ToolStripButton tsbDeleteHistory;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator1;
        internal System.Windows.Forms.ToolStripButton tsbGetProperties;
        internal System.Windows.Forms.ToolStripButton tsbPropHistory;
        internal System.Windows.Forms.ToolStripButton tsbBack;
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctlJobHistory));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
			this.lblAccountNum = new System.Windows.Forms.Label();
			this.lblAcctNum = new System.Windows.Forms.Label();
			this.lblPnlType = new System.Windows.Forms.Label();
			this.lblPanelType = new System.Windows.Forms.Label();
			this.grpAccDetails = new System.Windows.Forms.GroupBox();
			this.grpJobDetail = new System.Windows.Forms.GroupBox();
			this.lblOwnerData = new System.Windows.Forms.Label();
			this.lblCommTimeData = new System.Windows.Forms.Label();
			this.lblStatusData = new System.Windows.Forms.Label();
			this.lblJobTypeData = new System.Windows.Forms.Label();
			this.lblJobOwner = new System.Windows.Forms.Label();
			this.lblCommTime = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblJobType = new System.Windows.Forms.Label();
			this.dgvJobHistory = new System.Windows.Forms.DataGridView();
			this.Account = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.JobType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.StatusID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.JobCommTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Owner = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dgvDataHistory = new System.Windows.Forms.DataGridView();
			this.DataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.JobCommDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dgvPropertyHistory = new System.Windows.Forms.DataGridView();
			this.DataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ToolStrip2 = new System.Windows.Forms.ToolStrip();
			this.tsbClose = new System.Windows.Forms.ToolStripButton();
			this.tsbHelp = new System.Windows.Forms.ToolStripButton();
			this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
			this.tsbDeleteHistory = new System.Windows.Forms.ToolStripButton();
			this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbGetProperties = new System.Windows.Forms.ToolStripButton();
			this.tsbPropHistory = new System.Windows.Forms.ToolStripButton();
			this.tsbBack = new System.Windows.Forms.ToolStripButton();
			this.grpAccDetails.SuspendLayout();
			this.grpJobDetail.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.dgvJobHistory).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.dgvDataHistory).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.dgvPropertyHistory).BeginInit();
			this.ToolStrip2.SuspendLayout();
			this.ToolStrip1.SuspendLayout();
			this.SuspendLayout();
			//
			//lblAccountNum
			//
			resources.ApplyResources(this.lblAccountNum, "lblAccountNum");
			this.lblAccountNum.Name = "lblAccountNum";
			//
			//lblAcctNum
			//
			this.lblAcctNum.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.lblAcctNum, "lblAcctNum");
			this.lblAcctNum.Name = "lblAcctNum";
			//
			//lblPnlType
			//
			this.lblPnlType.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.lblPnlType, "lblPnlType");
			this.lblPnlType.Name = "lblPnlType";
			//
			//lblPanelType
			//
			resources.ApplyResources(this.lblPanelType, "lblPanelType");
			this.lblPanelType.Name = "lblPanelType";
			//
			//grpAccDetails
			//
			this.grpAccDetails.Controls.Add(this.lblAccountNum);
			this.grpAccDetails.Controls.Add(this.lblAcctNum);
			this.grpAccDetails.Controls.Add(this.lblPnlType);
			this.grpAccDetails.Controls.Add(this.lblPanelType);
			resources.ApplyResources(this.grpAccDetails, "grpAccDetails");
			this.grpAccDetails.Name = "grpAccDetails";
			this.grpAccDetails.TabStop = false;
			//
			//grpJobDetail
			//
			this.grpJobDetail.Controls.Add(this.lblOwnerData);
			this.grpJobDetail.Controls.Add(this.lblCommTimeData);
			this.grpJobDetail.Controls.Add(this.lblStatusData);
			this.grpJobDetail.Controls.Add(this.lblJobTypeData);
			this.grpJobDetail.Controls.Add(this.lblJobOwner);
			this.grpJobDetail.Controls.Add(this.lblCommTime);
			this.grpJobDetail.Controls.Add(this.lblStatus);
			this.grpJobDetail.Controls.Add(this.lblJobType);
			resources.ApplyResources(this.grpJobDetail, "grpJobDetail");
			this.grpJobDetail.Name = "grpJobDetail";
			this.grpJobDetail.TabStop = false;
			//
			//lblOwnerData
			//
			this.lblOwnerData.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.lblOwnerData, "lblOwnerData");
			this.lblOwnerData.Name = "lblOwnerData";
			//
			//lblCommTimeData
			//
			this.lblCommTimeData.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.lblCommTimeData, "lblCommTimeData");
			this.lblCommTimeData.Name = "lblCommTimeData";
			//
			//lblStatusData
			//
			this.lblStatusData.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.lblStatusData, "lblStatusData");
			this.lblStatusData.Name = "lblStatusData";
			//
			//lblJobTypeData
			//
			this.lblJobTypeData.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.lblJobTypeData, "lblJobTypeData");
			this.lblJobTypeData.Name = "lblJobTypeData";
			//
			//lblJobOwner
			//
			resources.ApplyResources(this.lblJobOwner, "lblJobOwner");
			this.lblJobOwner.Name = "lblJobOwner";
			//
			//lblCommTime
			//
			resources.ApplyResources(this.lblCommTime, "lblCommTime");
			this.lblCommTime.Name = "lblCommTime";
			//
			//lblStatus
			//
			resources.ApplyResources(this.lblStatus, "lblStatus");
			this.lblStatus.Name = "lblStatus";
			//
			//lblJobType
			//
			resources.ApplyResources(this.lblJobType, "lblJobType");
			this.lblJobType.Name = "lblJobType";
			//
			//dgvJobHistory
			//
			this.dgvJobHistory.AllowUserToAddRows = false;
			this.dgvJobHistory.AllowUserToDeleteRows = false;
			this.dgvJobHistory.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightBlue;
			this.dgvJobHistory.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			resources.ApplyResources(this.dgvJobHistory, "dgvJobHistory");
			this.dgvJobHistory.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F);
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(2);
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvJobHistory.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dgvJobHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvJobHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.Account,
			this.JobType,
			this.StatusID,
			this.JobCommTime,
			this.Owner});
			this.dgvJobHistory.Name = "dgvJobHistory";
			this.dgvJobHistory.ReadOnly = true;
			this.dgvJobHistory.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dgvJobHistory.RowHeadersVisible = false;
			this.dgvJobHistory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvJobHistory.DoubleClick += new System.EventHandler(dgvJobHistory_DoubleClick);
			//
			//Account
			//
			resources.ApplyResources(this.Account, "Account");
			this.Account.Name = "Account";
			this.Account.ReadOnly = true;
			//
			//JobType
			//
			resources.ApplyResources(this.JobType, "JobType");
			this.JobType.Name = "JobType";
			this.JobType.ReadOnly = true;
			//
			//StatusID
			//
			resources.ApplyResources(this.StatusID, "StatusID");
			this.StatusID.Name = "StatusID";
			this.StatusID.ReadOnly = true;
			//
			//JobCommTime
			//
			dataGridViewCellStyle3.Format = "G";
			dataGridViewCellStyle3.NullValue = null;
			this.JobCommTime.DefaultCellStyle = dataGridViewCellStyle3;
			resources.ApplyResources(this.JobCommTime, "JobCommTime");
			this.JobCommTime.Name = "JobCommTime";
			this.JobCommTime.ReadOnly = true;
			//
			//Owner
			//
			resources.ApplyResources(this.Owner, "Owner");
			this.Owner.Name = "Owner";
			this.Owner.ReadOnly = true;
			//
			//dgvDataHistory
			//
			this.dgvDataHistory.AllowUserToAddRows = false;
			this.dgvDataHistory.AllowUserToDeleteRows = false;
			this.dgvDataHistory.AllowUserToResizeRows = false;
			dataGridViewCellStyle4.BackColor = System.Drawing.Color.LightBlue;
			this.dgvDataHistory.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
			resources.ApplyResources(this.dgvDataHistory, "dgvDataHistory");
			this.dgvDataHistory.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle5.Font = new System.Drawing.Font("Tahoma", 8.25F);
			dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle5.Padding = new System.Windows.Forms.Padding(2);
			dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvDataHistory.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
			this.dgvDataHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvDataHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.DataGridViewTextBoxColumn1,
			this.DataGridViewTextBoxColumn2,
			this.DataGridViewTextBoxColumn3,
			this.JobCommDate});
			this.dgvDataHistory.Name = "dgvDataHistory";
			this.dgvDataHistory.ReadOnly = true;
			this.dgvDataHistory.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dgvDataHistory.RowHeadersVisible = false;
			this.dgvDataHistory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			//
			//DataGridViewTextBoxColumn1
			//
			resources.ApplyResources(this.DataGridViewTextBoxColumn1, "DataGridViewTextBoxColumn1");
			this.DataGridViewTextBoxColumn1.Name = "DataGridViewTextBoxColumn1";
			this.DataGridViewTextBoxColumn1.ReadOnly = true;
			//
			//DataGridViewTextBoxColumn2
			//
			resources.ApplyResources(this.DataGridViewTextBoxColumn2, "DataGridViewTextBoxColumn2");
			this.DataGridViewTextBoxColumn2.Name = "DataGridViewTextBoxColumn2";
			this.DataGridViewTextBoxColumn2.ReadOnly = true;
			//
			//DataGridViewTextBoxColumn3
			//
			resources.ApplyResources(this.DataGridViewTextBoxColumn3, "DataGridViewTextBoxColumn3");
			this.DataGridViewTextBoxColumn3.Name = "DataGridViewTextBoxColumn3";
			this.DataGridViewTextBoxColumn3.ReadOnly = true;
			//
			//JobCommDate
			//
			dataGridViewCellStyle6.Format = "G";
			dataGridViewCellStyle6.NullValue = null;
			this.JobCommDate.DefaultCellStyle = dataGridViewCellStyle6;
			resources.ApplyResources(this.JobCommDate, "JobCommDate");
			this.JobCommDate.Name = "JobCommDate";
			this.JobCommDate.ReadOnly = true;
			//
			//dgvPropertyHistory
			//
			this.dgvPropertyHistory.AllowUserToAddRows = false;
			this.dgvPropertyHistory.AllowUserToDeleteRows = false;
			this.dgvPropertyHistory.AllowUserToResizeRows = false;
			dataGridViewCellStyle7.BackColor = System.Drawing.Color.LightBlue;
			this.dgvPropertyHistory.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle7;
			resources.ApplyResources(this.dgvPropertyHistory, "dgvPropertyHistory");
			this.dgvPropertyHistory.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle8.Font = new System.Drawing.Font("Tahoma", 8.25F);
			dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle8.Padding = new System.Windows.Forms.Padding(2);
			dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvPropertyHistory.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle8;
			this.dgvPropertyHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvPropertyHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.DataGridViewTextBoxColumn4,
			this.DataGridViewTextBoxColumn5,
			this.DataGridViewTextBoxColumn6});
			this.dgvPropertyHistory.Name = "dgvPropertyHistory";
			this.dgvPropertyHistory.ReadOnly = true;
			this.dgvPropertyHistory.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dgvPropertyHistory.RowHeadersVisible = false;
			this.dgvPropertyHistory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvPropertyHistory.DoubleClick += new System.EventHandler(dgvPropertyHistory_DoubleClick);
			//
			//DataGridViewTextBoxColumn4
			//
			resources.ApplyResources(this.DataGridViewTextBoxColumn4, "DataGridViewTextBoxColumn4");
			this.DataGridViewTextBoxColumn4.Name = "DataGridViewTextBoxColumn4";
			this.DataGridViewTextBoxColumn4.ReadOnly = true;
			//
			//DataGridViewTextBoxColumn5
			//
			resources.ApplyResources(this.DataGridViewTextBoxColumn5, "DataGridViewTextBoxColumn5");
			this.DataGridViewTextBoxColumn5.Name = "DataGridViewTextBoxColumn5";
			this.DataGridViewTextBoxColumn5.ReadOnly = true;
			//
			//DataGridViewTextBoxColumn6
			//
			resources.ApplyResources(this.DataGridViewTextBoxColumn6, "DataGridViewTextBoxColumn6");
			this.DataGridViewTextBoxColumn6.Name = "DataGridViewTextBoxColumn6";
			this.DataGridViewTextBoxColumn6.ReadOnly = true;
			//
			//ToolStrip2
			//
			resources.ApplyResources(this.ToolStrip2, "ToolStrip2");
			this.ToolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.ToolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsbClose,
			this.tsbHelp});
			this.ToolStrip2.Name = "ToolStrip2";
			//
			//tsbClose
			//
			resources.ApplyResources(this.tsbClose, "tsbClose");
			this.tsbClose.Name = "tsbClose";
			this.tsbClose.Click += new System.EventHandler(tsbClose_Click);
			//
			//tsbHelp
			//
			resources.ApplyResources(this.tsbHelp, "tsbHelp");
			this.tsbHelp.Name = "tsbHelp";
			this.tsbHelp.Tag = "EDUI\\JobHistory.htm";
			this.tsbHelp.Click += new System.EventHandler(tsbHelp_Click);
			//
			//ToolStrip1
			//
			resources.ApplyResources(this.ToolStrip1, "ToolStrip1");
			this.ToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsbDeleteHistory,
			this.ToolStripSeparator1,
			this.tsbGetProperties,
			this.tsbPropHistory,
			this.tsbBack});
			this.ToolStrip1.Name = "ToolStrip1";
			//
			//tsbDeleteHistory
			//
			this.tsbDeleteHistory.Image = EDUIAppResourceHelper.Delete;
			resources.ApplyResources(this.tsbDeleteHistory, "tsbDeleteHistory");
			this.tsbDeleteHistory.Name = "tsbDeleteHistory";
			this.tsbDeleteHistory.Click += new System.EventHandler(tsbDeleteHistory_Click);
			//
			//ToolStripSeparator1
			//
			this.ToolStripSeparator1.Name = "ToolStripSeparator1";
			resources.ApplyResources(this.ToolStripSeparator1, "ToolStripSeparator1");
			//
			//tsbGetProperties
			//
			this.tsbGetProperties.Image = EDUIAppResourceHelper.Properties;
			resources.ApplyResources(this.tsbGetProperties, "tsbGetProperties");
			this.tsbGetProperties.Name = "tsbGetProperties";
			this.tsbGetProperties.Click += new System.EventHandler(tsbGetProperties_Click);
			//
			//tsbPropHistory
			//
			this.tsbPropHistory.Image = EDUIAppResourceHelper.gear_1;
			resources.ApplyResources(this.tsbPropHistory, "tsbPropHistory");
			this.tsbPropHistory.Name = "tsbPropHistory";
			this.tsbPropHistory.Click += new System.EventHandler(tsbPropHistory_Click);
			//
			//tsbBack
			//
			this.tsbBack.Image = EDUIAppResourceHelper.RolledBack;
			resources.ApplyResources(this.tsbBack, "tsbBack");
			this.tsbBack.Name = "tsbBack";
			this.tsbBack.Click += new System.EventHandler(tsbBack_Click);
			//
			//ctlJobHistory
			//
			this.Controls.Add(this.ToolStrip1);
			this.Controls.Add(this.ToolStrip2);
			this.Controls.Add(this.dgvJobHistory);
			this.Controls.Add(this.dgvDataHistory);
			this.Controls.Add(this.grpJobDetail);
			this.Controls.Add(this.grpAccDetails);
			this.Controls.Add(this.dgvPropertyHistory);
			resources.ApplyResources(this, "$this");
			this.Name = "ctlJobHistory";
			this.grpAccDetails.ResumeLayout(false);
			this.grpJobDetail.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.dgvJobHistory).EndInit();
			((System.ComponentModel.ISupportInitialize)this.dgvDataHistory).EndInit();
			((System.ComponentModel.ISupportInitialize)this.dgvPropertyHistory).EndInit();
			this.ToolStrip2.ResumeLayout(false);
			this.ToolStrip2.PerformLayout();
			this.ToolStrip1.ResumeLayout(false);
			this.ToolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
