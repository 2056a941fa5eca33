namespace EDUI
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public partial class frmPreferences : global::System.Windows.Forms.Form
    {
        // Form overrides dispose to clean up the component list.
        [global::System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private global::System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            this.TabControl1 = new global::System.Windows.Forms.TabControl();
            this.TabPageDisplaySettings = new global::System.Windows.Forms.TabPage();
            this.numCommMonitorDuration = new global::System.Windows.Forms.NumericUpDown();
            this.lblCommMonitor = new global::System.Windows.Forms.Label();
            this.txtDBVersion = new global::System.Windows.Forms.TextBox();
            this.lblDatabaseVersion = new global::System.Windows.Forms.Label();
            this.numAccountCreator = new global::System.Windows.Forms.NumericUpDown();
            this.numAccountsDisplay = new global::System.Windows.Forms.NumericUpDown();
            this.btnGridColor = new global::System.Windows.Forms.Button();
            this.lblColor = new global::System.Windows.Forms.Label();
            this.lblMaximumAccounts = new global::System.Windows.Forms.Label();
            this.lblAccountCreator = new global::System.Windows.Forms.Label();
            this.TabPageJobSettings = new global::System.Windows.Forms.TabPage();
            this.numJobExpiryDays = new global::System.Windows.Forms.NumericUpDown();
            this.lblJobExpiryDays = new global::System.Windows.Forms.Label();
            this.DividerLabel2 = new global::MelraRio.DividerLabel();
            this.DividerLabel1 = new global::MelraRio.DividerLabel();
            this.btnPurge = new global::System.Windows.Forms.Button();
            this.lblDeleteOldJobHistories = new global::System.Windows.Forms.Label();
            this.numJobHistories = new global::System.Windows.Forms.NumericUpDown();
            this.lblJobHistories = new global::System.Windows.Forms.Label();
            this.cboJobOwnerOption = new global::System.Windows.Forms.ComboBox();
            this.lblJobOwnerOption = new global::System.Windows.Forms.Label();
            this.TabPageAccHighlight = new global::System.Windows.Forms.TabPage();
            this.PanelLateToTest = new global::System.Windows.Forms.Panel();
            this.NumericUpDownFrequency = new global::System.Windows.Forms.NumericUpDown();
            this.lblPhoneTestFrequency = new global::System.Windows.Forms.Label();
            this.chkFireSensor = new global::System.Windows.Forms.CheckBox();
            this.chkL2TStatus = new global::System.Windows.Forms.CheckBox();
            this.btnRowStatusColor = new global::System.Windows.Forms.Button();
            this.lblDisplayColor = new global::System.Windows.Forms.Label();
            this.DividerLabel3 = new global::MelraRio.DividerLabel();
            this.DividerLabelL2tSettings = new global::MelraRio.DividerLabel();
            this.tabPage1 = new global::System.Windows.Forms.TabPage();
            this.txtFirmwareServer = new global::System.Windows.Forms.TextBox();
            this.label3 = new global::System.Windows.Forms.Label();
            this.btnReset = new global::System.Windows.Forms.Button();
            this.txtRestServer = new global::System.Windows.Forms.TextBox();
            this.label2 = new global::System.Windows.Forms.Label();
            this.txtPingServer = new global::System.Windows.Forms.TextBox();
            this.label1 = new global::System.Windows.Forms.Label();
            this.btnApply = new global::System.Windows.Forms.Button();
            this.btnCancel = new global::System.Windows.Forms.Button();
            this.PrefereceToolTip = new global::System.Windows.Forms.ToolTip(this.components);
            this.Timer1 = new global::System.Windows.Forms.Timer(this.components);
            this.TabPageEnablePatches = new global::System.Windows.Forms.TabPage();
            this.chkEnableC4QuickSupPatch = new global::System.Windows.Forms.CheckBox();
            this.TabControl1.SuspendLayout();
            this.TabPageDisplaySettings.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.numCommMonitorDuration)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.numAccountCreator)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.numAccountsDisplay)).BeginInit();
            this.TabPageJobSettings.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.numJobExpiryDays)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.numJobHistories)).BeginInit();
            this.TabPageAccHighlight.SuspendLayout();
            this.PanelLateToTest.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.NumericUpDownFrequency)).BeginInit();
            this.tabPage1.SuspendLayout();
            this.TabPageEnablePatches.SuspendLayout();
            this.SuspendLayout();
            // 
            // TabControl1
            // 
            this.TabControl1.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right)));
            this.TabControl1.Controls.Add(this.TabPageDisplaySettings);
            this.TabControl1.Controls.Add(this.TabPageJobSettings);
            this.TabControl1.Controls.Add(this.TabPageAccHighlight);
            this.TabControl1.Controls.Add(this.tabPage1);
            this.TabControl1.Controls.Add(this.TabPageEnablePatches);
            this.TabControl1.Location = new global::System.Drawing.Point(8, 8);
            this.TabControl1.Name = "TabControl1";
            this.TabControl1.SelectedIndex = 0;
            this.TabControl1.Size = new global::System.Drawing.Size(552, 245);
            this.TabControl1.TabIndex = 0;
            // 
            // TabPageDisplaySettings
            // 
            this.TabPageDisplaySettings.Controls.Add(this.numCommMonitorDuration);
            this.TabPageDisplaySettings.Controls.Add(this.lblCommMonitor);
            this.TabPageDisplaySettings.Controls.Add(this.txtDBVersion);
            this.TabPageDisplaySettings.Controls.Add(this.lblDatabaseVersion);
            this.TabPageDisplaySettings.Controls.Add(this.numAccountCreator);
            this.TabPageDisplaySettings.Controls.Add(this.numAccountsDisplay);
            this.TabPageDisplaySettings.Controls.Add(this.btnGridColor);
            this.TabPageDisplaySettings.Controls.Add(this.lblColor);
            this.TabPageDisplaySettings.Controls.Add(this.lblMaximumAccounts);
            this.TabPageDisplaySettings.Controls.Add(this.lblAccountCreator);
            this.TabPageDisplaySettings.Location = new global::System.Drawing.Point(4, 29);
            this.TabPageDisplaySettings.Name = "TabPageDisplaySettings";
            this.TabPageDisplaySettings.Padding = new global::System.Windows.Forms.Padding(3);
            this.TabPageDisplaySettings.Size = new global::System.Drawing.Size(544, 212);
            this.TabPageDisplaySettings.TabIndex = 0;
            this.TabPageDisplaySettings.Text = "Display Settings";
            this.TabPageDisplaySettings.UseVisualStyleBackColor = true;
            // 
            // numCommMonitorDuration
            // 
            this.numCommMonitorDuration.Location = new global::System.Drawing.Point(350, 122);
            this.numCommMonitorDuration.Maximum = new decimal(new int[] {
        999,
        0,
        0,
        0});
            this.numCommMonitorDuration.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.numCommMonitorDuration.Name = "numCommMonitorDuration";
            this.numCommMonitorDuration.Size = new global::System.Drawing.Size(116, 27);
            this.numCommMonitorDuration.TabIndex = 28;
            this.numCommMonitorDuration.Value = new decimal(new int[] {
        999,
        0,
        0,
        0});
            // 
            // lblCommMonitor
            // 
            this.lblCommMonitor.AutoSize = true;
            this.lblCommMonitor.Location = new global::System.Drawing.Point(16, 122);
            this.lblCommMonitor.Name = "lblCommMonitor";
            this.lblCommMonitor.Size = new global::System.Drawing.Size(266, 20);
            this.lblCommMonitor.TabIndex = 26;
            this.lblCommMonitor.Text = "Comm Monitor Refresh Duration (Sec) ";
            this.lblCommMonitor.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtDBVersion
            // 
            this.txtDBVersion.Location = new global::System.Drawing.Point(350, 154);
            this.txtDBVersion.Name = "txtDBVersion";
            this.txtDBVersion.ReadOnly = true;
            this.txtDBVersion.Size = new global::System.Drawing.Size(116, 27);
            this.txtDBVersion.TabIndex = 25;
            // 
            // lblDatabaseVersion
            // 
            this.lblDatabaseVersion.AutoSize = true;
            this.lblDatabaseVersion.Location = new global::System.Drawing.Point(16, 154);
            this.lblDatabaseVersion.Name = "lblDatabaseVersion";
            this.lblDatabaseVersion.Size = new global::System.Drawing.Size(125, 20);
            this.lblDatabaseVersion.TabIndex = 24;
            this.lblDatabaseVersion.Text = "Database Version";
            // 
            // numAccountCreator
            // 
            this.numAccountCreator.Location = new global::System.Drawing.Point(350, 90);
            this.numAccountCreator.Maximum = new decimal(new int[] {
        999,
        0,
        0,
        0});
            this.numAccountCreator.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.numAccountCreator.Name = "numAccountCreator";
            this.numAccountCreator.Size = new global::System.Drawing.Size(116, 27);
            this.numAccountCreator.TabIndex = 23;
            this.numAccountCreator.Value = new decimal(new int[] {
        999,
        0,
        0,
        0});
            // 
            // numAccountsDisplay
            // 
            this.numAccountsDisplay.Location = new global::System.Drawing.Point(350, 26);
            this.numAccountsDisplay.Maximum = new decimal(new int[] {
        20000,
        0,
        0,
        0});
            this.numAccountsDisplay.Minimum = new decimal(new int[] {
        10,
        0,
        0,
        0});
            this.numAccountsDisplay.Name = "numAccountsDisplay";
            this.numAccountsDisplay.Size = new global::System.Drawing.Size(116, 27);
            this.numAccountsDisplay.TabIndex = 22;
            this.numAccountsDisplay.Value = new decimal(new int[] {
        20000,
        0,
        0,
        0});
            // 
            // btnGridColor
            // 
            this.btnGridColor.BackColor = global::System.Drawing.SystemColors.Control;
            this.btnGridColor.Location = new global::System.Drawing.Point(350, 58);
            this.btnGridColor.Name = "btnGridColor";
            this.btnGridColor.Size = new global::System.Drawing.Size(116, 27);
            this.btnGridColor.TabIndex = 21;
            this.btnGridColor.UseVisualStyleBackColor = false;
            this.btnGridColor.Click += new global::System.EventHandler(this.btnGridColor_Click);
            // 
            // lblColor
            // 
            this.lblColor.AutoSize = true;
            this.lblColor.Location = new global::System.Drawing.Point(16, 58);
            this.lblColor.Name = "lblColor";
            this.lblColor.Size = new global::System.Drawing.Size(77, 20);
            this.lblColor.TabIndex = 20;
            this.lblColor.Text = "Grid Color";
            // 
            // lblMaximumAccounts
            // 
            this.lblMaximumAccounts.AutoSize = true;
            this.lblMaximumAccounts.Location = new global::System.Drawing.Point(16, 26);
            this.lblMaximumAccounts.Name = "lblMaximumAccounts";
            this.lblMaximumAccounts.Size = new global::System.Drawing.Size(139, 20);
            this.lblMaximumAccounts.TabIndex = 19;
            this.lblMaximumAccounts.Text = "Maximum Accounts";
            // 
            // lblAccountCreator
            // 
            this.lblAccountCreator.AutoSize = true;
            this.lblAccountCreator.Location = new global::System.Drawing.Point(16, 90);
            this.lblAccountCreator.Name = "lblAccountCreator";
            this.lblAccountCreator.Size = new global::System.Drawing.Size(153, 20);
            this.lblAccountCreator.TabIndex = 18;
            this.lblAccountCreator.Text = "Account Creator Limit";
            // 
            // TabPageJobSettings
            // 
            this.TabPageJobSettings.Controls.Add(this.numJobExpiryDays);
            this.TabPageJobSettings.Controls.Add(this.lblJobExpiryDays);
            this.TabPageJobSettings.Controls.Add(this.DividerLabel2);
            this.TabPageJobSettings.Controls.Add(this.DividerLabel1);
            this.TabPageJobSettings.Controls.Add(this.btnPurge);
            this.TabPageJobSettings.Controls.Add(this.lblDeleteOldJobHistories);
            this.TabPageJobSettings.Controls.Add(this.numJobHistories);
            this.TabPageJobSettings.Controls.Add(this.lblJobHistories);
            this.TabPageJobSettings.Controls.Add(this.cboJobOwnerOption);
            this.TabPageJobSettings.Controls.Add(this.lblJobOwnerOption);
            this.TabPageJobSettings.Location = new global::System.Drawing.Point(4, 29);
            this.TabPageJobSettings.Name = "TabPageJobSettings";
            this.TabPageJobSettings.Padding = new global::System.Windows.Forms.Padding(3);
            this.TabPageJobSettings.Size = new global::System.Drawing.Size(544, 212);
            this.TabPageJobSettings.TabIndex = 1;
            this.TabPageJobSettings.Text = "Job Settings";
            this.TabPageJobSettings.UseVisualStyleBackColor = true;
            // 
            // numJobExpiryDays
            // 
            this.numJobExpiryDays.Location = new global::System.Drawing.Point(350, 160);
            this.numJobExpiryDays.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.numJobExpiryDays.Name = "numJobExpiryDays";
            this.numJobExpiryDays.Size = new global::System.Drawing.Size(96, 27);
            this.numJobExpiryDays.TabIndex = 34;
            this.numJobExpiryDays.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
            // 
            // lblJobExpiryDays
            // 
            this.lblJobExpiryDays.AutoSize = true;
            this.lblJobExpiryDays.Location = new global::System.Drawing.Point(16, 167);
            this.lblJobExpiryDays.Name = "lblJobExpiryDays";
            this.lblJobExpiryDays.Size = new global::System.Drawing.Size(228, 20);
            this.lblJobExpiryDays.TabIndex = 33;
            this.lblJobExpiryDays.Text = "Number of days for Job to expire";
            // 
            // DividerLabel2
            // 
            this.DividerLabel2.LineStyle = global::System.Windows.Forms.Border3DStyle.Etched;
            this.DividerLabel2.Location = new global::System.Drawing.Point(8, 16);
            this.DividerLabel2.Name = "DividerLabel2";
            this.DividerLabel2.Size = new global::System.Drawing.Size(498, 16);
            this.DividerLabel2.Spacing = 0;
            this.DividerLabel2.TabIndex = 37;
            this.DividerLabel2.Text = "Local Job Settings";
            // 
            // DividerLabel1
            // 
            this.DividerLabel1.LineStyle = global::System.Windows.Forms.Border3DStyle.Etched;
            this.DividerLabel1.Location = new global::System.Drawing.Point(8, 79);
            this.DividerLabel1.Name = "DividerLabel1";
            this.DividerLabel1.Size = new global::System.Drawing.Size(498, 16);
            this.DividerLabel1.Spacing = 0;
            this.DividerLabel1.TabIndex = 36;
            this.DividerLabel1.Text = "Global Job Settings";
            // 
            // btnPurge
            // 
            this.btnPurge.Location = new global::System.Drawing.Point(350, 128);
            this.btnPurge.Name = "btnPurge";
            this.btnPurge.Size = new global::System.Drawing.Size(96, 27);
            this.btnPurge.TabIndex = 34;
            this.btnPurge.Text = "Purge";
            this.btnPurge.Click += new global::System.EventHandler(this.btnPurge_Click);
            // 
            // lblDeleteOldJobHistories
            // 
            this.lblDeleteOldJobHistories.AutoSize = true;
            this.lblDeleteOldJobHistories.Location = new global::System.Drawing.Point(16, 135);
            this.lblDeleteOldJobHistories.Name = "lblDeleteOldJobHistories";
            this.lblDeleteOldJobHistories.Size = new global::System.Drawing.Size(170, 20);
            this.lblDeleteOldJobHistories.TabIndex = 33;
            this.lblDeleteOldJobHistories.Text = "Delete Old Job Histories";
            // 
            // numJobHistories
            // 
            this.numJobHistories.Location = new global::System.Drawing.Point(350, 96);
            this.numJobHistories.Maximum = new decimal(new int[] {
        999,
        0,
        0,
        0});
            this.numJobHistories.Name = "numJobHistories";
            this.numJobHistories.Size = new global::System.Drawing.Size(96, 27);
            this.numJobHistories.TabIndex = 32;
            // 
            // lblJobHistories
            // 
            this.lblJobHistories.AutoSize = true;
            this.lblJobHistories.Location = new global::System.Drawing.Point(16, 103);
            this.lblJobHistories.Name = "lblJobHistories";
            this.lblJobHistories.Size = new global::System.Drawing.Size(194, 20);
            this.lblJobHistories.TabIndex = 31;
            this.lblJobHistories.Text = "Days to Retain Job Histories";
            // 
            // cboJobOwnerOption
            // 
            this.cboJobOwnerOption.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboJobOwnerOption.Location = new global::System.Drawing.Point(274, 40);
            this.cboJobOwnerOption.Name = "cboJobOwnerOption";
            this.cboJobOwnerOption.Size = new global::System.Drawing.Size(172, 28);
            this.cboJobOwnerOption.TabIndex = 25;
            // 
            // lblJobOwnerOption
            // 
            this.lblJobOwnerOption.AutoSize = true;
            this.lblJobOwnerOption.Location = new global::System.Drawing.Point(16, 40);
            this.lblJobOwnerOption.Name = "lblJobOwnerOption";
            this.lblJobOwnerOption.Size = new global::System.Drawing.Size(129, 20);
            this.lblJobOwnerOption.TabIndex = 24;
            this.lblJobOwnerOption.Text = "Job Owner Option";
            // 
            // TabPageAccHighlight
            // 
            this.TabPageAccHighlight.Controls.Add(this.PanelLateToTest);
            this.TabPageAccHighlight.Location = new global::System.Drawing.Point(4, 29);
            this.TabPageAccHighlight.Name = "TabPageAccHighlight";
            this.TabPageAccHighlight.Size = new global::System.Drawing.Size(544, 212);
            this.TabPageAccHighlight.TabIndex = 2;
            this.TabPageAccHighlight.Text = "Account Highlighting";
            this.TabPageAccHighlight.UseVisualStyleBackColor = true;
            // 
            // PanelLateToTest
            // 
            this.PanelLateToTest.Controls.Add(this.NumericUpDownFrequency);
            this.PanelLateToTest.Controls.Add(this.lblPhoneTestFrequency);
            this.PanelLateToTest.Controls.Add(this.chkFireSensor);
            this.PanelLateToTest.Controls.Add(this.chkL2TStatus);
            this.PanelLateToTest.Controls.Add(this.btnRowStatusColor);
            this.PanelLateToTest.Controls.Add(this.lblDisplayColor);
            this.PanelLateToTest.Controls.Add(this.DividerLabel3);
            this.PanelLateToTest.Controls.Add(this.DividerLabelL2tSettings);
            this.PanelLateToTest.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.PanelLateToTest.Location = new global::System.Drawing.Point(0, 0);
            this.PanelLateToTest.Name = "PanelLateToTest";
            this.PanelLateToTest.Size = new global::System.Drawing.Size(544, 212);
            this.PanelLateToTest.TabIndex = 5;
            // 
            // NumericUpDownFrequency
            // 
            this.NumericUpDownFrequency.Location = new global::System.Drawing.Point(350, 99);
            this.NumericUpDownFrequency.Maximum = new decimal(new int[] {
        254,
        0,
        0,
        0});
            this.NumericUpDownFrequency.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.NumericUpDownFrequency.Name = "NumericUpDownFrequency";
            this.NumericUpDownFrequency.Size = new global::System.Drawing.Size(51, 27);
            this.NumericUpDownFrequency.TabIndex = 24;
            this.NumericUpDownFrequency.Value = new decimal(new int[] {
        30,
        0,
        0,
        0});
            // 
            // lblPhoneTestFrequency
            // 
            this.lblPhoneTestFrequency.AutoSize = true;
            this.lblPhoneTestFrequency.Location = new global::System.Drawing.Point(29, 106);
            this.lblPhoneTestFrequency.Name = "lblPhoneTestFrequency";
            this.lblPhoneTestFrequency.Size = new global::System.Drawing.Size(152, 20);
            this.lblPhoneTestFrequency.TabIndex = 15;
            this.lblPhoneTestFrequency.Text = "Phone Test Frequency";
            // 
            // chkFireSensor
            // 
            this.chkFireSensor.AutoSize = true;
            this.chkFireSensor.Location = new global::System.Drawing.Point(29, 77);
            this.chkFireSensor.Name = "chkFireSensor";
            this.chkFireSensor.Size = new global::System.Drawing.Size(213, 24);
            this.chkFireSensor.TabIndex = 14;
            this.chkFireSensor.Text = "Check if Fire Sensor learned";
            this.chkFireSensor.UseVisualStyleBackColor = true;
            // 
            // chkL2TStatus
            // 
            this.chkL2TStatus.AutoSize = true;
            this.chkL2TStatus.Location = new global::System.Drawing.Point(29, 48);
            this.chkL2TStatus.Name = "chkL2TStatus";
            this.chkL2TStatus.Size = new global::System.Drawing.Size(198, 24);
            this.chkL2TStatus.TabIndex = 13;
            this.chkL2TStatus.Text = "Check Late To Test Status";
            this.chkL2TStatus.UseVisualStyleBackColor = true;
            this.chkL2TStatus.CheckedChanged += new global::System.EventHandler(this.chkL2TStatus_CheckedChanged);
            // 
            // btnRowStatusColor
            // 
            this.btnRowStatusColor.Location = new global::System.Drawing.Point(350, 167);
            this.btnRowStatusColor.Name = "btnRowStatusColor";
            this.btnRowStatusColor.Size = new global::System.Drawing.Size(96, 24);
            this.btnRowStatusColor.TabIndex = 12;
            this.btnRowStatusColor.UseVisualStyleBackColor = false;
            this.btnRowStatusColor.Visible = false;
            this.btnRowStatusColor.Click += new global::System.EventHandler(this.btnRowStatusColor_Click);
            // 
            // lblDisplayColor
            // 
            this.lblDisplayColor.AutoSize = true;
            this.lblDisplayColor.Location = new global::System.Drawing.Point(29, 173);
            this.lblDisplayColor.Name = "lblDisplayColor";
            this.lblDisplayColor.Size = new global::System.Drawing.Size(222, 20);
            this.lblDisplayColor.TabIndex = 11;
            this.lblDisplayColor.Text = "Account Summary Display Color";
            this.lblDisplayColor.Visible = false;
            // 
            // DividerLabel3
            // 
            this.DividerLabel3.LineStyle = global::System.Windows.Forms.Border3DStyle.Etched;
            this.DividerLabel3.Location = new global::System.Drawing.Point(8, 144);
            this.DividerLabel3.Name = "DividerLabel3";
            this.DividerLabel3.Size = new global::System.Drawing.Size(498, 20);
            this.DividerLabel3.Spacing = 0;
            this.DividerLabel3.TabIndex = 10;
            this.DividerLabel3.Text = "Local Account Highlighting Settings";
            this.DividerLabel3.Visible = false;
            // 
            // DividerLabelL2tSettings
            // 
            this.DividerLabelL2tSettings.LineStyle = global::System.Windows.Forms.Border3DStyle.Etched;
            this.DividerLabelL2tSettings.Location = new global::System.Drawing.Point(8, 18);
            this.DividerLabelL2tSettings.Name = "DividerLabelL2tSettings";
            this.DividerLabelL2tSettings.Size = new global::System.Drawing.Size(498, 20);
            this.DividerLabelL2tSettings.Spacing = 0;
            this.DividerLabelL2tSettings.TabIndex = 9;
            this.DividerLabelL2tSettings.Text = "Global Account Highlighting Settings";
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.txtFirmwareServer);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.btnReset);
            this.tabPage1.Controls.Add(this.txtRestServer);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.txtPingServer);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Location = new global::System.Drawing.Point(4, 29);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new global::System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new global::System.Drawing.Size(544, 212);
            this.tabPage1.TabIndex = 3;
            this.tabPage1.Text = "Cloud";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // txtFirmwareServer
            // 
            this.txtFirmwareServer.Location = new global::System.Drawing.Point(190, 78);
            this.txtFirmwareServer.Name = "txtFirmwareServer";
            this.txtFirmwareServer.Size = new global::System.Drawing.Size(334, 27);
            this.txtFirmwareServer.TabIndex = 32;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new global::System.Drawing.Point(17, 78);
            this.label3.Name = "label3";
            this.label3.Size = new global::System.Drawing.Size(115, 20);
            this.label3.TabIndex = 31;
            this.label3.Text = "Firmware Server";
            // 
            // btnReset
            // 
            this.btnReset.Location = new global::System.Drawing.Point(373, 146);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new global::System.Drawing.Size(151, 31);
            this.btnReset.TabIndex = 30;
            this.btnReset.Text = "Reset to default";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new global::System.EventHandler(this.btnReset_Click);
            // 
            // txtRestServer
            // 
            this.txtRestServer.Location = new global::System.Drawing.Point(190, 47);
            this.txtRestServer.Name = "txtRestServer";
            this.txtRestServer.Size = new global::System.Drawing.Size(334, 27);
            this.txtRestServer.TabIndex = 29;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new global::System.Drawing.Point(17, 47);
            this.label2.Name = "label2";
            this.label2.Size = new global::System.Drawing.Size(83, 20);
            this.label2.TabIndex = 28;
            this.label2.Text = "Rest server:";
            // 
            // txtPingServer
            // 
            this.txtPingServer.Location = new global::System.Drawing.Point(190, 16);
            this.txtPingServer.Name = "txtPingServer";
            this.txtPingServer.Size = new global::System.Drawing.Size(334, 27);
            this.txtPingServer.TabIndex = 27;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new global::System.Drawing.Point(17, 16);
            this.label1.Name = "label1";
            this.label1.Size = new global::System.Drawing.Size(84, 20);
            this.label1.TabIndex = 26;
            this.label1.Text = "Ping server:";
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.ImageAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            this.btnApply.Location = new global::System.Drawing.Point(366, 260);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new global::System.Drawing.Size(88, 24);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = "OK";
            this.btnApply.TextImageRelation = global::System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnApply.Click += new global::System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new global::System.Drawing.Point(472, 260);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new global::System.Drawing.Size(88, 24);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new global::System.EventHandler(this.btnCancel_Click);
            // 
            // PrefereceToolTip
            // 
            this.PrefereceToolTip.AutomaticDelay = 2000;
            this.PrefereceToolTip.AutoPopDelay = 6000;
            this.PrefereceToolTip.InitialDelay = 2000;
            this.PrefereceToolTip.ReshowDelay = 500;
            // 
            // TabPageEnablePatches
            // 
            this.TabPageEnablePatches.Controls.Add(this.chkEnableC4QuickSupPatch);
            this.TabPageEnablePatches.Location = new global::System.Drawing.Point(4, 29);
            this.TabPageEnablePatches.Name = "TabPageEnablePatches";
            this.TabPageEnablePatches.Size = new global::System.Drawing.Size(544, 212);
            this.TabPageEnablePatches.TabIndex = 4;
            this.TabPageEnablePatches.Text = "Enable Upgrades";
            this.TabPageEnablePatches.UseVisualStyleBackColor = true;
            // 
            // chkEnableC4QuickSupPatch
            // 
            this.chkEnableC4QuickSupPatch.AutoSize = true;
            this.chkEnableC4QuickSupPatch.Location = new global::System.Drawing.Point(16, 45);
            this.chkEnableC4QuickSupPatch.Name = "chkEnableC4QuickSupPatch";
            this.chkEnableC4QuickSupPatch.Size = new global::System.Drawing.Size(312, 24);
            this.chkEnableC4QuickSupPatch.TabIndex = 0;
            this.chkEnableC4QuickSupPatch.Text = "Enable Concord 4 Smoke Trouble upgrade";
            this.chkEnableC4QuickSupPatch.UseVisualStyleBackColor = true;
            // 
            // frmPreferences
            // 
            this.AcceptButton = this.btnApply;
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new global::System.Drawing.Size(572, 292);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.TabControl1);
            this.Font = new global::System.Drawing.Font("Segoe UI", 9F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPreferences";
            this.ShowInTaskbar = false;
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Preferences";
            this.Load += new global::System.EventHandler(this.frmPreferences_Load);
            this.TabControl1.ResumeLayout(false);
            this.TabPageDisplaySettings.ResumeLayout(false);
            this.TabPageDisplaySettings.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.numCommMonitorDuration)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.numAccountCreator)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.numAccountsDisplay)).EndInit();
            this.TabPageJobSettings.ResumeLayout(false);
            this.TabPageJobSettings.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.numJobExpiryDays)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.numJobHistories)).EndInit();
            this.TabPageAccHighlight.ResumeLayout(false);
            this.PanelLateToTest.ResumeLayout(false);
            this.PanelLateToTest.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.NumericUpDownFrequency)).EndInit();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.TabPageEnablePatches.ResumeLayout(false);
            this.TabPageEnablePatches.PerformLayout();
            this.ResumeLayout(false);

        }

        internal global::System.Windows.Forms.TabControl TabControl1;
        internal global::System.Windows.Forms.TabPage TabPageDisplaySettings;
        internal global::System.Windows.Forms.TabPage TabPageJobSettings;
        internal global::System.Windows.Forms.Button btnApply;
        internal global::System.Windows.Forms.Button btnCancel;
        internal global::System.Windows.Forms.NumericUpDown numAccountCreator;
        internal global::System.Windows.Forms.NumericUpDown numAccountsDisplay;
        internal global::System.Windows.Forms.Button btnGridColor;
        internal global::System.Windows.Forms.Label lblColor;
        internal global::System.Windows.Forms.Label lblMaximumAccounts;
        internal global::System.Windows.Forms.Label lblAccountCreator;
        internal global::System.Windows.Forms.TextBox txtDBVersion;
        internal global::System.Windows.Forms.Label lblDatabaseVersion;
        internal global::System.Windows.Forms.ComboBox cboJobOwnerOption;
        internal global::System.Windows.Forms.Label lblJobOwnerOption;
        internal global::System.Windows.Forms.Button btnPurge;
        internal global::System.Windows.Forms.Label lblDeleteOldJobHistories;
        internal global::System.Windows.Forms.NumericUpDown numJobHistories;
        internal global::System.Windows.Forms.Label lblJobHistories;
        internal global::MelraRio.DividerLabel DividerLabel1;
        internal global::MelraRio.DividerLabel DividerLabel2;
        internal global::System.Windows.Forms.ToolTip PrefereceToolTip;
        internal global::System.Windows.Forms.TabPage TabPageAccHighlight;
        internal global::System.Windows.Forms.Panel PanelLateToTest;
        internal global::System.Windows.Forms.CheckBox chkL2TStatus;
        internal global::System.Windows.Forms.Button btnRowStatusColor;
        internal global::System.Windows.Forms.Label lblDisplayColor;
        internal global::MelraRio.DividerLabel DividerLabel3;
        internal global::MelraRio.DividerLabel DividerLabelL2tSettings;
        internal global::System.Windows.Forms.Label lblPhoneTestFrequency;
        internal global::System.Windows.Forms.CheckBox chkFireSensor;
        internal global::System.Windows.Forms.NumericUpDown NumericUpDownFrequency;
        internal global::System.Windows.Forms.Label lblCommMonitor;
        internal global::System.Windows.Forms.NumericUpDown numCommMonitorDuration;
        internal global::System.Windows.Forms.NumericUpDown numJobExpiryDays;
        internal global::System.Windows.Forms.Label lblJobExpiryDays;
        internal global::System.Windows.Forms.Timer Timer1;
        private global::System.Windows.Forms.TabPage tabPage1;
        internal global::System.Windows.Forms.TextBox txtPingServer;
        internal global::System.Windows.Forms.Label label1;
        internal global::System.Windows.Forms.TextBox txtRestServer;
        internal global::System.Windows.Forms.Label label2;
        private global::System.Windows.Forms.Button btnReset;
        private global::System.Windows.Forms.TextBox txtFirmwareServer;
        private global::System.Windows.Forms.Label label3;
        private global::System.Windows.Forms.TabPage TabPageEnablePatches;
        private global::System.Windows.Forms.CheckBox chkEnableC4QuickSupPatch;
    }
}
