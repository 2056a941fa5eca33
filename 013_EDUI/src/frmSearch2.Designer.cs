#pragma warning disable 1591

namespace EDUI
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmSearch2 : System.Windows.Forms.Form
    {
        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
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

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSearch2));
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.cboSearchIn = new System.Windows.Forms.ComboBox();
            this.txtRecords = new System.Windows.Forms.TextBox();
            this.lblSearch = new System.Windows.Forms.Label();
            this.lblSearchIn = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpSearch = new System.Windows.Forms.GroupBox();
            this.pnlSearchValue_ToDate1 = new System.Windows.Forms.Panel();
            this.pnlSearchValue_ToDate3 = new System.Windows.Forms.Panel();
            this.pnlSearchValue_ToDate2 = new System.Windows.Forms.Panel();
            this.pnlSearchValue1 = new System.Windows.Forms.Panel();
            this.cboSearchField3 = new System.Windows.Forms.ComboBox();
            this.chkSearchField3 = new System.Windows.Forms.CheckBox();
            this.cboSearchField2 = new System.Windows.Forms.ComboBox();
            this.chkSearchField2 = new System.Windows.Forms.CheckBox();
            this.cboSearchField1 = new System.Windows.Forms.ComboBox();
            this.chkSearchField1 = new System.Windows.Forms.CheckBox();
            this.lblSearchValue = new System.Windows.Forms.Label();
            this.lblSearchField = new System.Windows.Forms.Label();
            this.pnlSearchValue2 = new System.Windows.Forms.Panel();
            this.pnlSearchValue3 = new System.Windows.Forms.Panel();
            this.lblDateLabel1 = new System.Windows.Forms.Label();
            this.lblDateLabel2 = new System.Windows.Forms.Label();
            this.lblDateLabel3 = new System.Windows.Forms.Label();
            this.GroupBox1.SuspendLayout();
            this.grpSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupBox1
            // 
            this.GroupBox1.Controls.Add(this.cboSearchIn);
            this.GroupBox1.Controls.Add(this.txtRecords);
            this.GroupBox1.Controls.Add(this.lblSearch);
            this.GroupBox1.Controls.Add(this.lblSearchIn);
            this.GroupBox1.Location = new System.Drawing.Point(8, 0);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(511, 80);
            this.GroupBox1.TabIndex = 0;
            this.GroupBox1.TabStop = false;
            // 
            // cboSearchIn
            // 
            this.cboSearchIn.BackColor = System.Drawing.SystemColors.Window;
            this.cboSearchIn.Cursor = System.Windows.Forms.Cursors.Default;
            this.cboSearchIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSearchIn.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cboSearchIn.Location = new System.Drawing.Point(160, 16);
            this.cboSearchIn.Name = "cboSearchIn";
            this.cboSearchIn.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cboSearchIn.Size = new System.Drawing.Size(224, 23);
            this.cboSearchIn.TabIndex = 42;
            this.cboSearchIn.SelectedIndexChanged += new System.EventHandler(this.cboSearchIn_SelectedIndexChanged);
            // 
            // txtRecords
            // 
            this.txtRecords.AcceptsReturn = true;
            this.txtRecords.BackColor = System.Drawing.SystemColors.Window;
            this.txtRecords.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtRecords.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtRecords.Location = new System.Drawing.Point(320, 48);
            this.txtRecords.MaxLength = 0;
            this.txtRecords.Name = "txtRecords";
            this.txtRecords.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtRecords.Size = new System.Drawing.Size(64, 23);
            this.txtRecords.TabIndex = 37;
            this.txtRecords.Text = "500";
            this.txtRecords.TextChanged += new System.EventHandler(this.txtRecords_TextChanged);
            this.txtRecords.Validating += new System.ComponentModel.CancelEventHandler(this.txtRecords_Validating);
            // 
            // lblSearch
            // 
            this.lblSearch.BackColor = System.Drawing.SystemColors.Control;
            this.lblSearch.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblSearch.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSearch.Location = new System.Drawing.Point(8, 48);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblSearch.Size = new System.Drawing.Size(312, 24);
            this.lblSearch.TabIndex = 39;
            this.lblSearch.Text = "Number of records to retrieve:";
            // 
            // lblSearchIn
            // 
            this.lblSearchIn.AutoSize = true;
            this.lblSearchIn.Location = new System.Drawing.Point(8, 16);
            this.lblSearchIn.Name = "lblSearchIn";
            this.lblSearchIn.Size = new System.Drawing.Size(58, 15);
            this.lblSearchIn.TabIndex = 0;
            this.lblSearchIn.Text = "Search In:";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(328, 216);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 24);
            this.btnOK.TabIndex = 40;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(432, 216);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 24);
            this.btnCancel.TabIndex = 41;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpSearch
            // 
            this.grpSearch.Controls.Add(this.pnlSearchValue_ToDate1);
            this.grpSearch.Controls.Add(this.pnlSearchValue_ToDate3);
            this.grpSearch.Controls.Add(this.pnlSearchValue_ToDate2);
            this.grpSearch.Controls.Add(this.pnlSearchValue1);
            this.grpSearch.Controls.Add(this.cboSearchField3);
            this.grpSearch.Controls.Add(this.chkSearchField3);
            this.grpSearch.Controls.Add(this.cboSearchField2);
            this.grpSearch.Controls.Add(this.chkSearchField2);
            this.grpSearch.Controls.Add(this.cboSearchField1);
            this.grpSearch.Controls.Add(this.chkSearchField1);
            this.grpSearch.Controls.Add(this.lblSearchValue);
            this.grpSearch.Controls.Add(this.lblSearchField);
            this.grpSearch.Controls.Add(this.pnlSearchValue2);
            this.grpSearch.Controls.Add(this.pnlSearchValue3);
            this.grpSearch.Location = new System.Drawing.Point(8, 88);
            this.grpSearch.Name = "grpSearch";
            this.grpSearch.Size = new System.Drawing.Size(512, 120);
            this.grpSearch.TabIndex = 2;
            this.grpSearch.TabStop = false;
            this.grpSearch.Text = "Search Criteria (Select up to 3 fields)";
            // 
            // pnlSearchValue_ToDate1
            // 
            this.pnlSearchValue_ToDate1.Location = new System.Drawing.Point(389, 40);
            this.pnlSearchValue_ToDate1.Name = "pnlSearchValue_ToDate1";
            this.pnlSearchValue_ToDate1.Size = new System.Drawing.Size(115, 24);
            this.pnlSearchValue_ToDate1.TabIndex = 19;
            this.pnlSearchValue_ToDate1.Visible = false;
            // 
            // pnlSearchValue_ToDate3
            // 
            this.pnlSearchValue_ToDate3.Location = new System.Drawing.Point(388, 88);
            this.pnlSearchValue_ToDate3.Name = "pnlSearchValue_ToDate3";
            this.pnlSearchValue_ToDate3.Size = new System.Drawing.Size(115, 24);
            this.pnlSearchValue_ToDate3.TabIndex = 21;
            this.pnlSearchValue_ToDate3.Visible = false;
            // 
            // pnlSearchValue_ToDate2
            // 
            this.pnlSearchValue_ToDate2.Location = new System.Drawing.Point(388, 64);
            this.pnlSearchValue_ToDate2.Name = "pnlSearchValue_ToDate2";
            this.pnlSearchValue_ToDate2.Size = new System.Drawing.Size(115, 24);
            this.pnlSearchValue_ToDate2.TabIndex = 20;
            this.pnlSearchValue_ToDate2.Visible = false;
            // 
            // pnlSearchValue1
            // 
            this.pnlSearchValue1.Location = new System.Drawing.Point(232, 40);
            this.pnlSearchValue1.Name = "pnlSearchValue1";
            this.pnlSearchValue1.Size = new System.Drawing.Size(272, 24);
            this.pnlSearchValue1.TabIndex = 13;
            // 
            // cboSearchField3
            // 
            this.cboSearchField3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSearchField3.FormattingEnabled = true;
            this.cboSearchField3.Location = new System.Drawing.Point(32, 88);
            this.cboSearchField3.Name = "cboSearchField3";
            this.cboSearchField3.Size = new System.Drawing.Size(176, 23);
            this.cboSearchField3.TabIndex = 11;
            this.cboSearchField3.SelectedIndexChanged += new System.EventHandler(this.cboSearchField3_SelectedIndexChanged);
            // 
            // chkSearchField3
            // 
            this.chkSearchField3.AutoSize = true;
            this.chkSearchField3.Location = new System.Drawing.Point(8, 88);
            this.chkSearchField3.Name = "chkSearchField3";
            this.chkSearchField3.Size = new System.Drawing.Size(15, 14);
            this.chkSearchField3.TabIndex = 10;
            this.chkSearchField3.UseVisualStyleBackColor = true;
            // 
            // cboSearchField2
            // 
            this.cboSearchField2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSearchField2.FormattingEnabled = true;
            this.cboSearchField2.Location = new System.Drawing.Point(32, 64);
            this.cboSearchField2.Name = "cboSearchField2";
            this.cboSearchField2.Size = new System.Drawing.Size(176, 23);
            this.cboSearchField2.TabIndex = 8;
            this.cboSearchField2.SelectedIndexChanged += new System.EventHandler(this.cboSearchField2_SelectedIndexChanged);
            // 
            // chkSearchField2
            // 
            this.chkSearchField2.AutoSize = true;
            this.chkSearchField2.Location = new System.Drawing.Point(8, 64);
            this.chkSearchField2.Name = "chkSearchField2";
            this.chkSearchField2.Size = new System.Drawing.Size(15, 14);
            this.chkSearchField2.TabIndex = 7;
            this.chkSearchField2.UseVisualStyleBackColor = true;
            // 
            // cboSearchField1
            // 
            this.cboSearchField1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSearchField1.FormattingEnabled = true;
            this.cboSearchField1.Location = new System.Drawing.Point(32, 40);
            this.cboSearchField1.Name = "cboSearchField1";
            this.cboSearchField1.Size = new System.Drawing.Size(176, 23);
            this.cboSearchField1.TabIndex = 5;
            this.cboSearchField1.SelectedIndexChanged += new System.EventHandler(this.cboSearchField1_SelectedIndexChanged);
            // 
            // chkSearchField1
            // 
            this.chkSearchField1.AutoSize = true;
            this.chkSearchField1.Location = new System.Drawing.Point(8, 40);
            this.chkSearchField1.Name = "chkSearchField1";
            this.chkSearchField1.Size = new System.Drawing.Size(15, 14);
            this.chkSearchField1.TabIndex = 4;
            this.chkSearchField1.UseVisualStyleBackColor = true;
            // 
            // lblSearchValue
            // 
            this.lblSearchValue.AutoSize = true;
            this.lblSearchValue.Location = new System.Drawing.Point(232, 24);
            this.lblSearchValue.Name = "lblSearchValue";
            this.lblSearchValue.Size = new System.Drawing.Size(36, 15);
            this.lblSearchValue.TabIndex = 3;
            this.lblSearchValue.Text = "Value";
            // 
            // lblSearchField
            // 
            this.lblSearchField.AutoSize = true;
            this.lblSearchField.Location = new System.Drawing.Point(32, 24);
            this.lblSearchField.Name = "lblSearchField";
            this.lblSearchField.Size = new System.Drawing.Size(70, 15);
            this.lblSearchField.TabIndex = 2;
            this.lblSearchField.Text = "Search Field";
            // 
            // pnlSearchValue2
            // 
            this.pnlSearchValue2.Location = new System.Drawing.Point(232, 64);
            this.pnlSearchValue2.Name = "pnlSearchValue2";
            this.pnlSearchValue2.Size = new System.Drawing.Size(272, 24);
            this.pnlSearchValue2.TabIndex = 14;
            // 
            // pnlSearchValue3
            // 
            this.pnlSearchValue3.Location = new System.Drawing.Point(232, 88);
            this.pnlSearchValue3.Name = "pnlSearchValue3";
            this.pnlSearchValue3.Size = new System.Drawing.Size(272, 24);
            this.pnlSearchValue3.TabIndex = 15;
            // 
            // lblDateLabel1
            // 
            this.lblDateLabel1.AutoSize = true;
            this.lblDateLabel1.Location = new System.Drawing.Point(366, 133);
            this.lblDateLabel1.Name = "lblDateLabel1";
            this.lblDateLabel1.Size = new System.Drawing.Size(21, 15);
            this.lblDateLabel1.TabIndex = 24;
            this.lblDateLabel1.Text = "To";
            this.lblDateLabel1.Visible = false;
            // 
            // lblDateLabel2
            // 
            this.lblDateLabel2.AutoSize = true;
            this.lblDateLabel2.Location = new System.Drawing.Point(366, 157);
            this.lblDateLabel2.Name = "lblDateLabel2";
            this.lblDateLabel2.Size = new System.Drawing.Size(21, 15);
            this.lblDateLabel2.TabIndex = 42;
            this.lblDateLabel2.Text = "To";
            this.lblDateLabel2.Visible = false;
            // 
            // lblDateLabel3
            // 
            this.lblDateLabel3.AutoSize = true;
            this.lblDateLabel3.Location = new System.Drawing.Point(366, 181);
            this.lblDateLabel3.Name = "lblDateLabel3";
            this.lblDateLabel3.Size = new System.Drawing.Size(21, 15);
            this.lblDateLabel3.TabIndex = 43;
            this.lblDateLabel3.Text = "To";
            this.lblDateLabel3.Visible = false;
            // 
            // frmSearch2
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(525, 249);
            this.Controls.Add(this.lblDateLabel3);
            this.Controls.Add(this.lblDateLabel2);
            this.Controls.Add(this.lblDateLabel1);
            this.Controls.Add(this.grpSearch);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.GroupBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSearch2";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Search";
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox1.PerformLayout();
            this.grpSearch.ResumeLayout(false);
            this.grpSearch.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.GroupBox GroupBox1;
        internal System.Windows.Forms.Label lblSearchIn;
        public System.Windows.Forms.TextBox txtRecords;
        public System.Windows.Forms.Label lblSearch;
        internal System.Windows.Forms.Button btnCancel;
        internal System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.ComboBox cboSearchIn;
        internal System.Windows.Forms.GroupBox grpSearch;
        internal System.Windows.Forms.ComboBox cboSearchField3;
        internal System.Windows.Forms.CheckBox chkSearchField3;
        internal System.Windows.Forms.ComboBox cboSearchField2;
        internal System.Windows.Forms.CheckBox chkSearchField2;
        internal System.Windows.Forms.ComboBox cboSearchField1;
        internal System.Windows.Forms.CheckBox chkSearchField1;
        internal System.Windows.Forms.Label lblSearchValue;
        internal System.Windows.Forms.Label lblSearchField;
        internal System.Windows.Forms.Panel pnlSearchValue3;
        internal System.Windows.Forms.Panel pnlSearchValue2;
        internal System.Windows.Forms.Panel pnlSearchValue1;
        internal System.Windows.Forms.Panel pnlSearchValue_ToDate1;
        internal System.Windows.Forms.Panel pnlSearchValue_ToDate3;
        internal System.Windows.Forms.Panel pnlSearchValue_ToDate2;
        internal System.Windows.Forms.Label lblDateLabel1;
        internal System.Windows.Forms.Label lblDateLabel2;
        internal System.Windows.Forms.Label lblDateLabel3;
    }
}
#pragma warning restore 1591
