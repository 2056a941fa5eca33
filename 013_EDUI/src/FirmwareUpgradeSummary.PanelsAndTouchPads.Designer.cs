namespace EDUI
{
    partial class FirmwareUpgradeSummary
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareUpgradeSummary));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.CommandPanel = new System.Windows.Forms.Panel();
            this.ProgressPercentage = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tstxAccount = new System.Windows.Forms.ToolStripTextBox();
            this.tsbFindAccount = new System.Windows.Forms.ToolStripButton();
            this.tsbFindUpgrade = new System.Windows.Forms.ToolStripButton();
            this.tsbUpgrade = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.lblFilterInfo = new System.Windows.Forms.Label();
            this.dataGridViewTouch = new System.Windows.Forms.DataGridView();
            this.dataGridViewPanel = new System.Windows.Forms.DataGridView();
            this.PanelPanel = new System.Windows.Forms.Panel();
            this.TouchPadPanel = new System.Windows.Forms.Panel();
            this.CommandPanel.SuspendLayout();
            this.ToolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTouch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPanel)).BeginInit();
            this.PanelPanel.SuspendLayout();
            this.TouchPadPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // CommandPanel
            // 
            this.CommandPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CommandPanel.Controls.Add(this.ProgressPercentage);
            this.CommandPanel.Controls.Add(this.progressBar);
            this.CommandPanel.Controls.Add(this.ToolStrip1);
            this.CommandPanel.Controls.Add(this.lblFilterInfo);
            this.CommandPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.CommandPanel.Location = new System.Drawing.Point(0, 458);
            this.CommandPanel.Name = "CommandPanel";
            this.CommandPanel.Size = new System.Drawing.Size(1105, 67);
            this.CommandPanel.TabIndex = 23;
            // 
            // ProgressPercentage
            // 
            this.ProgressPercentage.AutoSize = true;
            this.ProgressPercentage.Location = new System.Drawing.Point(542, 46);
            this.ProgressPercentage.Name = "ProgressPercentage";
            this.ProgressPercentage.Size = new System.Drawing.Size(138, 17);
            this.ProgressPercentage.TabIndex = 22;
            this.ProgressPercentage.Text = "ProgressPercentage";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(0, 40);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(526, 23);
            this.progressBar.TabIndex = 21;
            // 
            // ToolStrip1
            // 
            this.ToolStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ToolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.ToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tstxAccount,
            this.tsbFindAccount,
            this.tsbFindUpgrade,
            this.tsbUpgrade,
            this.tsbClose,
            this.tsbHelp});
            this.ToolStrip1.Location = new System.Drawing.Point(420, 0);
            this.ToolStrip1.Name = "ToolStrip1";
            this.ToolStrip1.Size = new System.Drawing.Size(675, 27);
            this.ToolStrip1.TabIndex = 20;
            this.ToolStrip1.Text = "ToolStrip1";
            // 
            // tstxAccount
            // 
            this.tstxAccount.MaxLength = 0;
            this.tstxAccount.Name = "tstxAccount";
            this.tstxAccount.Size = new System.Drawing.Size(121, 27);
            this.tstxAccount.TextBox.MinimumSize = this.tstxAccount.TextBox.MaximumSize = new System.Drawing.Size(121, 0);
            this.tstxAccount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tstxAccount_KeyPress);
            // 
            // tsbFindAccount
            // 
            this.tsbFindAccount.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFindAccount.Name = "tsbFindAccount";
            this.tsbFindAccount.Size = new System.Drawing.Size(99, 24);
            this.tsbFindAccount.Text = "Find Account";
            this.tsbFindAccount.Click += new System.EventHandler(this.tsbFindAccount_Click);
            // 
            // tsbFindUpgrade
            // 
            this.tsbFindUpgrade.Image = ((System.Drawing.Image)(resources.GetObject("tsbFindUpgrade.Image")));
            this.tsbFindUpgrade.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFindUpgrade.Name = "tsbFindUpgrade";
            this.tsbFindUpgrade.Size = new System.Drawing.Size(123, 24);
            this.tsbFindUpgrade.Text = "Find Upgrade";
            this.tsbFindUpgrade.ToolTipText = "Find firmware upgrade from servers";
            this.tsbFindUpgrade.Click += new System.EventHandler(this.tsbFindUpgrade_Click);
            // 
            // tsbUpgrade
            // 
            this.tsbUpgrade.Image = ((System.Drawing.Image)(resources.GetObject("tsbUpgrade.Image")));
            this.tsbUpgrade.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbUpgrade.Name = "tsbUpgrade";
            this.tsbUpgrade.Size = new System.Drawing.Size(154, 24);
            this.tsbUpgrade.Text = "Upgrade firmware";
            this.tsbUpgrade.Click += new System.EventHandler(this.tsbUpgrade_Click);
            // 
            // tsbClose
            // 
            this.tsbClose.Image = ((System.Drawing.Image)(resources.GetObject("tsbClose.Image")));
            this.tsbClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Size = new System.Drawing.Size(69, 24);
            this.tsbClose.Text = "Close";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            // 
            // tsbHelp
            // 
            this.tsbHelp.Image = ((System.Drawing.Image)(resources.GetObject("tsbHelp.Image")));
            this.tsbHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Size = new System.Drawing.Size(65, 24);
            this.tsbHelp.Tag = "EDUI\\FWUpgrade.htm";
            this.tsbHelp.Text = "Help";
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            // 
            // lblFilterInfo
            // 
            this.lblFilterInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblFilterInfo.AutoEllipsis = true;
            this.lblFilterInfo.AutoSize = true;
            this.lblFilterInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblFilterInfo.Location = new System.Drawing.Point(0, -386);
            this.lblFilterInfo.Name = "lblFilterInfo";
            this.lblFilterInfo.Size = new System.Drawing.Size(0, 17);
            this.lblFilterInfo.TabIndex = 8;
            // 
            // dataGridViewTouch
            // 
            this.dataGridViewTouch.AllowUserToAddRows = false;
            this.dataGridViewTouch.AllowUserToDeleteRows = false;
            this.dataGridViewTouch.AllowUserToOrderColumns = true;
            this.dataGridViewTouch.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LemonChiffon;
            this.dataGridViewTouch.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewTouch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(2);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTouch.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewTouch.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTouch.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.dataGridViewTouch.Location = new System.Drawing.Point(0, 16);
            this.dataGridViewTouch.Name = "dataGridViewTouch";
            this.dataGridViewTouch.ReadOnly = true;
            this.dataGridViewTouch.RowHeadersVisible = false;
            this.dataGridViewTouch.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewTouch.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewTouch.Size = new System.Drawing.Size(1102, 190);
            this.dataGridViewTouch.TabIndex = 25;
            // 
            // dataGridViewPanel
            // 
            this.dataGridViewPanel.AllowUserToAddRows = false;
            this.dataGridViewPanel.AllowUserToDeleteRows = false;
            this.dataGridViewPanel.AllowUserToOrderColumns = true;
            this.dataGridViewPanel.AllowUserToResizeRows = false;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.LemonChiffon;
            this.dataGridViewPanel.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.Padding = new System.Windows.Forms.Padding(2);
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewPanel.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewPanel.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPanel.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.dataGridViewPanel.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewPanel.Name = "dataGridViewPanel";
            this.dataGridViewPanel.ReadOnly = true;
            this.dataGridViewPanel.RowHeadersVisible = false;
            this.dataGridViewPanel.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewPanel.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewPanel.Size = new System.Drawing.Size(1099, 239);
            this.dataGridViewPanel.TabIndex = 25;
            // 
            // PanelPanel
            // 
            this.PanelPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PanelPanel.AutoSize = true;
            this.PanelPanel.Controls.Add(this.dataGridViewPanel);
            this.PanelPanel.Location = new System.Drawing.Point(3, 3);
            this.PanelPanel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 30);
            this.PanelPanel.Name = "PanelPanel";
            this.PanelPanel.Size = new System.Drawing.Size(1099, 223);
            this.PanelPanel.TabIndex = 26;
            // 
            // TouchPadPanel
            // 
            this.TouchPadPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TouchPadPanel.Controls.Add(this.dataGridViewTouch);
            this.TouchPadPanel.Location = new System.Drawing.Point(0, 243);
            this.TouchPadPanel.Margin = new System.Windows.Forms.Padding(3, 30, 3, 3);
            this.TouchPadPanel.Name = "TouchPadPanel";
            this.TouchPadPanel.Size = new System.Drawing.Size(1102, 209);
            this.TouchPadPanel.TabIndex = 27;
            // 
            // FirmwareUpgradeSummary
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.CommandPanel);
            this.Controls.Add(this.TouchPadPanel);
            this.Controls.Add(this.PanelPanel);
            this.Name = "FirmwareUpgradeSummary";
            this.Size = new System.Drawing.Size(1105, 525);
            this.CommandPanel.ResumeLayout(false);
            this.CommandPanel.PerformLayout();
            this.ToolStrip1.ResumeLayout(false);
            this.ToolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTouch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPanel)).EndInit();
            this.PanelPanel.ResumeLayout(false);
            this.TouchPadPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.Panel CommandPanel;
        internal System.Windows.Forms.ToolStrip ToolStrip1;
        internal System.Windows.Forms.ToolStripTextBox tstxAccount;
        internal System.Windows.Forms.ToolStripButton tsbFindAccount;
        internal System.Windows.Forms.ToolStripButton tsbFindUpgrade;
        internal System.Windows.Forms.ToolStripButton tsbUpgrade;
        internal System.Windows.Forms.ToolStripButton tsbClose;
        internal System.Windows.Forms.ToolStripButton tsbHelp;
        internal System.Windows.Forms.Label lblFilterInfo;
        private System.Windows.Forms.DataGridView dataGridViewTouch;
        private System.Windows.Forms.DataGridView dataGridViewPanel;
        private System.Windows.Forms.Panel PanelPanel;
        private System.Windows.Forms.Panel TouchPadPanel;
        private System.Windows.Forms.Label ProgressPercentage;
        private System.Windows.Forms.ProgressBar progressBar;
    }
}
