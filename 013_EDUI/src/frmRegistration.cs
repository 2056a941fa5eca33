/*
 * Shows a registration dialog that builds a license request for the current computer and offers to
 * email it, then accepts a returned license file. The constructor fills a license object with
 * machine name, user domain, application tag and major.minor product version. It serializes that
 * object, encodes it as Base64 and places it between begin and end marker lines in a read-only
 * text box. The email and copy handlers read that text box. The Register handler parses the chosen
 * file. A database license is handed to the workflow singleton. A per-computer license is checked
 * against this machine and this version, then the executable is relaunched with a /register
 * argument, elevated when needed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using System.IO;
using System.Security.Principal;

using Microsoft.VisualBasic.CompilerServices;

using CommonTools;
using CommonObjects;

namespace EDUI
{
    public partial class frmPrintAccount2 : Form
    {
    }

    [DesignerGenerated]
    public class frmRegistration : Form
    {
 

        #region "Constructors"
        public frmRegistration()
        {     
            this.InitializeComponent();
            // Runs after InitializeComponent, so the system message-box font replaces the Segoe UI
            // font set by the designer.
            this.Font = SystemFonts.MessageBoxFont;
            // Must come after InitializeComponent, because it writes to controls that are created
            // there.
            this.LocalizeStrings();

            CommonTools.EDSLicense license = new CommonTools.EDSLicense();
 
            license.MachineName = Environment.MachineName;
            license.Domain = Environment.UserDomainName;
            license.Application = "EDUI";
            license.PerComputer = true;
            license.Version = new Version(Application.ProductVersion).ToString(2);
 

            MemoryStream memoryStream = new MemoryStream();
            CommonObjects.SerializationHelper.Serialize(memoryStream, license);
            memoryStream.Seek((long)0, SeekOrigin.Begin);
 

            string licenseData = "---------- BEGIN ENTERPRISE DOWNLOADER LICENSE ----------";
            licenseData = licenseData + Environment.NewLine;
            licenseData = licenseData + Environment.NewLine;
            // InsertLineBreaks wraps the Base64 every 76 characters, and the text box shows those
            // lines unwrapped with both scroll bars.
            licenseData = licenseData + Convert.ToBase64String(memoryStream.ToArray(), Base64FormattingOptions.InsertLineBreaks);
            licenseData = licenseData + Environment.NewLine;
            licenseData = licenseData + Environment.NewLine;
            licenseData = licenseData + "---------- END ENTERPRISE DOWNLOADER LICENSE ----------";

            this.txtRegistrationInfo.Text = licenseData;
        }
        #endregion

        #region "IDE Form handling codes"
        /// <summary>
        /// base.Dispose sits in the finally block, so the form is still disposed if disposing the
        /// components throws.
        /// </summary>
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (this.components != null))
                {
                    this.components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmRegistration));
            this.lblInfo1 = new System.Windows.Forms.Label();
            this.txtRegistrationInfo = new System.Windows.Forms.TextBox();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnRegister = new System.Windows.Forms.Button();
            this.lblInfoRegister = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblInfoEmail = new System.Windows.Forms.Label();
            this.btnGenerateEmail = new System.Windows.Forms.Button();
            this.lblNote = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblInfo1
            // 
            this.lblInfo1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo1.AutoSize = true;
            this.lblInfo1.Location = new System.Drawing.Point(22, 23);
            this.lblInfo1.MaximumSize = new System.Drawing.Size(425, 0);
            this.lblInfo1.Name = "lblInfo1";
            this.lblInfo1.Size = new System.Drawing.Size(379, 40);
            this.lblInfo1.TabIndex = 0;
            this.lblInfo1.Text = "1.  To get a license for Enterprise Downloader, copy the following text into an e" +
                "mail message.";
            // 
            // txtRegistrationInfo
            // 
            this.txtRegistrationInfo.Location = new System.Drawing.Point(22, 66);
            this.txtRegistrationInfo.Multiline = true;
            this.txtRegistrationInfo.Name = "txtRegistrationInfo";
            this.txtRegistrationInfo.ReadOnly = true;
            this.txtRegistrationInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtRegistrationInfo.Size = new System.Drawing.Size(424, 96);
            this.txtRegistrationInfo.TabIndex = 1;
            this.txtRegistrationInfo.WordWrap = false;
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(342, 248);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(104, 29);
            this.btnCopy.TabIndex = 2;
            this.btnCopy.Text = "Copy to Clipboard";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Visible = false;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnRegister
            // 
            this.btnRegister.Location = new System.Drawing.Point(22, 385);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(96, 28);
            this.btnRegister.TabIndex = 3;
            this.btnRegister.Text = "Register";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // lblInfoRegister
            // 
            this.lblInfoRegister.Location = new System.Drawing.Point(22, 316);
            this.lblInfoRegister.Name = "lblInfoRegister";
            this.lblInfoRegister.Size = new System.Drawing.Size(424, 66);
            this.lblInfoRegister.TabIndex = 4;
            this.lblInfoRegister.Text = "3.  You will recieve an email with license file.  Please select the license file " +
                "here to register.";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(342, 498);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(104, 29);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblInfoEmail
            // 
            this.lblInfoEmail.Location = new System.Drawing.Point(22, 179);
            this.lblInfoEmail.Name = "lblInfoEmail";
            this.lblInfoEmail.Size = new System.Drawing.Size(424, 66);
            this.lblInfoEmail.TabIndex = 6;
            this.lblInfoEmail.Text = "2.  Please include your name and company name and send the above text in an email" +
                " message to \'xxxxx@licensing.example\'";
            // 
            // btnGenerateEmail
            // 
            this.btnGenerateEmail.Location = new System.Drawing.Point(22, 248);
            this.btnGenerateEmail.Name = "btnGenerateEmail";
            this.btnGenerateEmail.Size = new System.Drawing.Size(132, 32);
            this.btnGenerateEmail.TabIndex = 7;
            this.btnGenerateEmail.Text = "Send email...";
            this.btnGenerateEmail.UseVisualStyleBackColor = true;
            this.btnGenerateEmail.Click += new System.EventHandler(this.btnGenerateEmail_Click);
            // 
            // lblNote
            // 
            this.lblNote.AutoSize = true;
            this.lblNote.Location = new System.Drawing.Point(22, 437);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(278, 20);
            this.lblNote.TabIndex = 8;
            this.lblNote.Text = "NOTE:  Please allow up to 1 business day";
            // 
            // frmRegistration
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(467, 541);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.btnGenerateEmail);
            this.Controls.Add(this.lblInfoEmail);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblInfoRegister);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.txtRegistrationInfo);
            this.Controls.Add(this.lblInfo1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRegistration";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Registration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal Label lblInfo1;
        /// <summary>
        /// Holds the full request block, including marker lines, and is the only source for the
        /// clipboard and mailto handlers.
        /// </summary>
        internal TextBox txtRegistrationInfo;
        internal Button btnCopy;
        internal Button btnRegister;
        internal Label lblInfoRegister;
        internal Button btnClose;
        internal Label lblInfoEmail;
        internal Button btnGenerateEmail;
        private Label lblNote;
        private IContainer components;
        #endregion

        #region "Handling Random functions"
        /// <summary>
        /// Replaces the designer's placeholder texts with resource strings and restores the "1.",
        /// "2." and "3." step prefixes on the three instruction labels. The email label's format
        /// string receives the resource address as its argument.
        /// </summary>
        private void LocalizeStrings()
        {
            this.lblInfo1.Text = "1.  " + EDUIRes.ResourceStrings.LoadString("REGISTRATION_INFO1");
            this.lblInfoEmail.Text = "2.  " + string.Format(EDUIRes.ResourceStrings.LoadString("REGISTRATION_INFO_EMAIL"), EDUIRes.ResourceStrings.LoadString("REGISTRATION_EMAIL_ADDRESS"));
            this.lblInfoRegister.Text = "3.  " + EDUIRes.ResourceStrings.LoadString("REGISTRATION_INFO_REGISTER");
            this.lblNote.Text = EDUIRes.ResourceStrings.LoadString("REGISTRATION_INFO_NOTE");
            this.btnCopy.Text = EDUIRes.ResourceStrings.LoadString("FRMREGISTRATION_COPY_CLIPBOARD");
            this.btnGenerateEmail.Text = EDUIRes.ResourceStrings.LoadString("FRMREGISTRATION_BTNEMAIL");

            this.btnRegister.Text = EDUIRes.ResourceStrings.LoadString("FRMREGISTRATION_BTNREGISTER");
            this.btnClose.Text = EDUIRes.ResourceStrings.LoadString("FRMREGISTRATION_BTNCLOSE");
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(this.txtRegistrationInfo.Text);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            // The first filter entry matches only a file named exactly edslicense; the second
            // shows every file.
            dlg.Filter = "License files|edslicense|All files|*.*";

            if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                EDSLicenseContainer lic = null;

                try
                {
                    // The whole file is read into memory before parsing, and any read or parse
                    // exception goes to the catch block below.
                    lic = EDSLicenseContainer.FromStream(new MemoryStream(File.ReadAllBytes(dlg.FileName)));

                    

                    // A database-scoped EDUI license skips the per-computer checks. It is stored
                    // through the workflow under the license's Domain and file path, and then the
                    // user is told to restart.
                    if (lic != null && lic.License.Application == "EDUI"& lic.License.PerDatabase) //database license
                    { 
                        __UIWorkFlow.__UIWorkFlow.Instance.UpdateDatabaseLicense(lic.License.Domain, dlg.FileName);


                        MessageBox.Show(EDUIRes.ResourceStrings.LoadString("REGISTER_RESTART_MESSAGE"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.Close();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    __UIError.CError cError = new __UIError.CError();
                    // Logs the exception through CError and leaves the handler without registering
                    // anything.
                    cError.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, EDUIWorkflowInterfaces.ErrorStatus.Restart, EDUIWorkflowInterfaces.ErrorSkip.NextFunction, EDUIWorkflowInterfaces.DisplayButtons.Yes | EDUIWorkflowInterfaces.DisplayButtons.No | EDUIWorkflowInterfaces.DisplayButtons.RepeatCancel, EDUIWorkflowInterfaces.MessageBoxType.Question, EDUIWorkflowInterfaces.DefaultButton.Button2, EDUIWorkflowInterfaces.MessageAlignment.Right);
                    return;
                }

                // Checks run in order: application, then machine name, then version. The first
                // mismatch shows its error and returns, so at most one message appears.
                if (lic != null && lic.License != null)
                {
                    if (lic.License.Application != "EDUI")
                    {
                        MessageBox.Show("Invalid license file.  Not valid for this application.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else if (lic.License.MachineName != Environment.MachineName)
                    {
                        MessageBox.Show("Invalid license file.  Not valid for this computer.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else if (!Application.ProductVersion.StartsWith(lic.License.Version))
                    {
                        MessageBox.Show("Invalid license file.  Not valid for this version.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else
                {
                    // Reached when parsing returned null or the container holds no License.
                    MessageBox.Show("Invalid license file.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //kick off a process
                Process p = new Process();
                // Quotes the path so that a file name containing spaces arrives as one argument.
                p.StartInfo.Arguments = "/register \"" + dlg.FileName + "\"";

                // Major version 6 and later have UAC. There, a process whose token is not in the
                // Administrators role gets the runas verb, which brings up the elevation prompt.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    if (!new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        p.StartInfo.Verb = "runas";
                    }
                }

                // The runas verb only takes effect when the start uses the shell, so this must
                // stay true.
                p.StartInfo.UseShellExecute = true;
                // Relaunches this same executable to do the registration; this dialog stays open
                // and does not wait for it.
                p.StartInfo.FileName = Application.ExecutablePath;

                p.Start();
            }
            
        }

        private void btnGenerateEmail_Click(object sender, EventArgs e)
        {
            string strEmail = null; ;

            strEmail = "mailto:";

            strEmail = strEmail + EDUIRes.ResourceStrings.LoadString("REGISTRATION_EMAIL_ADDRESS");
           strEmail = strEmail + "&subject=Enterprise Downloader License request";
            strEmail = strEmail + "&body=" + this.txtRegistrationInfo.Text;

            // Escapes CR and LF, so the line breaks of the request block survive inside the mailto
            // body.
            strEmail = strEmail.Replace("\r", "%0d");
            strEmail = strEmail.Replace("\n", "%0a");

            Process p = new Process();

            // With UseShellExecute, a mailto string is opened by the default mail handler instead
            // of being run as a program.
            p.StartInfo.FileName = strEmail;
            p.StartInfo.UseShellExecute = true;
            p.Start();
        }
        #endregion

    }
}
