#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using __UIWorkFlow;

#endregion

namespace EDUI
{
    internal class frmAbout : Form
    {
        private IContainer components;
        public ToolTip ToolTip1;
        public Button cmdOK;
        public Button cmdSysInfo;
        public Label lblCopyright;
        public Label lblTitle;
        public Label _Line1_1;
        public Label _Line1_0;
        public Label lblVersion;
        internal Button btnRegister;
        internal PictureBox picIcon;

        /// <summary>
        /// Also exposed through Workflow, which StartSysInfo uses to load its message text.
        /// </summary>
        protected IPanelAccountWorkflow m_Workflow;


        /// <summary>
        /// wf is dereferenced in the constructor to read Preferences.DBVersion, so a null workflow
        /// throws here.
        /// </summary>
        public frmAbout(IPanelAccountWorkflow wf)
        {
            InitializeComponent();
            Font = SystemFonts.MessageBoxFont;

            m_Workflow = wf;

            string extra = "";
            if (__UIWorkFlow.__UIWorkFlow.Instance.IsLiteVersion) {
                extra = " LITE";
            }

            Version v = new Version(Application.ProductVersion);
            lblTitle.Text = string.Format("{0} {1} {2} {3}", 
                EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_PRODTITL"), 
                EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_PRODDES"), 
                v.ToString(2), 
                extra);
            
            lblCopyright.Text = EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_PRODCPRT");
            lblVersion.Text = EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_LBLVERSION") + " " + Application.ProductVersion;
            // The version label gets two lines: the full product version, then the database
            // version.
            lblVersion.Text += Environment.NewLine + EDUIRes.ResourceStrings.LoadString("FRMPREFS_DBVERSION") + " " + m_Workflow.Preferences.DBVersion;
            cmdOK.Text = EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_BTNOK");
            cmdSysInfo.Text = EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_BTNSYS");
            Text = EDUIRes.ResourceStrings.LoadString("2115") + " " + EDUIRes.ResourceStrings.LoadString("ASSMBLYINF_PRODTITL");

            // Must follow InitializeComponent, which loads the form's Icon from resources.
            picIcon.Image = Icon.ToBitmap();
            // OK and System Info handlers are attached here, while Register's handler is attached
            // in InitializeComponent.
            cmdOK.Click += cmdOK_Click;
            cmdSysInfo.Click += cmdSysInfo_Click;
        }

        protected override void Dispose(bool Disposing)
        {
            if (Disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(Disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmAbout));
            ToolTip1 = new ToolTip(components);
            cmdOK = new Button();
            cmdSysInfo = new Button();
            lblCopyright = new Label();
            lblTitle = new Label();
            _Line1_1 = new Label();
            _Line1_0 = new Label();
            lblVersion = new Label();
            picIcon = new PictureBox();
            btnRegister = new Button();
            ((ISupportInitialize)picIcon).BeginInit();
            SuspendLayout();
            // 
            // cmdOK
            // 
            cmdOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdOK.BackColor = SystemColors.Control;
            cmdOK.Cursor = Cursors.Default;
            cmdOK.DialogResult = DialogResult.Cancel;
            cmdOK.FlatStyle = FlatStyle.System;
            cmdOK.ForeColor = SystemColors.ControlText;
            cmdOK.Location = new Point(245, 224);
            cmdOK.Name = "cmdOK";
            cmdOK.RightToLeft = RightToLeft.No;
            cmdOK.Size = new Size(107, 31);
            cmdOK.TabIndex = 0;
            cmdOK.Tag = "2203";
            cmdOK.Text = "&OK";
            cmdOK.UseVisualStyleBackColor = false;
            // 
            // cmdSysInfo
            // 
            cmdSysInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdSysInfo.BackColor = SystemColors.Control;
            cmdSysInfo.Cursor = Cursors.Default;
            cmdSysInfo.FlatStyle = FlatStyle.System;
            cmdSysInfo.ForeColor = SystemColors.ControlText;
            cmdSysInfo.Location = new Point(245, 183);
            cmdSysInfo.Name = "cmdSysInfo";
            cmdSysInfo.RightToLeft = RightToLeft.No;
            cmdSysInfo.Size = new Size(107, 35);
            cmdSysInfo.TabIndex = 1;
            cmdSysInfo.Tag = "2204";
            cmdSysInfo.Text = "&System Info...";
            cmdSysInfo.UseVisualStyleBackColor = false;
            // 
            // lblCopyright
            // 
            lblCopyright.BackColor = SystemColors.Control;
            lblCopyright.Cursor = Cursors.Default;
            lblCopyright.FlatStyle = FlatStyle.System;
            lblCopyright.ForeColor = SystemColors.ControlText;
            lblCopyright.Location = new Point(72, 45);
            lblCopyright.Name = "lblCopyright";
            lblCopyright.RightToLeft = RightToLeft.No;
            lblCopyright.Size = new Size(248, 39);
            lblCopyright.TabIndex = 4;
            lblCopyright.Tag = "ID2201";
            lblCopyright.Text = "Copyright © 2010 Northwind Safety Systems\r\nAll rights reserved.";
            // 
            // lblTitle
            // 
            lblTitle.BackColor = SystemColors.Control;
            lblTitle.Cursor = Cursors.Default;
            lblTitle.FlatStyle = FlatStyle.System;
            lblTitle.ForeColor = Color.Black;
            lblTitle.Location = new Point(72, 16);
            lblTitle.Name = "lblTitle";
            lblTitle.RightToLeft = RightToLeft.No;
            lblTitle.Size = new Size(248, 16);
            lblTitle.TabIndex = 3;
            lblTitle.Tag = "ID2200";
            lblTitle.Text = "Enterprise Downloader 4.x";
            // 
            // _Line1_1
            // 
            _Line1_1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _Line1_1.BackColor = Color.FromArgb(128, 128, 128);
            _Line1_1.Location = new Point(0, 173);
            _Line1_1.Name = "_Line1_1";
            _Line1_1.Size = new Size(352, 1);
            _Line1_1.TabIndex = 5;
            // 
            // _Line1_0
            // 
            _Line1_0.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _Line1_0.BackColor = Color.White;
            _Line1_0.Location = new Point(0, 179);
            _Line1_0.Name = "_Line1_0";
            _Line1_0.Size = new Size(352, 1);
            _Line1_0.TabIndex = 6;
            // 
            // lblVersion
            // 
            lblVersion.BackColor = SystemColors.Control;
            lblVersion.Cursor = Cursors.Default;
            lblVersion.FlatStyle = FlatStyle.System;
            lblVersion.ForeColor = SystemColors.ControlText;
            lblVersion.Location = new Point(72, 95);
            lblVersion.Name = "lblVersion";
            lblVersion.RightToLeft = RightToLeft.No;
            lblVersion.Size = new Size(248, 40);
            lblVersion.TabIndex = 2;
            lblVersion.Tag = "ID2202";
            lblVersion.Text = "Version: 4.x\r\nDatabase Version: 4.x";
            // 
            // picIcon
            // 
            picIcon.Location = new Point(16, 16);
            picIcon.Name = "picIcon";
            picIcon.Size = new Size(32, 32);
            picIcon.TabIndex = 7;
            picIcon.TabStop = false;
            // 
            // btnRegister
            // 
            btnRegister.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnRegister.Enabled = false;
            btnRegister.Location = new Point(8, 187);
            btnRegister.Name = "btnRegister";
            btnRegister.Size = new Size(103, 36);
            btnRegister.TabIndex = 8;
            btnRegister.Text = "Register";
            btnRegister.UseVisualStyleBackColor = true;
            btnRegister.Click += btnRegister_Click;
            // 
            // frmAbout
            // 
            AcceptButton = cmdOK;
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            CancelButton = cmdOK;
            ClientSize = new Size(359, 255);
            Controls.Add(btnRegister);
            Controls.Add(picIcon);
            Controls.Add(cmdOK);
            Controls.Add(cmdSysInfo);
            Controls.Add(lblCopyright);
            Controls.Add(lblTitle);
            Controls.Add(_Line1_1);
            Controls.Add(_Line1_0);
            Controls.Add(lblVersion);
            Cursor = Cursors.Default;
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Location = new Point(3, 22);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmAbout";
            RightToLeft = RightToLeft.No;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Tag = "1914";
            Text = "About EDUI";
            ((ISupportInitialize)picIcon).EndInit();
            ResumeLayout(false);
        }

        public IPanelAccountWorkflow Workflow
        {
            get { return m_Workflow; }
        }

        private void cmdSysInfo_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            StartSysInfo();
        }


        private void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            Close();
        }

        private const string gREGKEYSYSINFOLOC = "SOFTWARE\\Microsoft\\Shared Tools Location";
        private const string gREGVALSYSINFOLOC = "MSINFO";
        private const string gREGKEYSYSINFO = @"SOFTWARE\Microsoft\Shared Tools\MSINFO";
        private const string gREGVALSYSINFO = "PATH";

        public void StartSysInfo()
        {
            string sysInfoPath = null;
            // If a registry key is missing, OpenSubKey returns null and GetValue throws; the catch
            // swallows it, so nothing is shown.
            try {
                // try to look up sysinfo
                sysInfoPath = Convert.ToString(Registry.LocalMachine.OpenSubKey(gREGKEYSYSINFO).GetValue(gREGVALSYSINFO));
                // Falls back to the Shared Tools Location key when the PATH value is empty.
                if (string.IsNullOrEmpty(sysInfoPath))
                    sysInfoPath = Convert.ToString(Registry.LocalMachine.OpenSubKey(gREGKEYSYSINFOLOC).GetValue(gREGVALSYSINFOLOC));

                // The value may name a folder, so MSINFO32.EXE is appended only when that file
                // exists inside it.
                if (System.IO.File.Exists(System.IO.Path.Combine(sysInfoPath, "MSINFO32.EXE")))
                    sysInfoPath = System.IO.Path.Combine(sysInfoPath, "MSINFO32.EXE");

                // Either a full executable path or an existing file is launched; anything else
                // shows the not-found message.
                if (sysInfoPath.Length > 0 & System.IO.File.Exists(sysInfoPath)) {
                    Interaction.Shell(sysInfoPath, AppWinStyle.NormalFocus);
                } else {
                    Interaction.MsgBox(Workflow.LoadString("2205"), MsgBoxStyle.OkOnly);
                }
            } catch (Exception) {
                // an error reading the registry, so not much to do....
            }
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            frmRegistration frm = new frmRegistration();
            frm.ShowDialog(this);
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // explicitly.
            frm.Dispose();
        }
    }
}
