namespace E4CommServer
{
    partial class frmNewModem
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.GroupBox grpNewModem;
        private System.Windows.Forms.Label lblDialSuffix;
        private System.Windows.Forms.Label lblPreamble;
        private System.Windows.Forms.Label lblInitString;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtInitString;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblPause;
        private System.Windows.Forms.Label lblRHR;
        private System.Windows.Forms.NumericUpDown numRHR;
        private System.Windows.Forms.NumericUpDown numPauseBetweenCalls;
        private System.Windows.Forms.NumericUpDown numPreamble;
        private System.Windows.Forms.TextBox txtDialSuffix;
        private System.Windows.Forms.GroupBox grpDetectModem;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.ComboBox cboPort;
        private System.Windows.Forms.Button btnDetectModem;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.ComboBox cboModemNames;
        private System.Windows.Forms.Button btnTestInitString;
        private System.Windows.Forms.Button btnDeleteModem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNewModem));
            this.grpNewModem = new System.Windows.Forms.GroupBox();
            this.btnDeleteModem = new System.Windows.Forms.Button();
            this.cboModemNames = new System.Windows.Forms.ComboBox();
            this.btnTestInitString = new System.Windows.Forms.Button();
            this.txtDialSuffix = new System.Windows.Forms.TextBox();
            this.numRHR = new System.Windows.Forms.NumericUpDown();
            this.numPauseBetweenCalls = new System.Windows.Forms.NumericUpDown();
            this.numPreamble = new System.Windows.Forms.NumericUpDown();
            this.lblPause = new System.Windows.Forms.Label();
            this.lblRHR = new System.Windows.Forms.Label();
            this.lblDialSuffix = new System.Windows.Forms.Label();
            this.lblPreamble = new System.Windows.Forms.Label();
            this.lblInitString = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.txtInitString = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpDetectModem = new System.Windows.Forms.GroupBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.cboPort = new System.Windows.Forms.ComboBox();
            this.btnDetectModem = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.grpNewModem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRHR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPauseBetweenCalls)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPreamble)).BeginInit();
            this.grpDetectModem.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpNewModem
            // 
            this.grpNewModem.Controls.Add(this.btnDeleteModem);
            this.grpNewModem.Controls.Add(this.cboModemNames);
            this.grpNewModem.Controls.Add(this.btnTestInitString);
            this.grpNewModem.Controls.Add(this.txtDialSuffix);
            this.grpNewModem.Controls.Add(this.numRHR);
            this.grpNewModem.Controls.Add(this.numPauseBetweenCalls);
            this.grpNewModem.Controls.Add(this.numPreamble);
            this.grpNewModem.Controls.Add(this.lblPause);
            this.grpNewModem.Controls.Add(this.lblRHR);
            this.grpNewModem.Controls.Add(this.lblDialSuffix);
            this.grpNewModem.Controls.Add(this.lblPreamble);
            this.grpNewModem.Controls.Add(this.lblInitString);
            this.grpNewModem.Controls.Add(this.lblName);
            this.grpNewModem.Controls.Add(this.txtInitString);
            this.grpNewModem.Location = new System.Drawing.Point(12, 12);
            this.grpNewModem.Name = "grpNewModem";
            this.grpNewModem.Size = new System.Drawing.Size(524, 152);
            this.grpNewModem.TabIndex = 0;
            this.grpNewModem.TabStop = false;
            this.grpNewModem.Text = "Modem Properties";
            // 
            // btnDeleteModem
            // 
            this.btnDeleteModem.Location = new System.Drawing.Point(472, 24);
            this.btnDeleteModem.Name = "btnDeleteModem";
            this.btnDeleteModem.Size = new System.Drawing.Size(48, 24);
            this.btnDeleteModem.TabIndex = 9;
            this.btnDeleteModem.Text = "Delete";
            this.btnDeleteModem.UseVisualStyleBackColor = true;
            this.btnDeleteModem.Click += new System.EventHandler(this.btnDeleteModem_Click);
            // 
            // cboModemNames
            // 
            this.cboModemNames.FormattingEnabled = true;
            this.cboModemNames.Location = new System.Drawing.Point(160, 24);
            this.cboModemNames.Name = "cboModemNames";
            this.cboModemNames.Size = new System.Drawing.Size(304, 23);
            this.cboModemNames.TabIndex = 16;
            this.cboModemNames.SelectedIndexChanged += new System.EventHandler(this.cboModemNames_SelectedIndexChanged);
            this.cboModemNames.Validating += new System.ComponentModel.CancelEventHandler(this.cboModemNames_Validating);
            // 
            // btnTestInitString
            // 
            this.btnTestInitString.Location = new System.Drawing.Point(472, 56);
            this.btnTestInitString.Name = "btnTestInitString";
            this.btnTestInitString.Size = new System.Drawing.Size(48, 24);
            this.btnTestInitString.TabIndex = 8;
            this.btnTestInitString.Text = "Test";
            this.btnTestInitString.UseVisualStyleBackColor = true;
            this.btnTestInitString.Click += new System.EventHandler(this.btnTestInitString_Click);
            // 
            // txtDialSuffix
            // 
            this.txtDialSuffix.Location = new System.Drawing.Point(400, 120);
            this.txtDialSuffix.Name = "txtDialSuffix";
            this.txtDialSuffix.Size = new System.Drawing.Size(60, 23);
            this.txtDialSuffix.TabIndex = 14;
            this.txtDialSuffix.Validating += new System.ComponentModel.CancelEventHandler(this.txtDialSuffix_Validating);
            // 
            // numRHR
            // 
            this.numRHR.Location = new System.Drawing.Point(160, 88);
            this.numRHR.Name = "numRHR";
            this.numRHR.Size = new System.Drawing.Size(60, 23);
            this.numRHR.TabIndex = 12;
            this.numRHR.Validating += new System.ComponentModel.CancelEventHandler(this.numRHR_Validating);
            // 
            // numPauseBetweenCalls
            // 
            this.numPauseBetweenCalls.Location = new System.Drawing.Point(400, 88);
            this.numPauseBetweenCalls.Name = "numPauseBetweenCalls";
            this.numPauseBetweenCalls.Size = new System.Drawing.Size(60, 23);
            this.numPauseBetweenCalls.TabIndex = 11;
            this.numPauseBetweenCalls.Validating += new System.ComponentModel.CancelEventHandler(this.numPauseBetweenCalls_Validating);
            // 
            // numPreamble
            // 
            this.numPreamble.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numPreamble.Location = new System.Drawing.Point(160, 120);
            this.numPreamble.Name = "numPreamble";
            this.numPreamble.Size = new System.Drawing.Size(60, 23);
            this.numPreamble.TabIndex = 10;
            this.numPreamble.Validating += new System.ComponentModel.CancelEventHandler(this.numPreamble_Validating);
            // 
            // lblPause
            // 
            this.lblPause.AutoSize = true;
            this.lblPause.Location = new System.Drawing.Point(248, 88);
            this.lblPause.Name = "lblPause";
            this.lblPause.Size = new System.Drawing.Size(114, 15);
            this.lblPause.TabIndex = 8;
            this.lblPause.Text = "Pause Between Calls";
            // 
            // lblRHR
            // 
            this.lblRHR.AutoSize = true;
            this.lblRHR.Location = new System.Drawing.Point(8, 88);
            this.lblRHR.Name = "lblRHR";
            this.lblRHR.Size = new System.Drawing.Size(128, 15);
            this.lblRHR.TabIndex = 7;
            this.lblRHR.Text = "R/H/R time to first ring";
            // 
            // lblDialSuffix
            // 
            this.lblDialSuffix.AutoSize = true;
            this.lblDialSuffix.Location = new System.Drawing.Point(248, 120);
            this.lblDialSuffix.Name = "lblDialSuffix";
            this.lblDialSuffix.Size = new System.Drawing.Size(59, 15);
            this.lblDialSuffix.TabIndex = 6;
            this.lblDialSuffix.Text = "Dial Suffix";
            // 
            // lblPreamble
            // 
            this.lblPreamble.AutoSize = true;
            this.lblPreamble.Location = new System.Drawing.Point(8, 120);
            this.lblPreamble.Name = "lblPreamble";
            this.lblPreamble.Size = new System.Drawing.Size(57, 15);
            this.lblPreamble.TabIndex = 5;
            this.lblPreamble.Text = "Preamble";
            // 
            // lblInitString
            // 
            this.lblInitString.AutoSize = true;
            this.lblInitString.Location = new System.Drawing.Point(8, 56);
            this.lblInitString.Name = "lblInitString";
            this.lblInitString.Size = new System.Drawing.Size(105, 15);
            this.lblInitString.TabIndex = 4;
            this.lblInitString.Text = "Initialization String";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(8, 24);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(84, 15);
            this.lblName.TabIndex = 3;
            this.lblName.Text = "Modem Name";
            // 
            // txtInitString
            // 
            this.txtInitString.Location = new System.Drawing.Point(160, 56);
            this.txtInitString.Name = "txtInitString";
            this.txtInitString.Size = new System.Drawing.Size(304, 23);
            this.txtInitString.TabIndex = 2;
            this.txtInitString.Validating += new System.ComponentModel.CancelEventHandler(this.txtInitString_Validating);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(344, 256);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 24);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "Save";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(448, 256);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 24);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpDetectModem
            // 
            this.grpDetectModem.Controls.Add(this.lblPort);
            this.grpDetectModem.Controls.Add(this.cboPort);
            this.grpDetectModem.Controls.Add(this.btnDetectModem);
            this.grpDetectModem.Location = new System.Drawing.Point(12, 179);
            this.grpDetectModem.Name = "grpDetectModem";
            this.grpDetectModem.Size = new System.Drawing.Size(524, 63);
            this.grpDetectModem.TabIndex = 4;
            this.grpDetectModem.TabStop = false;
            this.grpDetectModem.Text = "Hardware Detection";
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(8, 24);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(76, 15);
            this.lblPort.TabIndex = 6;
            this.lblPort.Text = "Port Number";
            // 
            // cboPort
            // 
            this.cboPort.FormattingEnabled = true;
            this.cboPort.Location = new System.Drawing.Point(160, 24);
            this.cboPort.Name = "cboPort";
            this.cboPort.Size = new System.Drawing.Size(60, 23);
            this.cboPort.TabIndex = 5;
            // 
            // btnDetectModem
            // 
            this.btnDetectModem.Location = new System.Drawing.Point(392, 24);
            this.btnDetectModem.Name = "btnDetectModem";
            this.btnDetectModem.Size = new System.Drawing.Size(96, 24);
            this.btnDetectModem.TabIndex = 4;
            this.btnDetectModem.Text = "Detect Modem";
            this.btnDetectModem.UseVisualStyleBackColor = true;
            this.btnDetectModem.Click += new System.EventHandler(this.btnDetectModem_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Image = global::E4CommServer.Properties.Resources._109_AllAnnotations_Help_16x16_72;
            this.btnHelp.Location = new System.Drawing.Point(16, 256);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(32, 24);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // frmNewModem
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(548, 291);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.grpDetectModem);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpNewModem);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNewModem";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add New Modem";
            this.grpNewModem.ResumeLayout(false);
            this.grpNewModem.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRHR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPauseBetweenCalls)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPreamble)).EndInit();
            this.grpDetectModem.ResumeLayout(false);
            this.grpDetectModem.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
