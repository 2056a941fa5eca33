using System;
using System.Data.Sql;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace EnterpriseInstaller
{
    public partial class NamedInstancePage : WizardPageControl
    {
        #region Class Variables

        private string[] sqlServers;
        private Font originalFont;
        private Color originalColor;
        private bool listCompleted;
        #endregion Class Variables

        #region Constructors

        public NamedInstancePage()
            : base()
        {
            InitializeComponent();

            lblServerName.Text = ResourceStrings.LoadString("EI_CAPTION_DBSERVER");
            grpDBInstanceName.Text = ResourceStrings.LoadString("EI_CAPTION_BUTTON_NAME");

            cboSqlServers.AutoCompleteMode = AutoCompleteMode.Suggest;
            cboSqlServers.AutoCompleteSource = AutoCompleteSource.CustomSource;
            cboSqlServers.Text = ResourceStrings.LoadString("EI_MSG_LOADING");
            originalFont = cboSqlServers.Font;
            originalColor = cboSqlServers.ForeColor;
            cboSqlServers.Font = new Font(originalFont, FontStyle.Italic);
            cboSqlServers.ForeColor = Color.Gray;
            cboSqlServers.Enabled = false;
            Cursor = Cursors.WaitCursor;

            // Enumerating servers broadcasts on the network and can take several seconds, so it
            // runs off the UI thread. As a background thread it will not keep the process alive if
            // the wizard closes first.
            // The handle is created here on the UI thread so the worker can always marshal back
            // through Invoke, even if the page has not been shown yet.
            if (!IsHandleCreated)
            {
                CreateHandle();
            }
            Thread t = new Thread(new ThreadStart(getSqlServers));
            t.IsBackground = true;
            t.Priority = ThreadPriority.Lowest;
            t.Start();
        }

        private void getSqlServers()
        {
            // Column 0 holds the server name and column 1 the instance name. The instance name is
            // null or empty for a default instance.
            System.Data.DataTable t;
            try
            {
                t = SqlDataSourceEnumerator.Instance.GetDataSources();
            }
            catch (Exception ex)
            {
                // An exception here would end the process from this thread. Without a network
                // list the box still offers the local server and accepts a typed name.
                CommonUtils.LogSetupMessage("SQL Server enumeration failed: " + ex.Message);
                t = new System.Data.DataTable();
                t.Columns.Add();
                t.Columns.Add();
            }
            sqlServers = new string[t.Rows.Count];
            for (int i = 0; i < t.Rows.Count; i++)
            {
                string server = t.Rows[i][0].ToString();                
                if (!t.Rows[i].IsNull(1) && !string.IsNullOrEmpty(t.Rows[i][1].ToString()))
                {
                    // A named instance is addressed as server\instance, e.g. "DBHOST" and
                    // "SQLEXPRESS" give "DBHOST\SQLEXPRESS".
                    server = server + @"\" + t.Rows[i][1].ToString();
                }
                sqlServers[i] = server;
            }

            FillServerList();
            return;
        }

        private void FillServerList()
        {        
            // This is reached from the worker thread, and controls may only be touched on the UI
            // thread. Invoke blocks the worker until the fill has finished.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(FillServerList));
                return;
            }

            listCompleted = true;
            // Undo the italic grey loading look set in the constructor.
            cboSqlServers.Font = originalFont;
            cboSqlServers.ForeColor = originalColor;
            cboSqlServers.Items.Clear();

            //We always want to add the local server.  It then become both the sorted first item and the default if none other was there.
            if(!string.IsNullOrEmpty(Common.LocalServer.FullName))
            {
                cboSqlServers.Items.Add(Common.LocalServer.FullName);
            }
            // A default is picked only while the text still reads "Loading...".
            if (cboSqlServers.Text == "Loading...")
            {
                if (cboSqlServers.Items.Count > 0)
                {
                    // At this point the local server is the only item, so Items[0] is it or
                    // nothing.
                    cboSqlServers.Text = cboSqlServers.Items[0].ToString();
                }
                else
                {
                    cboSqlServers.Text = "";
                }
            }
            // BeginUpdate suppresses repainting while the enumerated names are added in bulk. The
            // box is enabled only once the list is complete.
            cboSqlServers.BeginUpdate();
            cboSqlServers.Items.AddRange(sqlServers);
            cboSqlServers.AutoCompleteCustomSource.AddRange(sqlServers);
            cboSqlServers.Enabled = true;
            cboSqlServers.EndUpdate();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// The getter depends only on AllowNamedInstance. A value given to the setter is passed to
        /// the base and does not affect the result here.
        /// </summary>
        public override bool ShouldShowPage
        {
            get
            {
                if (Common.AllowNamedInstance)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                base.ShouldShowPage = value;
            }
        }

        public override void ShowPage()
        {
            base.ShowPage();
        }

        public override bool ValidatePage()
        {
            Cursor.Current = Cursors.WaitCursor;
            if (string.IsNullOrEmpty(cboSqlServers.Text.Trim()))
            {
                //If blank, display error indicating customer must enter.
                MessageBox.Show(this, ResourceStrings.LoadString("EI_MSG_ENTERNAMETOCONTINUE"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            else
            {
                String serverName = cboSqlServers.Text;
               
                //Store the server name for installation, when it changes we must reset the current server info
                Common.DestinationServer.SetServerInfo(serverName);
                // Clear any version read for a previously chosen server so it cannot carry over to
                // this one.
                Common.E3VersionInfo = null;

                //Verify we can attempt to connect using this server name
                if (CommonUtils.CanOpenDBConnection(serverName, "master", false))
                {
                    //See if ITIED exists
                    if (CommonUtils.DatabaseExists(Common.DestinationServer.FullName, "ITIED", false))
                    {
                        Common.DatabaseITIEDExists = true;
                    }
                    else
                    {
                        Common.DatabaseITIEDExists = false;
                    }

                    //See if E3 exists
                    if (CommonUtils.DatabaseExists(Common.DestinationServer.FullName, "E3", false))
                    {
                        Common.DatabaseE3Exists = true;
                    }
                    else
                    {
                        Common.DatabaseE3Exists = false;
                    }

                    //Set the automatic choice of action
                    if (Common.DatabaseE3Exists || Common.DatabaseITIEDExists)
                    {
                        Common.InstallComponentDatabase = DatabaseAction.UpgradeDatabase;
                        Common.DestinationServer.AllowUpgrade = true;
                    }
                    else
                    {
                        Common.InstallComponentDatabase = DatabaseAction.InstallDatabase;
                        Common.DestinationServer.AllowUpgrade = false;
                    }

                    //If E3 already exists, get the version info so early choices are not stepped on!
                    if (Common.DatabaseE3Exists)
                    {
                        String version = CommonUtils.GetE3Version(Common.DestinationServer.FullName);
                        
                        if (!string.IsNullOrEmpty(version))
                        {
                            // Version accepts two to four numeric parts, e.g. "5.1.3". Any other
                            // text throws.
                            Common.E3VersionInfo = new Version(version);
                        }
                    }

                    //Check that the server and database exist and assume that since the server is not local we may not have adequate permissions to make changes
                    if (!Common.DestinationServer.IsLocal)
                    {
                        //If not local we have to check both existing E3 and ITIED to be sure we are not creating a new database that will conflict with existing database
                        if (!Common.DatabaseE3Exists || !Common.DatabaseITIEDExists)
                        {
                            //Error out here, mixing old and new database with not local may cause us to lose track or step on the old one inadvertently
                            MessageBox.Show(this, ResourceStrings.LoadString("EI_MSG_REMOTE_MISSING_DB"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }

                    // Without dbcreator, a missing E3 always triggers a warning. An existing E3
                    // triggers one only when the user is not db_owner.
                    if (!Common.IsServerDbCreator)
                    {
                        // Yes stands for "carry on" when no prompt is shown, leaving the choices
                        // above untouched.
                        DialogResult dlgResult = DialogResult.Yes;
                        if (!Common.DatabaseE3Exists)
                        {
                            // The default button is No, so pressing Enter declines.
                            dlgResult = MessageBox.Show(this, "Warning: You may not have the correct access rights to perform the neccessary actions on the database.   Please make sure you log on with administrator rights to avoid any problems.  Press 'Yes' to continue or 'No' to not install the database.",
                                            Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        }
                        else if (!Common.IsDatabaseDbOwner)
                        {
                            dlgResult = MessageBox.Show(this, "Warning: You may not have the correct access rights to perform the database upgrade.  Please log on with adminstrator access to avoid any problems.   Press 'Yes' to continue and ignore this or 'No' to not install the database.",
                                            Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                        }
                        // Declining still lets the wizard move on (returns true), but database
                        // work is switched off. The page also hides from then on, since
                        // ShouldShowPage reads AllowNamedInstance.
                        if (dlgResult != DialogResult.Yes)
                        {                            
                            Common.AllowNamedInstance = false;
                            Common.DestinationServer.AllowUpgrade = false;
                            Common.InstallComponentDatabase = DatabaseAction.DoNothing;
                        }
                    }

                    Cursor.Current = Cursors.Default;
                    return true;
                }
                else
                {
                    MessageBox.Show(this, String.Format(ResourceStrings.LoadString("EI_CANTFINDINSTANCE"), serverName),
                                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The server could not be reached, so clear the action and keep the user on
                    // this page.
                    Common.DestinationServer.AllowUpgrade = false;
                    Common.InstallComponentDatabase = DatabaseAction.DoNothing;
                    Cursor.Current = Cursors.Default;
                    return false;
                }
            }
        }
        #endregion Constructors
    }
}
