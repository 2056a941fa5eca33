namespace EDUI
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmBatchSettings : global::System.Windows.Forms.Form
    {
        private int m_CallType = 1;
        private bool m_DiffTracking = false;
        private bool m_Unassigned = true;
        private int m_RHR = 1;
        private global::System.DateTime m_StartTime = global::System.DateTime.Now.AddMinutes(-10);
        private global::System.DateTime m_StopTime = global::System.DateTime.Now.AddDays(1);
        private int m_TimeOfDayOffset = 0;
        private bool m_SetPanelTime = false;

	
	public frmBatchSettings(int iRHRValue, int iCallType, bool bEnableDiffTracking, bool bSetPanelTime, int iTimeOfDayOffset, bool bUseUnassigned, global::System.DateTime dStartTime, global::System.DateTime dStopTime)
        {
            m_CallType = iCallType;
            m_TimeOfDayOffset = iTimeOfDayOffset;
            m_DiffTracking = bEnableDiffTracking;
            m_Unassigned = bUseUnassigned;
            m_RHR = iRHRValue;
            m_SetPanelTime = bSetPanelTime;
            m_StartTime = dStartTime;
            m_StopTime = dStopTime;

            InitializeComponent();
            LoadStrings();
            LoadControls();
        }
	
	private void LoadStrings()
        {
            lblCallType.Text = global::EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_CALLTYPE");
            lblTimeOfDayOffset.Text = global::EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_DAYOFFSET");
            lblStartTime.Text = global::EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_STTIME");
            lblStopTime.Text = global::EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_STPTIME");
            chkDiffTracking.Text = global::EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_DIFFTRK");
            chkUseUnassigned.Text = global::EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_UNASCOMSER");
            lblRHR.Text = global::EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_RINGHNGRING");
            chkSetPanelTime.Text = global::EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_SETPTIME");


            grpJobOptions.Text = global::EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_JBOPTN");
            grpCommunications.Text = global::EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_COMM");
            grpActions.Text = global::EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_ACTIONS");


        }
	
	private void LoadControls()
        {
            
            cboCallType.DisplayMember = "Name";
            cboCallType.Items.Clear();

            foreach (EDUIWorkflowInterfaces.ILookupString item in __UIWorkFlow.__UIWorkFlow.Instance.CommunicationTypes)
            {
                if (item.ID == 1 | item.ID == 2)
                {
                    this.cboCallType.Items.Add(item);
                }

                if (item.ID == m_CallType)
                {
                    this.cboCallType.SelectedItem = item;
                }
            } 

            this.cboRHR.DisplayMember = "Name";

            this.cboRHR.Items.Clear();
            foreach (EDUIWorkflowInterfaces.ILookupString item in __UIWorkFlow.__UIWorkFlow.Instance.RingHangRingTypes)
            {
                this.cboRHR.Items.Add(item);

                if (item.ID == m_RHR)
                {
                    this.cboRHR.SelectedItem = item;
                }
            } 

            chkDiffTracking.Checked = this.m_DiffTracking;
            chkSetPanelTime.Checked = this.m_SetPanelTime;
            chkUseUnassigned.Checked = this.m_Unassigned;
            numTimeOfDayOffset.Value = this.m_TimeOfDayOffset;

            this.dtpStartTime.Value = this.m_StartTime;
            this.dtpStartTime.CustomFormat = global::System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + 
                global::System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.LongTimePattern;

            this.dtpStopTime.Value = this.m_StopTime;
            this.dtpStopTime.CustomFormat = global::System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                global::System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.LongTimePattern;
        }
	
	private void btnOK_Click(object sender, global::System.EventArgs e)
        {
            if (cboCallType.SelectedItem != null)
                m_CallType = ((__UIWorkFlow.CLookupString)cboCallType.SelectedItem).ID;
            m_DiffTracking = this.chkDiffTracking.Checked;
            if (cboRHR.SelectedItem != null)
                m_RHR = ((__UIWorkFlow.CLookupString)cboRHR.SelectedItem).ID;
            m_SetPanelTime = this.chkSetPanelTime.Checked;
            m_TimeOfDayOffset = global::System.Convert.ToInt32(numTimeOfDayOffset.Value);
            m_Unassigned = this.chkUseUnassigned.Checked;
            m_StartTime = this.dtpStartTime.Value;
            m_StopTime = this.dtpStopTime.Value;
            this.DialogResult = global::System.Windows.Forms.DialogResult.OK;

        }
	
	private void btnCancel_Click(object sender, global::System.EventArgs e)
        {
            this.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
        }
        public int CallType
        {
            get { return m_CallType; }
            set { m_CallType = value; }
        }
        public int TimeOfDayOffset
        {
            get { return m_TimeOfDayOffset; }
            set { m_TimeOfDayOffset = value; }
        }
        public bool DiffTracking
        {
            get { return m_DiffTracking; }
            set { m_DiffTracking = value; }
        }
        public bool UseUnassigned
        {
            get { return m_Unassigned; }
            set { m_Unassigned = value; }
        }
        public int RingHangRing
        {
            get { return m_RHR; }
            set { m_RHR = value; }
        }
        public bool SetPanelTime
        {
            get { return m_SetPanelTime; }
            set { m_SetPanelTime = value; }
        }public global::System.DateTime StartTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }
        public global::System.DateTime StopTime
        {
            get { return m_StopTime; }
            set { m_StopTime = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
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

        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.btnOK = new global::System.Windows.Forms.Button();
            this.btnCancel = new global::System.Windows.Forms.Button();
            this.grpCommunications = new global::System.Windows.Forms.GroupBox();

            this.cboRHR = new global::System.Windows.Forms.ComboBox();
            this.lblRHR = new global::System.Windows.Forms.Label();

            this.lblCallType = new global::System.Windows.Forms.Label();
            this.cboCallType = new global::System.Windows.Forms.ComboBox();
            this.grpJobOptions = new global::System.Windows.Forms.GroupBox();
            this.chkDiffTracking = new global::System.Windows.Forms.CheckBox();
            this.dtpStopTime = new global::System.Windows.Forms.DateTimePicker();
            this.lblStopTime = new global::System.Windows.Forms.Label();
            this.dtpStartTime = new global::System.Windows.Forms.DateTimePicker();
            this.lblStartTime = new global::System.Windows.Forms.Label();
            this.chkUseUnassigned = new global::System.Windows.Forms.CheckBox();
            this.grpActions = new global::System.Windows.Forms.GroupBox();
            this.numTimeOfDayOffset = new global::System.Windows.Forms.NumericUpDown();
            this.lblTimeOfDayOffset = new global::System.Windows.Forms.Label();
            this.chkSetPanelTime = new global::System.Windows.Forms.CheckBox();
            this.grpCommunications.SuspendLayout();
            this.grpJobOptions.SuspendLayout();
            this.grpActions.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)( this.numTimeOfDayOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new global::System.Drawing.Point(335, 35);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new global::System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 29;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new global::System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new global::System.Drawing.Point(335, 71);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new global::System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new global::System.EventHandler(this.btnCancel_Click);
            // 
            // grpCommunications
            // 
            this.grpCommunications.Controls.Add(this.cboRHR);
            this.grpCommunications.Controls.Add(this.lblRHR);

            
            this.grpCommunications.Controls.Add(this.lblCallType);
            this.grpCommunications.Controls.Add(this.cboCallType);
            this.grpCommunications.Location = new global::System.Drawing.Point(12, 12);
            this.grpCommunications.Name = "grpCommunications";
            this.grpCommunications.Size = new global::System.Drawing.Size(297, 91);
            this.grpCommunications.TabIndex = 31;
            this.grpCommunications.TabStop = false;
            // 
            // cboRHR
            // 
            this.cboRHR.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRHR.FormattingEnabled = true;
            this.cboRHR.Location = new global::System.Drawing.Point(121, 49);
            this.cboRHR.Name = "cboRHR";
            this.cboRHR.Size = new global::System.Drawing.Size(160, 21);
            this.cboRHR.TabIndex = 7;
            // 
            // lblRHR
            // 
            this.lblRHR.AutoSize = true;
            this.lblRHR.Location = new global::System.Drawing.Point(11, 49);
            this.lblRHR.Name = "lblRHR";
            this.lblRHR.Size = new global::System.Drawing.Size(83, 13);
            this.lblRHR.TabIndex = 6;
            this.lblRHR.Text = "Ring Hang Ring";
            // 
            // lblCallType
            // 
            this.lblCallType.AutoSize = true;
            this.lblCallType.Location = new global::System.Drawing.Point(11, 23);
            this.lblCallType.Name = "lblCallType";
            this.lblCallType.Size = new global::System.Drawing.Size(51, 13);
            this.lblCallType.TabIndex = 5;
            this.lblCallType.Text = "Call Type";
            // 
            // cboCallType
            // 
            this.cboCallType.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCallType.FormattingEnabled = true;
            this.cboCallType.Location = new global::System.Drawing.Point(121, 23);
            this.cboCallType.Name = "cboCallType";
            this.cboCallType.Size = new global::System.Drawing.Size(160, 21);
            this.cboCallType.TabIndex = 4;
            // 
            // grpJobOptions
            // 
            this.grpJobOptions.Controls.Add(this.chkDiffTracking);
            this.grpJobOptions.Controls.Add(this.dtpStopTime);
            this.grpJobOptions.Controls.Add(this.lblStopTime);
            this.grpJobOptions.Controls.Add(this.dtpStartTime);
            this.grpJobOptions.Controls.Add(this.lblStartTime);
            this.grpJobOptions.Controls.Add(this.chkUseUnassigned);
            this.grpJobOptions.Location = new global::System.Drawing.Point(12, 110);
            this.grpJobOptions.Name = "grpJobOptions";
            this.grpJobOptions.Size = new global::System.Drawing.Size(297, 144);
            this.grpJobOptions.TabIndex = 32;
            this.grpJobOptions.TabStop = false;
            // 
            // chkDiffTracking
            // 
            this.chkDiffTracking.CheckAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            this.chkDiffTracking.Location = new global::System.Drawing.Point(11, 108);
            this.chkDiffTracking.Name = "chkDiffTracking";
            this.chkDiffTracking.Size = new global::System.Drawing.Size(268, 20);
            this.chkDiffTracking.TabIndex = 37;
            this.chkDiffTracking.Text = "Enable Difference Tracking";
            this.chkDiffTracking.UseVisualStyleBackColor = true;
            // 
            // dtpStopTime
            // 
            this.dtpStopTime.CustomFormat = "M/dd/yyyy h:mm:ss tt";
            this.dtpStopTime.Format = global::System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStopTime.Location = new global::System.Drawing.Point(121, 49);
            this.dtpStopTime.Name = "dtpStopTime";
            this.dtpStopTime.Size = new global::System.Drawing.Size(160, 20);
            this.dtpStopTime.TabIndex = 33;
            // 
            // lblStopTime
            // 
            this.lblStopTime.AutoSize = true;
            this.lblStopTime.Location = new global::System.Drawing.Point(11, 49);
            this.lblStopTime.Name = "lblStopTime";
            this.lblStopTime.Size = new global::System.Drawing.Size(55, 13);
            this.lblStopTime.TabIndex = 32;
            this.lblStopTime.Text = "Stop Time";
            // 
            // dtpStartTime
            // 
            this.dtpStartTime.CustomFormat = "M/dd/yyyy h:mm:ss tt";
            this.dtpStartTime.Format = global::System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartTime.Location = new global::System.Drawing.Point(121, 23);
            this.dtpStartTime.Name = "dtpStartTime";
            this.dtpStartTime.Size = new global::System.Drawing.Size(160, 20);
            this.dtpStartTime.TabIndex = 31;
            // 
            // lblStartTime
            // 
            this.lblStartTime.AutoSize = true;
            this.lblStartTime.Location = new global::System.Drawing.Point(11, 23);
            this.lblStartTime.Name = "lblStartTime";
            this.lblStartTime.Size = new global::System.Drawing.Size(55, 13);
            this.lblStartTime.TabIndex = 30;
            this.lblStartTime.Text = "Start Time";
            // 
            // chkUseUnassigned
            // 
            this.chkUseUnassigned.CheckAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            this.chkUseUnassigned.Location = new global::System.Drawing.Point(11, 75);
            this.chkUseUnassigned.Name = "chkUseUnassigned";
            this.chkUseUnassigned.Size = new global::System.Drawing.Size(268, 20);
            this.chkUseUnassigned.TabIndex = 29;
            this.chkUseUnassigned.Text = "Use Unassigned Comm Server";
            this.chkUseUnassigned.UseVisualStyleBackColor = true;
            // 
            // grpActions
            // 
            this.grpActions.Controls.Add(this.numTimeOfDayOffset);
            this.grpActions.Controls.Add(this.lblTimeOfDayOffset);
            this.grpActions.Controls.Add(this.chkSetPanelTime);
            this.grpActions.Location = new global::System.Drawing.Point(12, 261);
            this.grpActions.Name = "grpActions";
            this.grpActions.Size = new global::System.Drawing.Size(297, 89);
            this.grpActions.TabIndex = 33;
            this.grpActions.TabStop = false;
            // 
            // numTimeOfDayOffset
            // 
            this.numTimeOfDayOffset.Location = new global::System.Drawing.Point(207, 49);
            this.numTimeOfDayOffset.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numTimeOfDayOffset.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            -2147483648});
            this.numTimeOfDayOffset.Name = "numTimeOfDayOffset";
            this.numTimeOfDayOffset.Size = new global::System.Drawing.Size(72, 20);
            this.numTimeOfDayOffset.TabIndex = 39;
            // 
            // lblTimeOfDayOffset
            // 
            this.lblTimeOfDayOffset.AutoSize = true;
            this.lblTimeOfDayOffset.Location = new global::System.Drawing.Point(11, 49);
            this.lblTimeOfDayOffset.Name = "lblTimeOfDayOffset";
            this.lblTimeOfDayOffset.Size = new global::System.Drawing.Size(95, 13);
            this.lblTimeOfDayOffset.TabIndex = 38;
            this.lblTimeOfDayOffset.Text = "Time of Day Offset";
            // 
            // chkSetPanelTime
            // 
            this.chkSetPanelTime.CheckAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            this.chkSetPanelTime.Location = new global::System.Drawing.Point(11, 23);
            this.chkSetPanelTime.Name = "chkSetPanelTime";
            this.chkSetPanelTime.Size = new global::System.Drawing.Size(268, 20);
            this.chkSetPanelTime.TabIndex = 37;
            this.chkSetPanelTime.Text = "Set Panel Time";
            this.chkSetPanelTime.UseVisualStyleBackColor = true;
            // 
            // frmBatchSettings
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6, 13);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new global::System.Drawing.Size(435, 361);
            this.ControlBox = false;
            this.Controls.Add(this.grpActions);
            this.Controls.Add(this.grpJobOptions);
            this.Controls.Add(this.grpCommunications);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmBatchSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Batch Jobs Settings";
            this.grpCommunications.ResumeLayout(false);
            this.grpCommunications.PerformLayout();
            this.grpJobOptions.ResumeLayout(false);
            this.grpJobOptions.PerformLayout();
            this.grpActions.ResumeLayout(false);
            this.grpActions.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)( this.numTimeOfDayOffset)).EndInit();
            this.ResumeLayout(false);
        }
        private global::System.ComponentModel.IContainer components;
        internal global::System.Windows.Forms.Button btnOK;
        internal global::System.Windows.Forms.Button btnCancel;
        internal global::System.Windows.Forms.GroupBox grpCommunications;
        internal global::System.Windows.Forms.ComboBox cboRHR;
        internal global::System.Windows.Forms.Label lblRHR;

        internal global::System.Windows.Forms.Label lblCallType;
        internal global::System.Windows.Forms.ComboBox cboCallType;
        internal global::System.Windows.Forms.GroupBox grpJobOptions;
        internal global::System.Windows.Forms.CheckBox chkDiffTracking;
        internal global::System.Windows.Forms.DateTimePicker dtpStopTime;
        internal global::System.Windows.Forms.Label lblStopTime;
        internal global::System.Windows.Forms.DateTimePicker dtpStartTime;
        internal global::System.Windows.Forms.Label lblStartTime;
        internal global::System.Windows.Forms.CheckBox chkUseUnassigned;
        internal global::System.Windows.Forms.GroupBox grpActions;
        internal global::System.Windows.Forms.NumericUpDown numTimeOfDayOffset;
        internal global::System.Windows.Forms.Label lblTimeOfDayOffset;
        internal global::System.Windows.Forms.CheckBox chkSetPanelTime;
    }
}
