namespace JobEdit
{
	public partial class frmEditJobTemplate : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		internal System.Windows.Forms.GroupBox GroupBox1;
		internal System.Windows.Forms.Panel Panel1;
		internal System.Windows.Forms.ComboBox cboJobTemplates;
		internal System.Windows.Forms.TabControl tbJobDetails;
		internal System.Windows.Forms.TabPage tabJobDetails;
		internal JDOUI.JDOUI.JDOUIControl ctlJobDetails;
		internal System.Windows.Forms.Label lblJobTemplate;
		internal System.Windows.Forms.TextBox txtDescription;
		internal System.Windows.Forms.Label lblDescription;
		internal System.Windows.Forms.Label lblPanelType;
		internal System.Windows.Forms.ComboBox cboPanelType;
		internal System.Windows.Forms.GroupBox GroupBox2;
		internal System.Windows.Forms.Button cmdDelete;
		internal System.Windows.Forms.Button cmdApply;
		internal System.Windows.Forms.Button cmdNew;
		internal System.Windows.Forms.Button cmdOK;
		internal System.Windows.Forms.Button cmdCancel;
		internal System.Windows.Forms.Button cmdHelp;
		internal System.Windows.Forms.CheckBox chkEnableDiffTracking;
		internal System.Windows.Forms.CheckBox chkClearOEM;
		internal System.Windows.Forms.CheckBox chkSetPanelTime;
		internal System.Windows.Forms.CheckBox chkSetOEM;

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.GroupBox1 = new System.Windows.Forms.GroupBox();
			this.cboPanelType = new System.Windows.Forms.ComboBox();
			this.lblPanelType = new System.Windows.Forms.Label();
			this.cboJobTemplates = new System.Windows.Forms.ComboBox();
			this.lblJobTemplate = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.tbJobDetails = new System.Windows.Forms.TabControl();
			this.tabJobDetails = new System.Windows.Forms.TabPage();
			this.ctlJobDetails = new JDOUI.JDOUI.JDOUIControl();
			this.GroupBox2 = new System.Windows.Forms.GroupBox();
			this.cmdDelete = new System.Windows.Forms.Button();
			this.cmdApply = new System.Windows.Forms.Button();
			this.cmdNew = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdHelp = new System.Windows.Forms.Button();
			this.chkEnableDiffTracking = new System.Windows.Forms.CheckBox();
			this.chkClearOEM = new System.Windows.Forms.CheckBox();
			this.chkSetOEM = new System.Windows.Forms.CheckBox();
			this.chkSetPanelTime = new System.Windows.Forms.CheckBox();
			this.GroupBox1.SuspendLayout();
			this.Panel1.SuspendLayout();
			this.tbJobDetails.SuspendLayout();
			this.tabJobDetails.SuspendLayout();
			this.GroupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// GroupBox1
			// 
			this.GroupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.GroupBox1.Controls.Add(this.cboPanelType);
			this.GroupBox1.Controls.Add(this.lblPanelType);
			this.GroupBox1.Controls.Add(this.cboJobTemplates);
			this.GroupBox1.Controls.Add(this.lblJobTemplate);
			this.GroupBox1.Controls.Add(this.lblDescription);
			this.GroupBox1.Controls.Add(this.txtDescription);
			this.GroupBox1.Location = new System.Drawing.Point(8, 8);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new System.Drawing.Size(752, 88);
			this.GroupBox1.TabIndex = 0;
			this.GroupBox1.TabStop = false;
			// 
			// cboPanelType
			// 
			this.cboPanelType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cboPanelType.Enabled = false;
			this.cboPanelType.Location = new System.Drawing.Point(536, 31);
			this.cboPanelType.Name = "cboPanelType";
			this.cboPanelType.Size = new System.Drawing.Size(192, 21);
			this.cboPanelType.TabIndex = 8;
			// 
			// lblPanelType
			// 
			this.lblPanelType.Location = new System.Drawing.Point(400, 24);
			this.lblPanelType.Name = "lblPanelType";
			this.lblPanelType.Size = new System.Drawing.Size(131, 20);
			this.lblPanelType.TabIndex = 7;
			// 
			// cboJobTemplates
			// 
			this.cboJobTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboJobTemplates.Location = new System.Drawing.Point(152, 26);
			this.cboJobTemplates.Name = "cboJobTemplates";
			this.cboJobTemplates.Size = new System.Drawing.Size(232, 21);
			this.cboJobTemplates.TabIndex = 1;
			this.cboJobTemplates.SelectedIndexChanged += new System.EventHandler(this.cboJobTemplates_SelectedIndexChanged);
			// 
			// lblJobTemplate
			// 
			this.lblJobTemplate.Location = new System.Drawing.Point(13, 21);
			this.lblJobTemplate.Name = "lblJobTemplate";
			this.lblJobTemplate.Size = new System.Drawing.Size(131, 20);
			this.lblJobTemplate.TabIndex = 0;
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(13, 55);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(131, 20);
			this.lblDescription.TabIndex = 5;
			// 
			// txtDescription
			// 
			this.txtDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtDescription.Location = new System.Drawing.Point(152, 58);
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new System.Drawing.Size(232, 21);
			this.txtDescription.TabIndex = 6;
			this.txtDescription.TextChanged += new System.EventHandler(this.txtDescription_TextChanged);
			// 
			// Panel1
			// 
			this.Panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Panel1.Controls.Add(this.tbJobDetails);
			this.Panel1.Location = new System.Drawing.Point(8, 104);
			this.Panel1.Name = "Panel1";
			this.Panel1.Size = new System.Drawing.Size(752, 265);
			this.Panel1.TabIndex = 6;
			// 
			// tbJobDetails
			// 
			this.tbJobDetails.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tbJobDetails.Controls.Add(this.tabJobDetails);
			this.tbJobDetails.Location = new System.Drawing.Point(8, 16);
			this.tbJobDetails.Name = "tbJobDetails";
			this.tbJobDetails.SelectedIndex = 0;
			this.tbJobDetails.Size = new System.Drawing.Size(736, 241);
			this.tbJobDetails.TabIndex = 0;
			// 
			// tabJobDetails
			// 
			this.tabJobDetails.Controls.Add(this.ctlJobDetails);
			this.tabJobDetails.Location = new System.Drawing.Point(4, 22);
			this.tabJobDetails.Name = "tabJobDetails";
			this.tabJobDetails.Size = new System.Drawing.Size(728, 215);
			this.tabJobDetails.TabIndex = 0;
			// 
			// ctlJobDetails
			// 
			this.ctlJobDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlJobDetails.Location = new System.Drawing.Point(0, 0);
			this.ctlJobDetails.Name = "ctlJobDetails";
			this.ctlJobDetails.Panel = null;
			this.ctlJobDetails.Size = new System.Drawing.Size(728, 215);
			this.ctlJobDetails.TabIndex = 0;
			// 
			// GroupBox2
			// 
			this.GroupBox2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.GroupBox2.Controls.Add(this.cmdDelete);
			this.GroupBox2.Controls.Add(this.cmdApply);
			this.GroupBox2.Controls.Add(this.cmdNew);
			this.GroupBox2.Controls.Add(this.cmdOK);
			this.GroupBox2.Location = new System.Drawing.Point(8, 377);
			this.GroupBox2.Name = "GroupBox2";
			this.GroupBox2.Size = new System.Drawing.Size(408, 64);
			this.GroupBox2.TabIndex = 7;
			this.GroupBox2.TabStop = false;
			// 
			// cmdDelete
			// 
			this.cmdDelete.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.cmdDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdDelete.Location = new System.Drawing.Point(112, 24);
			this.cmdDelete.Name = "cmdDelete";
			this.cmdDelete.Size = new System.Drawing.Size(88, 24);
			this.cmdDelete.TabIndex = 17;
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			// 
			// cmdApply
			// 
			this.cmdApply.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.cmdApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdApply.Location = new System.Drawing.Point(208, 24);
			this.cmdApply.Name = "cmdApply";
			this.cmdApply.Size = new System.Drawing.Size(88, 24);
			this.cmdApply.TabIndex = 16;
			this.cmdApply.Click += new System.EventHandler(this.cmdApply_Click);
			// 
			// cmdNew
			// 
			this.cmdNew.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.cmdNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdNew.Location = new System.Drawing.Point(16, 24);
			this.cmdNew.Name = "cmdNew";
			this.cmdNew.Size = new System.Drawing.Size(88, 24);
			this.cmdNew.TabIndex = 15;
			this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(304, 24);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(88, 24);
			this.cmdOK.TabIndex = 14;
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(672, 385);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(88, 24);
			this.cmdCancel.TabIndex = 15;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdHelp
			// 
			this.cmdHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cmdHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdHelp.Location = new System.Drawing.Point(672, 417);
			this.cmdHelp.Name = "cmdHelp";
			this.cmdHelp.Size = new System.Drawing.Size(88, 24);
			this.cmdHelp.TabIndex = 14;
			this.cmdHelp.Tag = "EDUI\\JobTemplates.htm";
			this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
			// 
			// chkEnableDiffTracking
			// 
			this.chkEnableDiffTracking.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.chkEnableDiffTracking.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEnableDiffTracking.Location = new System.Drawing.Point(438, 425);
			this.chkEnableDiffTracking.Name = "chkEnableDiffTracking";
			this.chkEnableDiffTracking.Size = new System.Drawing.Size(200, 16);
			this.chkEnableDiffTracking.TabIndex = 19;
			this.chkEnableDiffTracking.CheckedChanged += new System.EventHandler(this.chkEnableDiffTracking_CheckedChanged);
			// 
			// chkClearOEM
			// 
			this.chkClearOEM.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.chkClearOEM.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkClearOEM.Location = new System.Drawing.Point(438, 401);
			this.chkClearOEM.Name = "chkClearOEM";
			this.chkClearOEM.Size = new System.Drawing.Size(200, 16);
			this.chkClearOEM.TabIndex = 21;
			this.chkClearOEM.CheckedChanged += new System.EventHandler(this.chkClearOEM_CheckedChanged);
			// 
			// chkSetOEM
			// 
			this.chkSetOEM.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.chkSetOEM.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSetOEM.Location = new System.Drawing.Point(438, 377);
			this.chkSetOEM.Name = "chkSetOEM";
			this.chkSetOEM.Size = new System.Drawing.Size(200, 16);
			this.chkSetOEM.TabIndex = 20;
			this.chkSetOEM.CheckedChanged += new System.EventHandler(this.chkSetOEM_CheckedChanged);
			// 
			// chkSetPanelTime
			// 
			this.chkSetPanelTime.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.chkSetPanelTime.Location = new System.Drawing.Point(438, 449);
			this.chkSetPanelTime.Name = "chkSetPanelTime";
			this.chkSetPanelTime.Size = new System.Drawing.Size(200, 16);
			this.chkSetPanelTime.TabIndex = 22;
			this.chkSetPanelTime.UseVisualStyleBackColor = true;
			this.chkSetPanelTime.CheckedChanged += new System.EventHandler(this.chkSetPanelTime_CheckedChanged);
			// 
			// frmEditJobTemplate
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(776, 471);
			this.Controls.Add(this.chkSetPanelTime);
			this.Controls.Add(this.chkClearOEM);
			this.Controls.Add(this.chkSetOEM);
			this.Controls.Add(this.chkEnableDiffTracking);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdHelp);
			this.Controls.Add(this.GroupBox1);
			this.Controls.Add(this.Panel1);
			this.Controls.Add(this.GroupBox2);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(784, 505);
			this.Name = "frmEditJobTemplate";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.GroupBox1.ResumeLayout(false);
			this.GroupBox1.PerformLayout();
			this.Panel1.ResumeLayout(false);
			this.tbJobDetails.ResumeLayout(false);
			this.tabJobDetails.ResumeLayout(false);
			this.GroupBox2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
