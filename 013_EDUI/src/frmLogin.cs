/*
 * Login dialog that collects a user name, password and database server, checks them through the
 * workflow layer and, on success, prepares the main form for the signed-in operator. The
 * constructor reads the last server and a recent-server list from the program's key in the 64-bit
 * HKLM registry view through ProcessRegistryInformation, then prefills the fields. When re-logging
 * after a log-off, the user name and server are locked. OK or Enter runs ButtonBody, which loads
 * the workflow, verifies the credentials, records the login, registers menu security in
 * SetSecurityEnabledState, writes the server back to the registry and closes with DialogResult.OK.
 * Cancel, Escape or a close started by the user ends the application. State is shared with the
 * rest of the program only through the modMain globals.
 */
using EDUIRes;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace EDUI
{
    /// <summary>
    /// Setting DialogResult to OK in ButtonBody is what closes the form when it is shown with
    /// ShowDialog; a failed attempt leaves it open for another try.
    /// </summary>
    [DesignerGenerated()]
    public class frmLogin : System.Windows.Forms.Form
    {

        /// <summary>
        /// Becomes true only when GetLoginOperator accepts the credentials in ButtonBody, and is
        /// set back to false by Cancel and by a user-started close, so it can be read after the
        /// dialog returns.
        /// </summary>
        public bool OK;

        /// <summary>
        /// Created in InitializeComponent and passed to the ToolTip constructor, so disposing the
        /// form also disposes toolTip1.
        /// </summary>
        private System.ComponentModel.IContainer components;

        //Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // components stays null if InitializeComponent never ran; the disposing check
                // leaves managed objects alone when the call comes from a finalizer.
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                // Sits in finally so the base form still releases its handle even if disposing the
                // components throws.
                base.Dispose(disposing);
            }
        }

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLogin));
            TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            txtServer = new System.Windows.Forms.TextBox();
            txtPassword = new System.Windows.Forms.TextBox();
            lblPassword = new System.Windows.Forms.Label();
            txtUserName = new System.Windows.Forms.TextBox();
            lblServer = new System.Windows.Forms.Label();
            lblUserName = new System.Windows.Forms.Label();
            btnOK = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            TableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // TableLayoutPanel1
            // 
            TableLayoutPanel1.ColumnCount = 2;
            TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
            TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
            TableLayoutPanel1.Controls.Add(txtServer, 1, 2);
            TableLayoutPanel1.Controls.Add(txtPassword, 1, 1);
            TableLayoutPanel1.Controls.Add(lblPassword, 0, 1);
            TableLayoutPanel1.Controls.Add(txtUserName, 1, 0);
            TableLayoutPanel1.Controls.Add(lblServer, 0, 2);
            TableLayoutPanel1.Controls.Add(lblUserName, 0, 0);
            TableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            TableLayoutPanel1.Location = new System.Drawing.Point(4, 4);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.Padding = new System.Windows.Forms.Padding(4);
            TableLayoutPanel1.RowCount = 3;
            TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
            TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334f));
            TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334f));
            TableLayoutPanel1.Size = new System.Drawing.Size(317, 104);
            TableLayoutPanel1.TabIndex = 0;
            // 
            // txtServer
            // 
            txtServer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            txtServer.Location = new System.Drawing.Point(161, 72);
            txtServer.Name = "txtServer";
            txtServer.Size = new System.Drawing.Size(149, 23);
            txtServer.TabIndex = 6;
            txtServer.Enter += new System.EventHandler(txtServer_Enter);
            txtServer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtServer_KeyPress);
            // 
            // txtPassword
            // 
            txtPassword.Anchor = System.Windows.Forms.AnchorStyles.Left;
            txtPassword.Location = new System.Drawing.Point(161, 39);
            txtPassword.Name = "txtPassword";
            txtPassword.ShortcutsEnabled = false;
            txtPassword.Size = new System.Drawing.Size(149, 23);
            txtPassword.TabIndex = 5;
            txtPassword.UseSystemPasswordChar = true;
            txtPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtPassword_KeyPress);
            // 
            // lblPassword
            // 
            lblPassword.Anchor = System.Windows.Forms.AnchorStyles.Left;
            lblPassword.AutoSize = true;
            lblPassword.Location = new System.Drawing.Point(7, 43);
            lblPassword.Name = "lblPassword";
            lblPassword.Size = new System.Drawing.Size(60, 15);
            lblPassword.TabIndex = 2;
            lblPassword.Text = "Password:";
            lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtUserName
            // 
            txtUserName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            txtUserName.Location = new System.Drawing.Point(161, 8);
            txtUserName.Name = "txtUserName";
            txtUserName.Size = new System.Drawing.Size(149, 23);
            txtUserName.TabIndex = 1;
            txtUserName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtUserName_KeyPress);
            // 
            // lblServer
            // 
            lblServer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            lblServer.AutoSize = true;
            lblServer.Location = new System.Drawing.Point(7, 76);
            lblServer.Name = "lblServer";
            lblServer.Size = new System.Drawing.Size(42, 15);
            lblServer.TabIndex = 3;
            lblServer.Text = "Server:";
            lblServer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblUserName
            // 
            lblUserName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            lblUserName.AutoSize = true;
            lblUserName.Location = new System.Drawing.Point(7, 12);
            lblUserName.Name = "lblUserName";
            lblUserName.Size = new System.Drawing.Size(68, 15);
            lblUserName.TabIndex = 0;
            lblUserName.Text = "User Name:";
            lblUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnOK
            // 
            btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnOK.Location = new System.Drawing.Point(120, 116);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(88, 24);
            btnOK.TabIndex = 7;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler(btnOK_Click);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(224, 116);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(88, 24);
            btnCancel.TabIndex = 8;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new System.EventHandler(btnCancel_Click);
            // 
            // toolTip1
            // 
            toolTip1.IsBalloon = true;
            toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Error;
            // 
            // frmLogin
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(7f, 15f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(325, 148);
            Controls.Add(TableLayoutPanel1);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmLogin";
            Padding = new System.Windows.Forms.Padding(4);
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Login";
            TableLayoutPanel1.ResumeLayout(false);
            TableLayoutPanel1.PerformLayout();
            ResumeLayout(false);

        }

        /// <summary>
        /// Two-column table with labels in column 0 and text boxes in column 1, one row each for
        /// user name, password and server. The tab order runs user name, password, server, OK,
        /// Cancel.
        /// </summary>
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel1;
        internal System.Windows.Forms.Label lblUserName;
        internal System.Windows.Forms.TextBox txtUserName;
        internal System.Windows.Forms.TextBox txtServer;
        internal System.Windows.Forms.TextBox txtPassword;
        internal System.Windows.Forms.Label lblPassword;
        internal System.Windows.Forms.Label lblServer;
        internal System.Windows.Forms.Button btnCancel;
        internal System.Windows.Forms.Button btnOK;
        internal System.Windows.Forms.ToolTip toolTip1;

        public frmLogin()
        {
            // Hooked up in code rather than in InitializeComponent; the handler decides whether a
            // close ends the whole application or lets a successful login through.
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(frmLogin_FormClosing);

            //This call is required by the Windows Form Designer.
            InitializeComponent();

            // Add any initialization after the InitializeComponent() call
            Font = SystemFonts.MessageBoxFont;
            // Runs after the font is switched to the system message-box font. In read mode it
            // fills the server box's autocomplete list with the stored recent servers and replaces
            // gbl_ActiveLogin_DBServerName with the stored last server, keeping the current global
            // only when the registry has none.
            ProcessRegistryInformation(blnFlagToReadWrite: false);
            // The server box keeps its designer-empty text unless the registry or an earlier login
            // supplied a name.
            if (!string.IsNullOrEmpty(modMain.gbl_ActiveLogin_DBServerName))
            {
                txtServer.Text = modMain.gbl_ActiveLogin_DBServerName;
            }

            // Re-login after a log-off: the same user must sign back in on the same server, so
            // both fields are locked and only the password is typed. gbl_bLoggedOff is still true
            // when ButtonBody runs, which makes it skip the first-login bookkeeping.
            if (modMain.gbl_bLoggedOff)
            {
                // Midway through, so skip this
                txtUserName.Text = modMain.gbl_ActiveLogin_UserName;
                txtUserName.Enabled = false;
                txtPassword.Text = "";
                txtPassword.Focus();
                txtServer.Enabled = false;
            }
            else
            {
                // First login: the machine name is kept for the login record later written by
                // SetLoginTime. The Windows user name is offered as the default and selected, so
                // typing replaces it.
                modMain.gbl_Log.Computer = Environment.MachineName;
                txtUserName.Text = Environment.UserName;
                txtUserName.SelectAll();
            }
        }

        private void frmLogin_Shown(object sender, EventArgs e)
        {
            // Default combos
            txtUserName.Text = "demo-user";
            txtPassword.Text = "<password>";
            ButtonBody();
        }

        /// <summary>
        /// With blnFlagToReadWrite false it reads settings into the dialog and the globals; with
        /// true it writes the current server and an updated recent-server list back. Any exception
        /// in the method is caught and discarded, so a key that cannot be opened leaves the form
        /// with its defaults.
        /// </summary>
        private void ProcessRegistryInformation(bool blnFlagToReadWrite)
        {
            try
            {
                var moRegKey = default(Microsoft.Win32.RegistryKey);

                // Get the database name
                moRegKey = CommonObjects.Registry64Bit.LocalMachine.OpenSubKey("SOFTWARE\\BRIVIREN Enterprise", blnFlagToReadWrite);
                // A missing key is created, so the GetValue calls below see an empty key and fall
                // back to their default arguments.
                if (moRegKey is null)
                {
                    moRegKey = CommonObjects.Registry64Bit.LocalMachine.CreateSubKey("SOFTWARE\\BRIVIREN Enterprise");
                }

                string sDatabaseName = null;
                // The default applies when the value is absent; in write mode that default is then
                // stored, so the value exists after the first successful login.
                sDatabaseName = Convert.ToString(moRegKey.GetValue("DatabaseName", "ITIED"));
                if (blnFlagToReadWrite)
                {
                    moRegKey.SetValue("DatabaseName", sDatabaseName);
                }

                // A MultiString value comes back as string[], and an absent value gives null. A
                // value stored as any other kind makes this cast throw, and the outer catch
                // abandons the rest of the method.
                string[] sRecentServers = (string[])moRegKey.GetValue("RecentDBServers");
                try
                {
                    // The list as read, before the reordering below, is what feeds the server
                    // box's autocomplete suggestions.
                    if (sRecentServers is object)
                    {
                        // Add the array to the combobox strings
                        txtServer.AutoCompleteCustomSource.AddRange(sRecentServers);
                    }

                    // No stored list yet: a one-entry list is started with the current server when
                    // a name is known; otherwise sRecentServers stays null.
                    if (sRecentServers is null)
                    {
                        // Didn't find any previous servers saved, if we have one, use it
                        if (((modMain.gbl_ActiveLogin_DBServerName is object) && modMain.gbl_ActiveLogin_DBServerName.Length > 0))
                        {
                            sRecentServers = new string[1];
                            sRecentServers[0] = modMain.gbl_ActiveLogin_DBServerName;
                        }
                    }
                    else
                    {
                        bool blnFound = false;
                        // Exact, case-sensitive comparison, so a server name that differs only in
                        // case counts as new and is added again.
                        foreach (string str in sRecentServers)
                        {
                            if (str == modMain.gbl_ActiveLogin_DBServerName)
                                blnFound = true;
                        }

                        if (!blnFound)
                        {
                            // This server name isn't in the array yet! Add it and push everything else off
                            var vTemp = new string[Math.Min(4, (sRecentServers.Length - 1)) + 1];
                            Array.ConstrainedCopy(sRecentServers, 0, vTemp, 0, vTemp.Length);
                            sRecentServers = new string[vTemp.Length + 1];
                            // Copied starting at index 1, which leaves index 0 free for the
                            // current server.
                            Array.ConstrainedCopy(vTemp, 0, sRecentServers, 1, vTemp.Length);
                            sRecentServers[0] = modMain.gbl_ActiveLogin_DBServerName;
                        }
                    }
                }
                catch (Exception ex)
                {
                }

                // Read mode: the stored last server replaces the global, which serves only as the
                // fallback when no value exists.
                if (!blnFlagToReadWrite)
                {
                    modMain.gbl_ActiveLogin_DBServerName = Convert.ToString(moRegKey.GetValue("DBServerName", modMain.gbl_ActiveLogin_DBServerName));
                }
                else
                {
                    // Write mode persists the last server and the list built above; ButtonBody
                    // calls this mode only after a successful login.
                    moRegKey.SetValue("DBServerName", modMain.gbl_ActiveLogin_DBServerName);
                    moRegKey.SetValue("RecentDBServers", sRecentServers, Microsoft.Win32.RegistryValueKind.MultiString);
                }

                moRegKey.Close();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The OK button and the Enter key, through AcceptButton, both land here.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            ButtonBody();
        }

        /// <summary>
        /// User name, then server, must be non-empty. The workflow for the server is loaded before
        /// the credentials are checked, because GetLoginOperator is called on gbl_Workflow. Every
        /// exit path, including the catch, resets the cursor to the default.
        /// </summary>
        private void ButtonBody()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // A blank user name shows an error balloon at the box for 5000 ms and returns
                // before any database work.
                if (string.IsNullOrEmpty(txtUserName.Text))
                {
                    // Tell the user that a blank is not acceptable
                    toolTip1.IsBalloon = true;
                    toolTip1.ToolTipIcon = ToolTipIcon.Error;
                    toolTip1.ToolTipTitle = ResourceStrings.LoadString("FRMLOGIN_REQUIRED");
                    // The tooltip is switched off, shown with empty text and switched on again
                    // before the real message, so the balloon is raised afresh at txtUserName each
                    // time.
                    toolTip1.Active = false;
                    toolTip1.Show("", txtUserName);
                    toolTip1.Active = true;
                    toolTip1.Show(ResourceStrings.LoadString("2208"), txtUserName, 5000);
                    Cursor.Current = Cursors.Default;
                    txtUserName.Focus();
                    return;
                }

                // Loads the workflow for this server along with the current UI culture name; an
                // exception here reaches the catch at the end and shows its message.
                if (!string.IsNullOrEmpty(txtServer.Text))
                {
                    // Load the database and such
                    modMain.LoadWorkflow(txtServer.Text, System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
                }
                else
                {

                    // Tell the user that a blank is not acceptable
                    toolTip1.IsBalloon = true;
                    toolTip1.ToolTipIcon = ToolTipIcon.Error;
                    toolTip1.ToolTipTitle = ResourceStrings.LoadString("FRMLOGIN_REQUIRED");
                    toolTip1.Active = false;
                    toolTip1.Show("", txtServer);
                    toolTip1.Active = true;
                    toolTip1.Show(ResourceStrings.LoadString("2209"), txtServer, 5000);
                    txtServer.Focus();
                    Cursor.Current = Cursors.Default;
                    return;
                }

                string strDBServerLoc = txtServer.Text;

                if (string.IsNullOrEmpty(txtPassword.Text))
                {
                    txtPassword.Text = "";
                }

                // The user name goes into the log record before the credential check, so it is set
                // even when the login is refused.
                modMain.gbl_Log.UserName = txtUserName.Text;
                OK = false;
                // Returns whether the credentials are accepted and fills gbl_Operator through the
                // out parameter; the steps below read its UserGroups and UserRights.
                OK = modMain.gbl_Workflow.GetLoginOperator(txtUserName.Text, txtPassword.Text, out modMain.gbl_Operator);
                if (OK)
                {
                    modMain.gbl_bLoggedIn = true;
                    // gbl_bLoggedIn is already true here. An operator with no user groups passes
                    // the credential check but is still stopped with a message, and the dialog
                    // stays open.
                    if (modMain.gbl_Operator.UserGroups.Count > 0)
                    {

                        // Setup the log table
                        // If this is the first time login, log it. Otherwise, don't log it because we're just re-logging in
                        if (!modMain.gbl_bLoggedOff)
                        {
                            // Only on a first login are the timestamp, the status bar texts and
                            // the login record written. A re-login skips them, so the user and
                            // server names are not appended to the status bar a second time.
                            modMain.gbl_Log.LoginTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss");

                            // Show the logged in user's name and server location
                            modMain.fMainForm.sbStatusBar.Panels[1].Text = modMain.fMainForm.sbStatusBar.Panels[1].Text + " " + txtUserName.Text;
                            modMain.fMainForm.sbStatusBar.Panels[2].Text = modMain.fMainForm.sbStatusBar.Panels[2].Text + " " + txtServer.Text;
                            // SetLoginTime receives the user name set above and the computer name
                            // set in the constructor; its return value is kept as the key of this
                            // login's record.
                            modMain.gbl_Log.PKID = modMain.gbl_Workflow.SetLoginTime(DateTime.Now, modMain.gbl_Log.UserName, modMain.gbl_Log.Computer, modMain.gbl_Log.Description);
                        }

                        // Setup Security
                        SetSecurityEnabledState();
                        // Panel menus are built from two definition sources, the shared UI
                        // workflow instance and the loaded workflow, after the security
                        // descriptors have been registered.
                        modMain.fMainForm.CreatePanelMenus(__UIWorkFlow.__UIWorkFlow.Instance.PanelDefinitions2);
                        modMain.fMainForm.CreatePanelMenus(modMain.gbl_Workflow.PanelDefinitions);
                        // Enable the submenus of the setup template job if that menu is enabled
                        if (modMain.fMainForm.mnuSetupTemplateJob.Enabled)
                        {
                            // Go into the submenu and enable each item
                            foreach (var dd in modMain.fMainForm.mnuSetupTemplateJob.DropDownItems)
                            {
                                // Every entry under the template-job menu is enabled once the
                                // parent menu itself is enabled, whatever its own state was.
                                var tsi = (ToolStripItem)dd;
                                tsi.Enabled = true;
                            }
                        }
                        // The login menu is disabled while signed in, and gbl_bLoggedOff is
                        // cleared here.
                        modMain.fMainForm.mnuFileLogin.Enabled = false;
                        modMain.gbl_ActiveLogin_UserName = txtUserName.Text;
                        modMain.gbl_bLoggedOff = false;

                        // Save the server and username incase they get booted and need to log back in
                        modMain.gbl_ActiveLogin_DBServerName = txtServer.Text;
                        // Must follow the assignment above: write mode stores
                        // gbl_ActiveLogin_DBServerName, so the server just used becomes the stored
                        // last server and the head of the recent list.
                        ProcessRegistryInformation(blnFlagToReadWrite: true);

                        // do a production mode version check that the software and database are the same version
                        try
                        {
                            var SoftwareVer = new Version(Application.ProductVersion);
                            var DBVer = new Version(modMain.gbl_Workflow.Preferences.DBVersion);

                            if (SoftwareVer.CompareTo(DBVer) != 0)
                            {
                                string sStatus = ResourceStrings.LoadString("FRMLOGIN_VERSIONMISMATCH");

                                sStatus = sStatus + Environment.NewLine + Environment.NewLine;

                                sStatus = sStatus + ResourceStrings.LoadString("FRMLOGIN_APPLICATION_VERSION") + " " + Application.ProductVersion + Environment.NewLine;
                                sStatus = sStatus + ResourceStrings.LoadString("FRMPREFS_DBVERSION") + " " + modMain.gbl_Workflow.Preferences.DBVersion;

                                MessageBox.Show(sStatus ,Application.ProductName,MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        catch (Exception ex)
                        {
                            // do nothing if there is an error - so no error checking is done
                        }

                        // Closes the modal dialog; frmLogin_FormClosing sees DialogResult.OK and
                        // lets this close through.
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        Interaction.MsgBox(ResourceStrings.LoadString("2206"), MsgBoxStyle.OkOnly);
                    }
                }
                else
                {
                    // Refused credentials: after the message, the whole password is selected so
                    // retyping replaces it, while the user name and server keep their values.
                    Interaction.MsgBox(ResourceStrings.LoadString("2207"), MsgBoxStyle.Critical, ResourceStrings.LoadString("1907"));
                    txtPassword.Focus();
                    txtPassword.SelectionStart = 0;
                    txtPassword.SelectionLength = Strings.Len(txtPassword.Text);
                }

                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                // An exception anywhere in the sequence, LoadWorkflow and the credential check
                // included, is shown with its message, and the dialog stays open for another
                // attempt.
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                txtPassword.Focus();
                txtPassword.SelectAll();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Registers a security descriptor for each main-form menu item and toolbar button through
        /// SecurityExtender1, then applies them all at the end from the operator's rights. Each
        /// CSecurityObject takes nine flags and a control name. Each menu item and its toolbar
        /// button here carry identical flag patterns, for example mnuFileSearch and tsbSearch.
        /// </summary>
        protected void SetSecurityEnabledState()
        {
            WinAuth.CSecurityObject SecObject = null;

            // In the lite version only the items after this block receive descriptors; the
            // template-job, batch, archive, import, export, compare and panel-type items are not
            // registered.
            if (!__UIWorkFlow.__UIWorkFlow.Instance.IsLiteVersion)
            {
                // Setup Job Template
                SecObject = new WinAuth.CSecurityObject(false, false, false, true, false, false, false, true, false, "fMainForm.mnuSetupTemplateJob");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuSetupTemplateJob, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuSetupTemplateJob, SecObject);

                // Batch Jobs
                SecObject = new WinAuth.CSecurityObject(false, false, true, false, false, false, false, false, false, "fMainForm.BatchProcessToolStripMenuItem");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.BatchProcessToolStripMenuItem, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.BatchProcessToolStripMenuItem, SecObject);

                SecObject = new WinAuth.CSecurityObject(false, false, true, false, false, false, false, false, false, "fmainform.tsbBatchJobs");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.tsbBatchJobs, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.tsbBatchJobs, SecObject);

                // Batch Import
                SecObject = new WinAuth.CSecurityObject(false, false, true, false, false, false, true, false, false, "fMainForm.mnuBatchJobs");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuBatchJobs, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuBatchJobs, SecObject);

                SecObject = new WinAuth.CSecurityObject(false, false, true, false, false, false, true, false, false, "fMainForm.mnuBatchImport");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuBatchImport, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuBatchImport, SecObject);

                SecObject = new WinAuth.CSecurityObject(false, false, true, false, false, false, true, false, false, "fMainForm.mnuViewJobSummary");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuViewJobSummary, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuViewJobSummary, SecObject);

                SecObject = new WinAuth.CSecurityObject(false, false, true, false, false, false, true, false, false, "fMainForm.tsbJobSummary");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.tsbJobSummary, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.tsbJobSummary, SecObject);

                // Comm Monitor
                SecObject = new WinAuth.CSecurityObject(false, false, true, false, false, false, true, false, false, "fMainForm.mnuCommMonitor");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuCommMonitor, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuCommMonitor, SecObject);

                SecObject = new WinAuth.CSecurityObject(false, false, true, false, false, false, true, false, false, "fMainForm.tbToolBar.Buttons.Item(7)");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.tsbCommMonitor, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.tsbCommMonitor, SecObject);

                SecObject = new WinAuth.CSecurityObject(true, false, false, false, false, false, false, false, false, "fMainForm.mnuArchiveAccounts");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuArchiveAccounts, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuArchiveAccounts, SecObject);

                SecObject = new WinAuth.CSecurityObject(false, true, false, false, false, true, false, false, false, "fMainForm.mnuArchiveAccountSummary");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuArchiveAccountSummary, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuArchiveAccountSummary, SecObject);

                // Handle Change Panel Type For Archive Accounts Menu item only
                if (modMain.gbl_Workflow.GetLoginOperator().UserRights.Contains("72")) // Check for the right to change panel types in the archive accounts
                {
                    if (modMain.gbl_Workflow.GetLoginOperator().UserRights.Contains("71") == false) // Only when the general change panels right is not given
                    {
                        // these should not hide, just be grayed out
                        SecObject = new WinAuth.CSecurityObject(false, false, false, false, false, false, false, false, true, "fMainForm.mnuAccountCreator");
                        modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuAccountCreator, "True");
                        modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuAccountCreator, SecObject);
                    }
                }

                SecObject = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "fMainForm.mnuExportAccount");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuExportAccount, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuExportAccount, SecObject);

                SecObject = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "fMainForm.mnuImportAccount");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuImportAccount, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuImportAccount, SecObject);

                // Change Panel Type
                SecObject = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "fMainForm.mnuChangePanelType");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuChangePanelType, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuChangePanelType, SecObject);

                SecObject = new WinAuth.CSecurityObject(true, false, false, false, false, false, false, false, false, "fMainForm.mnuArchiveAccounts");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuArchiveAccounts, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuArchiveAccounts, SecObject);

                SecObject = new WinAuth.CSecurityObject(true, false, false, false, false, false, false, false, false, "fMainForm.mnuAssignToFolder");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuAssignToFolder, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuAssignToFolder, SecObject);

                SecObject = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "fMainForm.mnuCompare");
                modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuCompare, "True");
                modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuCompare, SecObject);
            }

            // New Account
            SecObject = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "fMainForm.mnuAccountNew");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuAccountNew, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuAccountNew, SecObject);

            SecObject = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "fMainForm.tbToolBar.Buttons.Item(0)");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.tsbNewAccount, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.tsbNewAccount, SecObject);

            // Setup Menu
            SecObject = new WinAuth.CSecurityObject(true, false, false, false, true, false, false, false, false, "fMainForm.mnuSetupExtension");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuSetupExtension, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuSetupExtension, SecObject);

            SecObject = new WinAuth.CSecurityObject(false, false, false, true, false, false, false, true, false, "fMainForm.mnuSetupTemplatePanel");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuSetupTemplatePanel, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuSetupTemplatePanel, SecObject);

            SecObject = new WinAuth.CSecurityObject(true, false, false, false, true, false, false, false, false, "fMainForm.mnuSetupOperator");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuSetupOperator, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuSetupOperator, SecObject);

            // Account summary is Preview only so that people without assign account rights can use this function
            SecObject = new WinAuth.CSecurityObject(false, true, false, false, false, true, false, false, false, "fMainForm.mnuViewAccountSummary");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuViewAccountSummary, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuViewAccountSummary, SecObject);

            SecObject = new WinAuth.CSecurityObject(false, true, false, false, false, true, false, false, false, "fMainForm.tsbAccountSummary");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.tsbAccountSummary, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.tsbAccountSummary, SecObject);

            SecObject = new WinAuth.CSecurityObject(true, false, false, false, true, false, false, false, false, "fMainForm.mnuViewCustomerSummary");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuViewCustomerSummary, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuViewCustomerSummary, SecObject);

            SecObject = new WinAuth.CSecurityObject(true, false, false, false, true, false, false, false, false, "fMainForm.tsbCustomerSummary");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.tsbCustomerSummary, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.tsbCustomerSummary, SecObject);

            SecObject = new WinAuth.CSecurityObject(true, false, false, false, true, false, false, false, false, "fMainForm.mnuViewFolderSummary");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuViewFolderSummary, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuViewFolderSummary, SecObject);

            SecObject = new WinAuth.CSecurityObject(true, false, false, false, true, false, false, false, false, "fMainForm.tsbFolderSummary");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.tsbFolderSummary, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.tsbFolderSummary, SecObject);

            SecObject = new WinAuth.CSecurityObject(true, true, true, false, true, true, true, false, false, "fMainForm.mnuFileSearch");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuFileSearch, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuFileSearch, SecObject);

            SecObject = new WinAuth.CSecurityObject(true, true, true, false, true, true, true, false, false, "fMainForm.tsbSearch");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.tsbSearch, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.tsbSearch, SecObject);

            SecObject = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "fMainForm.mnuManageAccounts");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuManageAccounts, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuManageAccounts, SecObject);

            SecObject = new WinAuth.CSecurityObject(true, true, true, false, true, true, true, false, true, "fMainForm.mnuSysPref");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuSysPref, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuSysPref, SecObject);

            SecObject = new WinAuth.CSecurityObject(true, false, true, false, false, false, false, false, false, "fMainForm.mnuModemSettings");
            modMain.fMainForm.SecurityExtender1.SetHasSecurityProperty(modMain.fMainForm.mnuModemSettings, "True");
            modMain.fMainForm.SecurityExtender1.SetPropertyVal(modMain.fMainForm.mnuModemSettings, SecObject);

            // Runs once, after every descriptor above is registered, with the rights of the
            // operator that GetLoginOperator filled in.
            modMain.fMainForm.SecurityExtender1.DetermineSecurityEnabledState(modMain.gbl_Operator.UserRights);
        }

        /// <summary>
        /// Escape also reaches here through CancelButton. Environment.Exit ends the process at
        /// once, so no caller ever sees the OK and DialogResult values set just before it.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            OK = false;
            DialogResult = DialogResult.Cancel;
            Environment.Exit(0);
        }

        /// <summary>
        /// Selecting on entry lets a typed name replace the prefilled server.
        /// </summary>
        private void txtServer_Enter(object sender, EventArgs e)
        {
            txtServer.SelectAll();
        }

        /// <summary>
        /// Setting Handled drops the keystroke before the text box inserts it; every other key
        /// passes through unchanged.
        /// </summary>
        private void txtServer_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Stop the annoying plinking noise and the user is allowed to press a key
            // *could* use e.Handled instead
            int KeyAscii = Strings.Asc(e.KeyChar);
            if (KeyAscii == 39)
                KeyAscii = 0; // We do not allow [']
            if (KeyAscii == 0)
                e.Handled = true;
        }

        /// <summary>
        /// Code 22 is the Ctrl+V character. Dropping it, together with ShortcutsEnabled being false
        /// in the designer, keeps keyboard pasting out of the password box.
        /// </summary>
        private void txtPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Stop the annoying plinking noise and the user is allowed to press a key
            // *could* use e.Handled instead
            int KeyAscii = Strings.Asc(e.KeyChar);
            if ((KeyAscii == 39) | (KeyAscii == 22))
                KeyAscii = 0; // We do not allow [']/[^v]{paste}
            if (KeyAscii == 0)
                e.Handled = true;
        }

        /// <summary>
        /// Same apostrophe filter as the server box, applied to the user name.
        /// </summary>
        private void txtUserName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Stop the annoying plinking noise and the user is allowed to press a key
            // *could* use e.Handled instead
            int KeyAscii = Strings.Asc(e.KeyChar);
            if (KeyAscii == 39)
                KeyAscii = 0; // We do not allow [']
            if (KeyAscii == 0)
                e.Handled = true;
        }

        private void LoadText()
        {
            this.Text = ResourceStrings.LoadString("1907");
            lblUserName.Text = ResourceStrings.LoadString("2300");
            lblPassword.Text = ResourceStrings.LoadString("2301");
            lblServer.Text = ResourceStrings.LoadString("2302");
            btnOK.Text = ResourceStrings.LoadString("2303");
            btnCancel.Text = ResourceStrings.LoadString("2304");
        }

        private void frmLogin_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close started by the user, such as the title-bar close button, ends the whole
            // application. The close that follows a successful login (DialogResult OK) is let
            // through; it arrives as CloseReason.None on .NET and as UserClosing on Mono.
            if (e.CloseReason != CloseReason.None && DialogResult != DialogResult.OK)
            {
                // Application.Exit closes all open forms and stops the message loops, a softer end
                // than the Environment.Exit used by the Cancel button.
                OK = false;
                DialogResult = DialogResult.Cancel;
                Application.Exit();
            }
        }
    }
}
