/*
 * Lists the AdvisorOne panel accounts in one grid and each panel's touch screens in a second grid,
 * loads their status and firmware data from the cloud through AdvisorSync, and pushes and then
 * monitors firmware upgrades. The constructor reads the cloud registration options. It then either
 * schedules a closing message or queues GetPanelStatus on the thread pool. GetPanelStatus fetches
 * each panel's account and touch-screen documents, waits on a CountdownEvent for the firmware
 * list, and builds per-panel touch-pad rows in allTouchScreenGridData, which ShowTouchScreenStatus
 * copies into the bound list. The Upgrade button runs the panel pushes and then the touch-pad
 * pushes on background threads, and each of them starts a polling thread. Worker threads reach the
 * controls through BeginInvoke wrappers and stop when IsFormClosing is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using EDUI.Properties;

using MelraRio;

using EDUIWorkflowInterfaces;

using PanelDefinition2;

using __UIError;

using __UIWorkFlow;

namespace EDUI
{
    /// <summary>
    /// Panel upgrade dialog
    /// </summary>
    [Guid("95F9F2BE-DB72-4A05-8749-0FB4B9F494E9")]
    public class frmCloudUpgrade : Form
    {
        /// <summary>
        /// Class for panel upgrade data
        /// </summary>
        class PanelUpgrade
        {
            /// <summary>
            /// Default constructor
            /// </summary>
            public PanelUpgrade() { }

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="acct">The account.</param>
            public PanelUpgrade(IPanelAccount acct)
            {
                // Only the identifying fields are copied from the account here; Version, Online,
                // UpgradeVersion and Status stay null until a status fetch fills them in.
                this.AccountNumber = acct.AccountNumber;
                this.SerialNumber = acct.SerialNumber;
                // The panel type shown in the grid is the account panel's type name, which is
                // "AdvisorOne" for every row because the form constructor keeps only accounts of
                // that type.
                this.PanelType = acct.Panel.Type.Name;
            }

            /// <summary>
            /// Gets or sets the panel account.
            /// </summary>
            /// <value>
            /// The panel account.
            /// </value>
            public IPanelAccount PanelAccount { get; private set; }

            /// <summary>
            /// Gets or sets the account number.
            /// </summary>
            /// <value>
            /// The account number.
            /// </value>
            public string AccountNumber { get; set; }

            /// <summary>
            /// Gets or sets the type of the panel.
            /// </summary>
            /// <value>
            /// The type of the panel.
            /// </value>
            public string PanelType { get; set; }

            /// <summary>
            /// Gets or sets the serial number.
            /// </summary>
            /// <value>
            /// The serial number.
            /// </value>
            public string SerialNumber { get; set; }

            /// <summary>
            /// Gets or sets the version.
            /// </summary>
            /// <value>
            /// The version.
            /// </value>
            public string Version { get; set; }

            /// <summary>
            /// Gets or sets the online.
            /// </summary>
            /// <value>
            /// The online.
            /// </value>
            public string Online { get; set; }

            /// <summary>
            /// Gets or sets the Upgrade version.
            /// </summary>
            /// <value>
            /// The upgrade version.
            /// </value>
            public string UpgradeVersion { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="PanelUpgrade"/> is upgrade.
            /// </summary>
            /// <value>
            ///   <c>true</c> if upgrade; otherwise, <c>false</c>.
            /// </value>
            public bool Upgrade { get; set; }

            /// <summary>
            /// Gets or sets the upgrade firmware.
            /// </summary>
            /// <value>
            /// The upgrade firmware.
            /// </value>
            public string UpgradeFirmware { get; set; }

            /// <summary>
            /// Gets or sets the status.
            /// </summary>
            /// <value>
            /// The status.
            /// </value>
            public string Status { get; set; }

            /// <summary>
            /// Gets or sets the status of the upgrade.
            /// </summary>
            /// <value>
            /// The status of the upgrade.
            /// </value>
            public UpgradeStatus UpgradeStatus { get; set; }

            /// <summary>
            /// Gets or sets the upgrade status.
            /// </summary>
            /// <value>
            /// The status code.
            /// </value>
            public string StatusCode { get; set; }
        }

        /// <summary>
        /// Touch Pad panel grid data source.
        /// </summary>
        class TouchPadGridRowDataSource : PanelUpgrade
        {
            /// <summary>
            /// Serial number of the panel this touch pad belongs to; SendTouchPadUpgrade pushes a
            /// row only when this matches the allTouchScreenGridData key it is stored under, and
            /// the polling thread uses it to address the cloud calls.
            /// </summary>
            public string PanelSerialNumber { get; set; }

            /// <summary>
            /// Serial number of the touch pad itself, copied from TouchPadInfo.TouchSerialNo, which
            /// is also the key of the panel's connected touch pad dictionary.
            /// </summary>
            public string TouchPadSerialNumber { get; set; }

            /// <summary>
            /// MAC address of the touch pad; together with the panel serial number it identifies
            /// the device in the push, status and version requests, and it links the row to its
            /// version document.
            /// </summary>
            public string TouchPadMAC { get; set; }

            /// <summary>
            /// Display name of the touch pad as reported in the device list.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Connection type text as reported in the device list.
            /// </summary>
            public string ConnectType { get; set; }

            /// <summary>
            /// Inheriting from PanelUpgrade gives touch-pad rows the Upgrade, Version,
            /// UpgradeVersion, Status and UpgradeStatus members, so the same column bindings,
            /// upgrade checks and refresh code work for both grids.
            /// </summary>
            public TouchPadGridRowDataSource()
            { 
            }
        }

        /// <summary>
        /// Contains Touch pad information.
        /// </summary>
        public class TouchPadInfo
        {
            /// <summary>
            /// Gets or sets the type of the device.
            /// </summary>
            public string DeviceType { get; set; }

            /// <summary>
            /// Gets or sets the touch screen serial number.
            /// </summary>
            public string TouchSerialNo { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the is on line.
            /// </summary>
            public bool IsOnline { get; set; }

            /// <summary>
            /// Gets or sets the touch MAC.
            /// </summary>
            public string TouchMAC { get; set; }

            /// <summary>
            /// Gets or sets the type of the connect.
            /// </summary>
            public string ConnectType { get; set; }

            /// <summary>
            /// Gets or sets the active status.
            /// </summary>
            /// <value>
            /// The active status.
            /// </value>
            public short ActiveStatus { get; set; }
        }

        /// <summary>
        /// Describes one software package for a touch pad: its name, its version string, the date
        /// of that version and the touch type it applies to.
        /// </summary>
        public class TouchPadPackage
        {
            /// <summary>
            /// The name of software package.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// The version of software package.
            /// </summary>
            public string Version { get; set; }

            /// <summary>
            /// The date of software package.
            /// </summary>
            public DateTime VersionDate { get; set; }

            /// <summary>
            /// The type of software package.
            /// </summary>
            public string TouchType { get; set; }
        }

        /// <summary>
        /// Contains touch pad info list and panel information.
        /// </summary>
        public class TouchPads
        {
            /// <summary>
            /// Keyed by touch pad serial number; ReadPanelConnectedPads fills it while parsing the
            /// panel's device list, and a repeated serial makes Dictionary.Add throw.
            /// </summary>
            private Dictionary<string, TouchPadInfo> connectedTouchPadList = new Dictionary<string, TouchPadInfo>();

            /// <summary>
            /// Gets or sets the connected touch pad list.
            /// </summary>
            /// <value>The connected touch pad list.</value>
            public Dictionary<string, TouchPadInfo> ConnectedTouchPadList
            {
                // Hands out the dictionary itself, so callers add entries to it directly.
                get
                {
                    return this.connectedTouchPadList;
                }

                // The setter has an empty body, so the dictionary instance can never be replaced
                // from outside.
                private set
                {
                }
            }
            /// <summary>
            /// Touchpads the mac list.
            /// </summary>
            /// <param name="panelSerialNum">The panel serial number.</param>
            /// <returns></returns>
            public List<string> TouchPadMacList(string panelSerialNum)
            {
                // The MAC list is produced only for the panel this object describes; any other
                // serial number gets null rather than an empty list.
                if (this.PanelSerialNo.Equals(panelSerialNum))
                {
                    // A matching panel with no touch pads, or none with a MAC, yields an empty
                    // list.
                    List<string> keys = new List<string>();
                    foreach (KeyValuePair<string, TouchPadInfo> item in this.connectedTouchPadList)
                    {
                        // Touch pads with a null or empty MAC are skipped, so the list holds only
                        // usable addresses.
                        if (item.Value.TouchMAC != null && item.Value.TouchMAC.Length > 0)
                        {
                            keys.Add(item.Value.TouchMAC);
                        }
                    }
                    // Example: two touch pads with MACs "A" and "" give a list with just "A".
                    return keys;
                }

                return null;
            }

            /// <summary>
            /// Gets or sets the panel serial no.
            /// </summary>
            /// <value>The panel serial no.</value>
            public string PanelSerialNo { get; set; }

            /// <summary>
            /// Gets or sets the last ping time.
            /// </summary>
            /// <value>The last ping time.</value>
            public DateTime LastPingTime { get; set; }

            /// <summary>
            /// Gets or sets the panel IP address.
            /// </summary>
            /// <value>The panel IP address.</value>
            public string PanelIPAddress { get; set; }

            /// <summary>
            /// Gets or sets the panel IP port.
            /// </summary>
            /// <value>The panel IP port.</value>
            public int PanelIPPort { get; set; }

            /// <summary>
            /// Gets or sets the dealer.
            /// </summary>
            /// <value>The dealer.</value>
            public string Dealer { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this instance is on line.
            /// </summary>
            /// <value>
            ///   <c>true</c> if this instance is on line; otherwise, <c>false</c>.
            /// </value>
            public bool Status { get; set; }

            /// <summary>
            /// Gets or sets the account no.
            /// </summary>
            /// <value>The account no.</value>
            public string AccountNo { get; set; }
        }
        /// <summary>
        /// The cloud product key
        /// </summary>
        readonly string ProductKey;

        /// <summary>
        /// The installation id
        /// </summary>
        readonly string InstallationId;

        /// <summary>
        /// The cloud registered
        /// </summary>
        readonly int CloudRegistered;

        /// <summary>
        /// Cloud panel sync object
        /// </summary>
        AdvisorSync advisorSync;

        /// <summary>
        /// Shared workflow singleton; the constructor uses it only to read the ProductKey,
        /// InstallationId and CloudRegistered options from the database.
        /// </summary>
        readonly __UIWorkFlow.__UIWorkFlow Workflow = __UIWorkFlow.__UIWorkFlow.Instance;

        /// <summary>
        /// The m firmware list
        /// </summary>
        XmlDocument m_firmwareList;

        /// <summary>
        /// The m accounts
        /// </summary>
        IPanelAccounts m_Accounts;

        /// <summary>
        /// The m panel information
        /// </summary>
        Dictionary<string, XmlDocument> m_PanelInfo = new Dictionary<string, XmlDocument>();

        /// <summary>
        /// Selected panel's all the touch pad list info.
        /// </summary>
        Dictionary<string, XmlDocument> selectedPanelTouchPadList = new Dictionary<string, XmlDocument>();

        /// <summary>
        /// Touch pad list doucument to store touch pad version info node.
        /// </summary>
        Dictionary<string, List<XmlDocument>> touchPadVersionInfo = new Dictionary<string, List<XmlDocument>>();

        /// <summary>
        /// Data source of the panel grid; row indexes in dataGridView1 match indexes in this list,
        /// which both cell-click handlers rely on to find the selected panel.
        /// </summary>
        private List<PanelUpgrade> m_data = new List<PanelUpgrade>();

        /// <summary>
        /// Gets the source.
        /// </summary>
        private BindingSource source = new BindingSource();

        /// <summary>
        /// Record the mapping panel serial numner and touch pad serial number.
        /// </summary>
        Dictionary<string, TouchPads> panelTouchPadDict = new Dictionary<string, TouchPads>();

        /// <summary>
        /// List bound to the touch grid through source; ShowTouchScreenStatus clears it and refills
        /// it with the rows of one panel taken from allTouchScreenGridData, so both lists hold the
        /// same row objects.
        /// </summary>
        List<TouchPadGridRowDataSource> touchScreenGridDataSrc = new List<TouchPadGridRowDataSource>();

        /// <summary>
        /// Record all touch pad respond to one panel, only used for upgrade.
        /// </summary>
        Dictionary<string, List<TouchPadGridRowDataSource>> allTouchScreenGridData = new Dictionary<string, List<TouchPadGridRowDataSource>>();

        /// <summary>
        /// Row index of the selected panel.
        /// </summary>
        private int selectedPanelRow;

        /// <summary>
        /// Progress of a push for one panel or touch pad; the polling threads keep looping while
        /// any row is InProgress.
        /// </summary>
        private enum UpgradeStatus
        {
            /// <summary>
            /// Default value of every new row, before any push has been sent.
            /// </summary>
            None,
            /// <summary>
            /// Set after a push is accepted or the cloud says a request is already in progress.
            /// </summary>
            InProgress,
            /// <summary>
            /// Set when a push is rejected, a status request returns HTTP 400 or above, or the
            /// reported status code or message marks a failure.
            /// </summary>
            Failed,
            /// <summary>
            /// Set when the version read back matches the expected upgrade version; the polling
            /// thread then removes the pending upgrade request.
            /// </summary>
            Completed
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="frmCloudUpgrade" /> class.
        /// </summary>
        /// <param name="accounts">The accounts.</param>
        public frmCloudUpgrade(IPanelAccounts accounts)
        {
            // Setting the font after InitializeComponent replaces the designer's Segoe UI font
            // with the system message-box font.
            InitializeComponent();
            this.Font = SystemFonts.MessageBoxFont;

            this.m_Accounts = accounts;

            // Missing options make the product key or installation id empty, which routes the
            // constructor into the not-registered branch below.
            this.ProductKey = this.Workflow.GetDBOption("ProductKey");
            this.InstallationId = this.Workflow.GetDBOption("InstallationId");
            // If the option is missing or not a number, TryParse leaves CloudRegistered at 0 and
            // the form treats the installation as unregistered.
            int.TryParse(this.Workflow.GetDBOption("CloudRegistered"), out this.CloudRegistered);

            // Only accounts whose panel type name is "AdvisorOne" become rows; all other accounts
            // are left out of both grids.
            foreach (IPanelAccount acct in accounts)
            {
                if (acct.Panel.Type.Name == "AdvisorOne")
                {
                    this.m_data.Add(new PanelUpgrade(acct));
                }
            }

            // Turning off automatic columns before binding means only the columns added below
            // appear, each mapped to a PanelUpgrade property through DataPropertyName.
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.Columns.Clear();

            // The grid is bound to a plain List and PanelUpgrade raises no change events, so
            // changed values show only after the explicit Refresh calls made elsewhere in this
            // form.
            this.dataGridView1.DataSource = this.m_data;

            // The grid itself is editable while every column starts read-only; ShowPanelStatus
            // later unlocks the checkbox cell of rows with an upgrade available, so only those
            // rows can be ticked.
            this.dataGridView1.ReadOnly = false;
            this.dataGridView1.Columns.Add(new DataGridViewCheckBoxColumn()
            {
                DataPropertyName = "Upgrade",
                Name = "Upgrade",
                Width = 70,
                ReadOnly = true
            });
            this.dataGridView1.Columns.Add(new DataGridViewTextBoxColumn()
            {
                DataPropertyName = "AccountNumber",
                Name = "Account Number",
                Width = 125,
                ReadOnly = true
            });
            this.dataGridView1.Columns.Add(new DataGridViewTextBoxColumn()
            {
                DataPropertyName = "PanelType",
                Name = "Panel Type",
                ReadOnly = true
            });
            this.dataGridView1.Columns.Add(new DataGridViewTextBoxColumn()
            {
                DataPropertyName = "Version",
                Name = "Version",
                Width = 75,
                ReadOnly = true
            });
            this.dataGridView1.Columns.Add(new DataGridViewTextBoxColumn()
            {
                DataPropertyName = "Online",
                Name = "Online",
                Width = 75,
                ReadOnly = true
            });
            this.dataGridView1.Columns.Add(new DataGridViewTextBoxColumn()
            {
                DataPropertyName = "UpgradeVersion",
                Name = "Upgrade Version",
                Width = 80,
                ReadOnly = true
            });
            // The status column must stay last: status code finds it as Columns.Count - 1, and
            // RefreshDataGrid casts the last cell to TextAndImageCell to show the completion
            // image.
            this.dataGridView1.Columns.Add(new TextAndImageColumn()
            {
                DataPropertyName = "Status",
                Name = "Status",
                Width = 200,
                ReadOnly = true
            });
            // A click on a panel row switches the touch grid to that panel's touch pads.
            this.dataGridView1.CellClick += this.dataGridView1_CellClick;


            // Columns for the touch grid are also added by hand so that only the listed
            // TouchPadGridRowDataSource properties appear.
            this.dataGridViewTouch.AutoGenerateColumns = false;

            // Binding through a BindingSource lets ShowTouchScreenStatus refill the list in place
            // and then call ResetBindings to make the grid reread it.
            this.source.DataSource = touchScreenGridDataSrc;

            this.dataGridViewTouch.DataSource = source;

            this.dataGridViewTouch.ReadOnly = false;
            // Checkbox column showing whether the touch pad is marked for upgrade; clicks toggle
            // it through dataGridViewTouch_CellClick instead of direct cell editing.
            this.dataGridViewTouch.Columns.Add(new DataGridViewCheckBoxColumn()
            {
                DataPropertyName = "Upgrade",
                Name = "Upgrade",
                Width = 70,
                ReadOnly = true
            });
            // The inherited PanelType property holds the touch pad's device type for these rows,
            // so the column is titled Type.
            this.dataGridViewTouch.Columns.Add(new DataGridViewTextBoxColumn()
            {
                DataPropertyName = "PanelType",
                Name = "Type",
                Width = 100,
                ReadOnly = true
            });
            this.dataGridViewTouch.Columns.Add(new DataGridViewTextBoxColumn()
            {
                DataPropertyName = "Version",
                Name = "Version",
                Width = 70,
                ReadOnly = true
            });
            this.dataGridViewTouch.Columns.Add(new DataGridViewTextBoxColumn()
            {
                DataPropertyName = "UpgradeVersion",
                Name = "Upgrade Version",
                Width = 70,
                ReadOnly = true
            });
            this.dataGridViewTouch.Columns.Add(new DataGridViewTextBoxColumn()
            {
                DataPropertyName = "TouchPadMAC",
                Name = "MAC Number",
                Width = 150,
                ReadOnly = true
            });
            // Last column again, so the width sizing and completion image code can find the status
            // cell by position.
            this.dataGridViewTouch.Columns.Add(new TextAndImageColumn()
            {
                DataPropertyName = "Status",
                Name = "Status",
                Width = 200,
                ReadOnly = true
            });
            this.dataGridViewTouch.CellClick += dataGridViewTouch_CellClick;

            // Both buttons stay disabled until GetPanelStatusCompleted has filled the grids, so no
            // upgrade or refresh can start during the first load.
            this.btnUpgrade.Enabled = false;
            this.btnRefresh.Enabled = false;
            // Without a CloudRegistered value of 1 and a product key, the form shows a message and
            // closes instead of contacting the cloud.
            if (this.CloudRegistered != 1
                || string.IsNullOrEmpty(this.ProductKey))
            {
                // A timer defers the message and the Close call until after the constructor has
                // returned and the form is running its message loop; the message then appears
                // about 200 ms later.
                var tmr = new System.Windows.Forms.Timer();
                tmr.Tick += (object sender, EventArgs e) =>
                {
                    // Disabling the timer first makes it fire only once, even while the modal
                    // message box is open.
                    tmr.Enabled = false;
                    MessageBox.Show(this, "You must register Enterprise Downloader with the cloud first.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Close();
                };
                tmr.Interval = 200;
                tmr.Enabled = true;
            }
            else
            {
                // This shared AdvisorSync instance is used by the upgrade push and polling
                // methods; the per-panel fetch methods create their own instances.
                this.advisorSync = new AdvisorSync(this.ProductKey, this.InstallationId);

                // Loading status can take one request per panel, so it runs on a thread-pool
                // thread and reports progress through ShowStatus.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    GetPanelStatus();
                });
            }
        }

        /// <summary>
        /// Select Forms Cell and Get Selected Panel SN, and Get Selected Panel Touch Screen Devices
        /// </summary>
        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            //get panel sn from cell click event
            if (e.RowIndex < 0)
            {
                // A click on the header row has RowIndex -1 and is ignored.
                return;
            }
            // Remembered so the touch grid click handler knows which panel's rows are on screen.
            this.selectedPanelRow = e.RowIndex;
            string SerialNumber = this.m_data[this.selectedPanelRow].SerialNumber;
            // Rows for this panel must already exist in allTouchScreenGridData; they are built
            // during GetPanelStatus.
            ShowTouchScreenStatus(SerialNumber);
        }

        /// <summary>
        /// Select Touch Screen Devices Cell
        /// </summary>
        private void dataGridViewTouch_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                // Header clicks are ignored here as well.
                return;
            }
            // The panel is looked up through the remembered row index; before any panel row has
            // been clicked it is 0, the first panel.
            string selectedPanelSN = this.m_data[this.selectedPanelRow].SerialNumber;
            // The row objects in this list are the same objects that ShowTouchScreenStatus copied
            // into touchScreenGridDataSrc, so a change to one shows in the other.
            List<TouchPadGridRowDataSource> gridData = allTouchScreenGridData[selectedPanelSN];
            // Only a touch pad whose upgrade version is greater than its current version can be
            // ticked.
            bool isUpgradable = IsTouchPadUpgradable(gridData[e.RowIndex]);
            if (isUpgradable) 
            {
                // Flips the shared Upgrade flag: a ticked upgradable row becomes unticked, and an
                // unticked one becomes ticked.
                gridData[e.RowIndex].Upgrade = (touchScreenGridDataSrc[e.RowIndex].Upgrade) ? false : true;
            } 
            else
            { 
                // A row that cannot be upgraded is forced to unticked in both lists.
                touchScreenGridDataSrc[e.RowIndex].Upgrade = isUpgradable;
                gridData[e.RowIndex].Upgrade = isUpgradable;
            }
            // Recopying the panel's rows and resetting the binding redraws the checkbox with its
            // new value.
            ShowTouchScreenStatus(selectedPanelSN);
        }

        /// <summary>
        /// Is Touch Pad Version greater, for it can be upgradable
        /// </summary>
        /// <param name="touchPadRowDataSrc">TouchPadGridRowDataSource</param>
        /// <returns>upgradalbe or not</returns>
        private bool IsTouchPadUpgradable(TouchPadGridRowDataSource touchPadRowDataSrc)
        {
            // The result is false when either version string is null or empty, so rows without
            // version data can never be ticked.
            bool isUpgradable = false;
            if (!string.IsNullOrEmpty(touchPadRowDataSrc.Version) && 
                    !string.IsNullOrEmpty(touchPadRowDataSrc.UpgradeVersion))
            {
                // Both strings must parse as versions of two to four numeric parts once dashes
                // become dots; for example "2" alone makes the Version constructor throw.
                Version version = ConvertVersion(touchPadRowDataSrc.Version);
                Version upgradeVersion = ConvertVersion(touchPadRowDataSrc.UpgradeVersion);
                // Compared part by part: "1-10" is 1.10, so 2-0 is an upgrade over it.
                if (upgradeVersion > version)
                {
                    isUpgradable = true;  
                }
            }
            return isUpgradable;
        }
        /// <summary>
        /// Convert old version String To Version
        /// </summary>
        /// <param name="version">String version, 2.6-14252</param>
        /// <returns>Version of it, the dashes read as dots: 2.6.14252</returns>
        private Version ConvertVersion(string version)
        {
            // Example: "2.6-14252" becomes "2.6.14252", which parses as major 2, minor 6, build
            // 14252.
            return new Version(version.Replace("-","."));
        }

        /// <summary>
        /// Logins this instance.
        /// </summary>
        private void Login()
        {
            // Called from worker threads, so the work is reposted to the UI thread before any
            // control or dialog is touched.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    Login();
                }));
            }
            else
            {
                this.ShowStatus("Logging into cloud...");

                // Stays null in this method, so the login dialog opens without an error line.
                string lastMessage = null;

                using (var login = new frmCloudLogin())
                {
                    if (!string.IsNullOrEmpty(lastMessage))
                    {
                        login.ShowError(lastMessage);
                    }

                    // Cancelling the dialog ends the login attempt and leaves the status label
                    // saying so.
                    if (login.ShowDialog(this) == DialogResult.Cancel)
                    {
                        this.ShowStatus("Login canceled.");
                        return;
                    }
                }

                // The network login runs on a pool thread so the dialog closes and the UI stays
                // responsive while it runs.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    LoginAsync();
                });
            }
        }

        /// <summary>
        /// Logins the asynchronous.
        /// </summary>
        private void LoginAsync()
        {
            // Credentials come from the static Username and Password members of frmCloudLogin,
            // which the dialog fills in.
            var success = this.advisorSync.Login(frmCloudLogin.Username, frmCloudLogin.Password);

            if (success)
            {
                // After a successful login the panel status load runs again on this same pool
                // thread.
                this.ShowStatus("Getting panel status...");
                Cursor.Current = Cursors.WaitCursor;
                this.GetPanelStatus();
            }
            else
            {
                // A failed login reopens the dialog through Login, so the user is asked again
                // until a login succeeds or the dialog is cancelled.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    Login();
                });
            }
        }

        /// <summary>
        /// Shows the status text.
        /// </summary>
        /// <param name="text">The text.</param>
        private void ShowStatus(string text)
        {
            // Worker threads call this to report progress, so the label update is posted to the UI
            // thread when needed.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    ShowStatus(text);
                }));
            }
            else
            {
                this.lblStatus.Text = text;
                // Refresh repaints the label at once instead of waiting for the next paint
                // message.
                this.lblStatus.Refresh();
            }
        }

        /// <summary>
        /// Tracks outstanding fetches during a status load: one base count, one for the firmware
        /// list request, and one per panel request while it runs. btnClose_Click drains it to
        /// release a waiting load.
        /// </summary>
        private CountdownEvent m_countdown;

        /// <summary>
        /// Runs on a thread-pool thread and does the whole status load: per-panel account and
        /// touch-screen fetches, waiting for the firmware list, building the touch-pad rows, then
        /// enabling the buttons.
        /// </summary>
        private void GetPanelStatus()
        {
            try
            {
                Thread.Sleep(20);
                Application.DoEvents();
                // Counter for the "n of m" progress text.
                int i = 1;
                // New dictionaries for each load, so a refresh replaces the previous account and
                // touch-screen documents instead of adding to them.
                m_PanelInfo = new Dictionary<string, XmlDocument>();
                selectedPanelTouchPadList = new Dictionary<string, XmlDocument>();
                // Counting example: the count starts at 1 and becomes 2 for the firmware request;
                // each panel adds 1 and its fetch removes it in a finally block; releasing the
                // base count after the loop leaves 1 until the firmware request signals, which
                // brings it to 0 and frees Wait.
                m_countdown = new CountdownEvent(1);
                m_countdown.TryAddCount();
                ThreadPool.QueueUserWorkItem(o =>
                {
                    // The firmware list is fetched on its own pool thread at the same time as the
                    // panel requests; the row building below needs it, which is why the method
                    // waits before building.
                    this.m_firmwareList = this.advisorSync.GetFirmwareList();

                    // Signal throws when the count is already zero, which can happen after
                    // btnClose_Click has drained it, so every signal in this form checks the count
                    // first.
                    if (this.m_countdown.CurrentCount > 0)
                    {
                        this.m_countdown.Signal();
                    }
                });

                foreach (var panel in m_data)
                {
                    // Example: the third of ten panels shows "Getting panel status... (3 of 10)".
                    ShowStatus(string.Format("Getting panel status... ({0} of {1})", i++, m_data.Count));
                    // Panels without a serial number are not fetched; GetPanelStatusCompleted
                    // later marks them "Missing Serial number".
                    if (!string.IsNullOrEmpty(panel.SerialNumber))
                    {
                        // TryAddCount returns false once the count has reached zero, for instance
                        // after Close drained it, and then the panel request is skipped.
                        if (this.m_countdown.TryAddCount())
                        {
                            // The call runs on this thread and its finally block signals the count
                            // added just above, so the count returns to its previous value
                            // afterwards.
                            this.GetPanelStatusAsync(panel.SerialNumber);
                        }

                        if (this.m_countdown.TryAddCount())
                        {
                            // The touch-screen list for the panel must be stored first, because
                            // ReadPanelConnectedPads reads it from selectedPanelTouchPadList on
                            // the next line.
                            this.GetTouchScreenStatusAsync(panel.SerialNumber);
                            this.ReadPanelConnectedPads(panel.SerialNumber);
                        }


                        // Holds the loop while more than 20 counts are outstanding, updating
                        // progress every 200 ms; for example with 30 panels and a count of 25 the
                        // text reads "6 of 30".
                        while (this.m_countdown.CurrentCount > 20)
                        {
                            ShowStatus(string.Format("Getting panel status... ({0} of {1})", m_data.Count - m_countdown.CurrentCount + 1, m_data.Count));
                            Thread.Sleep(200);
                        }
                    }
                }

                // Releases the base count taken when the CountdownEvent was created, leaving only
                // the firmware request outstanding.
                if (this.m_countdown.CurrentCount > 0)
                {
                    this.m_countdown.Signal();
                }
                
                // Blocks until the firmware list has arrived, or until Close has drained the
                // count.
                this.m_countdown.Wait();

                
                // Moves the cell selection down the panel grid to follow the panel whose touch
                // pads are being processed.
                int row = 0;
                
                foreach (var panel in m_data)
                {
                    if (row > 0)
                    {
                        dataGridView1.Rows[row - 1].Cells[0].Selected = false;
                        dataGridView1.Rows[row].Cells[0].Selected = true;
                    }
                    row++;

                    // Version documents for each touch pad are fetched first, since
                    // BindTouchPadDataSource reads them to fill the Version column.
                    this.GetTouchPadVersionAsync(panel.SerialNumber);

                    BindTouchPadDataSource(panel.SerialNumber);

                    // Each panel's rows are shown in turn, so when the loop ends the touch grid
                    // holds the rows of the last panel.
                    ShowTouchScreenStatus(panel.SerialNumber);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the load is logged, and the completion steps below still run so
                // the buttons are enabled again.
                UIError.LogError(ex, true);
            }

            // Both completion calls sit outside the try block so they run whether or not the load
            // succeeded.
            this.GetPanelStatusCompleted();
            this.GetTouchPadlStatusCompleted();
        }

        /// <summary>
        /// Gets the panel status asynchronous.
        /// </summary>
        /// <param name="state">The state.</param>
        private void GetPanelStatusAsync(object state)
        {
            // Takes the serial number as an object so it can match a WaitCallback signature; a
            // non-string argument becomes null.
            string serialNumber = state as string;

            try
            {
                // A separate AdvisorSync per request keeps LastMessage, LastStatusCode and
                // LastException tied to this panel's request.
                var ac = new AdvisorSync(this.ProductKey, this.InstallationId);
                
                var result = ac.GetAccount(serialNumber);

                if (result != null)
                {
                    lock (this.m_PanelInfo)
                    {
                        // A serial number that appears twice in m_data makes Add throw; the catch
                        // below logs it and the first document stays stored.
                        this.m_PanelInfo.Add(serialNumber, result);
                    }
                }
                else
                {
                    // A failed fetch is recorded as a document with a "Status" root holding the
                    // message, numeric HTTP status and exception text, which the status display
                    // code reads through "//Status".
                    result = new XmlDocument();
                    var root = result.AppendChild(result.CreateElement("Status"));
                    root.AppendChild(result.CreateElementWithText("Message", ac.LastMessage));
                    root.AppendChild(result.CreateElementWithText("StatusCode", (int)ac.LastStatusCode));
                    root.AppendChild(result.CreateElementWithText("Exception", ac.LastException != null ? ac.LastException.Message : string.Empty));

                    lock (this.m_PanelInfo)
                    {
                        this.m_PanelInfo.Add(serialNumber, result);
                    }
                }

                // Posts the row update for this panel to the UI thread while the remaining panels
                // are still loading.
                this.ShowPanelStatus(serialNumber);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                UIError.LogError(ex, false);
            }
            finally
            {
                // Signals in finally so the count is released even when the request or the display
                // step throws.
                if (this.m_countdown.CurrentCount > 0)
                {
                    this.m_countdown.Signal();
                }
            }
        }

        /// <summary>
        /// Shows the panel status.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        private void ShowPanelStatus(string serialNumber)
        {
            // Called from the loading thread, so the update is reposted to the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    ShowPanelStatus(serialNumber);
                }));
            }
            else
            {
                // Index of the last grid column, the status column; it is 6 with the seven columns
                // added in the constructor.
                var col = this.dataGridView1.Columns.Count - 1;

                // Searches for the row bound to this serial number and stops at the first match.
                foreach (DataGridViewRow dgRow in this.dataGridView1.Rows)
                {
                    var item = dgRow.DataBoundItem as PanelUpgrade;
                    if (item != null
                        && !string.IsNullOrEmpty(item.SerialNumber)
                        && item.SerialNumber == serialNumber)
                    {
                        if (this.m_PanelInfo.ContainsKey(serialNumber))
                        {
                            var panelDoc = this.m_PanelInfo[item.SerialNumber];
                            // A "/panel" root means the account request succeeded; otherwise the
                            // document is the "Status" record built for a failed request.
                            var panelNode = panelDoc.SelectSingleNode("/panel");
                            if (panelNode != null)
                            {
                                // The current panel version is taken from the aio-advisor package
                                // entry; an empty string comes back when the entry is missing.
                                item.Version = this.GetElementText(panelDoc, ".//CurrentVersions/Package[Name = \"aio-advisor\"]", "Version");
                                item.Online = panelNode.FindChild("status").InnerText;
                                // The firmware list is looked up by the panel's current version to
                                // find the version to upgrade to, the firmware name and the
                                // description.
                                item.UpgradeVersion = this.GetFirmwareValue(this.m_firmwareList, item.Version, "UpgradeVersion");
                                item.UpgradeFirmware = this.GetFirmwareValue(this.m_firmwareList, item.Version, "Name");
                                // An upgrade is offered only when both versions are known and they
                                // differ; for example current "2.6-14252" with a listed upgrade
                                // "2.7-15000" is ticked and gets "Upgrade available: " plus the
                                // firmware description.
                                if (!string.IsNullOrEmpty(item.Version) 
                                    && !string.IsNullOrEmpty(item.UpgradeVersion) 
                                    && item.UpgradeVersion != item.Version)
                                {
                                    item.Status = "Upgrade available: " + this.GetFirmwareValue(this.m_firmwareList, item.Version, "Description");
                                    item.Upgrade = true;
                                    // Unlocking the checkbox cell lets the user untick this row
                                    // before pressing Upgrade.
                                    dgRow.Cells[0].ReadOnly = false;
                                }
                                if (col > 1)
                                {
                                    // Copies the previous column's text colour to the status cell,
                                    // replacing the dark red a previous failed load may have left.
                                    dgRow.Cells[col].Style.ForeColor = dgRow.Cells[col - 1].Style.ForeColor;
                                }
                            }
                            else
                            {
                                // The failed-request record built in GetPanelStatusAsync is read
                                // here.
                                panelNode = panelDoc.SelectSingleNode("//Status");
                                if (panelNode != null)
                                {
                                    // The error message is shown; if it is blank, the exception
                                    // text is shown instead.
                                    item.Status = panelNode.FindChild("Message").InnerText;
                                    if(string.IsNullOrWhiteSpace(item.Status))
                                        item.Status = panelNode.FindChild("Exception").InnerText;

                                    if (col > 0)
                                    {
                                        // The tooltip carries both the exception text and the
                                        // message, and dark red marks the row as failed.
                                        dgRow.Cells[col].ToolTipText = panelNode.FindChild("Exception").InnerText + " " + panelNode.FindChild("Message").InnerText;
                                        dgRow.Cells[col].Style.ForeColor = Color.DarkRed;
                                    }
                                }
                            }
                        }
                        // Refresh is needed because the bound list raises no change events when
                        // item properties change.
                        this.dataGridView1.Refresh();
                        break;
                    }
                }
            }         
        }

        /// <summary>
        /// Gets the panel status completed.
        /// </summary>
        private void GetPanelStatusCompleted()
        {
            // Posted to the UI thread when the loading thread calls it.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    GetPanelStatusCompleted();
                }));
            }
            else
            {
                try
                {
                    // Repeats the per-row status logic of ShowPanelStatus for every row once all
                    // fetches are done, and also labels rows that were never fetched.
                    var col = this.dataGridView1.Columns.Count - 1;

                    foreach (DataGridViewRow dgRow in this.dataGridView1.Rows)
                    {
                        var item = dgRow.DataBoundItem as PanelUpgrade;
                        if (item == null)
                        {
                            // A row with no bound PanelUpgrade gets "No data" written straight
                            // into its status cell.
                            dgRow.Cells[col].Value = "No data";
                        }
                        else if (string.IsNullOrEmpty(item.SerialNumber))
                        {
                            item.Status = "Missing Serial number";
                        }
                        else if (this.m_PanelInfo.ContainsKey(item.SerialNumber))
                        {
                            var panelDoc = this.m_PanelInfo[item.SerialNumber];
                            var panelNode = panelDoc.SelectSingleNode("/panel");
                            if (panelNode != null)
                            {
                                item.Version = this.GetElementText(panelDoc, ".//CurrentVersions/Package[Name = \"aio-advisor\"]", "Version");
                                item.Online = panelNode.FindChild("status").InnerText;
                                item.UpgradeVersion = this.GetFirmwareValue(this.m_firmwareList, item.Version, "UpgradeVersion");
                                item.UpgradeFirmware = this.GetFirmwareValue(this.m_firmwareList, item.Version, "Name");
                                if (!string.IsNullOrEmpty(item.Version)
                                    && !string.IsNullOrEmpty(item.UpgradeVersion) 
                                    && item.UpgradeVersion != item.Version)
                                {
                                    item.Status = "Upgrade available: " + this.GetFirmwareValue(this.m_firmwareList, item.Version, "Description");
                                    item.Upgrade = true;
                                    dgRow.Cells[0].ReadOnly = false;
                                }
                                if (col > 1)
                                {
                                    dgRow.Cells[col].Style.ForeColor = dgRow.Cells[col - 1].Style.ForeColor;
                                }
                            }
                            else
                            {
                                panelNode = panelDoc.SelectSingleNode("//Status");
                                if (panelNode != null)
                                {
                                    item.Status = panelNode.FindChild("Message").InnerText;
                                    if(string.IsNullOrWhiteSpace(item.Status))
                                        item.Status = panelNode.FindChild("Exception").InnerText;

                                    if (col > 0)
                                    {
                                        dgRow.Cells[col].ToolTipText = panelNode.FindChild("Exception").InnerText +" "+ panelNode.FindChild("Message").InnerText;
                                        dgRow.Cells[col].Style.ForeColor = Color.DarkRed;
                                    }
                                }
                            }
                        }
                    }

                    // Clears the progress text now that loading has finished.
                    this.ShowStatus(string.Format(""));

                    if (col > 0)
                    {
                        // The status column is sized once to fit its content and then fixed at
                        // that width, so later status updates do not keep resizing it.
                        dataGridView1.Columns[col].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                        dataGridView1.Refresh();

                        var w = dataGridView1.Columns[col].Width;
                        dataGridView1.Columns[col].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                        dataGridView1.Columns[col].Width = w;
                    } 
                    else
                    {
                        this.ShowStatus("No data columns available...");
                    }

                    // Upgrade is offered only for a registered installation; Refresh is enabled
                    // either way.
                    if (this.CloudRegistered == 1)
                    {
                        this.btnUpgrade.Enabled = true;
                    }
                    this.btnRefresh.Enabled = true;
                }
                catch(Exception ex)
                {
                    UIError.LogError(ex, true);
                }

                
            }
        }

        /// <summary>
        /// Applies the same one-time fit-then-fix width sizing to the touch grid's status column
        /// after a load.
        /// </summary>
        private void GetTouchPadlStatusCompleted()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    this.GetTouchPadlStatusCompleted();
                }));
            }
            else
            {
                var col = this.dataGridViewTouch.Columns.Count - 1;
                if (col > 0)
                {
                    dataGridViewTouch.Columns[col].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    dataGridViewTouch.Refresh();

                    var w = dataGridViewTouch.Columns[col].Width;
                    dataGridViewTouch.Columns[col].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    dataGridViewTouch.Columns[col].Width = w;
                }
            }
        }

        /// <summary>
        /// Gets the element text.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="xpath">The xpath.</param>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private string GetElementText(XmlDocument doc, string xpath, string element)
        {
            // The result is never null: a null document, an unmatched XPath or a missing child
            // element all give an empty string.
            string result = string.Empty;

            if (doc != null)
            {
                var node = doc.SelectSingleNode(xpath);
                // With an empty element name, the text of the XPath match itself is returned.
                if (node != null && !string.IsNullOrEmpty(element))
                {
                    node = node.FindChild(element);
                }

                if (node != null)
                {
                    result = node.InnerText;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the firmware value.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="currentVersion">The current version.</param>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private string GetFirmwareValue(XmlDocument doc, string currentVersion, string element)
        {
            // Finds the first Firmware entry whose Version equals the current version, whatever
            // its package, and returns the named child's text.
            return GetElementText(doc, string.Format("//FirmwareList/Firmware[Version = \"{0}\"]", currentVersion), element);
        }

        /// <summary>
        /// Gets the touch pad upgrade value.
        /// Constant string value "cpx-advisor" is the package name now.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="currentVersion">The current version.</param>
        /// <param name="element">The element.</param>
        /// <returns>upgade version value.</returns>
        private string GetTouchPadUpgradeValue(XmlDocument doc, string currentVersion, string element)
        {
            // Like GetFirmwareValue, but only Firmware entries for the cpx-advisor package match,
            // so touch-pad upgrade versions are not taken from panel firmware entries.
            return GetElementText(doc, string.Format("//FirmwareList/Firmware[Version = \"{0}\" and Package =\"cpx-advisor\"]", currentVersion), element);
        }

        /// <summary>
        /// Handles the Click event of the btnUpgrade control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            // The "nothing selected" message appears only when no panel is ticked and no touch-pad
            // rows have been built for any panel.
            if (this.m_data.Count(o => o.Upgrade) <= 0
                && allTouchScreenGridData.Count <= 0)
            {
                MessageBox.Show(this, "Please select accounts or touch pads to upgrade.", "No items selected", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Both buttons stay disabled during the push; a new status load re-enables them.
            this.btnUpgrade.Enabled = false;
            this.btnRefresh.Enabled = false;

            // Set before the push starts so closing the form during it asks for confirmation.
            this.IsSendingUpgrade = true;

            this.m_sendUpgradeThread = new Thread(SendUpgrade);
            this.m_sendUpgradeThread.Name = "SendUpgrade";
            this.m_sendUpgradeThread.IsBackground = true;
            this.m_sendUpgradeThread.Start();
            // Join blocks the UI thread until every panel push has been sent; the row updates
            // SendUpgrade posted with BeginInvoke are drawn after this handler returns.
            this.m_sendUpgradeThread.Join();

            this.IsSendingUpgrade = true;
            // Touch-pad pushes then run on a second background thread without waiting, and this
            // field then refers to that thread.
            this.m_sendUpgradeThread = new Thread(SendTouchPadUpgrade);
            this.m_sendUpgradeThread.Name = "SendTouchPadUpgrade";
            this.m_sendUpgradeThread.IsBackground = true;
            this.m_sendUpgradeThread.Start();
        }

        /// <summary>
        /// Sends an upgrade request for each ticked panel that is reachable, marks the outcome on
        /// its row, and then starts the polling thread.
        /// </summary>
        private void SendUpgrade()
        {
            try
            {
                foreach (var item in this.m_data)
                {
                    // A ticked row is skipped when its Online text is empty, for example after a
                    // failed status fetch or a refresh.
                    if (item.Upgrade
                        && !string.IsNullOrEmpty(item.Online))
                    {
                        // Only panels whose status reads Online, Connected or Active, compared
                        // without case, are sent an upgrade.
                        if (item.Online.Equals("Online", StringComparison.InvariantCultureIgnoreCase)
                            || item.Online.Equals("Connected", StringComparison.InvariantCultureIgnoreCase)
                            || item.Online.Equals("Active", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The upgrade is requested for the panel's aio-advisor package.
                            var success = this.advisorSync.PushUpgrade(item.SerialNumber, "aio-advisor");
                            if (this.advisorSync.LastStatusCode == System.Net.HttpStatusCode.BadRequest
                                && this.advisorSync.LastMessage.StartsWith("", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // After a BadRequest response the pending upgrade is removed and
                                // the push is tried once more.
                                this.advisorSync.RemoveUpgrade(item.SerialNumber);
                                success = this.advisorSync.PushUpgrade(item.SerialNumber, "aio-advisor");
                            }

                            // A reply that an upgrade request is already in progress counts as
                            // success, so the panel is monitored like one just started.
                            if (success
                                || this.advisorSync.LastMessage.StartsWith("Firmware upgrade request is in progress", StringComparison.InvariantCultureIgnoreCase))
                            {
                                item.Online = "Upgrading";
                                item.Status = "In progress...";
                                item.UpgradeStatus = UpgradeStatus.InProgress;
                            }
                            else
                            {
                                // A failed push keeps the cloud's last message as the row status
                                // and is not polled.
                                item.Status = this.advisorSync.LastMessage;
                                item.UpgradeStatus = UpgradeStatus.Failed;
                            }
                            this.RefreshDataGrid();
                            // Stops sending once the form starts closing, leaving later ticked
                            // panels unsent.
                            if (this.IsFormClosing)
                                break;
                        }
                    }
                }
                this.RefreshDataGrid();

                if (this.IsFormClosing)
                    return;

                // Polling of the panels just pushed starts on its own background thread, which
                // FormClosing waits for.
                this.m_panelStatusThread = new Thread(GetUpgradeStatus);
                this.m_panelStatusThread.Name = "PanelStatusThread";
                this.m_panelStatusThread.IsBackground = true;
                this.m_panelStatusThread.Start();
            }
            catch (Exception ex)
            {
                UIError.LogError(ex, true);
            }
        }

        /// <summary>
        /// Sends the touch-screen upgrade for every built touch-pad row of every panel, marks each
        /// outcome, and then starts the touch-pad polling thread.
        /// </summary>
        private void SendTouchPadUpgrade()
        {
            try
            {
                foreach (KeyValuePair<string, List<TouchPadGridRowDataSource>> item in allTouchScreenGridData)
                {
                    List<TouchPadGridRowDataSource> itemPanelTouchPadList = item.Value;
                    string panelSerialNumber = item.Key;
                    // Every row stored for the panel is pushed; the row's Upgrade flag is not
                    // checked here.
                    foreach (var itemTouch in itemPanelTouchPadList) //panel is for all touchscreens
                    {
                        if (itemTouch.PanelSerialNumber.Equals(panelSerialNumber))
                        {
                            // The touch screen is addressed by its panel serial number and MAC.
                            var success = this.advisorSync.PushTouchScreenUpgrade(panelSerialNumber, itemTouch.TouchPadMAC);
                            if (this.advisorSync.LastStatusCode == System.Net.HttpStatusCode.BadRequest
                                && this.advisorSync.LastMessage.StartsWith("", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // After a BadRequest response the panel's pending touch-screen
                                // upgrade is removed and the push is tried once more.
                                this.advisorSync.RemoveTouchScreenUpgrade(panelSerialNumber);
                                success = this.advisorSync.PushTouchScreenUpgrade(panelSerialNumber, itemTouch.TouchPadMAC);
                            }

                            // As for panels, an "already in progress" reply is treated as a
                            // started upgrade.
                            if (success
                                || this.advisorSync.LastMessage.StartsWith("Firmware upgrade request is in progress", StringComparison.InvariantCultureIgnoreCase))
                            {
                                itemTouch.Online = "Upgrading";
                                itemTouch.Status = "In progress...";
                                itemTouch.UpgradeStatus = UpgradeStatus.InProgress;
                            }
                            else
                            {
                                itemTouch.Status = this.advisorSync.LastMessage;
                                itemTouch.UpgradeStatus = UpgradeStatus.Failed;
                            }
                            this.RefreshTouchPadDataGrid();
                            if (this.IsFormClosing)
                                return;
                        }
                    }
                }

                // Shares the m_panelStatusThread field with the panel polling thread, so the field
                // then refers to this thread.
                this.m_panelStatusThread = new Thread(GetTouchPadUpgradeStatus);
                this.m_panelStatusThread.Name = "TouchPadStatusThread";
                this.m_panelStatusThread.IsBackground = true;
                this.m_panelStatusThread.Start();
            }
            catch (Exception ex)
            {
                UIError.LogError(ex, true);
            }
        }

        /// <summary>
        /// Polls every panel marked InProgress about every ten seconds until none remains or the
        /// form starts closing.
        /// </summary>
        private void GetUpgradeStatus()
        {
            // The push is over once polling starts, so closing asks for confirmation only while
            // this thread is alive.
            IsSendingUpgrade = false;

            try
            {
                // Waits three seconds before the first poll, leaving time for the requests just
                // pushed to register.
                Thread.Sleep(3000);
                while (this.m_data.Count(i => i.UpgradeStatus == UpgradeStatus.InProgress) > 0)
                {
                    foreach (var item in this.m_data.Where(i => i.UpgradeStatus == UpgradeStatus.InProgress))
                    {
                        var xDoc = this.advisorSync.GetUpgradeStatus(item.SerialNumber);
                        // Any HTTP status of 400 or above marks the row Failed and shows the
                        // cloud's message.
                        if ((int)this.advisorSync.LastStatusCode >= 400)
                        {
                            item.UpgradeStatus = UpgradeStatus.Failed;
                            item.Status = this.advisorSync.LastMessage;
                            item.Online = "";
                        }

                        if (xDoc != null)
                        {
                            var s = xDoc.SelectSingleNode("//PanelUpgradeStatus");
                            item.Status = s.GetChildInnerText("message");
                            // The status text is trimmed before parsing; for example " 20 "
                            // becomes "20" and parses to 20, and text that does not parse leaves
                            // statusCode at 0.
                            item.StatusCode = SafeTrim(s.GetChildInnerText("status"));
                            int statusCode = 0;
                            int.TryParse(item.StatusCode, out statusCode);
                            // Status 11 or 20 leads to rereading the account to see whether the
                            // panel now reports the new version.
                            if (statusCode == 11 || statusCode == 20)
                            {
                                xDoc = this.advisorSync.GetAccount(item.SerialNumber);
                                if (xDoc != null)
                                {
                                    var ver = GetElementText(xDoc, ".//CurrentVersions/Package[Name = \"aio-advisor\"]", "Version");
                                    if (!string.IsNullOrEmpty(ver))
                                    {
                                        item.Version = ver;
                                    }
                                    // The upgrade is complete only when the version read back
                                    // equals the expected upgrade version exactly.
                                    if (!string.IsNullOrEmpty(ver)
                                        && ver.Equals(item.UpgradeVersion))
                                    {
                                        item.UpgradeStatus = UpgradeStatus.Completed;
                                    }


                                    // The Online column shows the status element of the reread
                                    // account document.
                                    item.Online = GetElementText(xDoc, "/panel", "status");
                                }
                                else
                                {
                                    // Status 20 with no account document reads as the panel
                                    // rebooting, and the row stays InProgress.
                                    if (item.StatusCode == "20")
                                    {
                                        item.Online = "Rebooting";
                                    }
                                }
                            }
                            else
                            {
                                // Codes 50 to 57, 100 to 104 and any code of 400 or more all end
                                // monitoring with Failed.
                                if ((statusCode >= 50 && statusCode <= 57)
                                    || (statusCode >= 100 && statusCode <= 104)
                                    || statusCode >= 400)
                                {
                                    item.UpgradeStatus = UpgradeStatus.Failed;
                                    item.Online = "";
                                }

                                // A message starting with "FIRMWARE UPGRADE FAILED." also marks
                                // the row Failed, whatever the code.
                                if (item.Status != null
                                    && item.Status.StartsWith("FIRMWARE UPGRADE FAILED.", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    item.UpgradeStatus = UpgradeStatus.Failed;
                                    item.Online = "";
                                }
                            }
                        }
                        else
                        {
                            // Without a status document the row shows the cloud's last message and
                            // is polled again next round.
                            item.Status = this.advisorSync.LastMessage;
                        }

                        if (item.UpgradeStatus == UpgradeStatus.Completed)
                        {
                            // A completed upgrade has its pending request removed from the cloud.
                            this.advisorSync.RemoveUpgrade(item.SerialNumber);
                        }

                        this.RefreshDataGrid();

                        if (this.IsFormClosing)
                            break;
                    }

                    if (this.IsFormClosing)
                        break;

                    // Waits ten seconds in 100 ms steps so a closing form stops the thread within
                    // a tenth of a second.
                    for (int i = 0; i < 100; i++)
                    {
                        Thread.Sleep(100);
                        if (this.IsFormClosing)
                            break;
                    }

                    if (this.IsFormClosing)
                        break;
                }
            }
            catch (Exception ex)
            {
                UIError.LogError(ex, true);
            }

            Trace.WriteLine("GetUpgradeStatus thread exiting...");
        }

        /// <summary>
        /// Touch-pad counterpart of GetUpgradeStatus; panels are handled one after another, and a
        /// panel's touch pads are polled until none is InProgress before the next panel starts.
        /// </summary>
        private void GetTouchPadUpgradeStatus()
        {
            IsSendingUpgrade = false;
            try
            {
                Thread.Sleep(3000);
                foreach (KeyValuePair<string, List<TouchPadGridRowDataSource>> item in allTouchScreenGridData)
                {
                    List<TouchPadGridRowDataSource> itemPanelTouchPadList = item.Value;
                    while (itemPanelTouchPadList.Count(i => i.UpgradeStatus == UpgradeStatus.InProgress) > 0)
                    {
                        foreach (var itemTouch in itemPanelTouchPadList.Where(i => i.UpgradeStatus == UpgradeStatus.InProgress))
                        {
                            // Status is requested for the cpx-advisor package of the touch pad
                            // identified by panel serial and MAC.
                            var xDoc = this.advisorSync.GetTouchScreenStatus(itemTouch.PanelSerialNumber, "cpx-advisor", itemTouch.TouchPadMAC);
                            if ((int)this.advisorSync.LastStatusCode >= 400)
                            {
                                itemTouch.UpgradeStatus = UpgradeStatus.Failed;
                                itemTouch.Status = this.advisorSync.LastMessage;
                                itemTouch.Online = "";
                            }

                            if (xDoc != null)
                            {
                                var s = xDoc.SelectSingleNode("//PanelUpgradeStatus");
                                itemTouch.Status = s.GetChildInnerText("message");
                                itemTouch.StatusCode = SafeTrim(s.GetChildInnerText("status"));
                                int statusCode = 0;
                                int.TryParse(itemTouch.StatusCode, out statusCode);
                                if (statusCode == 11 || statusCode == 20)
                                {
                                    // For status 11 or 20 the panel's touch-screen list is reread,
                                    // and its cpx-advisor package version is compared with the
                                    // expected upgrade version.
                                    xDoc = this.advisorSync.GetTouchScreenList(itemTouch.PanelSerialNumber);
                                    if (xDoc != null)
                                    {
                                        var ver = GetElementText(xDoc, ".//CurrentVersions/Package[Name = \"cpx-advisor\"]", "Version");
                                        if (!string.IsNullOrEmpty(ver))
                                        {
                                            itemTouch.Version = ver;
                                        }
                                        if (!string.IsNullOrEmpty(ver)
                                            && ver.Equals(itemTouch.UpgradeVersion))
                                        {
                                            itemTouch.UpgradeStatus = UpgradeStatus.Completed;
                                        }

                                        itemTouch.Online = GetElementText(xDoc, "/panel", "status");
                                    }
                                    else
                                    {
                                        if (itemTouch.StatusCode == "20")
                                        {
                                            itemTouch.Online = "Rebooting";
                                        }
                                    }
                                }
                                else
                                {
                                    if ((statusCode >= 50 && statusCode <= 57)
                                        || (statusCode >= 100 && statusCode <= 104)
                                        || statusCode >= 400)
                                    {
                                        itemTouch.UpgradeStatus = UpgradeStatus.Failed;
                                        itemTouch.Online = "";
                                    }

                                    if (itemTouch.Status != null
                                        && itemTouch.Status.StartsWith("FIRMWARE UPGRADE FAILED.", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        itemTouch.UpgradeStatus = UpgradeStatus.Failed;
                                        itemTouch.Online = "";
                                    }
                                }
                            }
                            else
                            {
                                itemTouch.Status = this.advisorSync.LastMessage;
                            }

                            if (itemTouch.UpgradeStatus == UpgradeStatus.Completed)
                            {
                                // A completed touch-pad upgrade has the panel's pending
                                // touch-screen upgrade request removed.
                                this.advisorSync.RemoveTouchScreenUpgrade(itemTouch.PanelSerialNumber);
                            }

                            // The panel grid is repainted after each touch pad is polled.
                            this.RefreshDataGrid();
                            if (this.IsFormClosing)
                                break;
                        }

                        if (this.IsFormClosing)
                            break;

                        for (int i = 0; i < 100; i++)
                        {
                            Thread.Sleep(100);
                            if (this.IsFormClosing)
                                break;
                        }

                        if (this.IsFormClosing)
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                UIError.LogError(ex, true);
            }

            Trace.WriteLine("GetUpgradeStatus thread exiting...");
        }

        /// <summary>
        /// Trims the value if not null.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private string SafeTrim(string value)
        {
            // Null passes through unchanged so the parse that follows simply fails and leaves the
            // code at 0.
            if (value == null)
            { 
                return value;
            }
            return value.Trim();
        }

        Thread m_panelStatusThread;
        Thread m_sendUpgradeThread;

        /// <summary>
        /// Refreshes the data grid.
        /// </summary>
        private void RefreshDataGrid()
        {
            // Called from worker threads, so the repaint is posted to the UI thread and this call
            // returns at once.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    RefreshDataGrid();
                }));
                return;
            }
            // Repaints the rows first so the changed Status and Online values are drawn.
            this.dataGridView1.Refresh();
            
            foreach (DataGridViewRow dgRow in this.dataGridView1.Rows)
            {
                var item = dgRow.DataBoundItem as PanelUpgrade;
                // Rows that finished upgrading get the completion image in their last cell, the
                // TextAndImageColumn status cell.
                if (item.UpgradeStatus == UpgradeStatus.Completed)
                {
                    (dgRow.Cells[dgRow.Cells.Count-1] as TextAndImageCell).Image = Resources.AllAnnotations_Default_16x16_72;
                }
            }
        }

        /// <summary>
        /// Same repaint and completion-image step for the touch grid; it is called after each
        /// touch-pad push.
        /// </summary>
        private void RefreshTouchPadDataGrid()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    RefreshTouchPadDataGrid();
                }));
                return;
            }
            this.dataGridViewTouch.Refresh();
            
            foreach (DataGridViewRow dgRow in this.dataGridViewTouch.Rows)
            {
                var item = dgRow.DataBoundItem as PanelUpgrade;
                if (item.UpgradeStatus == UpgradeStatus.Completed)
                {
                    (dgRow.Cells[dgRow.Cells.Count - 1] as TextAndImageCell).Image = Resources.AllAnnotations_Default_16x16_72;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnRefresh control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Buttons stay disabled until the new load finishes and GetPanelStatusCompleted
            // enables them.
            this.btnRefresh.Enabled = false;
            this.btnUpgrade.Enabled = false;
            foreach (DataGridViewRow dgRow in this.dataGridView1.Rows)
            {
                var item = dgRow.DataBoundItem as PanelUpgrade;
                
                if (item != null)
                {
                    // The values from the last load are cleared so the grid shows blanks while it
                    // reloads, and every Upgrade tick is removed.
                    item.Version = "";
                    item.Online = "";
                    item.Status = "";
                    item.UpgradeVersion = "";
                    item.Upgrade = false;
                }
                // Checkbox cells are locked again; the reload unlocks only rows that still have an
                // upgrade available.
                dgRow.Cells[0].ReadOnly = true;
            }
            this.dataGridView1.Refresh();

            // Lets the cleared grid paint before the reload begins.
            Application.DoEvents();

            // The reload runs on a pool thread, like the first load.
            ThreadPool.QueueUserWorkItem(o =>
            {
                GetPanelStatus();
            });
            
        }

        /// <summary>
        /// Handles the Click event of the btnClose control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Signalling until the count reaches zero releases a status load still blocked in Wait
            // and makes later TryAddCount calls fail, so the load skips its remaining requests.
            while (this.m_countdown.CurrentCount > 0)
            {
                this.m_countdown.Signal();
            }
            // The count is zero by now, so Wait returns at once.
            this.m_countdown.Wait();

            this.Close();
        }

        /// <summary>
        /// Handles the FormClosing event of the frmCloudUpgrade control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the event data.</param>
        private void frmCloudUpgrade_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Confirmation is asked while pushes are being sent or a polling thread is still
            // running.
            if (this.IsSendingUpgrade
                || (this.m_panelStatusThread != null && this.m_panelStatusThread.IsAlive))
            {
                if (MessageBox.Show(this, "Upgrade in progress.   If you close this screen, you will not be able to monitor the progress. \r\r"
                    + "Are you sure you want to close?",
                    "Close", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    // Cancelling keeps the form open and the threads running.
                    e.Cancel = true;
                    return;
                }
            }

            // Worker loops check this flag and stop at their next check.
            this.IsFormClosing = true;
            if (this.m_sendUpgradeThread != null)
            {
                // Waits up to ten seconds for the threads to notice the flag before the form
                // closes.
                this.m_sendUpgradeThread.Join(10000);
            }
            if (this.m_panelStatusThread != null)
            {
                this.m_panelStatusThread.Join(10000);
            }
        }

        /// <summary>
        /// Indicates whether this instance is form closing.
        /// </summary>
        private bool IsFormClosing;

        /// <summary>
        /// Indicates whether this instance is sending upgrade.
        /// </summary>
        private bool IsSendingUpgrade;

        /// <summary>
        /// Gets the status of the touch screen.
        /// </summary>
        /// <param name="state">The state.</param>
        private void GetTouchScreenStatusAsync(object state)
        {
            // Fetches the touch-screen list for one panel and stores it, or a failure record, in
            // selectedPanelTouchPadList for ReadPanelConnectedPads to parse.
            string serialNumber = state as string;

            try
            {
                // A separate AdvisorSync keeps the Last values tied to this request.
                var ac = new AdvisorSync(this.ProductKey, this.InstallationId);
                var result = ac.GetTouchScreenList(serialNumber);

                if (result != null)
                {
                    lock (this.selectedPanelTouchPadList)
                    {
                        // A serial number already in the dictionary makes Add throw, and the catch
                        // below logs it.
                        this.selectedPanelTouchPadList.Add(serialNumber, result);
                    }
                }
                else
                {
                    // The failure record has the same "Status" shape as in GetPanelStatusAsync; it
                    // has no "panel" node, so ReadPanelConnectedPads stores null for this panel.
                    result = new XmlDocument();
                    var root = result.AppendChild(result.CreateElement("Status"));
                    root.AppendChild(result.CreateElementWithText("Message", ac.LastMessage));
                    root.AppendChild(result.CreateElementWithText("StatusCode", (int)ac.LastStatusCode));
                    root.AppendChild(result.CreateElementWithText("Exception", ac.LastException != null ? ac.LastException.Message : string.Empty));

                    lock (this.selectedPanelTouchPadList)
                    {
                        this.selectedPanelTouchPadList.Add(serialNumber, result);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                UIError.LogError(ex, false);
            }
            finally
            {
                // Signals in finally so the count added for this request is always released.
                if (this.m_countdown.CurrentCount > 0)
                {
                    this.m_countdown.Signal();
                }
            }
        }
        /// <summary>
        /// Shows the touch pad status.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        private void ShowTouchScreenStatus(string serialNumber)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    this.ShowTouchScreenStatus(serialNumber);
                }));
            }
            else
            {
                // The bound list is cleared and refilled in place because the BindingSource keeps
                // pointing at this same list object.
                touchScreenGridDataSrc.Clear();
                // Rows are shown only when at least one panel has rows built, so after an empty
                // load the touch grid stays empty.
                if (allTouchScreenGridData.Count > 0 && allTouchScreenGridData[serialNumber] != null)
                {
                    // Adds references to the panel's row objects, not copies, so edits through
                    // either list affect the same rows.
                    touchScreenGridDataSrc.AddRange(allTouchScreenGridData[serialNumber]);
                    // ResetBindings(false) tells the touch grid that the list contents changed,
                    // without a schema change.
                    this.source.ResetBindings(false);
                    if (dataGridViewTouch != null && dataGridViewTouch.Parent != null)
                    {
                        this.dataGridViewTouch.Refresh();
                        // The parent group box is repainted as well so the whole touch area
                        // redraws.
                        this.dataGridViewTouch.Parent.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the panel connected pads.
        /// </summary>
        /// <param name="panelSerialNumber">The panel serial number.</param>
        /// <returns><c>true</c> if the touch pads were read; otherwise, <c>false</c>.</returns>
        public bool ReadPanelConnectedPads(string panelSerialNumber)
        {
            // Parses the panel's touch-screen list into a TouchPads entry in panelTouchPadDict,
            // keyed by panel serial number; returns false when there is nothing to parse or
            // parsing fails.
            bool getVerionSucceeded = true;

            // With no touch-screen documents stored at all the method returns false without
            // touching panelTouchPadDict.
            if (selectedPanelTouchPadList.Count == 0)
            {
                return false;
            }

            XmlDocument panelTPSN = selectedPanelTouchPadList[panelSerialNumber];

            // The "//panel" search runs over the whole document, so a failure record, which has
            // only a "Status" root, finds nothing.
            XmlNode panelNode = panelTPSN.SelectSingleNode("//panel");
            if (panelNode != null)
            {
                try
                {
                    // Each "//" XPath here searches the whole document, not just the panel node,
                    // and takes the first match; a missing element makes InnerXml throw, which the
                    // catch turns into a false result.
                    TouchPads panelToucPads = new TouchPads
                    {
                        PanelSerialNo = panelNode.SelectSingleNode("//panel_sno").InnerXml,
                        LastPingTime = Convert.ToDateTime(panelNode.SelectSingleNode("//last_ping_time").InnerXml),
                        PanelIPAddress = panelNode.SelectSingleNode("//ip_addr").InnerXml,
                        PanelIPPort = Convert.ToInt32(panelNode.SelectSingleNode("//ip_port").InnerXml),
                        Dealer = panelNode.SelectSingleNode("//dealer").InnerXml,
                        Status = panelNode.SelectSingleNode("//status").InnerXml.Equals("Active") ? true : false,
                        AccountNo = panelNode.SelectSingleNode("//account_no").InnerXml
                    };
                    //Get DeviceList

                    foreach (XmlNode node in panelTPSN.SelectNodes("//Device"))
                    {
                        // Each Device element becomes a TouchPadInfo; a Status of "0" means
                        // offline, and any other value means online.
                        TouchPadInfo tpInfo = new TouchPadInfo()
                        {
                            DeviceType = node.SelectSingleNode("Type").InnerXml,
                            TouchSerialNo = node.SelectSingleNode("SerialNo").InnerXml,
                            Name = node.SelectSingleNode("Name").InnerXml,
                            IsOnline = node.SelectSingleNode("Status").InnerXml.Equals("0") ? false : true,
                            TouchMAC = node.SelectSingleNode("Mac").InnerXml,
                            ConnectType = node.SelectSingleNode("ConnectionType").InnerXml,
                            ActiveStatus = Convert.ToInt16(node.SelectSingleNode("ActivationStatus").InnerXml)
                        };
                        // Touch pads are keyed by serial number; a repeated serial makes Add
                        // throw, the panel is then not stored, and the method returns false.
                        panelToucPads.ConnectedTouchPadList.Add(tpInfo.TouchSerialNo, tpInfo);

                    }
                    lock (panelTouchPadDict)
                    {
                        // Stored only after every device has parsed, so a panel is either added
                        // with its full list or left out.
                        panelTouchPadDict.Add(panelSerialNumber, panelToucPads);
                    }
                }
                catch
                {
                    getVerionSucceeded = false;
                }
            }
            else
            {
                lock (panelTouchPadDict)
                {
                    // A panel without a "panel" node is stored with a null value, which
                    // BindTouchPadDataSource skips.
                    panelTouchPadDict.Add(panelSerialNumber, null);
                }
            }
            return getVerionSucceeded;
        }

        /// <summary>
        /// Gets the version of the touch pad.
        /// </summary>
        /// <param name="panelSerialNumber">The panel serial number.</param>
        public void GetTouchPadVersionAsync(string panelSerialNumber)
        {
            // Runs on the calling thread, GetPanelStatus's loading thread, and makes one version
            // request per connected touch pad of the given panel.
            try
            {
                var ac = new AdvisorSync(this.ProductKey, this.InstallationId);
                foreach (KeyValuePair<string, TouchPads> item in panelTouchPadDict)
                {
                    if (item.Value.PanelSerialNo.Equals(panelSerialNumber))
                    {
                        foreach (KeyValuePair<string, TouchPadInfo> touchPadEntry in item.Value.ConnectedTouchPadList)
                        {
                            // Each touch pad's version document is requested by panel serial
                            // number and MAC.
                            XmlDocument touchPadVersionDoc = ac.GetTouchSreenVersion(panelSerialNumber, touchPadEntry.Value.TouchMAC);
                            lock (touchPadVersionInfo)
                            {
                                // Documents are collected per panel serial number;
                                // GetVersoinNodeText later picks the right one by matching its
                                // MAC.
                                if (touchPadVersionInfo.Keys.Contains(panelSerialNumber))
                                {
                                    touchPadVersionInfo[panelSerialNumber].Add(touchPadVersionDoc);
                                }
                                else
                                {
                                    List<XmlDocument> docs = new List<XmlDocument>();
                                    docs.Add(touchPadVersionDoc);
                                    touchPadVersionInfo.Add(panelSerialNumber, docs);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                UIError.LogError(ex, false);
            }
        }

        /// <summary>
        /// Binds the touch pad data source.
        /// </summary>
        /// <param name="panelNo">The panel no.</param>
        public void BindTouchPadDataSource(string panelNo)
        {
            // Builds the touch-grid rows for one panel from its TouchPads entry, the collected
            // version documents and the firmware list, and stores them in allTouchScreenGridData.
            List<TouchPadGridRowDataSource> touchScreenGridDataPanelSrc = new List<TouchPadGridRowDataSource>();
            foreach (KeyValuePair<string, TouchPads> item in panelTouchPadDict)
            {
                if (item.Key.Equals(panelNo))
                {
                    TouchPads touchpad = item.Value;
                    if (touchpad != null)
                    {
                        foreach (KeyValuePair<string, TouchPadInfo> touchPadEntry in touchpad.ConnectedTouchPadList)
                        {
                            string version = this.GetTouchPadVersion(panelNo, touchPadEntry.Value.TouchMAC);
                            // The upgrade version comes from the cpx-advisor firmware entry whose
                            // Version equals the touch pad's current version.
                            string upgradevalue = this.GetTouchPadUpgradeValue(this.m_firmwareList
                                , version, "UpgradeVersion");
                            string status = null;
                            bool upgrade = false;
                            // Any non-blank upgrade version marks the row for upgrade and gives it
                            // an "Upgrade available: " status; unlike the panel grid, the two
                            // versions are not compared for equality here.
                            if (upgradevalue != null 
                                && upgradevalue.Trim().Length > 0)
                            {
                                // The description comes from the first Firmware entry with that
                                // version, whatever its package.
                                status = "Upgrade available: " + this.GetFirmwareValue(this.m_firmwareList, version, "Description");
                                upgrade = true;
                            }

                            TouchPadGridRowDataSource touchPadDS = new TouchPadGridRowDataSource()
                            {
                                PanelSerialNumber = panelNo,
                                Upgrade = upgrade,
                                Version = version,
                                UpgradeVersion = upgradevalue,
                                PanelType = touchPadEntry.Value.DeviceType,
                                TouchPadSerialNumber = touchPadEntry.Value.TouchSerialNo,
                                Name = touchPadEntry.Value.Name,
                                TouchPadMAC = touchPadEntry.Value.TouchMAC,
                                ConnectType = touchPadEntry.Value.ConnectType,
                                Status = status,
                                
                            };

                            touchScreenGridDataPanelSrc.Add(touchPadDS);
                        }

                        if (allTouchScreenGridData.Count > 0) //remove the same panel before adding
                        {
                            if (allTouchScreenGridData.Select(x => x.Key.Contains(panelNo)).Count() > 0)
                            {
                                // Any earlier rows for this panel are removed so the Add below can
                                // store the new list; Remove does nothing when the key is absent.
                                allTouchScreenGridData.Remove(panelNo);
                            }
                        }
                        allTouchScreenGridData.Add(panelNo, touchScreenGridDataPanelSrc);
                    }
                }
            }
        }
        /// <summary>
        /// Gets the version node text.
        /// </summary>
        /// <param name="packages">The packages.</param>
        /// <param name="mac">The mac.</param>
        /// <returns>System.String.</returns>
        private string GetVersoinNodeText(List<XmlDocument> packages, string mac)
        {
            // Null documents, left by version requests that returned nothing, are skipped.
            foreach (var item in packages)
            {
                if (item != null)
                {
                    // A document belongs to a touch pad when its touchscreen_mac text equals the
                    // MAC exactly.
                    XmlNode nodeMac = item.SelectSingleNode("/panel/touchscreen_mac");
                    if (nodeMac != null
                        && mac.Equals(nodeMac.InnerXml))
                    {
                        // The version is taken from the cpx-advisor package of the matching
                        // document; null comes back when there is no match or no version.
                        var nodeVer = item.SelectSingleNode("/panel/version_info/CurrentVersions/Package[Name=\"cpx-advisor\"]/Version");
                        if (nodeVer != null)
                        {
                            return nodeVer.InnerXml;
                        }
                    }
                }
            }
            return null;
        }

        private string GetTouchPadVersion(string panelSerialNo, string mac)
        {
            // Uses the first dictionary entry whose key equals the panel serial number; null comes
            // back when the panel has no version documents.
            foreach (KeyValuePair<string, List<XmlDocument>> item in touchPadVersionInfo)
            {
                if (item.Key.Equals(panelSerialNo))
                {
                    List<XmlDocument> packages = item.Value;
                    return this.GetVersoinNodeText(packages, mac);
                }
            }

            return null;
        }

        /// <summary>
        /// Refreshes the data grid.
        /// </summary>
        private void RefreshTouchDataGrid()
        {
            // Same repaint and completion-image step as RefreshTouchPadDataGrid, for the touch
            // grid.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    RefreshTouchDataGrid();
                }));
                return;
            }
            this.dataGridViewTouch.Refresh();

            foreach (DataGridViewRow dgRow in this.dataGridViewTouch.Rows)
            {
                var item = dgRow.DataBoundItem as PanelUpgrade;
                if (item.UpgradeStatus == UpgradeStatus.Completed)
                {
                    (dgRow.Cells[dgRow.Cells.Count - 1] as TextAndImageCell).Image = Resources.AllAnnotations_Default_16x16_72;
                }
            }
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's components container when disposing is true, then lets the
            // base Form dispose its controls.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCloudUpgrade));
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnUpgrade = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.groupBoxPanel = new System.Windows.Forms.GroupBox();
            this.groupBoxTouchScreen = new System.Windows.Forms.GroupBox();
            this.dataGridViewTouch = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.groupBoxPanel.SuspendLayout();
            this.groupBoxTouchScreen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTouch)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(21, 26);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(862, 316);
            this.dataGridView1.TabIndex = 0;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(8, 567);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(52, 20);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "Status:";
            // 
            // btnUpgrade
            // 
            this.btnUpgrade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpgrade.Location = new System.Drawing.Point(688, 599);
            this.btnUpgrade.Name = "btnUpgrade";
            this.btnUpgrade.Size = new System.Drawing.Size(89, 33);
            this.btnUpgrade.TabIndex = 2;
            this.btnUpgrade.Text = "Upgrade";
            this.btnUpgrade.UseVisualStyleBackColor = true;
            this.btnUpgrade.Click += new System.EventHandler(this.btnUpgrade_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(800, 599);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(88, 33);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRefresh.Location = new System.Drawing.Point(8, 599);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(88, 33);
            this.btnRefresh.TabIndex = 4;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // groupBoxPanel
            // 
            this.groupBoxPanel.Controls.Add(this.dataGridView1);
            this.groupBoxPanel.Location = new System.Drawing.Point(5, 12);
            this.groupBoxPanel.Name = "groupBoxPanel";
            this.groupBoxPanel.Size = new System.Drawing.Size(889, 360);
            this.groupBoxPanel.TabIndex = 5;
            this.groupBoxPanel.TabStop = false;
            this.groupBoxPanel.Text = "Panels";
            // 
            // groupBoxTouchScreen
            // 
            this.groupBoxTouchScreen.Controls.Add(this.dataGridViewTouch);
            this.groupBoxTouchScreen.Location = new System.Drawing.Point(8, 378);
            this.groupBoxTouchScreen.Name = "groupBoxTouchScreen";
            this.groupBoxTouchScreen.Size = new System.Drawing.Size(886, 186);
            this.groupBoxTouchScreen.TabIndex = 6;
            this.groupBoxTouchScreen.TabStop = false;
            this.groupBoxTouchScreen.Text = "Touch Screens";
            // 
            // dataGridViewTouch
            // 
            this.dataGridViewTouch.AllowUserToAddRows = false;
            this.dataGridViewTouch.AllowUserToDeleteRows = false;
            this.dataGridViewTouch.AllowUserToResizeRows = false;
            this.dataGridViewTouch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewTouch.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTouch.Location = new System.Drawing.Point(18, 26);
            this.dataGridViewTouch.Name = "dataGridViewTouch";
            this.dataGridViewTouch.ReadOnly = true;
            this.dataGridViewTouch.RowHeadersVisible = false;
            this.dataGridViewTouch.RowTemplate.Height = 24;
            this.dataGridViewTouch.Size = new System.Drawing.Size(862, 142);
            this.dataGridViewTouch.TabIndex = 0;
            // 
            // frmCloudUpgrade
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(905, 644);
            this.Controls.Add(this.groupBoxTouchScreen);
            this.Controls.Add(this.groupBoxPanel);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnUpgrade);
            this.Controls.Add(this.lblStatus);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "frmCloudUpgrade";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Panel Upgrade";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCloudUpgrade_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.groupBoxPanel.ResumeLayout(false);
            this.groupBoxTouchScreen.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTouch)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private IContainer components;
        /// <summary>
        /// Panel grid, bound to m_data in the constructor.
        /// </summary>
        private DataGridView dataGridView1;
        /// <summary>
        /// Progress and result text written through ShowStatus.
        /// </summary>
        private Label lblStatus;
        private Button btnUpgrade;
        private Button btnClose;
        private Button btnRefresh;
        private GroupBox groupBoxPanel;
        private GroupBox groupBoxTouchScreen;
        /// <summary>
        /// Touch-pad grid, bound through source to touchScreenGridDataSrc.
        /// </summary>
        private DataGridView dataGridViewTouch;
        #endregion
    }
}
