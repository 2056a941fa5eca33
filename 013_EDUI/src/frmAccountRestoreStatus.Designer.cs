using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
namespace EDUI
{
    public partial class frmAccountRestoreStatus
    {
        private IContainer components;
        internal DataGridView dgvAccountRestore;
        internal Button btnClose;
        internal DataGridViewTextBoxColumn DataGridViewTextBoxColumn1;
        internal DataGridViewTextBoxColumn DataGridViewTextBoxColumn2;
        internal DataGridViewTextBoxColumn DataGridViewTextBoxColumn3;
        internal DataGridViewTextBoxColumn DataGridViewTextBoxColumn4;
        internal DataGridViewTextBoxColumn DataGridViewTextBoxColumn5;
        internal Button btnCopy;
        internal DataGridViewTextBoxColumn AccountExtension;
        internal DataGridViewTextBoxColumn AccountNumber;
        internal DataGridViewTextBoxColumn PanelType;
        internal DataGridViewTextBoxColumn Status;
        internal DataGridViewTextBoxColumn Description;

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            DataGridViewCellStyle alternatingRowStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
            this.dgvAccountRestore = new DataGridView();
            this.AccountExtension = new DataGridViewTextBoxColumn();
            this.AccountNumber = new DataGridViewTextBoxColumn();
            this.PanelType = new DataGridViewTextBoxColumn();
            this.Status = new DataGridViewTextBoxColumn();
            this.Description = new DataGridViewTextBoxColumn();
            this.btnClose = new Button();
            this.btnCopy = new Button();
            this.DataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)this.dgvAccountRestore).BeginInit();
            this.SuspendLayout();
            //
            // dgvAccountRestore
            //
            this.dgvAccountRestore.AllowUserToAddRows = false;
            this.dgvAccountRestore.AllowUserToDeleteRows = false;
            this.dgvAccountRestore.AllowUserToResizeRows = false;
            alternatingRowStyle.BackColor = Color.LemonChiffon;
            this.dgvAccountRestore.AlternatingRowsDefaultCellStyle = alternatingRowStyle;
            this.dgvAccountRestore.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.BackColor = SystemColors.Control;
            columnHeaderStyle.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            columnHeaderStyle.ForeColor = SystemColors.WindowText;
            columnHeaderStyle.Padding = new Padding(2);
            columnHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = DataGridViewTriState.False;
            this.dgvAccountRestore.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            this.dgvAccountRestore.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAccountRestore.Columns.AddRange(new DataGridViewColumn[] { this.AccountExtension, this.AccountNumber, this.PanelType, this.Status, this.Description });
            this.dgvAccountRestore.Location = new Point(1, 5);
            this.dgvAccountRestore.Name = "dgvAccountRestore";
            this.dgvAccountRestore.ReadOnly = true;
            this.dgvAccountRestore.RowHeadersVisible = false;
            this.dgvAccountRestore.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvAccountRestore.Size = new Size(844, 390);
            this.dgvAccountRestore.TabIndex = 0;
            //
            // AccountExtension
            //
            this.AccountExtension.HeaderText = "Account Extension";
            this.AccountExtension.Name = "AccountExtension";
            this.AccountExtension.ReadOnly = true;
            this.AccountExtension.Width = 130;
            //
            // AccountNumber
            //
            this.AccountNumber.HeaderText = "Account Number";
            this.AccountNumber.Name = "AccountNumber";
            this.AccountNumber.ReadOnly = true;
            //
            // PanelType
            //
            this.PanelType.HeaderText = "Panel Type";
            this.PanelType.Name = "PanelType";
            this.PanelType.ReadOnly = true;
            //
            // Status
            //
            this.Status.HeaderText = "Status";
            this.Status.Name = "Status";
            this.Status.ReadOnly = true;
            //
            // Description
            //
            this.Description.HeaderText = "Description";
            this.Description.Name = "Description";
            this.Description.ReadOnly = true;
            this.Description.Width = 400;
            //
            // btnClose
            //
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Location = new Point(752, 400);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(88, 24);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            //
            // btnCopy
            //
            this.btnCopy.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCopy.Location = new Point(640, 400);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new Size(96, 24);
            this.btnCopy.TabIndex = 2;
            this.btnCopy.Text = "Copy Data";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new EventHandler(this.btncopy_Click);
            //
            // DataGridViewTextBoxColumn1
            //
            this.DataGridViewTextBoxColumn1.HeaderText = "Account Number";
            this.DataGridViewTextBoxColumn1.Name = "DataGridViewTextBoxColumn1";
            this.DataGridViewTextBoxColumn1.ReadOnly = true;
            //
            // DataGridViewTextBoxColumn2
            //
            this.DataGridViewTextBoxColumn2.HeaderText = "Account Extension";
            this.DataGridViewTextBoxColumn2.Name = "DataGridViewTextBoxColumn2";
            this.DataGridViewTextBoxColumn2.ReadOnly = true;
            this.DataGridViewTextBoxColumn2.Width = 130;
            //
            // DataGridViewTextBoxColumn3
            //
            this.DataGridViewTextBoxColumn3.HeaderText = "Panel Type";
            this.DataGridViewTextBoxColumn3.Name = "DataGridViewTextBoxColumn3";
            this.DataGridViewTextBoxColumn3.ReadOnly = true;
            //
            // DataGridViewTextBoxColumn4
            //
            this.DataGridViewTextBoxColumn4.HeaderText = "Status";
            this.DataGridViewTextBoxColumn4.Name = "DataGridViewTextBoxColumn4";
            this.DataGridViewTextBoxColumn4.ReadOnly = true;
            //
            // DataGridViewTextBoxColumn5
            //
            this.DataGridViewTextBoxColumn5.HeaderText = "Description";
            this.DataGridViewTextBoxColumn5.Name = "DataGridViewTextBoxColumn5";
            this.DataGridViewTextBoxColumn5.ReadOnly = true;
            this.DataGridViewTextBoxColumn5.Width = 400;
            //
            // frmAccountRestoreStatus
            //
            this.AutoScaleDimensions = new SizeF(7f, 15f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(848, 428);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.dgvAccountRestore);
            this.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAccountRestoreStatus";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Account Restore Status";
            ((ISupportInitialize)this.dgvAccountRestore).EndInit();
            this.ResumeLayout(false);
        }
    }
}
