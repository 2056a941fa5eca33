using System;
using System.Drawing;
using System.Windows.Forms;

namespace EDUI
{
    /// <summary>
    /// Yes/No question before archiving or restoring accounts, with a check box that asks to
    /// delete the source accounts afterwards. DialogResult is Yes or No.
    /// </summary>
    public class frmArchiveMessage : Form
    {
        private System.ComponentModel.IContainer components = null;
        internal Label lblMessage;
        internal CheckBox chkDelete;
        internal Button btnYes;
        internal Button btnNo;

        public frmArchiveMessage(string message, string deleteText)
        {
            InitializeComponent();
            this.Font = SystemFonts.MessageBoxFont;
            this.Text = Application.ProductName;
            lblMessage.Text = message;
            chkDelete.Text = deleteText;
        }

        public bool DeleteAccounts
        {
            get { return chkDelete.Checked; }
        }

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
            this.lblMessage = new System.Windows.Forms.Label();
            this.chkDelete = new System.Windows.Forms.CheckBox();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // lblMessage
            //
            this.lblMessage.Location = new System.Drawing.Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(330, 36);
            //
            // chkDelete
            //
            this.chkDelete.Location = new System.Drawing.Point(12, 52);
            this.chkDelete.Name = "chkDelete";
            this.chkDelete.Size = new System.Drawing.Size(330, 24);
            this.chkDelete.TabIndex = 0;
            //
            // btnYes
            //
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.Location = new System.Drawing.Point(186, 86);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(75, 23);
            this.btnYes.TabIndex = 1;
            this.btnYes.Text = "&Yes";
            //
            // btnNo
            //
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Location = new System.Drawing.Point(267, 86);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(75, 23);
            this.btnNo.TabIndex = 2;
            this.btnNo.Text = "&No";
            //
            // frmArchiveMessage
            //
            this.AcceptButton = this.btnYes;
            this.CancelButton = this.btnNo;
            this.ClientSize = new System.Drawing.Size(354, 121);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.chkDelete);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.btnNo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmArchiveMessage";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
