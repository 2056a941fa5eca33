namespace EDUI
{
	partial class frmAccountEdit2
	{
		private System.ComponentModel.IContainer components;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAccountEdit2));
			this.grpAccountDetails = new System.Windows.Forms.GroupBox();
			this.cmdPanelTemplate = new System.Windows.Forms.Button();
			this.Label3 = new System.Windows.Forms.Label();
			this.cmbPanelType = new System.Windows.Forms.ComboBox();
			this.Label2 = new System.Windows.Forms.Label();
			this.cmbAccountID = new System.Windows.Forms.ComboBox();
			this.grpPanel = new System.Windows.Forms.GroupBox();
			this.cmdChanges = new System.Windows.Forms.Button();
			this.grpJobs = new System.Windows.Forms.GroupBox();
			this.cmdNewJob = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdApply = new System.Windows.Forms.Button();
			this.cmdHelp = new System.Windows.Forms.Button();
			this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
			this.tsbConnect = new System.Windows.Forms.ToolStripSplitButton();
			this.connectViaCloudToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsdbOptions = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsmModemSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmRingHangRing = new System.Windows.Forms.ToolStripMenuItem();
			this.tcpServerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.tssbReadProp = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmReadProp = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmReadPage = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmReadEntirePanel = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tssbWriteProp = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmWriteProp = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmWritePage = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmWriteEntirePanel = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbAbort = new System.Windows.Forms.ToolStripButton();
			this.ToolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tspProgressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.ToolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.tslStatus = new MelraRio.ToolStripSpringLabel();
			this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.securityExtender1 = new WinAuth.SecurityExtender();
			this.pnlToolstripContainer = new System.Windows.Forms.Panel();
			this.treeView_DeviceEditor = new PDOUI2.TreeView_DeviceEditor();
			this.grpAccountDetails.SuspendLayout();
			this.grpPanel.SuspendLayout();
			this.grpJobs.SuspendLayout();
			this.ToolStrip1.SuspendLayout();
			this.pnlToolstripContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpAccountDetails
			// 
			this.grpAccountDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpAccountDetails.Controls.Add(this.cmdPanelTemplate);
			this.grpAccountDetails.Controls.Add(this.Label3);
			this.grpAccountDetails.Controls.Add(this.cmbPanelType);
			this.grpAccountDetails.Controls.Add(this.Label2);
			this.grpAccountDetails.Controls.Add(this.cmbAccountID);
			this.grpAccountDetails.Location = new System.Drawing.Point(8, 8);
			this.grpAccountDetails.Name = "grpAccountDetails";
			this.grpAccountDetails.Size = new System.Drawing.Size(1117, 80);
			this.grpAccountDetails.TabIndex = 51;
			this.grpAccountDetails.TabStop = false;
			// 
			// cmdPanelTemplate
			// 
			this.cmdPanelTemplate.Enabled = false;
			this.cmdPanelTemplate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdPanelTemplate.Location = new System.Drawing.Point(512, 24);
			this.cmdPanelTemplate.Name = "cmdPanelTemplate";
			this.cmdPanelTemplate.Size = new System.Drawing.Size(152, 40);
			this.cmdPanelTemplate.TabIndex = 4;
			this.cmdPanelTemplate.Click += new System.EventHandler(this.cmdPanelTemplate_Click);
			// 
			// Label3
			// 
			this.Label3.AutoSize = true;
			this.Label3.Location = new System.Drawing.Point(8, 16);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(29, 20);
			this.Label3.TabIndex = 3;
			this.Label3.Text = "     ";
			// 
			// cmbPanelType
			// 
			this.cmbPanelType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPanelType.Location = new System.Drawing.Point(152, 16);
			this.cmbPanelType.Name = "cmbPanelType";
			this.cmbPanelType.Size = new System.Drawing.Size(184, 28);
			this.cmbPanelType.Sorted = true;
			this.cmbPanelType.TabIndex = 2;
			this.cmbPanelType.SelectedIndexChanged += new System.EventHandler(this.cmbPanelType_SelectedIndexChanged);
			// 
			// Label2
			// 
			this.Label2.AutoSize = true;
			this.Label2.Location = new System.Drawing.Point(8, 48);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(29, 20);
			this.Label2.TabIndex = 1;
			this.Label2.Text = "     ";
			// 
			// cmbAccountID
			// 
			this.cmbAccountID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAccountID.Location = new System.Drawing.Point(152, 48);
			this.cmbAccountID.Name = "cmbAccountID";
			this.cmbAccountID.Size = new System.Drawing.Size(184, 28);
			this.cmbAccountID.Sorted = true;
			this.cmbAccountID.TabIndex = 0;
			this.cmbAccountID.SelectedIndexChanged += new System.EventHandler(this.cmbAccountID_SelectedIndexChanged);
			this.cmbAccountID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbAccountID_KeyDown);
			// 
			// grpPanel
			// 
			this.grpPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.grpPanel.Controls.Add(this.cmdChanges);
			this.grpPanel.Location = new System.Drawing.Point(8, 513);
			this.grpPanel.Name = "grpPanel";
			this.grpPanel.Size = new System.Drawing.Size(256, 64);
			this.grpPanel.TabIndex = 53;
			this.grpPanel.TabStop = false;
			// 
			// cmdChanges
			// 
			this.cmdChanges.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdChanges.Enabled = false;
			this.cmdChanges.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdChanges.Location = new System.Drawing.Point(80, 24);
			this.cmdChanges.Name = "cmdChanges";
			this.cmdChanges.Size = new System.Drawing.Size(96, 24);
			this.cmdChanges.TabIndex = 39;
			this.cmdChanges.Click += new System.EventHandler(this.cmdChanges_Click);
			// 
			// grpJobs
			// 
			this.grpJobs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.grpJobs.Controls.Add(this.cmdNewJob);
			this.grpJobs.Location = new System.Drawing.Point(272, 513);
			this.grpJobs.Name = "grpJobs";
			this.grpJobs.Size = new System.Drawing.Size(256, 64);
			this.grpJobs.TabIndex = 54;
			this.grpJobs.TabStop = false;
			this.grpJobs.Visible = false;
			// 
			// cmdNewJob
			// 
			this.cmdNewJob.Enabled = false;
			this.cmdNewJob.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdNewJob.Location = new System.Drawing.Point(56, 24);
			this.cmdNewJob.Name = "cmdNewJob";
			this.cmdNewJob.Size = new System.Drawing.Size(160, 24);
			this.cmdNewJob.TabIndex = 0;
			this.cmdNewJob.Click += new System.EventHandler(this.cmdNewJob_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Enabled = false;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(912, 520);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 24);
			this.btnOK.TabIndex = 59;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(1024, 520);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(96, 24);
			this.cmdCancel.TabIndex = 56;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdApply
			// 
			this.cmdApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdApply.Enabled = false;
			this.cmdApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdApply.Location = new System.Drawing.Point(912, 552);
			this.cmdApply.Name = "cmdApply";
			this.cmdApply.Size = new System.Drawing.Size(96, 24);
			this.cmdApply.TabIndex = 57;
			this.cmdApply.Click += new System.EventHandler(this.cmdApply_Click);
			// 
			// cmdHelp
			// 
			this.cmdHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdHelp.Location = new System.Drawing.Point(1024, 553);
			this.cmdHelp.Name = "cmdHelp";
			this.cmdHelp.Size = new System.Drawing.Size(96, 24);
			this.cmdHelp.TabIndex = 58;
			this.cmdHelp.Tag = "EDUI\\Edit Accounts.htm";
			this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
			// 
			// ToolStrip1
			// 
			this.ToolStrip1.CanOverflow = false;
			this.ToolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbConnect,
            this.ToolStripSeparator1,
            this.tsdbOptions,
            this.ToolStripSeparator6,
            this.tssbReadProp,
            this.ToolStripSeparator2,
            this.tssbWriteProp,
            this.ToolStripSeparator3,
            this.tsbAbort,
            this.ToolStripSeparator4,
            this.tspProgressBar,
            this.ToolStripSeparator5,
            this.tslStatus});
			this.ToolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.ToolStrip1.Location = new System.Drawing.Point(0, 0);
			this.ToolStrip1.Name = "ToolStrip1";
			this.ToolStrip1.ShowItemToolTips = false;
			this.ToolStrip1.Size = new System.Drawing.Size(1132, 27);
			this.ToolStrip1.TabIndex = 60;
			this.ToolStrip1.Text = "ToolStrip1";
			// 
			// tsbConnect
			// 
			this.tsbConnect.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectViaCloudToolStripMenuItem});
			this.tsbConnect.Image = ((System.Drawing.Image)(resources.GetObject("tsbConnect.Image")));
			this.tsbConnect.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbConnect.Name = "tsbConnect";
			this.tsbConnect.Size = new System.Drawing.Size(99, 24);
			this.tsbConnect.Text = "Connect";
			this.tsbConnect.ButtonClick += new System.EventHandler(this.tsbConnect_Click);
			// 
			// connectViaCloudToolStripMenuItem
			// 
			this.connectViaCloudToolStripMenuItem.Image = global::EDUI.Properties.Resources.cloud_16xLG;
			this.connectViaCloudToolStripMenuItem.Name = "connectViaCloudToolStripMenuItem";
			this.connectViaCloudToolStripMenuItem.Size = new System.Drawing.Size(200, 26);
			this.connectViaCloudToolStripMenuItem.Text = "Connect via cloud";
			this.connectViaCloudToolStripMenuItem.Click += new System.EventHandler(this.connectViaCloudToolStripMenuItem_Click);
			// 
			// ToolStripSeparator1
			// 
			this.ToolStripSeparator1.Name = "ToolStripSeparator1";
			this.ToolStripSeparator1.Size = new System.Drawing.Size(6, 27);
			// 
			// tsdbOptions
			// 
			this.tsdbOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsdbOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmModemSettings,
            this.tsmRingHangRing,
            this.tcpServerToolStripMenuItem});
			this.tsdbOptions.Image = global::EDUI.Properties.Resources.Properties;
			this.tsdbOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsdbOptions.Name = "tsdbOptions";
			this.tsdbOptions.Size = new System.Drawing.Size(34, 24);
			this.tsdbOptions.DropDownOpening += new System.EventHandler(this.tsdbOptions_DropDownOpening);
			// 
			// tsmModemSettings
			// 
			this.tsmModemSettings.Image = global::EDUI.Properties.Resources.EDMODEM;
			this.tsmModemSettings.Name = "tsmModemSettings";
			this.tsmModemSettings.Size = new System.Drawing.Size(191, 26);
			this.tsmModemSettings.Text = "Modem Settings";
			this.tsmModemSettings.Click += new System.EventHandler(this.tsmModemSettings_Click);
			// 
			// tsmRingHangRing
			// 
			this.tsmRingHangRing.Name = "tsmRingHangRing";
			this.tsmRingHangRing.Size = new System.Drawing.Size(191, 26);
			this.tsmRingHangRing.Text = "Ring Hang Ring";
			// 
			// tcpServerToolStripMenuItem
			// 
			this.tcpServerToolStripMenuItem.Image = global::EDUI.Properties.Resources.StopHS;
			this.tcpServerToolStripMenuItem.Name = "tcpServerToolStripMenuItem";
			this.tcpServerToolStripMenuItem.Size = new System.Drawing.Size(191, 26);
			this.tcpServerToolStripMenuItem.Text = "Tcp Server";
			this.tcpServerToolStripMenuItem.Click += new System.EventHandler(this.tcpServerToolStripMenuItem_Click);
			// 
			// ToolStripSeparator6
			// 
			this.ToolStripSeparator6.Name = "ToolStripSeparator6";
			this.ToolStripSeparator6.Size = new System.Drawing.Size(6, 27);
			// 
			// tssbReadProp
			// 
			this.tssbReadProp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmReadProp,
            this.tsmReadPage,
            this.tsmReadEntirePanel});
			this.tssbReadProp.Image = ((System.Drawing.Image)(resources.GetObject("tssbReadProp.Image")));
			this.tssbReadProp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tssbReadProp.Name = "tssbReadProp";
			this.tssbReadProp.Size = new System.Drawing.Size(139, 24);
			this.tssbReadProp.Text = "Read Property";
			this.tssbReadProp.ButtonClick += new System.EventHandler(this.tssbReadProp_ButtonClick);
			// 
			// tsmReadProp
			// 
			this.tsmReadProp.Name = "tsmReadProp";
			this.tsmReadProp.Size = new System.Drawing.Size(194, 24);
			this.tsmReadProp.Text = "Read Property";
			this.tsmReadProp.Click += new System.EventHandler(this.tsmReadProp_Click);
			// 
			// tsmReadPage
			// 
			this.tsmReadPage.Name = "tsmReadPage";
			this.tsmReadPage.Size = new System.Drawing.Size(194, 24);
			this.tsmReadPage.Text = "Read Page";
			this.tsmReadPage.Click += new System.EventHandler(this.tsmReadPage_Click);
			// 
			// tsmReadEntirePanel
			// 
			this.tsmReadEntirePanel.Name = "tsmReadEntirePanel";
			this.tsmReadEntirePanel.Size = new System.Drawing.Size(194, 24);
			this.tsmReadEntirePanel.Text = "Read Entire Panel";
			this.tsmReadEntirePanel.Click += new System.EventHandler(this.tsmReadEntirePanel_Click);
			// 
			// ToolStripSeparator2
			// 
			this.ToolStripSeparator2.Name = "ToolStripSeparator2";
			this.ToolStripSeparator2.Size = new System.Drawing.Size(6, 27);
			// 
			// tssbWriteProp
			// 
			this.tssbWriteProp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmWriteProp,
            this.tsmWritePage,
            this.tsmWriteEntirePanel});
			this.tssbWriteProp.Image = ((System.Drawing.Image)(resources.GetObject("tssbWriteProp.Image")));
			this.tssbWriteProp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tssbWriteProp.Name = "tssbWriteProp";
			this.tssbWriteProp.Size = new System.Drawing.Size(141, 24);
			this.tssbWriteProp.Text = "Write Property";
			this.tssbWriteProp.ButtonClick += new System.EventHandler(this.tssbWriteProp_ButtonClick);
			// 
			// tsmWriteProp
			// 
			this.tsmWriteProp.Name = "tsmWriteProp";
			this.tsmWriteProp.Size = new System.Drawing.Size(196, 24);
			this.tsmWriteProp.Text = "Write Property";
			this.tsmWriteProp.Click += new System.EventHandler(this.tsmWriteProp_Click);
			// 
			// tsmWritePage
			// 
			this.tsmWritePage.Name = "tsmWritePage";
			this.tsmWritePage.Size = new System.Drawing.Size(196, 24);
			this.tsmWritePage.Text = "Write Page";
			this.tsmWritePage.Click += new System.EventHandler(this.tsmWritePage_Click);
			// 
			// tsmWriteEntirePanel
			// 
			this.tsmWriteEntirePanel.Name = "tsmWriteEntirePanel";
			this.tsmWriteEntirePanel.Size = new System.Drawing.Size(196, 24);
			this.tsmWriteEntirePanel.Text = "Write Entire Panel";
			this.tsmWriteEntirePanel.Click += new System.EventHandler(this.tsmWriteEntirePanel_Click);
			// 
			// ToolStripSeparator3
			// 
			this.ToolStripSeparator3.Name = "ToolStripSeparator3";
			this.ToolStripSeparator3.Size = new System.Drawing.Size(6, 27);
			// 
			// tsbAbort
			// 
			this.tsbAbort.Image = ((System.Drawing.Image)(resources.GetObject("tsbAbort.Image")));
			this.tsbAbort.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAbort.Name = "tsbAbort";
			this.tsbAbort.Size = new System.Drawing.Size(71, 24);
			this.tsbAbort.Text = "Abort";
			this.tsbAbort.Click += new System.EventHandler(this.tsbAbort_Click);
			// 
			// ToolStripSeparator4
			// 
			this.ToolStripSeparator4.Name = "ToolStripSeparator4";
			this.ToolStripSeparator4.Size = new System.Drawing.Size(6, 27);
			// 
			// tspProgressBar
			// 
			this.tspProgressBar.Name = "tspProgressBar";
			this.tspProgressBar.Size = new System.Drawing.Size(150, 24);
			// 
			// ToolStripSeparator5
			// 
			this.ToolStripSeparator5.Name = "ToolStripSeparator5";
			this.ToolStripSeparator5.Size = new System.Drawing.Size(6, 27);
			// 
			// tslStatus
			// 
			this.tslStatus.Name = "tslStatus";
			this.tslStatus.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
			this.tslStatus.Size = new System.Drawing.Size(450, 24);
			this.tslStatus.Text = "Status";
			this.tslStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlToolstripContainer
			// 
			this.pnlToolstripContainer.Controls.Add(this.ToolStrip1);
			this.pnlToolstripContainer.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlToolstripContainer.Location = new System.Drawing.Point(0, 584);
			this.pnlToolstripContainer.Name = "pnlToolstripContainer";
			this.pnlToolstripContainer.Size = new System.Drawing.Size(1132, 28);
			this.pnlToolstripContainer.TabIndex = 62;
			// 
			// treeView_DeviceEditor
			// 
			this.treeView_DeviceEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.treeView_DeviceEditor.Control1Name = null;
			this.treeView_DeviceEditor.Control2Name = null;
			this.treeView_DeviceEditor.DeviceDetails = null;
			this.treeView_DeviceEditor.Location = new System.Drawing.Point(8, 96);
			this.treeView_DeviceEditor.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.treeView_DeviceEditor.Name = "treeView_DeviceEditor";
			this.treeView_DeviceEditor.Size = new System.Drawing.Size(1117, 405);
			this.treeView_DeviceEditor.TabIndex = 61;
			this.treeView_DeviceEditor.InvalidValueEvent += new PDOUI2.InvalidPDOValueEventHandler(this.treeView_DeviceEditor_InvalidValueEvent);
			this.treeView_DeviceEditor.ValueChangedEvent += new PDOUI2.ValueChangedEventHandler(this.treeView_DeviceEditor_ValueChangedEvent);
			this.treeView_DeviceEditor.HelpRequestedEvent += new PDOUI2.PDOHelpRequestedOnSpread(this.treeView_DeviceEditor_HelpRequestedEvent);
			this.treeView_DeviceEditor.ReadWritePropertiesEvent += new PDOUI2.ReadWritePropertiesEventHandler(this.treeView_DeviceEditor_ReadWritePropertiesEvent);
			this.treeView_DeviceEditor.PopupSpreadOpenedEvent += new PDOUI2.PopupSpreadOpenedEventHandler(this.treeView_DeviceEditor_PopupSpreadOpenedEvent);
			this.treeView_DeviceEditor.PopupSpreadClosedEvent += new PDOUI2.PopupSpreadClosedEventHandler(this.treeView_DeviceEditor_PopupSpreadClosedEvent);
			// 
			// frmAccountEdit2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1132, 612);
			this.Controls.Add(this.pnlToolstripContainer);
			this.Controls.Add(this.treeView_DeviceEditor);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdApply);
			this.Controls.Add(this.cmdHelp);
			this.Controls.Add(this.grpJobs);
			this.Controls.Add(this.grpPanel);
			this.Controls.Add(this.grpAccountDetails);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(850, 600);
			this.Name = "frmAccountEdit2";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "frmAccountEdit2";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAccountEdit2_FormClosing);
			this.grpAccountDetails.ResumeLayout(false);
			this.grpAccountDetails.PerformLayout();
			this.grpPanel.ResumeLayout(false);
			this.grpJobs.ResumeLayout(false);
			this.ToolStrip1.ResumeLayout(false);
			this.ToolStrip1.PerformLayout();
			this.pnlToolstripContainer.ResumeLayout(false);
			this.pnlToolstripContainer.PerformLayout();
			this.ResumeLayout(false);

		}

		internal System.Windows.Forms.GroupBox grpAccountDetails;
		internal System.Windows.Forms.Button cmdPanelTemplate;
		internal System.Windows.Forms.Label Label3;
		internal System.Windows.Forms.ComboBox cmbPanelType;
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.ComboBox cmbAccountID;
		internal System.Windows.Forms.GroupBox grpPanel;
		internal System.Windows.Forms.Button cmdChanges;
		internal System.Windows.Forms.GroupBox grpJobs;
		internal System.Windows.Forms.Button cmdNewJob;
		internal System.Windows.Forms.Button btnOK;
		internal System.Windows.Forms.Button cmdCancel;
		internal System.Windows.Forms.Button cmdApply;
		internal System.Windows.Forms.Button cmdHelp;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator1;
		internal System.Windows.Forms.ToolStripDropDownButton tsdbOptions;
		internal System.Windows.Forms.ToolStripMenuItem tsmModemSettings;
		internal System.Windows.Forms.ToolStripMenuItem tsmRingHangRing;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator6;
		internal System.Windows.Forms.ToolStripSplitButton tssbReadProp;
		internal System.Windows.Forms.ToolStripMenuItem tsmReadProp;
		internal System.Windows.Forms.ToolStripMenuItem tsmReadPage;
		internal System.Windows.Forms.ToolStripMenuItem tsmReadEntirePanel;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator2;
		internal System.Windows.Forms.ToolStripSplitButton tssbWriteProp;
		internal System.Windows.Forms.ToolStripMenuItem tsmWriteProp;
		internal System.Windows.Forms.ToolStripMenuItem tsmWritePage;
		internal System.Windows.Forms.ToolStripMenuItem tsmWriteEntirePanel;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator3;
		internal System.Windows.Forms.ToolStripButton tsbAbort;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator4;
		internal System.Windows.Forms.ToolStripProgressBar tspProgressBar;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator5;
		internal MelraRio.ToolStripSpringLabel tslStatus;
		private PDOUI2.TreeView_DeviceEditor treeView_DeviceEditor;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private WinAuth.SecurityExtender securityExtender1;
		private System.Windows.Forms.Panel pnlToolstripContainer;
		private System.Windows.Forms.ToolStrip ToolStrip1;
		private System.Windows.Forms.ToolStripMenuItem tcpServerToolStripMenuItem;
		internal System.Windows.Forms.ToolStripSplitButton tsbConnect;
		private System.Windows.Forms.ToolStripMenuItem connectViaCloudToolStripMenuItem;
	}
}
