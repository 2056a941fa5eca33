namespace EDUI
{
    partial class AccountInfoControl2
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
            this.components = new System.ComponentModel.Container();
            this.lblAcctExtension = new System.Windows.Forms.Label();
            this.lblAcct = new System.Windows.Forms.Label();
            this.lblFolder = new System.Windows.Forms.Label();
            this.lblPanelVersion = new System.Windows.Forms.Label();
            this.lblLastModBy = new System.Windows.Forms.Label();
            this.lblInstallDate = new System.Windows.Forms.Label();
            this.cboFolder = new System.Windows.Forms.ComboBox();
            this.cboAcctExtension = new System.Windows.Forms.ComboBox();
            this.txtAcctNumber = new System.Windows.Forms.TextBox();
            this.txtPanelVersion = new System.Windows.Forms.TextBox();
            this.dtInstallDate = new System.Windows.Forms.DateTimePicker();
            this.txtLastModBy = new System.Windows.Forms.TextBox();
            this.txtSerialNumber = new System.Windows.Forms.TextBox();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.txtLastModDate = new System.Windows.Forms.TextBox();
            this.txtCreatedDate = new System.Windows.Forms.TextBox();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.lblComment = new System.Windows.Forms.Label();
            this.lblPanelPhone = new System.Windows.Forms.Label();
            this.lblCreatedDate = new System.Windows.Forms.Label();
            this.lblLastModDate = new System.Windows.Forms.Label();
            this.lblCreatedBy = new System.Windows.Forms.Label();
            this.txtPanelPhone = new System.Windows.Forms.TextBox();
            this.txtCreatedBy = new System.Windows.Forms.TextBox();
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.btnAdvanced = new System.Windows.Forms.Button();
            this.btnArmDisarm = new System.Windows.Forms.Button();
            this.txtEncryptionKey = new System.Windows.Forms.TextBox();
            this.lblEncryptionKey = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.GroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblAcctExtension
            // 
            this.lblAcctExtension.AutoSize = true;
            this.lblAcctExtension.Location = new System.Drawing.Point(8, 24);
            this.lblAcctExtension.Name = "lblAcctExtension";
            this.lblAcctExtension.Size = new System.Drawing.Size(66, 20);
            this.lblAcctExtension.TabIndex = 44;
            this.lblAcctExtension.Text = "AcctExtn";
            // 
            // lblAcct
            // 
            this.lblAcct.AutoSize = true;
            this.lblAcct.Location = new System.Drawing.Point(8, 64);
            this.lblAcct.Name = "lblAcct";
            this.lblAcct.Size = new System.Drawing.Size(38, 20);
            this.lblAcct.TabIndex = 45;
            this.lblAcct.Text = "Acct";
            // 
            // lblFolder
            // 
            this.lblFolder.AutoSize = true;
            this.lblFolder.Location = new System.Drawing.Point(8, 144);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new System.Drawing.Size(34, 20);
            this.lblFolder.TabIndex = 46;
            this.lblFolder.Text = "Fldr";
            // 
            // lblPanelVersion
            // 
            this.lblPanelVersion.AutoSize = true;
            this.lblPanelVersion.Location = new System.Drawing.Point(8, 104);
            this.lblPanelVersion.Name = "lblPanelVersion";
            this.lblPanelVersion.Size = new System.Drawing.Size(57, 20);
            this.lblPanelVersion.TabIndex = 47;
            this.lblPanelVersion.Text = "PnlVrsn";
            // 
            // lblLastModBy
            // 
            this.lblLastModBy.AutoSize = true;
            this.lblLastModBy.Location = new System.Drawing.Point(8, 224);
            this.lblLastModBy.Name = "lblLastModBy";
            this.lblLastModBy.Size = new System.Drawing.Size(74, 20);
            this.lblLastModBy.TabIndex = 49;
            this.lblLastModBy.Text = "LstModBy";
            // 
            // lblInstallDate
            // 
            this.lblInstallDate.AutoSize = true;
            this.lblInstallDate.Location = new System.Drawing.Point(8, 184);
            this.lblInstallDate.Name = "lblInstallDate";
            this.lblInstallDate.Size = new System.Drawing.Size(68, 20);
            this.lblInstallDate.TabIndex = 48;
            this.lblInstallDate.Text = "InstlDate";
            // 
            // cboFolder
            // 
            this.cboFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFolder.FormattingEnabled = true;
            this.cboFolder.Location = new System.Drawing.Point(236, 144);
            this.cboFolder.Name = "cboFolder";
            this.cboFolder.Size = new System.Drawing.Size(216, 28);
            this.cboFolder.TabIndex = 55;
            // 
            // cboAcctExtension
            // 
            this.cboAcctExtension.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAcctExtension.FormattingEnabled = true;
            this.cboAcctExtension.Location = new System.Drawing.Point(236, 24);
            this.cboAcctExtension.Name = "cboAcctExtension";
            this.cboAcctExtension.Size = new System.Drawing.Size(216, 28);
            this.cboAcctExtension.TabIndex = 50;
            // 
            // txtAcctNumber
            // 
            this.txtAcctNumber.Location = new System.Drawing.Point(236, 64);
            this.txtAcctNumber.Name = "txtAcctNumber";
            this.txtAcctNumber.Size = new System.Drawing.Size(216, 27);
            this.txtAcctNumber.TabIndex = 51;
            // 
            // txtPanelVersion
            // 
            this.txtPanelVersion.Location = new System.Drawing.Point(236, 104);
            this.txtPanelVersion.Name = "txtPanelVersion";
            this.txtPanelVersion.Size = new System.Drawing.Size(216, 27);
            this.txtPanelVersion.TabIndex = 52;
            // 
            // dtInstallDate
            // 
            this.dtInstallDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtInstallDate.Location = new System.Drawing.Point(236, 184);
            this.dtInstallDate.Name = "dtInstallDate";
            this.dtInstallDate.Size = new System.Drawing.Size(216, 27);
            this.dtInstallDate.TabIndex = 53;
            // 
            // txtLastModBy
            // 
            this.txtLastModBy.Location = new System.Drawing.Point(236, 224);
            this.txtLastModBy.Name = "txtLastModBy";
            this.txtLastModBy.Size = new System.Drawing.Size(216, 27);
            this.txtLastModBy.TabIndex = 54;
            // 
            // txtSerialNumber
            // 
            this.txtSerialNumber.Location = new System.Drawing.Point(658, 224);
            this.txtSerialNumber.Name = "txtSerialNumber";
            this.txtSerialNumber.Size = new System.Drawing.Size(216, 27);
            this.txtSerialNumber.TabIndex = 73;
            this.txtSerialNumber.Visible = false;
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.AutoSize = true;
            this.lblSerialNumber.Location = new System.Drawing.Point(477, 224);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(78, 20);
            this.lblSerialNumber.TabIndex = 72;
            this.lblSerialNumber.Text = "SerialNum";
            this.lblSerialNumber.Visible = false;
            // 
            // txtLastModDate
            // 
            this.txtLastModDate.Location = new System.Drawing.Point(658, 24);
            this.txtLastModDate.Name = "txtLastModDate";
            this.txtLastModDate.ReadOnly = true;
            this.txtLastModDate.Size = new System.Drawing.Size(216, 27);
            this.txtLastModDate.TabIndex = 71;
            // 
            // txtCreatedDate
            // 
            this.txtCreatedDate.Location = new System.Drawing.Point(658, 104);
            this.txtCreatedDate.Name = "txtCreatedDate";
            this.txtCreatedDate.ReadOnly = true;
            this.txtCreatedDate.Size = new System.Drawing.Size(216, 27);
            this.txtCreatedDate.TabIndex = 70;
            // 
            // txtComment
            // 
            this.txtComment.Location = new System.Drawing.Point(658, 184);
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new System.Drawing.Size(216, 27);
            this.txtComment.TabIndex = 69;
            // 
            // lblComment
            // 
            this.lblComment.AutoSize = true;
            this.lblComment.Location = new System.Drawing.Point(477, 184);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(57, 20);
            this.lblComment.TabIndex = 68;
            this.lblComment.Text = "Cmmnt";
            // 
            // lblPanelPhone
            // 
            this.lblPanelPhone.AutoSize = true;
            this.lblPanelPhone.Location = new System.Drawing.Point(477, 144);
            this.lblPanelPhone.Name = "lblPanelPhone";
            this.lblPanelPhone.Size = new System.Drawing.Size(70, 20);
            this.lblPanelPhone.TabIndex = 67;
            this.lblPanelPhone.Text = "PnlPhone";
            // 
            // lblCreatedDate
            // 
            this.lblCreatedDate.AutoSize = true;
            this.lblCreatedDate.Location = new System.Drawing.Point(477, 104);
            this.lblCreatedDate.Name = "lblCreatedDate";
            this.lblCreatedDate.Size = new System.Drawing.Size(69, 20);
            this.lblCreatedDate.TabIndex = 66;
            this.lblCreatedDate.Text = "CrtdDate";
            // 
            // lblLastModDate
            // 
            this.lblLastModDate.AutoSize = true;
            this.lblLastModDate.Location = new System.Drawing.Point(477, 24);
            this.lblLastModDate.Name = "lblLastModDate";
            this.lblLastModDate.Size = new System.Drawing.Size(90, 20);
            this.lblLastModDate.TabIndex = 65;
            this.lblLastModDate.Text = "LstModDate";
            // 
            // lblCreatedBy
            // 
            this.lblCreatedBy.AutoSize = true;
            this.lblCreatedBy.Location = new System.Drawing.Point(477, 64);
            this.lblCreatedBy.Name = "lblCreatedBy";
            this.lblCreatedBy.Size = new System.Drawing.Size(57, 20);
            this.lblCreatedBy.TabIndex = 64;
            this.lblCreatedBy.Text = "Crtd By";
            // 
            // txtPanelPhone
            // 
            this.txtPanelPhone.Location = new System.Drawing.Point(658, 144);
            this.txtPanelPhone.MaxLength = 24;
            this.txtPanelPhone.Name = "txtPanelPhone";
            this.txtPanelPhone.Size = new System.Drawing.Size(216, 27);
            this.txtPanelPhone.TabIndex = 63;
            // 
            // txtCreatedBy
            // 
            this.txtCreatedBy.Location = new System.Drawing.Point(658, 64);
            this.txtCreatedBy.Name = "txtCreatedBy";
            this.txtCreatedBy.ReadOnly = true;
            this.txtCreatedBy.Size = new System.Drawing.Size(216, 27);
            this.txtCreatedBy.TabIndex = 62;
            // 
            // GroupBox1
            // 
            this.GroupBox1.Controls.Add(this.btnAdvanced);
            this.GroupBox1.Controls.Add(this.btnArmDisarm);
            this.GroupBox1.Location = new System.Drawing.Point(12, 280);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(440, 70);
            this.GroupBox1.TabIndex = 74;
            this.GroupBox1.TabStop = false;
            this.GroupBox1.Text = "Online Options";
            this.GroupBox1.Visible = false;
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.Location = new System.Drawing.Point(56, 26);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(135, 24);
            this.btnAdvanced.TabIndex = 57;
            this.btnAdvanced.Text = "Advanced...";
            this.btnAdvanced.UseVisualStyleBackColor = true;
            this.btnAdvanced.Visible = false;
            // 
            // btnArmDisarm
            // 
            this.btnArmDisarm.Location = new System.Drawing.Point(245, 26);
            this.btnArmDisarm.Name = "btnArmDisarm";
            this.btnArmDisarm.Size = new System.Drawing.Size(135, 24);
            this.btnArmDisarm.TabIndex = 58;
            this.btnArmDisarm.Text = "Arm/Disarm...";
            this.btnArmDisarm.UseVisualStyleBackColor = true;
            this.btnArmDisarm.Visible = false;
            // 
            // txtEncryptionKey
            // 
            this.txtEncryptionKey.Location = new System.Drawing.Point(658, 264);
            this.txtEncryptionKey.Name = "txtEncryptionKey";
            this.txtEncryptionKey.Size = new System.Drawing.Size(216, 27);
            this.txtEncryptionKey.TabIndex = 76;
            this.txtEncryptionKey.Visible = false;
            // 
            // lblEncryptionKey
            // 
            this.lblEncryptionKey.Location = new System.Drawing.Point(477, 264);
            this.lblEncryptionKey.Name = "lblEncryptionKey";
            this.lblEncryptionKey.Size = new System.Drawing.Size(175, 76);
            this.lblEncryptionKey.TabIndex = 75;
            this.lblEncryptionKey.Text = "Encryption Key/        Downloader Password";
            this.lblEncryptionKey.Visible = false;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 1000;
            this.toolTip1.ReshowDelay = 1000;
            this.toolTip1.ShowAlways = true;
            // 
            // AccountInfoControl2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.txtEncryptionKey);
            this.Controls.Add(this.lblEncryptionKey);
            this.Controls.Add(this.GroupBox1);
            this.Controls.Add(this.txtSerialNumber);
            this.Controls.Add(this.lblSerialNumber);
            this.Controls.Add(this.txtLastModDate);
            this.Controls.Add(this.txtCreatedDate);
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.lblPanelPhone);
            this.Controls.Add(this.lblCreatedDate);
            this.Controls.Add(this.lblLastModDate);
            this.Controls.Add(this.lblCreatedBy);
            this.Controls.Add(this.txtPanelPhone);
            this.Controls.Add(this.txtCreatedBy);
            this.Controls.Add(this.cboFolder);
            this.Controls.Add(this.cboAcctExtension);
            this.Controls.Add(this.txtAcctNumber);
            this.Controls.Add(this.txtPanelVersion);
            this.Controls.Add(this.dtInstallDate);
            this.Controls.Add(this.txtLastModBy);
            this.Controls.Add(this.lblAcctExtension);
            this.Controls.Add(this.lblAcct);
            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.lblPanelVersion);
            this.Controls.Add(this.lblLastModBy);
            this.Controls.Add(this.lblInstallDate);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AccountInfoControl2";
            this.Size = new System.Drawing.Size(947, 357);
            this.Load += new System.EventHandler(this.AccountInfoControl2_Load);
            this.GroupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        internal System.Windows.Forms.Label lblAcctExtension;
        internal System.Windows.Forms.Label lblAcct;
        internal System.Windows.Forms.Label lblFolder;
        internal System.Windows.Forms.Label lblPanelVersion;
        internal System.Windows.Forms.Label lblLastModBy;
        internal System.Windows.Forms.Label lblInstallDate;
        internal System.Windows.Forms.ComboBox cboFolder;
        internal System.Windows.Forms.ComboBox cboAcctExtension;
        internal System.Windows.Forms.TextBox txtAcctNumber;
        internal System.Windows.Forms.TextBox txtPanelVersion;
        internal System.Windows.Forms.DateTimePicker dtInstallDate;
        internal System.Windows.Forms.TextBox txtLastModBy;
        internal System.Windows.Forms.TextBox txtSerialNumber;
        internal System.Windows.Forms.Label lblSerialNumber;
        internal System.Windows.Forms.TextBox txtLastModDate;
        internal System.Windows.Forms.TextBox txtCreatedDate;
        internal System.Windows.Forms.TextBox txtComment;
        internal System.Windows.Forms.Label lblComment;
        internal System.Windows.Forms.Label lblPanelPhone;
        internal System.Windows.Forms.Label lblCreatedDate;
        internal System.Windows.Forms.Label lblLastModDate;
        internal System.Windows.Forms.Label lblCreatedBy;
        internal System.Windows.Forms.TextBox txtPanelPhone;
        internal System.Windows.Forms.TextBox txtCreatedBy;
        internal System.Windows.Forms.GroupBox GroupBox1;
        internal System.Windows.Forms.Button btnAdvanced;
        internal System.Windows.Forms.Button btnArmDisarm;
        internal System.Windows.Forms.TextBox txtEncryptionKey;
        internal System.Windows.Forms.Label lblEncryptionKey;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
