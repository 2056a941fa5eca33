namespace EDUI
{
	partial class AccountExtnCtl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccountExtnCtl));
			this.dgvAccountExtension = new System.Windows.Forms.DataGridView();
			this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ToolStrip2 = new System.Windows.Forms.ToolStrip();
			this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
			this.tsbClose = new System.Windows.Forms.ToolStripButton();
			this.tsbHelp = new System.Windows.Forms.ToolStripButton();
			this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
			this.tsbAdd = new System.Windows.Forms.ToolStripButton();
			this.tsbEdit = new System.Windows.Forms.ToolStripButton();
			this.tsbDelete = new System.Windows.Forms.ToolStripButton();
			this.tstxFind = new System.Windows.Forms.ToolStripTextBox();
			this.tsbFind = new System.Windows.Forms.ToolStripButton();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.lblFilterInfo = new System.Windows.Forms.Label();
			this.DataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.SecurityExtender1 = new WinAuth.SecurityExtender();
			((System.ComponentModel.ISupportInitialize)(this.dgvAccountExtension)).BeginInit();
			this.ToolStrip2.SuspendLayout();
			this.ToolStrip1.SuspendLayout();
			this.Panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgvAccountExtension
			// 
			this.dgvAccountExtension.AllowUserToAddRows = false;
			this.dgvAccountExtension.AllowUserToDeleteRows = false;
			this.dgvAccountExtension.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.LemonChiffon;
			this.dgvAccountExtension.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvAccountExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(2);
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvAccountExtension.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dgvAccountExtension.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvAccountExtension.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.Column1,
				this.Column2,
				this.Column3});
			this.dgvAccountExtension.Location = new System.Drawing.Point(8, 8);
			this.dgvAccountExtension.Name = "dgvAccountExtension";
			this.dgvAccountExtension.ReadOnly = true;
			this.dgvAccountExtension.RowHeadersVisible = false;
			this.dgvAccountExtension.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvAccountExtension.Size = new System.Drawing.Size(912, 384);
			this.dgvAccountExtension.TabIndex = 7;
			this.dgvAccountExtension.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvAccountExtension_DoubleClick);
			this.dgvAccountExtension.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvAccountExtension_KeyDown);
			// 
			// Column1
			// 
			this.Column1.HeaderText = "Account Extension";
			this.Column1.Name = "Column1";
			this.Column1.ReadOnly = true;
			this.Column1.Width = 135;
			// 
			// Column2
			// 
			this.Column2.HeaderText = "Mapping Value";
			this.Column2.Name = "Column2";
			this.Column2.ReadOnly = true;
			this.Column2.Width = 130;
			// 
			// Column3
			// 
			this.Column3.HeaderText = "Description";
			this.Column3.Name = "Column3";
			this.Column3.ReadOnly = true;
			this.Column3.Width = 130;
			// 
			// ToolStrip2
			// 
			this.ToolStrip2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ToolStrip2.Dock = System.Windows.Forms.DockStyle.None;
			this.ToolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.ToolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsbRefresh,
				this.tsbClose,
				this.tsbHelp});
			this.ToolStrip2.Location = new System.Drawing.Point(743, 0);
			this.ToolStrip2.Name = "ToolStrip2";
			this.ToolStrip2.Size = new System.Drawing.Size(169, 25);
			this.ToolStrip2.TabIndex = 22;
			this.ToolStrip2.Text = "ToolStrip2";
			// 
			// tsbRefresh
			// 
			this.tsbRefresh.Image = ((System.Drawing.Image)(resources.GetObject("tsbRefresh.Image")));
			this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRefresh.Name = "tsbRefresh";
			this.tsbRefresh.Size = new System.Drawing.Size(64, 22);
			this.tsbRefresh.Text = "Refresh";
			this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
			// 
			// tsbClose
			// 
			this.tsbClose.Image = ((System.Drawing.Image)(resources.GetObject("tsbClose.Image")));
			this.tsbClose.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbClose.Name = "tsbClose";
			this.tsbClose.Size = new System.Drawing.Size(53, 22);
			this.tsbClose.Text = "Close";
			this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
			// 
			// tsbHelp
			// 
			this.tsbHelp.Image = ((System.Drawing.Image)(resources.GetObject("tsbHelp.Image")));
			this.tsbHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbHelp.Name = "tsbHelp";
			this.tsbHelp.Size = new System.Drawing.Size(49, 22);
			this.tsbHelp.Tag = "EDUI\\AccountExtensions.htm";
			this.tsbHelp.Text = "Help";
			this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
			// 
			// ToolStrip1
			// 
			this.ToolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.ToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsbAdd,
				this.tsbEdit,
				this.tsbDelete,
				this.tstxFind,
				this.tsbFind});
			this.ToolStrip1.Location = new System.Drawing.Point(16, 0);
			this.ToolStrip1.Name = "ToolStrip1";
			this.ToolStrip1.Size = new System.Drawing.Size(332, 25);
			this.ToolStrip1.TabIndex = 23;
			this.ToolStrip1.Text = "ToolStrip1";
			// 
			// tsbAdd
			// 
			this.tsbAdd.Image = ((System.Drawing.Image)(resources.GetObject("tsbAdd.Image")));
			this.tsbAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAdd.Name = "tsbAdd";
			this.tsbAdd.Size = new System.Drawing.Size(46, 22);
			this.tsbAdd.Text = "Add";
			this.tsbAdd.Click += new System.EventHandler(this.tsbAdd_Click);
			// 
			// tsbEdit
			// 
			this.tsbEdit.Image = ((System.Drawing.Image)(resources.GetObject("tsbEdit.Image")));
			this.tsbEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbEdit.Name = "tsbEdit";
			this.tsbEdit.Size = new System.Drawing.Size(45, 22);
			this.tsbEdit.Text = "Edit";
			this.tsbEdit.Click += new System.EventHandler(this.tsbEdit_Click);
			// 
			// tsbDelete
			// 
			this.tsbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsbDelete.Image")));
			this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbDelete.Name = "tsbDelete";
			this.tsbDelete.Size = new System.Drawing.Size(58, 22);
			this.tsbDelete.Text = "Delete";
			this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
			// 
			// tstxFind
			// 
			this.tstxFind.Name = "tstxFind";
			this.tstxFind.Size = new System.Drawing.Size(100, 25);
			this.tstxFind.TextBox.MinimumSize = this.tstxFind.TextBox.MaximumSize = new System.Drawing.Size(100, 0);
			this.tstxFind.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tstxFind_KeyPress);
			// 
			// tsbFind
			// 
			this.tsbFind.Image = global::EDUI.Properties.Resources.Search;
			this.tsbFind.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbFind.Name = "tsbFind";
			this.tsbFind.Size = new System.Drawing.Size(47, 22);
			this.tsbFind.Text = "Find";
			this.tsbFind.Click += new System.EventHandler(this.tsbFind_Click);
			// 
			// Panel1
			// 
			this.Panel1.Controls.Add(this.lblFilterInfo);
			this.Panel1.Controls.Add(this.ToolStrip2);
			this.Panel1.Controls.Add(this.ToolStrip1);
			this.Panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.Panel1.Location = new System.Drawing.Point(0, 408);
			this.Panel1.Name = "Panel1";
			this.Panel1.Size = new System.Drawing.Size(928, 72);
			this.Panel1.TabIndex = 24;
			// 
			// lblFilterInfo
			// 
			this.lblFilterInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblFilterInfo.AutoSize = true;
			this.lblFilterInfo.Location = new System.Drawing.Point(13, 49);
			this.lblFilterInfo.Name = "lblFilterInfo";
			this.lblFilterInfo.Size = new System.Drawing.Size(0, 13);
			this.lblFilterInfo.TabIndex = 24;
			// 
			// DataGridViewTextBoxColumn1
			// 
			this.DataGridViewTextBoxColumn1.HeaderText = "Account Extension";
			this.DataGridViewTextBoxColumn1.Name = "DataGridViewTextBoxColumn1";
			this.DataGridViewTextBoxColumn1.Width = 135;
			// 
			// DataGridViewTextBoxColumn2
			// 
			this.DataGridViewTextBoxColumn2.HeaderText = "Mapping Value";
			this.DataGridViewTextBoxColumn2.Name = "DataGridViewTextBoxColumn2";
			this.DataGridViewTextBoxColumn2.Width = 130;
			// 
			// DataGridViewTextBoxColumn3
			// 
			this.DataGridViewTextBoxColumn3.HeaderText = "Description";
			this.DataGridViewTextBoxColumn3.Name = "DataGridViewTextBoxColumn3";
			this.DataGridViewTextBoxColumn3.Width = 130;
			// 
			// AccountExtnCtl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.Panel1);
			this.Controls.Add(this.dgvAccountExtension);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "AccountExtnCtl";
			this.Size = new System.Drawing.Size(928, 480);
			((System.ComponentModel.ISupportInitialize)(this.dgvAccountExtension)).EndInit();
			this.ToolStrip2.ResumeLayout(false);
			this.ToolStrip2.PerformLayout();
			this.ToolStrip1.ResumeLayout(false);
			this.ToolStrip1.PerformLayout();
			this.Panel1.ResumeLayout(false);
			this.Panel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		internal System.Windows.Forms.Panel Panel1;
		internal System.Windows.Forms.DataGridViewTextBoxColumn Column1;
		internal System.Windows.Forms.DataGridViewTextBoxColumn Column2;
		internal System.Windows.Forms.DataGridViewTextBoxColumn Column3;
		internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn1;
		internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn2;
		internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn3;
		internal System.Windows.Forms.ToolStripTextBox tstxFind;
		internal System.Windows.Forms.ToolStripButton tsbFind;
		internal System.Windows.Forms.Label lblFilterInfo;
		internal WinAuth.SecurityExtender SecurityExtender1;
		internal System.Windows.Forms.DataGridView dgvAccountExtension;
		internal System.Windows.Forms.ToolStrip ToolStrip2;
		internal System.Windows.Forms.ToolStripButton tsbRefresh;
		internal System.Windows.Forms.ToolStripButton tsbClose;
		internal System.Windows.Forms.ToolStripButton tsbHelp;
		internal System.Windows.Forms.ToolStrip ToolStrip1;
		internal System.Windows.Forms.ToolStripButton tsbAdd;
		internal System.Windows.Forms.ToolStripButton tsbEdit;
		internal System.Windows.Forms.ToolStripButton tsbDelete;
	}
}
