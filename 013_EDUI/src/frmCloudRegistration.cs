using System;
using System.Drawing;
using System.Windows.Forms;

namespace EDUI
{
    /// <summary>
    /// Registers this installation with the cloud service under the given cloud login. On success
    /// the database option CloudRegistered is set to 1, which the firmware upgrade screens read.
    /// </summary>
    public class frmCloudRegistration : Form
    {
        private System.ComponentModel.IContainer components = null;
        internal Label lblUsername;
        internal TextBox txtUsername;
        internal Label lblPassword;
        internal TextBox txtPassword;
        internal Label lblStatus;
        internal Button btnRegister;
        internal Button btnClose;

        public frmCloudRegistration()
        {
            InitializeComponent();
            this.Font = SystemFonts.MessageBoxFont;
            int registered = 0;
            int.TryParse(Workflow.GetDBOption("CloudRegistered"), out registered);
            if (registered == 1)
            {
                lblStatus.Text = "This installation is registered.";
            }
        }

        protected __UIWorkFlow.__UIWorkFlow Workflow
        {
            get { return __UIWorkFlow.__UIWorkFlow.Instance; }
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                AdvisorSync sync = new AdvisorSync(Workflow.GetDBOption("ProductKey") ?? "", Workflow.GetDBOption("InstallationId") ?? "");
                if (sync.Register(txtUsername.Text, txtPassword.Text))
                {
                    Workflow.SetDBOption("CloudRegistered", "1");
                    lblStatus.Text = "This installation is registered.";
                }
                else
                {
                    lblStatus.Text = "Registration failed: " + sync.LastMessage;
                }
            }
            catch (Exception ex)
            {
                lblStatus.Text = "Registration failed: " + ex.Message;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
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
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnRegister = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // lblUsername
            //
            this.lblUsername.Location = new System.Drawing.Point(12, 15);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(90, 20);
            this.lblUsername.Text = "User name:";
            //
            // txtUsername
            //
            this.txtUsername.Location = new System.Drawing.Point(108, 12);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(220, 20);
            this.txtUsername.TabIndex = 0;
            //
            // lblPassword
            //
            this.lblPassword.Location = new System.Drawing.Point(12, 45);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(90, 20);
            this.lblPassword.Text = "Password:";
            //
            // txtPassword
            //
            this.txtPassword.Location = new System.Drawing.Point(108, 42);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(220, 20);
            this.txtPassword.TabIndex = 1;
            //
            // lblStatus
            //
            this.lblStatus.Location = new System.Drawing.Point(12, 72);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(316, 32);
            //
            // btnRegister
            //
            this.btnRegister.Location = new System.Drawing.Point(172, 110);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(75, 23);
            this.btnRegister.TabIndex = 2;
            this.btnRegister.Text = "Register";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            //
            // btnClose
            //
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(253, 110);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            //
            // frmCloudRegistration
            //
            this.AcceptButton = this.btnRegister;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(340, 145);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCloudRegistration";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Cloud Registration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
