/*
 * Windows Forms user control that lists panel accounts from a search, asks a cloud service which
 * firmware and touch-screen upgrades apply to the selected panels, and pushes the upgrades the
 * user ticks. LoadAccounts fills m_panelUpgradeGridDataSrc from the account search. Find Upgrade
 * starts a BackgroundWorker whose DoWork runs GetPanelStatus: it fetches the firmware list, then
 * runs three thread-pool phases in order (panel versions, touch-screen lists, touch-screen
 * versions), each filling a locked dictionary that the next phase reads. RunWorkerCompleted then
 * builds each panel's Children and the grid rows from those dictionaries on the UI thread. Upgrade
 * pushes the ticked rows on a separate thread and starts a poller thread that updates the rows
 * about every ten seconds and marshals grid refreshes back with BeginInvoke.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Security.Policy;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using PanelDefinition;
using PanelDefinition2;
using EDUIRes;
using EDUIConfig;
using __UIWorkFlow;
using EDUIHelp;
using EDUIWorkflowInterfaces;
using __UIError;

#endregion

namespace EDUI
{
    public partial class FirmwareUpgradeSummary : UserControl
    {
        /// <summary>
        /// Per-row upgrade state. SendUpgrade and SendTouchPadUpgrade set InProgress or Failed, and
        /// the pollers keep running only while at least one row is InProgress, moving such rows to
        /// Completed or Failed.
        /// </summary>
        private enum UpgradeStatus
        {
            /// <summary>
            /// Default for rows that were never pushed; the pollers ignore such rows.
            /// </summary>
            None,
            InProgress,
            Failed,
            Completed
        }

      #region Grid's definition

        /// <summary>
        /// Row object behind the panel grid. The grid columns find these properties through the
        /// DataPropertyName strings given in the constructor, so a renamed property must be renamed
        /// there too.
        /// </summary>
        private class PanelUpgrade
        {
            #region Properties

            /// <summary>
            /// Touch screens of this panel. ReadPanelConnectedPads refills this same list object,
            /// and ShowTouchScreenStatus binds the touch grid to it, so the touch grid and this row
            /// share the TouchPadUpgrade objects.
            /// </summary>
            private BindingList<TouchPadUpgrade> children = new BindingList<TouchPadUpgrade>();

            public PanelUpgrade() {}

            /// <summary>
            /// Copies only the account identity and type name. Version, Online, UpgradeVersion and
            /// Status stay null until GetPanelStatusCompleted fills them after a Find Upgrade.
            /// </summary>
            public PanelUpgrade(IPanelAccount acct)
            {
                AccountNumber = acct.AccountNumber;
                SerialNumber = acct.SerialNumber;
                PanelType = acct.Panel.Type.Name;
            }

            public IPanelAccount PanelAccount { get; private set; }
            public string AccountNumber { get; set; }
            public string PanelType { get; set; }
            public string SerialNumber { get; set; }
            public string Version { get; set; }
            public string Online { get; set; }
            public string UpgradeVersion { get; set; }
            /// <summary>
            /// Bound to the check box column of both grids; SendUpgrade,
            /// GetAllUpgradalbleTouchPadList and tsbUpgrade_Click select the rows to push by this
            /// flag.
            /// </summary>
            public bool Upgrade { get; set; }
            /// <summary>
            /// Name of the firmware entry that matches the current version in the firmware list; no
            /// column shows it.
            /// </summary>
            public string UpgradeFirmware { get; set; }
            public string Status { get; set; }
            /// <summary>
            /// Read and written by the poller threads while the UI thread reads it for repainting
            /// and for the completed-row image.
            /// </summary>
            public UpgradeStatus UpgradeStatus { get; set; }
            /// <summary>
            /// Trimmed text of the status element from the last poll; the poller parses it as an
            /// integer and compares the raw text with "20" for the reboot case.
            /// </summary>
            public string StatusCode { get; set; }

            /// <summary>
            /// Clears and refills the existing list instead of replacing it, so a BindingSource
            /// already built over Children sees the change through the list's change events without
            /// a rebind.
            /// </summary>
            public void AddBindingList(System.Collections.Generic.List<TouchPadUpgrade> src)
            {
                children.Clear();
                foreach (var row in src)
                {
                    children.Add(row);
                }
            }

            public BindingList<TouchPadUpgrade> Children
            {
                get { return children; }
            }

            #endregion Properties
        }

        /// <summary>
        /// Touch-screen row; it reuses the inherited version, status and Upgrade fields.
        /// ReadPanelConnectedPads stores the owning panel's serial in the inherited SerialNumber,
        /// which the push and status calls use, and stores the device's own serial in
        /// TouchPadSerialNumber.
        /// </summary>
        private class TouchPadUpgrade : PanelUpgrade
        {
            #region Properties

            public string PanelSerialNumber { get; set; }
            public string TouchPadSerialNumber { get; set; }
            /// <summary>
            /// Key that links a device to its version and status documents and addresses the
            /// touch-screen push and status calls.
            /// </summary>
            public string TouchPadMAC { get; set; }
            public string Name { get; set; }
            public string ConnectType { get; set; }

            #endregion Properties
        }

      #endregion

        /// <summary>
        /// The string argument names the action; tsbClose_Click passes "Close".
        /// </summary>
        public delegate void CloseControlEventHandler(object sender, string e);

        /// <summary>
        /// Raised by the Close button; this control does not close itself, it leaves that to
        /// whoever handles the event.
        /// </summary>
        public event CloseControlEventHandler CloseControl;

        /// <summary>
        /// Created lazily by the SearchCriteria getter. LoadAccounts, which the constructor calls,
        /// reads that getter first, so later code can use the field directly.
        /// </summary>
        private EDUIWorkflowInterfaces.ISearchCriteria m_SearchCriteria;
        protected EDUIWorkflowInterfaces.IPanelAccounts m_Accounts;
        /// <summary>
        /// Lazily created, but LoadAccounts writes m_Accounts directly through the out argument of
        /// SearchAccounts, so after a search the field holds whatever the workflow returned,
        /// possibly null.
        /// </summary>
        protected EDUIWorkflowInterfaces.IPanelAccounts Accounts
        {
            get
            {
                if (m_Accounts == null)
                {
                    m_Accounts = new CPanelAccounts();
                }
                return m_Accounts;
            }

            set { m_Accounts = value; }
        }

        public EDUIWorkflowInterfaces.ISearchCriteria SearchCriteria
        {
            get
            {
                if (m_SearchCriteria == null)
                {
                    m_SearchCriteria = new CSearchCriteria();
                }
                return m_SearchCriteria;
            }

            // Copies the four values into the object this control already owns instead of storing
            // the caller's object. The first line goes through the getter so the field exists
            // before the direct writes. A null value throws.
            set
            {
                this.SearchCriteria.SearchIDs = value.SearchIDs;
                this.m_SearchCriteria.MaxRecords = value.MaxRecords;
                this.m_SearchCriteria.LookFor = value.LookFor;
                this.m_SearchCriteria.Filter = value.Filter;
            }
        }

        /// <summary>
        /// Read once in the constructor from database options; an empty key disables Find Upgrade
        /// and Upgrade.
        /// </summary>
        readonly string ProductKey;
        readonly string InstallationId;
        /// <summary>
        /// Set to 0 by TryParse when the option is missing or not a number; only the value 1 counts
        /// as registered.
        /// </summary>
        readonly int CloudRegistered;

        /// <summary>
        /// Created only when the control is registered. It serves the firmware-list fetch and the
        /// login; every other cloud call builds its own AdvisorSync, one per work item or polling
        /// round.
        /// </summary>
        private AdvisorSync advisorSync;
        private readonly __UIWorkFlow.__UIWorkFlow Workflow = __UIWorkFlow.__UIWorkFlow.Instance;
        /// <summary>
        /// Replaced, not changed in place, by LoadAccounts. Readers that must keep working on one
        /// list take a local copy of the reference, as GetUpgradeStatus does.
        /// </summary>
        private BindingList<PanelUpgrade> m_panelUpgradeGridDataSrc = new BindingList<PanelUpgrade>();
        /// <summary>
        /// Points at the Children list of the panel whose touch screens are showing. The touch
        /// handlers index it with the touch grid's row index.
        /// </summary>
        private BindingList<TouchPadUpgrade> m_touchPadGridDataSrc = new BindingList<TouchPadUpgrade>();
        /// <summary>
        /// Shared between the UI thread, the touch-screen send thread and the touch-screen poller.
        /// GetAllUpgradalbleTouchPadList replaces it with a newly filled list and never changes a
        /// list already published, so the poller can read it while a new one is built.
        /// </summary>
        private List<TouchPadUpgrade> m_upgradableTouchList = new List<TouchPadUpgrade>();
        /// <summary>
        /// Serial numbers of the panel rows that were selected when Find Upgrade was clicked; only
        /// these panels get versions fetched. When no row is selected the list keeps its earlier
        /// contents and those panels are fetched again.
        /// </summary>
        private List<string> m_SelectedAccountKey = new List<string>();
        /// <summary>
        /// Downloaded once per Find Upgrade; GetFirmwareValue and GetTouchPadUpgradeValue query it
        /// by XPath keyed on a current version.
        /// </summary>
        private XmlDocument m_firmwareList;
        /// <summary>
        /// Panel serial to account document, or to a built Status document when the lookup failed.
        /// Pool threads write it under a lock on the dictionary itself.
        /// </summary>
        private Dictionary<string, XmlDocument> m_PanelXmlInfo = new Dictionary<string, XmlDocument>();
        /// <summary>
        /// Panel serial to touch-screen list document or built Status document; filled in the
        /// second phase from the keys of m_PanelXmlInfo.
        /// </summary>
        private Dictionary<string, XmlDocument> m_TouchPadXmlInfo = new Dictionary<string, XmlDocument>();
        /// <summary>
        /// Panel serial to one document per touch-screen MAC, either the version answer or a built
        /// Status document that carries the MAC.
        /// </summary>
        private Dictionary<string, List<XmlDocument>> m_TouchPadVersionXmlInfo = new Dictionary<string, List<XmlDocument>>();

        /// <summary>
        /// Checked by the send and poll loops between items and during their waits, so they can
        /// stop early.
        /// </summary>
        private bool IsFormClosing;
        /// <summary>
        /// Holds the poller started last; the panel poller and the touch poller both use this
        /// field.
        /// </summary>
        private Thread m_panelStatusThread;
        private Thread m_sendUpgradeThread;
        private BackgroundWorker bgWorker;
        private volatile bool m_stopThread;
        /// <summary>
        /// Index in m_panelUpgradeGridDataSrc of the panel whose touch screens are showing. The
        /// touch grid's handlers use it to find that panel's Children list.
        /// </summary>
        private int selectedPanelRow;
        /// <summary>
        /// Created with a count of one for each fetch; the firmware-list work item signals it once
        /// and GetPanelStatus waits for it.
        /// </summary>
        private CountdownEvent m_countdown;

        /// <summary>
        /// Carries one unit of work. The Retrieve phases receive the DoWorkEventArgs and no event
        /// so they can set Cancel; each pool callback receives its own ManualResetEvent and no args
        /// so its phase can wait for it.
        /// </summary>
        public class WorkerInfo
        {
            public object data;
            public DoWorkEventArgs eventArgs;
            public ManualResetEvent doneEvent;

            public WorkerInfo(object d, ManualResetEvent evt, DoWorkEventArgs args)
            {
                data = d;
                doneEvent = evt;
                eventArgs = args;
            }
        }

        /// <summary>
        /// Supplies the help file name used by ShowHTMLHelp.
        /// </summary>
        private EDUIHelp.HelpManager objUIHelp = new EDUIHelp.HelpManager();

        /// <summary>
        /// Runs a full account search during construction, before the grid columns exist, then
        /// reads the cloud options and builds both grids.
        /// </summary>
        public FirmwareUpgradeSummary()
        {
            this.Load += FirmwareUpgradeSummary_Load;
            this.Disposed += new System.EventHandler(FirmwareUpgradeSummary_Disposed);
            InitializeComponent();

            this.Font = SystemFonts.MessageBoxFont;
            // Binds the panel grid to the search result before AutoGenerateColumns is turned off
            // below, so the grid may generate columns from PanelUpgrade's properties at this
            // point.
            this.LoadAccounts();
            this.ProductKey = Workflow.GetDBOption("ProductKey");
            // No installation id is stored unless set; RemoveUpgrade sends it and cannot send null.
            this.InstallationId = Workflow.GetDBOption("InstallationId") ?? "";
            // An out argument may target a readonly field inside a constructor; on failure
            // TryParse leaves 0 here.
            Int32.TryParse(Workflow.GetDBOption("CloudRegistered"), out CloudRegistered);

            dataGridViewPanel.AutoGenerateColumns = false;
            // Removes any columns generated by the binding in LoadAccounts above, so only the
            // fixed set added below remains.
            dataGridViewPanel.Columns.Clear();
            // The designer made the whole grid read-only, which would block the check box column;
            // each text column below sets ReadOnly for itself instead.
            dataGridViewPanel.ReadOnly = false;
            // The grid binds to the list LoadAccounts filled. Each later LoadAccounts replaces
            // that list and binds the grid to the new one.
            dataGridViewPanel.DataSource = m_panelUpgradeGridDataSrc;

            // The check box must stay at index 0: both CellClick handlers act only on column index
            // 0, and GetPanelStatusCompleted unlocks Cells[0] when an upgrade is found.
            dataGridViewPanel.Columns.Add(new DataGridViewCheckBoxColumn
            {
                DataPropertyName = "Upgrade",
                Name = "Upgrade",
                Width = 70,
                ReadOnly = false,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            dataGridViewPanel.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "AccountNumber",
                Name = "Account Number",
                Width = 150,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            dataGridViewPanel.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "PanelType",
                Name = "Panel Type",
                Width = 125,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            dataGridViewPanel.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Version",
                Name = "Version",
                Width = 75,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            dataGridViewPanel.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Online",
                Name = "Online",
                Width = 75,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            dataGridViewPanel.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "UpgradeVersion",
                Name = "Upgrade Version",
                Width = 175,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            // Seventh column, index 6. tsbFindUpgrade_Click reads Cells[6] as the panel serial, so
            // inserting a column before it changes which value is collected.
            dataGridViewPanel.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "SerialNumber",
                Name = "Serial Number",
                Width = 200,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            // Must stay last: GetPanelStatusCompleted writes status text to the last column, and
            // RefreshDataGrid casts the last cell to TextAndImageCell to set the completed image.
            dataGridViewPanel.Columns.Add(new MelraRio.TextAndImageColumn
            {
                DataPropertyName = "Status",
                Name = "Status",
                MinimumWidth = 50,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
            });

            // CurrentCellDirtyStateChanged commits each check box click, which in turn raises
            // CellValueChanged, so the row object's Upgrade flag changes on the click itself.
            dataGridViewPanel.CellClick += new DataGridViewCellEventHandler(dataGridViewPanel_CellClick);
            dataGridViewPanel.CellValueChanged += new DataGridViewCellEventHandler(dataGridViewPanel_CellValueChanged);
            dataGridViewPanel.CurrentCellDirtyStateChanged += new EventHandler(dataGridViewPanel_CurrentCellDirtyStateChanged);


            // Touch rows must appear in the order of the selected panel's Children, because the
            // touch handlers use the grid row index as an index into that list.
            dataGridViewTouch.AutoGenerateColumns = false;
            BindingSource bdSource = new BindingSource(m_touchPadGridDataSrc, null);
            dataGridViewTouch.DataSource = bdSource;
            dataGridViewTouch.ReadOnly = false;
            dataGridViewTouch.Columns.Add(new DataGridViewCheckBoxColumn
            {
                DataPropertyName = "Upgrade",
                Name = "Upgrade",
                Width = 70,
                ReadOnly = false,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            dataGridViewTouch.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "PanelType",
                Name = "Type",
                Width = 100,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            dataGridViewTouch.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Version",
                Name = "Version",
                Width = 70,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            dataGridViewTouch.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "UpgradeVersion",
                Name = "Upgrade Version",
                Width = 70,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            dataGridViewTouch.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "TouchPadMAC",
                Name = "MAC Number",
                Width = 200,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            });
            // Last column again, for the cast in RefreshTouchPadDataGrid and the width fix in
            // GetTouchPadlStatusCompleted.
            dataGridViewTouch.Columns.Add(new MelraRio.TextAndImageColumn
            {
                DataPropertyName = "Status",
                Name = "Status",
                MinimumWidth = 50,
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
            });

            dataGridViewTouch.CellClick += new DataGridViewCellEventHandler(dataGridViewTouch_CellClick);
            dataGridViewTouch.CellValueChanged += new DataGridViewCellEventHandler(dataGridViewTouch_CellValueChanged);
            dataGridViewTouch.CurrentCellDirtyStateChanged += new EventHandler(dataGridViewTouch_CurrentCellDirtyStateChanged);

            // Registration requires CloudRegistered to be exactly 1 and a non-empty product key.
            // Otherwise advisorSync stays null and both cloud buttons stay disabled for the life
            // of the control.
            if (CloudRegistered != 1 || string.IsNullOrEmpty(ProductKey))
            {
                MessageBox.Show(this, "You must register Enterprise Downloader with the cloud first.", Application.ProductName, 
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                tsbFindUpgrade.Enabled = false;
                tsbUpgrade.Enabled = false;
                ProgressPercentage.Visible = false;
                progressBar.Visible = false;
                lblFilterInfo.Visible = false;
            }
            else
            {
                // Captions are loaded from resources only for a registered control; an
                // unregistered one keeps the designer texts.
                FormatCaption();
                tsbFindUpgrade.Enabled = true;
                // Upgrade stays disabled until a Find Upgrade finishes and GetPanelStatusCompleted
                // enables it, because rows have no versions before then.
                tsbUpgrade.Enabled = false;
                ProgressPercentage.Visible = false;
                progressBar.Visible = false;
                lblFilterInfo.Visible = false;
                advisorSync = new AdvisorSync(ProductKey, InstallationId);
            }
        }

        void FirmwareUpgradeSummary_Disposed(object sender, EventArgs e)
        {
            RemoveAllHandlers();
        }

        /// <summary>
        /// Runs when the control first loads, after the constructor's auto-sized layout. It
        /// replaces the designer's alternating row colour with the configured one and freezes every
        /// column at the width auto-sizing gave it.
        /// </summary>
        void FirmwareUpgradeSummary_Load(object sender, EventArgs e)
        {
           DataGridViewCellStyle style = new DataGridViewCellStyle();

           // The configured value is a packed ARGB integer, so its top byte sets the alpha of the
           // row colour.
           style.BackColor = Color.FromArgb(EDUIConfigManager.EDUIConfig.GridColor);
           this.dataGridViewPanel.AlternatingRowsDefaultCellStyle = style;
           this.dataGridViewTouch.AlternatingRowsDefaultCellStyle = style;

           // Setting AutoSizeMode to None keeps the current width, so later status text does not
           // resize columns; GetPanelStatusCompleted re-measures only the status column.
           for (int i = 0; i < dataGridViewPanel.ColumnCount; i++)
           {
              this.dataGridViewPanel.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
           }

           for (int i = 0; i < dataGridViewTouch.ColumnCount; i++)
           {
              this.dataGridViewTouch.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
           }
        }
        /// <summary>
        /// Detaches the FirmwareUpgradeMod handler from the CloseControl event of the control held
        /// by modMain; runs from the Disposed handler.
        /// </summary>
        private void RemoveAllHandlers()
        {
            modMain.ctlUpgradeSummary.CloseControl -= FirmwareUpgradeMod.ctlFirmwareUpgradeEvents;
        }

        /// <summary>
        /// Public entry that reruns the account search with the current criteria; the account count
        /// LoadAccounts returns is dropped.
        /// </summary>
        public void PopulatePanelSummaryGrid()
        {
            LoadAccounts();
        }
        
        /// <summary>
        /// Lets only hexadecimal digits and backspace reach the box; the regex class treats \b as
        /// backspace. Any other key, Enter included, is first marked handled. Enter ('\r') then
        /// runs the account search. For example, 'F' passes, 'g' is dropped.
        /// </summary>
        private void tstxAccount_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), "[0-9A-Fa-f\b]"))
            {
                e.Handled = true;

            }

            if (e.KeyChar == '\r')
            {
                this.tsbFindAccount_Click(sender, new EventArgs());
                e.Handled = true;
            }
        }
        
        /// <summary>
        /// A non-empty account text becomes a search: the filter caption from resources, LookFor
        /// set to the text plus a trailing comma, ID list "3,", and the configured row limit. Empty
        /// text clears the criteria, so LoadAccounts takes its default-search branch.
        /// </summary>
        private void tsbFindAccount_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(tstxAccount.Text.Trim()))
            {
                this.m_SearchCriteria.Filter = ResourceStrings.LoadString("2235");
                // The trailing commas follow the comma-separated format that LoadAccounts strips
                // again when it builds the caption.
                this.m_SearchCriteria.LookFor = tstxAccount.Text.Trim() + ",";
                this.m_SearchCriteria.MaxRecords = EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
                this.m_SearchCriteria.SearchIDs = "3,";
            }
            else
            {
                this.m_SearchCriteria.Clear();
            }
            RefreshAccounts();
        }

        /// <summary>
        /// Checks that exactly one kind of row is ticked, then pushes panels on a thread it waits
        /// for, or touch screens on a thread it does not wait for. Find Upgrade ticks every row in
        /// both grids that has an upgrade, so when both kinds have one the user must untick one
        /// kind before this proceeds.
        /// </summary>
        private void tsbUpgrade_Click(object sender, EventArgs e)
        {
            // Mono commits a clicked check box only when its grid ends the edit.
            dataGridViewPanel.EndEdit();
            dataGridViewTouch.EndEdit();
            // Must check upgrable panel or touch pad checkbox is checked.
            List<TouchPadUpgrade> touchList = GetAllUpgradalbleTouchPadList();
            // Both counts zero: nothing to push, and the buttons are left as they are.
            if (m_panelUpgradeGridDataSrc.Count(o => o.Upgrade) <= 0)
            {
                if (touchList.Count(a => a.Upgrade) <= 0)
                {
                    MessageBox.Show(this, "Please select accounts or touch pads to upgrade.", "No items selected",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            //Cannot upgrade panel nor tocuh pad at the same time
            if (m_panelUpgradeGridDataSrc.Count(o => o.Upgrade) > 0)
            {
                // Panels and touch screens both ticked: refused before any push.
                if (touchList.Count(a => a.Upgrade) > 0)
                {
                    MessageBox.Show(this, "Cannot upgrade panels and touch pads at the same time", "Conflict Upgrade",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            tsbFindUpgrade.Enabled = false;
            tsbUpgrade.Enabled = false;
            if (m_panelUpgradeGridDataSrc.Count(o => o.Upgrade) > 0)
            {
                // Send panel upgrade request
                m_sendUpgradeThread = new Thread(new ThreadStart(SendUpgrade));
                m_sendUpgradeThread.Name = "SendUpgrade";
                m_sendUpgradeThread.IsBackground = true;
                m_sendUpgradeThread.Start();
                // Blocks the UI thread until SendUpgrade finishes. SendUpgrade only queues its
                // grid refreshes with BeginInvoke, so waiting here does not stall it; those
                // refreshes run once this handler returns.
                m_sendUpgradeThread.Join();
            }

            // The touch-screen sender is not joined, so the buttons below are enabled again while
            // it is still pushing.
            if (touchList.Count(a => a.Upgrade) > 0)
            {
                // Send touch pad upgrade request
                m_sendUpgradeThread = new Thread(new ThreadStart(SendTouchPadUpgrade));
                m_sendUpgradeThread.Name = "SendTouchPadUpgrade";
                m_sendUpgradeThread.IsBackground = true;
                m_sendUpgradeThread.Start();
            }

            tsbFindUpgrade.Enabled = true;
            tsbUpgrade.Enabled = true;
        }

        /// <summary>
        /// Collects the serial of each selected panel row from its seventh cell, then starts the
        /// fetch. With no selection m_SelectedAccountKey keeps the earlier serials.
        /// </summary>
        private void tsbFindUpgrade_Click(object sender, EventArgs e)
        {
            if (dataGridViewPanel.SelectedRows.Count > 0)
            {
                m_SelectedAccountKey.Clear();
                foreach (DataGridViewRow row in this.dataGridViewPanel.SelectedRows)
                {
                    m_SelectedAccountKey.Add(row.Cells[6].FormattedValue.ToString());
                }
            }
            InitMainBackgroundWorker();
        }
        
        private void tsbClose_Click(object sender, EventArgs e)
        {
            this.tsbClose.Enabled = false;
            // Asks a running fetch to stop; the Retrieve loops check CancellationPending before
            // queuing each panel and then set Cancel on the worker's event args.
            if (this.bgWorker != null && this.bgWorker.WorkerSupportsCancellation)
            {
                this.bgWorker.CancelAsync();
            }
            // With no subscriber nothing else happens, apart from the disabled Close button.
            if (this.CloseControl != null)
            {
                this.CloseControl(sender, "Close");
            }
        }

        private void tsbHelp_Click(object sender, EventArgs e)
        {
            // The designer stores the help topic path in the button's Tag.
            ShowHTMLHelp(this, this.tsbHelp.Tag.ToString());
        }
        
        /// <summary>
        /// Shows help from the file named by objUIHelp; any failure is shown through CError as a
        /// data-not-found error instead of being raised.
        /// </summary>
        public void ShowHTMLHelp(Control Control, string HelpID)
        {
            try
            {
                Help.ShowHelp(Control, objUIHelp.UIFileName, HelpID);
            }
            catch (Exception ex)
            {
                new CError().DisplayMessageOnly(ex,
                                                EDUIWorkflowInterfaces.ErrorStatus.Data_Not_Found,
                                                EDUIWorkflowInterfaces.ErrorSkip.Operational,
                                                EDUIWorkflowInterfaces.DisplayButtons.OK,
                                                EDUIWorkflowInterfaces.MessageBoxType.Error,
                                                EDUIWorkflowInterfaces.DefaultButton.OK,
                                                EDUIWorkflowInterfaces.MessageAlignment.TOP);
            }
        }

        /// <summary>
        /// Builds the caption text from the criteria, runs the search, keeps only accounts of one
        /// panel type, and rebinds the panel grid to a new list. It returns the count of all
        /// accounts the search returned, including those filtered out, and 0 when the search gives
        /// null or throws.
        /// </summary>
        private int LoadAccounts()
        {
            string Filter = null;
            string sLookFor = "";
            int nMaxRecords = 0;

            try
            {
                // With no filter the caption is the default resource text and GetPanelStatusString
                // is not called.
                if (string.IsNullOrEmpty(this.SearchCriteria.Filter))
                {
                    this.lblFilterInfo.Text = ResourceStrings.LoadString("1150");
                }
                else
                {
                    if (this.m_SearchCriteria.Filter == ResourceStrings.LoadString("1150"))
                    {
                        this.lblFilterInfo.Text = ResourceStrings.LoadString("1150");
                    }
                    else
                    {
                        // Get the 'Filter'

                        if (this.m_SearchCriteria.Filter.Trim().EndsWith(","))
                        {
                            // Drops one trailing comma, so a filter "Name," gives the caption part
                            // "Name".
                            Filter = this.m_SearchCriteria.Filter.Trim().Substring(0, this.m_SearchCriteria.Filter.Trim().Length - 1);
                        }
                        else
                        {
                            Filter = this.m_SearchCriteria.Filter.Trim();
                        }

                        // Get 'LookFor'

                        if (!string.IsNullOrEmpty(this.m_SearchCriteria.LookFor) && this.m_SearchCriteria.LookFor.Length > 1)
                        {
                            // A LookFor of one character or less is ignored and sLookFor stays "".
                            // A value ending in a comma is trimmed and the comma dropped; any
                            // other value is kept untrimmed.
                            if (this.m_SearchCriteria.LookFor.Trim().EndsWith(","))
                            {
                                sLookFor = this.m_SearchCriteria.LookFor.Trim().Substring(0, this.m_SearchCriteria.LookFor.Trim().Length - 1);
                            }
                            else
                            {
                                sLookFor = this.m_SearchCriteria.LookFor;
                            }
                        }

                        // Caption is the filter, a resource separator, then the LookFor parts,
                        // with date ranges shown as "a to b" by FormatSearchString.
                        this.lblFilterInfo.Text = Filter + ResourceStrings.LoadString("1151") + this.FormatSearchString(sLookFor);
                    }

                    // Rewrites the local sLookFor through ref; the criteria object itself is not
                    // changed by this call.
                    this.GetPanelStatusString(this.m_SearchCriteria.SearchIDs, ref sLookFor);
                }

                // Searches with the stored criteria only when both IDs and LookFor are set;
                // otherwise it resets the criteria to ID "1", an empty LookFor and the configured
                // row limit, and resets the caption.
                if (!string.IsNullOrEmpty(this.m_SearchCriteria.SearchIDs) & !string.IsNullOrEmpty(this.m_SearchCriteria.LookFor))
                {
                    Workflow.SearchAccounts(out m_Accounts, m_SearchCriteria);
                }
                else
                {
                    nMaxRecords = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
                    this.m_SearchCriteria.SearchIDs = "1";
                    this.m_SearchCriteria.LookFor = "";
                    this.m_SearchCriteria.MaxRecords = nMaxRecords;
                    Workflow.SearchAccounts(out m_Accounts, m_SearchCriteria);
                    this.lblFilterInfo.Text = ResourceStrings.LoadString("1150");
                }

                // A null result leaves the grid bound to the previous list and returns 0.
                if (m_Accounts != null)
                {
                    // A new list is filled and then replaces the shared one, which a status
                    // poller may still be reading. The grid is bound to the new list below.
                    BindingList<PanelUpgrade> panelUpgradeGridDataSrc = new BindingList<PanelUpgrade>();
                    foreach (IPanelAccount account in m_Accounts)
                    {
                        // Only AdvisorOne supports upgrade firmware
                        if (account.Panel.Type.Name == "AdvisorOne")
                        {
                            panelUpgradeGridDataSrc.Add(new PanelUpgrade(account));
                        }
                    }
                    m_panelUpgradeGridDataSrc = panelUpgradeGridDataSrc;
                    BindingSource bdSource = new BindingSource(m_panelUpgradeGridDataSrc, null);
                    dataGridViewPanel.DataSource = bdSource;
                    // Tells the bound grid to reread the whole list; false means the item
                    // properties themselves have not changed.
                    bdSource.ResetBindings(false);
                    // During construction the control has no parent yet, so this repaint is
                    // skipped then.
                    if (dataGridViewPanel != null && dataGridViewPanel.Parent != null)
                    {
                        dataGridViewPanel.Refresh();
                        dataGridViewPanel.Parent.Refresh();
                    }
                    return m_Accounts.Count;
                }
                
                return 0;
            }
            catch(Exception ex)
            {
                // Any failure is shown in a message box and 0 is returned; the grid keeps its
                // previous binding.
                MessageBox.Show(ex.Message);
            }

            return 0;
        }
        
        /// <summary>
        /// Remembers the sorted column and direction, reruns the search and reapplies that sort
        /// with a wait cursor shown meanwhile. With no sorted column sortedCol stays -1 and nothing
        /// is reapplied.
        /// </summary>
        public void RefreshAccounts()
        {
            int sortedCol = -1;

            // Turn on the wait cursor.
            Cursor.Current = Cursors.WaitCursor;

            // Store the sortname
            ListSortDirection direction = ListSortDirection.Ascending;

            // A sort order of None keeps the ascending default.
            if (dataGridViewPanel.SortedColumn != null)
            {
                sortedCol = dataGridViewPanel.SortedColumn.Index;

                if (dataGridViewPanel.SortOrder == SortOrder.Ascending)
                {
                    direction = ListSortDirection.Ascending;
                }
                else if (dataGridViewPanel.SortOrder == SortOrder.Descending)
                {
                    direction = ListSortDirection.Descending;
                }
            }

            // Clear any selections
            dataGridViewPanel.ClearSelection();

            PopulatePanelSummaryGrid();

           // Only a sort on a column after the first, the check box, is reapplied.
           if (sortedCol > 0)
           {
              dataGridViewPanel.Sort(dataGridViewPanel.Columns[sortedCol], direction);
           }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Splits the text on commas and rejoins the parts; a part made of two parseable dates
        /// joined by '*' gets the star replaced by " to ". Null or empty input is returned
        /// unchanged.
        /// </summary>
        private string FormatSearchString(string sSearchFor)
        {
            string[] sSearchArray = null;
            DateTime date1;
            DateTime date2;

            if (!string.IsNullOrEmpty(sSearchFor))
            {
                sSearchArray = sSearchFor.Split(char.Parse(","));
                sSearchFor = "";

                for (int i = 0; i <= sSearchArray.Length - 1; i++)
                {
                    string value = sSearchArray[i];

                    // A star at index 0 does not count, so a part starting with '*' is kept as
                    // typed.
                    if (value.IndexOf("*") > 0)
                    {
                        // Both sides must parse as dates under the current culture; otherwise the
                        // part stays with its star.
                        if (DateTime.TryParse(value.Substring(0, value.IndexOf("*")), out date1) == true &&
                            DateTime.TryParse(value.Substring(value.IndexOf("*") + 1, value.Length - value.IndexOf("*") - 1), out date2) == true)
                        {
                            value = value.Replace("*", " to ");
                        }
                    }

                    // Commas go only between parts, so "A,B" comes back as "A,B", and "A," comes
                    // back as "A," with its empty last part.
                    if (sSearchFor.Length > 0)
                    {
                        sSearchFor += ",";
                    }

                    sSearchFor += value;
                }
            }
            return sSearchFor;
        }

        /// <summary>
        /// Finds the position of ID "5" in the comma-separated ID list and replaces the LookFor
        /// part at that same position with the resource string numbered 5000 plus that part's
        /// value. For example IDs "3,5," and LookFor "X,2" give position 1, so "2" becomes resource
        /// "5002". The result goes back through the ref argument.
        /// </summary>
        private void GetPanelStatusString(string sSearchIds, ref string sSearchFor)
        {
            string[] sIDS = null;
            string[] sSearchArray = null;
            int nIDS = 0;
            string value;

            if (!string.IsNullOrEmpty(sSearchIds))
            {
                // If no ID equals "5" the loop runs out and nIDS ends one past the last ID; with
                // an empty ID list nIDS stays 0, so the first part is converted.
                sIDS = sSearchIds.Split(char.Parse(","));
                for (nIDS = 0; nIDS <= sIDS.Length - 1; nIDS++)
                {
                    if (sIDS[nIDS] == "5")
                        break;
                }
            }

            if (!string.IsNullOrEmpty(sSearchFor))
            {
                sSearchArray = sSearchFor.Split(char.Parse(","));
                sSearchFor = "";

                for (int i = 0; i <= sSearchArray.Length - 1; i++)
                {
                    value = sSearchArray[i];

                    if (nIDS == i)
                    {
                        // Convert.ToInt32 throws on a non-numeric part; LoadAccounts catches that
                        // and shows it.
                        value = ResourceStrings.LoadString((5000 + Convert.ToInt32(sSearchArray[nIDS])).ToString());
                    }

                    if (sSearchFor.Length > 0)
                    {
                        sSearchFor = sSearchFor + ",";
                    }

                    sSearchFor = sSearchFor + value;
                }
            }

        }

        /// <summary>
        /// Replaces the designer captions of four buttons with resource texts.
        /// </summary>
        private void FormatCaption()
        {
            this.tsbHelp.Text = ResourceStrings.LoadString("FRMUPGRADE_HELP");
            this.tsbClose.Text = ResourceStrings.LoadString("FRMUPGRADE_CLOSE");
            this.tsbUpgrade.Text = ResourceStrings.LoadString("FRMUPGRADE_UPGRADE");
            this.tsbFindUpgrade.Text = ResourceStrings.LoadString("FRMUPGRADE_CONN");
        }

        /// <summary>
        /// When the User clicks checkbox will call to change the data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewPanel_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A clicked check box cell stays dirty until the cell loses focus; committing now
            // raises CellValueChanged right away, so the row object's Upgrade flag follows each
            // click.
            if (dataGridViewPanel.IsCurrentCellDirty)
            {
                // This fires the cell value changed handler below
                dataGridViewPanel.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Points the touch data field at the panel's Children, or at null when the serial is
        /// missing or shared by several rows.
        /// </summary>
        private void BindTouchPadDataSource(string panelSerialNumber)
        {
            m_touchPadGridDataSrc = GetTouchPadUpgradeList(panelSerialNumber);
        }

        #region DataGridViewPanel

        /// <summary>
        /// Copies the committed check box value into the row object; the repeated write guard and
        /// the double update are explained inline below.
        /// </summary>
        private void dataGridViewPanel_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCheckBoxCell checkBox = (DataGridViewCheckBoxCell)dataGridViewPanel.Rows[e.RowIndex].Cells[e.ColumnIndex];
            string panelSerialNumber = m_panelUpgradeGridDataSrc[e.RowIndex].SerialNumber;
            var panelList = GetPanelUpgrade(panelSerialNumber);

            // The cell value is read as a bool, which holds for the check box column since it is
            // the only editable one.
            var isChecked = (bool)checkBox.Value; 
            // Mono raises this handler again on every write to the cell, also of the same value.
            if (!isChecked.Equals(dataGridViewPanel.Rows[e.RowIndex].Cells[e.ColumnIndex].Value))
                dataGridViewPanel.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = isChecked;
            // Both writes usually reach the same PanelUpgrade object, the list entry and the match
            // found by serial (none when two rows share it).
            m_panelUpgradeGridDataSrc[e.RowIndex].Upgrade = isChecked;
            if (panelList != null)
                panelList.Upgrade = isChecked;
            dataGridViewPanel.Refresh();
        }

        /// <summary>
        /// Updates the upgrade check box of the clicked panel and shows its touch screens
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewPanel_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks are ignored while a fetch runs, since the completion handler rewrites the
            // same rows.
            if (bgWorker != null && bgWorker.IsBusy)
            {
                return;
            }

            // Column header clicks arrive with row index -1.
            if (e.RowIndex < 0)
            {
                return;
            }

            // Recorded first so the touch grid's handlers, which run on later clicks, know which
            // panel's Children they are showing.
            selectedPanelRow = e.RowIndex;
            string panelSerialNumber = m_panelUpgradeGridDataSrc[selectedPanelRow].SerialNumber;
            var panelList = GetPanelUpgrade(panelSerialNumber);
            var isUpgradable = IsPanelUpgradable(panelList);
            // A panel with no upgrade offered has its box locked and cleared in the grid, in the
            // row object and in the serial match. A panel with one gets its box unlocked. A click
            // on any column of the row shows that panel's touch screens.
            if (!isUpgradable && e.ColumnIndex == 0)
            {
                DataGridViewCheckBoxCell chkboxCell = (DataGridViewCheckBoxCell)dataGridViewPanel.Rows[e.RowIndex].Cells[e.ColumnIndex];
                chkboxCell.ReadOnly = true;
                dataGridViewPanel.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = false;
                m_panelUpgradeGridDataSrc[e.RowIndex].Upgrade = false;
                if (panelList != null)
                    panelList.Upgrade = false;
            }
            else if (isUpgradable && e.ColumnIndex == 0)
            {
                DataGridViewCheckBoxCell chkboxCell = (DataGridViewCheckBoxCell)dataGridViewPanel.Rows[e.RowIndex].Cells[e.ColumnIndex];
                chkboxCell.ReadOnly = false;
            }
            // Rebinds the touch grid to this panel's Children even when the click was on the check
            // box.
            ShowTouchScreenStatus(panelSerialNumber);
        }

        #endregion DataGridViewPanel

        #region DataGridViewTouch

        /// <summary>
        /// Same lock-and-clear logic as the panel grid, but the upgrade test compares numeric
        /// versions through IsTouchPadUpgradable.
        /// </summary>
        private void dataGridViewTouch_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (bgWorker != null && bgWorker.IsBusy)
            {
                return;
            }

            if (e.RowIndex < 0)
            {
                return;
            }

            // The panel is the one whose touch screens are showing, and the touch row index is used
            // as an index into its Children.
            string panelSerialNumber = m_panelUpgradeGridDataSrc[selectedPanelRow].SerialNumber;
            var panelList = GetTouchPadUpgradeList(panelSerialNumber);
            var isUpgradable = IsTouchPadUpgradable(panelList[e.RowIndex]);
            if (!isUpgradable && e.ColumnIndex == 0)
            {
                DataGridViewCheckBoxCell chkboxCell = (DataGridViewCheckBoxCell)dataGridViewTouch.Rows[e.RowIndex].Cells[e.ColumnIndex];
                chkboxCell.ReadOnly = true;
                dataGridViewTouch.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = false;
                // The grid list and panelList are normally the same Children object, so both
                // writes reach the same TouchPadUpgrade.
                m_touchPadGridDataSrc[e.RowIndex].Upgrade = false;
                panelList[e.RowIndex].Upgrade = false;
            }
            else if (isUpgradable && e.ColumnIndex == 0)
            {
                DataGridViewCheckBoxCell chkboxCell = (DataGridViewCheckBoxCell)dataGridViewTouch.Rows[e.RowIndex].Cells[e.ColumnIndex];
                chkboxCell.ReadOnly = false;
            }
        }

        /// <summary>
        /// Copies the committed touch check box value into the matching TouchPadUpgrade of the
        /// panel at selectedPanelRow.
        /// </summary>
        private void dataGridViewTouch_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCheckBoxCell checkBox = (DataGridViewCheckBoxCell)dataGridViewTouch.Rows[e.RowIndex].Cells[e.ColumnIndex];
            string panelSerialNumber = m_panelUpgradeGridDataSrc[selectedPanelRow].SerialNumber;
            var panelList = GetTouchPadUpgradeList(panelSerialNumber);
            IsTouchPadUpgradable(panelList[e.RowIndex]);

            // Same pattern as the panel handler: rewrite the cell only when it differs, then
            // update the row object through both lists.
            var isChecked = (bool)checkBox.Value;
            if (!isChecked.Equals(dataGridViewTouch.Rows[e.RowIndex].Cells[e.ColumnIndex].Value))
                dataGridViewTouch.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = isChecked;
            m_touchPadGridDataSrc[e.RowIndex].Upgrade = isChecked;
            panelList[e.RowIndex].Upgrade = isChecked;
            dataGridViewTouch.Refresh();
        }

        /// <summary>
        /// Commits touch check box clicks at once, as
        /// dataGridViewPanel_CurrentCellDirtyStateChanged does for panels.
        /// </summary>
        private void dataGridViewTouch_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dataGridViewTouch.IsCurrentCellDirty)
            {
                // This fires the cell value changed handler below
                dataGridViewTouch.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        #endregion DataGridViewTouch

        /// <summary>
        /// Finds the version documents stored for the panel and returns the version of the device
        /// with this MAC, or null when the panel has no entry or no document matches.
        /// </summary>
        private string GetTouchPadVersion(string panelSerialNo, string mac)
        {
            foreach (KeyValuePair<string, List<XmlDocument>> kvp in m_TouchPadVersionXmlInfo)
            {
                string serialNumber = kvp.Key;
                // Keys are compared with ordinal, case-sensitive Equals here, while
                // DoGetPanelStatus checks for duplicates without case.
                if (!serialNumber.Equals(panelSerialNo))
                {
                    continue;
                }
                List<XmlDocument> packages = kvp.Value;
                return GetVersoinNodeText(packages, mac);
            }
            return null;
        }

        /// <summary>
        /// Like GetTouchPadVersion, but returns the failure message recorded for this MAC, or null
        /// when the version call for it succeeded.
        /// </summary>
        private string GetTouchPadStatus(string panelSerialNo, string mac)
        {
            foreach (KeyValuePair<string, List<XmlDocument>> kvp in m_TouchPadVersionXmlInfo)
            {
                string serialNumber = kvp.Key;
                if (!serialNumber.Equals(panelSerialNo))
                {
                    continue;
                }
                List<XmlDocument> packages = kvp.Value;
                return GetStatusText(packages, mac);
            }
            return null;
        }

        /// <summary>
        /// Dashes are read as dots, so the parts compare in order: "1-9" gives 1.9, below "1-10"
        /// (1.10) and "2-0" (2.0). It throws for text that is not two to four whole numbers.
        /// </summary>
        private Version ConvertVersion(string version)
        {
            // For example "1-9" and "1-9-0" give 1.9 and 1.9.0, and the longer one compares
            // greater because a missing part ranks below zero.
            return new Version(version.Replace("-", "."));
        }

        /// <summary>
        /// Scans the version documents of one panel; a successful answer has a /panel root. The
        /// built failure documents have a /Status root, so this skips them and GetStatusText finds
        /// them instead.
        /// </summary>
        private string GetVersoinNodeText(List<XmlDocument> packages, string mac)
        {
            foreach (XmlDocument package in packages)
            {
                if (package == null)
                {
                    continue;
                }
                // InnerXml keeps markup escaping, so the MAC must match the stored text exactly,
                // character for character and in case.
                XmlNode node = package.SelectSingleNode("/panel/touchscreen_mac");
                if (node == null)
                {
                    continue;
                }
                var temp = node.InnerXml;
                if (!mac.Equals(temp))
                {
                    continue;
                }
                // First Version element under the Package whose Name equals the string in the
                // path; a document for the right MAC without it is skipped and the search goes on.
                node = package.SelectSingleNode("/panel/version_info/CurrentVersions/Package[Name=\"cpx-advisor\"]/Version");
                if (node == null)
                {
                   continue;
                }
                return node.InnerXml;
            }
            return null;
        }

        /// <summary>
        /// Matches only the Status documents built by DoGetTouchPadVersion, whose lowercase mac
        /// element names the device, and returns their Message text.
        /// </summary>
        private string GetStatusText(List<XmlDocument> packages, string mac)
        {
            foreach (XmlDocument package in packages)
            {
                if (package == null)
                {
                    continue;
                }
                XmlNode node = package.SelectSingleNode("/Status/mac");
                if (node == null)
                {
                    continue;
                }
                var temp = node.InnerXml;
                if (!mac.Equals(temp))
                {
                    continue;
                }
                node = package.SelectSingleNode("/Status/Message");
                if (node == null)
                {
                    continue;
                }
                return node.InnerXml;
            }
            return null;
        }

        /// <summary>
        /// Asks for the cloud credentials and logs in
        /// </summary>
        private void Login()
        {
            // Called from pool threads too, so it reposts itself to the UI thread before opening a
            // dialog.
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(() =>
                                            {
                                                Login();
                                            }));
                return;
            }

            // The status text shares lblFilterInfo with the search caption and overwrites it.
            ShowStatus("Logging into cloud...");

            string error = null;

            using (var form = new frmCloudLogin())
            {
                if (!string.IsNullOrEmpty(error))
                {
                    form.ShowError(error);
                }

                // The dialog leaves the credentials in static members of frmCloudLogin, which
                // LoginAsync reads from the pool thread.
                var result = form.ShowDialog(this);
                if (result == DialogResult.Cancel)
                {
                    ShowStatus("Login canceled.");
                    return;
                }
            }

            // Login in a task, because it must not block the UI thread
            ThreadPool.QueueUserWorkItem(o => LoginAsync());
        }

        private void LoginAsync()
        {
            // Runs on a pool thread so the cloud login does not hold up the UI.
            var ok = advisorSync.Login(frmCloudLogin.Username, frmCloudLogin.Password);

            if (ok)
            {
                ShowStatus("Getting panel status...");
                Cursor.Current = Cursors.WaitCursor;
            }
            else
            {
                // A failed login queues Login again, which returns to the UI thread and opens the
                // dialog once more; this repeats until a login succeeds or the user cancels.
                ThreadPool.QueueUserWorkItem(o => Login());
            }
        }

        /// <summary>
        /// Shows non-empty text in lblFilterInfo, making it visible, and hides the label for null
        /// or empty text. Worker and pool threads may call it, since it reposts itself.
        /// </summary>
        private void ShowStatus(string text)
        {
            // Make sure we're on the UI thread
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(() =>
                                            {
                                                ShowStatus(text);
                                            }));
                return;
            }

            if (!string.IsNullOrEmpty(text))
            {
                if (!lblFilterInfo.Visible)
                {
                    lblFilterInfo.Visible = true;
                }
                lblFilterInfo.Text = text;
                // Paints at once, because callers may keep the UI thread busy before the next
                // normal repaint.
                lblFilterInfo.Refresh();
            }
            else
            {
                lblFilterInfo.Visible = false;
            }
        }


        /// <summary>
        /// Builds a fresh BackgroundWorker for each fetch, so its three handlers are attached
        /// exactly once, and starts it.
        /// </summary>
        private void InitMainBackgroundWorker()
        {
            tsbFindUpgrade.Enabled = false;
            tsbUpgrade.Enabled = false;
            // Only the earlier worker object is disposed here; the cache fields are cleared later
            // by GetPanelStatus on the new worker's thread.
            if (bgWorker != null)
            {
                bgWorker.Dispose();
            }
            bgWorker = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            bgWorker.DoWork += DoWork;
            bgWorker.RunWorkerCompleted += RunWorkerCompleted;
            bgWorker.ProgressChanged += ProgressChanged;

            // Start Async get Panel Status
            bgWorker.RunWorkerAsync();

            // RunWorkerAsync returns at once. Find Upgrade and Upgrade stay disabled until
            // GetPanelStatusCompleted enables them, so a second fetch cannot clear and refill the
            // caches while this one fills them.
            tsbFindUpgrade.Enabled = false;
            tsbUpgrade.Enabled = false;
        }

        /// <summary>
        /// Runs on a pool thread. The first check covers a Close clicked before the work began;
        /// later cancellation is checked inside the Retrieve phases.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.bgWorker.CancellationPending == true)
            {
                e.Cancel = true;
                return;
            }

            Application.DoEvents();

            // Returns only after all three phases have waited for their work items, so
            // RunWorkerCompleted sees complete dictionaries.
            GetPanelStatus(e);
        }

        /// <summary>
        /// Raised on the UI thread after DoWork returns, whether or not it was cancelled. It builds
        /// every panel's touch list from the caches, shows the selected panels' touch screens, then
        /// fills the panel rows and sizes the touch status column.
        /// </summary>
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Every row is tried, but only panels fetched in this run have touch documents;
            // ReadPanelConnectedPads returns early for the others and leaves their Children as
            // they were.
            foreach (var row in m_panelUpgradeGridDataSrc)
            {
                ReadPanelConnectedPads(row.SerialNumber);
            }
            // With several selected panels, each call rebinds the touch grid, so the last selected
            // key is the one left showing, and selectedPanelRow is set to its row for the touch
            // grid's handlers.
            foreach (var item in m_SelectedAccountKey)
            {
                selectedPanelRow = m_panelUpgradeGridDataSrc.IndexOf(GetPanelUpgrade(item));
                ShowTouchScreenStatus(item);
            }
            // Both completion methods may be called from here directly; they repost to the UI
            // thread only when needed.
            GetPanelStatusCompleted();
            GetTouchPadlStatusCompleted();
        }

        /// <summary>
        /// Runs on the UI thread. Values below 100 show the bar, the percentage and the text; 100
        /// hides them and resets the bar to 0.
        /// </summary>
        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports made without text give null here, which makes ShowStatus hide the label.
            string text = (e.UserState as string);

            // Set before the check, so a value must stay within the bar's range. The phases report
            // 0 to 30, 30 to 60 and 60 to 90, then 92, 94, 96, 98 and finally 100, which hides the
            // bar.
            progressBar.Value = e.ProgressPercentage;
            if (progressBar.Value < 100)
            {
                if (!progressBar.Visible)
                {
                    progressBar.Visible = true;
                }
                if (!ProgressPercentage.Visible)
                {
                    ProgressPercentage.Visible = true;
                }
                ProgressPercentage.Text = string.Format("{0}%", progressBar.Value);
                ShowStatus(text);
                ProgressPercentage.Refresh();
            }
            else
            {
                progressBar.Value = 0;
                ShowStatus("");
                ProgressPercentage.Visible = false;
                progressBar.Visible = false;
            }
        }

        /// <summary>
        /// Runs on the worker thread. Clears the three caches, waits for the firmware list, then
        /// runs the panel, touch-list and touch-version phases in that order, because each phase
        /// reads the dictionary the previous one filled. Any exception is logged, and the
        /// completion handler still runs on whatever was gathered.
        /// </summary>
        private void GetPanelStatus(DoWorkEventArgs e)
        {
            try
            {
                m_PanelXmlInfo.Clear();
                m_TouchPadXmlInfo.Clear();
                m_TouchPadVersionXmlInfo.Clear();
                // A count of one means the single Signal from the work item below releases the
                // wait.
                m_countdown = new CountdownEvent(1);
                ThreadPool.QueueUserWorkItem(new WaitCallback((object o) =>
                                            {
                                              m_firmwareList = advisorSync.GetFirmwareList();
                                                // Signal throws once the count is already 0, so the
                                                // count is checked first.
                                                if (m_countdown.CurrentCount > 0)
                                                {
                                                    m_countdown.Signal();
                                                }
                                            }));
                // Checks every 500 ms, so the wait ends at most about half a second after the
                // firmware list arrives.
                while (m_countdown.CurrentCount > 0)
                {
                    Thread.Sleep(500);
                }

                // One WorkerInfo is reused for all phases; only data changes between them, and
                // eventArgs lets each phase mark the run as cancelled.
                WorkerInfo info = new WorkerInfo(m_SelectedAccountKey, null, e); 
                RetrievePanelVersion(info);

                info.data = null;
                info.data = m_PanelXmlInfo;
                // Reads m_PanelXmlInfo without a lock; when the previous phase ran to its end, its
                // WaitAll ensured all writers had finished.
                RetrieveTouchpadList(info);

                info.data = null;
                info.data = m_TouchPadXmlInfo;
                RetrieveTouchpadVersion(info);
            }
            catch (Exception ex)
            {
                // The second argument is passed as true here, while the pool callbacks pass false.
                UIError.LogError(ex, true);
            }
        }

        /// <summary>
        /// Queues one pool item per non-empty serial, each with its own ManualResetEvent, then
        /// waits for all of them. Progress is i*30/total in integer arithmetic: with four serials
        /// it reports 7, 15, 22 and 30.
        /// </summary>
        private void RetrievePanelVersion(WorkerInfo workerInfo)
        {
            List<string> serialNumbers = (List<string>)workerInfo.data;
            List<WaitHandle> waitHandles = new List<WaitHandle>();
            int total = serialNumbers.Count;
            int i = 1;
            foreach (var serialNumber in serialNumbers)
            {
                // When cancellation is seen, items already queued are not waited for, and Cancel
                // is set on the worker's event args.
                if (!bgWorker.CancellationPending)
                {
                    // Empty serials are skipped without advancing i, while total still counts
                    // them, so the last report can stay below 30.
                    if (string.IsNullOrEmpty(serialNumber)) continue;
                    ManualResetEvent doneEvent = new ManualResetEvent(false);
                    waitHandles.Add(doneEvent);
                    WorkerInfo t = new WorkerInfo(serialNumber, doneEvent, null); 
                    ThreadPool.QueueUserWorkItem(DoGetPanelStatus, t);
                    bgWorker.ReportProgress(((i * 30) / total), string.Format("{0}/{1} Getting panel version for panel {2} ", i, total, serialNumber));
                    i++;
                }
                else
                {
                    bgWorker.ReportProgress(0, "Aborted on getting panel version");
                    workerInfo.eventArgs.Cancel = true;
                    return;
                }
            }
            WaitHandle[] waiter = waitHandles.ToArray();
            // WaitAll is skipped when nothing was queued, since it does not accept an empty array.
            if (waiter.Count() > 0)
            {
                WaitHandle.WaitAll(waiter);
                waitHandles.Clear();
            }
        }

        /// <summary>
        /// Asks for the touch-screen list of every panel whose stored document has a /panel root,
        /// that is every successful account lookup; failed lookups stored as Status documents are
        /// skipped. Progress runs from 30 to 60: with two panels it reports 45 and 60.
        /// </summary>
        private void RetrieveTouchpadList(WorkerInfo workerInfo)
        {
            Dictionary<string, XmlDocument> panelXmlInfo = (Dictionary<string, XmlDocument>)workerInfo.data;
            List<WaitHandle> waitHandles = new List<WaitHandle>();
            int total = panelXmlInfo.Count;
            int i = 1;
            foreach (KeyValuePair<string, XmlDocument> kvp in panelXmlInfo)
            {
                var serialNumber = kvp.Key;
                var xmlDoc = kvp.Value;
                // A skipped entry does not advance i but is counted in total, so with one of two
                // panels failed the only report is 45.
                if (xmlDoc.SelectSingleNode("/panel") == null)
                {
                    continue;
                }
                if (!bgWorker.CancellationPending)
                {
                    if (string.IsNullOrEmpty(serialNumber)) continue;
                    ManualResetEvent doneEvent = new ManualResetEvent(false);
                    waitHandles.Add(doneEvent);
                    WorkerInfo t = new WorkerInfo(serialNumber, doneEvent, null);
                    ThreadPool.QueueUserWorkItem(DoGetTouchPadStatus, t);
                    bgWorker.ReportProgress(30 + ((i * 30) / total), string.Format("{0}/{1} Getting touch screen list for panel {2} ", i, total, serialNumber));
                    i++;
                }
                else
                {
                    // Sent without text, so ShowStatus hides the label instead of showing a cancel
                    // message.
                    bgWorker.ReportProgress(0);
                    workerInfo.eventArgs.Cancel = true;
                    return;
                }
            }
            WaitHandle[] waiter = waitHandles.ToArray();
            if (waiter.Count() > 0)
            {
                WaitHandle.WaitAll(waiter);
                waitHandles.Clear();
            }
        }

        /// <summary>
        /// For every touch list with a /panel root, queues a pool item that fetches each device's
        /// version, waits for them, then reports five final steps half a second apart, which adds
        /// about 2.5 seconds before completion.
        /// </summary>
        private void RetrieveTouchpadVersion(WorkerInfo workerInfo)
        {
            Dictionary<string, XmlDocument> panelXmlInfo = (Dictionary<string, XmlDocument>)workerInfo.data;
            List<WaitHandle> waitHandles = new List<WaitHandle>();
            int total = panelXmlInfo.Count;
            int i = 1;
            foreach (KeyValuePair<string, XmlDocument> kvp in panelXmlInfo)
            {
                var serialNumber = kvp.Key;
                var xmlDoc = kvp.Value;
                if (xmlDoc.SelectSingleNode("/panel") == null)
                {
                    continue;
                }
                if (!bgWorker.CancellationPending)
                {
                    if (string.IsNullOrEmpty(serialNumber)) continue;
                    ManualResetEvent doneEvent = new ManualResetEvent(false);
                    waitHandles.Add(doneEvent);
                    // The whole key and document pair is passed, because DoGetTouchPadVersion
                    // reads the MAC list out of the document.
                    WorkerInfo t = new WorkerInfo(kvp, doneEvent, null);
                    ThreadPool.QueueUserWorkItem(DoGetTouchPadVersion, t);
                    bgWorker.ReportProgress(60 + ((i * 30) / total), string.Format("{0}/{1} Getting touch screen version for panel {2} ", i, total, serialNumber));
                    i++;
                }
                else
                {
                    bgWorker.ReportProgress(0);
                    workerInfo.eventArgs.Cancel = true;
                    return;
                }
            }
            WaitHandle[] waiter = waitHandles.ToArray();
            if (waiter.Count() > 0)
            {
                WaitHandle.WaitAll(waiter);
                waitHandles.Clear();
            }
            for (int i2 = 0; i2 < 5; i2++)
            {
                // i2 from 0 to 4 gives 92, 94, 96, 98 and 100; the last value makes
                // ProgressChanged hide the bar.
                bgWorker.ReportProgress((90 + (((i2 + 1) * 2))), string.Format("Finalizing gathering version information, almost done."));
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Fills each panel row from the account documents on the UI thread. Rows without a
        /// document, such as panels that were not selected, are left unchanged. Rows with an
        /// upgrade get the status text and their box ticked and unlocked; failed lookups get the
        /// message in dark red with a tooltip.
        /// </summary>
        private void GetPanelStatusCompleted()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(() =>
                {
                    GetPanelStatusCompleted();
                }));
                return;
            }

            try
            {

               // Index of the status column, 7 with the eight columns the constructor adds.
               int columnCount = dataGridViewPanel.Columns.Count - 1;
                foreach (DataGridViewRow row in dataGridViewPanel.Rows)
                {
                    // A row with no bound PanelUpgrade gets "No data" written to its status cell
                    // directly.
                    var rowList = row.DataBoundItem as PanelUpgrade;
                    if (rowList == null)
                    {
                        row.Cells[columnCount].Value = "No data";
                        continue;
                    }
                    if (string.IsNullOrEmpty(rowList.SerialNumber))
                    {
                        rowList.Status = "Missing Serial number";
                        continue;
                    }
                    // Panels not fetched in this run keep their earlier Version, Status and tick.
                    if (!m_PanelXmlInfo.ContainsKey(rowList.SerialNumber))
                    {
                        continue;
                    }
                    XmlDocument doc;
                    m_PanelXmlInfo.TryGetValue(rowList.SerialNumber, out doc);
                    // The account answer may be wrapped in a /string root holding the panel
                    // element or may have /panel as its root; both cases are handled.
                    XmlNode node = doc.SelectSingleNode("/string");
                    if (node != null)
                    {
                        node = node.SelectSingleNode("panel");
                    }
                    else
                    {
                        node = doc.SelectSingleNode("/panel");
                    }

                    if (node != null)
                    {
                        // Version is the Version child of the package named in the path, or ""
                        // when missing, since GetElementText never returns null.
                        rowList.Version = GetElementText(doc, ".//CurrentVersions/Package[Name = \"aio-advisor\"]", "Version");
                        rowList.Online = node.FindChild("status").InnerText;
                        // Upgrade version and firmware name come from the firmware entry whose
                        // Version equals the panel's current version. For example a panel at "3.1"
                        // with an entry Version "3.1", UpgradeVersion "3.2" gets Status "Upgrade
                        // available: " plus that entry's Description and is ticked.
                        rowList.UpgradeVersion = GetFirmwareValue(m_firmwareList, rowList.Version, "UpgradeVersion");
                        rowList.UpgradeFirmware = GetFirmwareValue(m_firmwareList, rowList.Version, "Name");
                        // The same test as IsPanelUpgradable: both versions present and different
                        // as strings.
                        if (!string.IsNullOrEmpty(rowList.Version) &&
                            !string.IsNullOrEmpty(rowList.UpgradeVersion) && rowList.UpgradeVersion != rowList.Version)
                        {
                            rowList.Status = "Upgrade available: " + GetFirmwareValue(m_firmwareList, rowList.Version, "Description");
                            rowList.Upgrade = true;
                            row.Cells[0].ReadOnly = false;
                        }

                        // Copies the neighbouring column's text colour to the status cell, which
                        // undoes the dark red left by an earlier failed lookup of this panel.
                        if (columnCount > 1)
                        {
                           row.Cells[columnCount].Style.ForeColor = row.Cells[columnCount - 1].Style.ForeColor;
                        }
                    }
                    else
                    {
                        // Built failure documents have a Status element with Message, StatusCode
                        // and Exception children.
                        node = doc.SelectSingleNode("//Status");
                        if (node != null)
                        {
                            rowList.Status = node.FindChild("Message").InnerText;

                            // An empty message falls back to the exception text.
                            if (string.IsNullOrWhiteSpace(rowList.Status))
                            {
                                rowList.Status = node.FindChild("Exception").InnerText;
                            }

                            if (columnCount > 0)
                            {
                              row.Cells[columnCount].ToolTipText = node.FindChild("Exception").InnerText + " " + node.FindChild("Message").InnerText;
                              row.Cells[columnCount].Style.ForeColor = Color.DarkRed;
                            }
                        }
                    }
                }
                ShowStatus(string.Format(""));

                // Sizes the status column to its contents once, then freezes that width so later
                // status changes do not resize it.
                if (columnCount > 0)
                {
                    dataGridViewPanel.Columns[columnCount].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    dataGridViewPanel.Refresh();
                    int colw = dataGridViewPanel.Columns[columnCount].Width;
                    dataGridViewPanel.Columns[columnCount].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    dataGridViewPanel.Columns[columnCount].Width = colw;
                }
                else
                {
                    ShowStatus("No data columns available...");
                }

                // Restore UI to not processing
                if (CloudRegistered == 1)
                {
                    tsbFindUpgrade.Enabled = true;
                }
                // Upgrade is enabled even when no upgrade was found; tsbUpgrade_Click itself
                // checks for ticked rows.
                tsbUpgrade.Enabled = true;
            }
            catch (Exception ex)
            {
                UIError.LogError(ex, true);
            }
        }

        /// <summary>
        /// Returns the inner text of the first node matching xpath, or of its named child when
        /// element is given. It returns "" rather than null when doc is null or nothing matches, so
        /// callers can compare the result directly.
        /// </summary>
        private string GetElementText(XmlDocument doc, string xpath, string element)
        {
            if (doc != null)
            {
                XmlNode node = doc.SelectSingleNode(xpath);
                // An empty element name returns the text of the xpath node itself.
                if (node != null && !string.IsNullOrEmpty(element))
                {
                    node = node.FindChild(element);
                }
                if (node != null)
                {
                    return node.InnerText;
                }
            }
            return string.Empty;
        }

        private string GetFirmwareValue(XmlDocument doc, string currentVersion, string element)
        {
            // The version is put inside double quotes in the path, so a current version "3.1"
            // selects //FirmwareList/Firmware[Version = "3.1"]; the first matching entry wins.
            return GetElementText(doc, string.Format("//FirmwareList/Firmware[Version = \"{0}\"]", currentVersion), element);
        }

        /// <summary>
        /// Runs on its own thread while the UI thread waits in tsbUpgrade_Click. Each ticked panel
        /// whose Online text is one of three connected states gets any pending upgrade removed and
        /// a new one pushed. It then starts the panel poller.
        /// </summary>
        private void SendUpgrade()
        {
            try
            {
                foreach (PanelUpgrade panel in m_panelUpgradeGridDataSrc)
                {
                    if (panel.Upgrade)
                    {
                        // Ticked panels with an empty or other Online text are passed over with no
                        // status change.
                        if (!string.IsNullOrEmpty(panel.Online))
                        {
                            if (panel.Online.Equals("Online", StringComparison.InvariantCultureIgnoreCase)
                                || panel.Online.Equals("Connected", StringComparison.InvariantCultureIgnoreCase)
                                || panel.Online.Equals("Active", StringComparison.InvariantCultureIgnoreCase))
                            {
                                AdvisorSync sync = new AdvisorSync(ProductKey, InstallationId);
                                // Removing first clears any earlier pending upgrade for the panel
                                // before the new request goes out.
                                sync.RemoveUpgrade(panel.SerialNumber);
                                Trace.WriteLine(string.Format("^^^^^^^^ Before sending Upgrade Panel {0}", panel.SerialNumber));
                                // True marks the row InProgress so the poller picks it up; false
                                // records the service's last message and marks it Failed, so the
                                // poller never queries it.
                                bool result = sync.PushUpgrade(panel.SerialNumber, "aio-advisor");
                                Trace.WriteLine(string.Format("After sending Upgrade Panel {0} ^^^^^^^^", panel.SerialNumber));
                                if (result)
                                {
                                    panel.Online = "Upgrading";
                                    panel.Status = "In progress...";
                                    panel.UpgradeStatus = UpgradeStatus.InProgress;
                                    Trace.WriteLine(string.Format("^^^^^^^^ Upgrade Panel {0} succeeded", panel.SerialNumber));
                                }
                                else
                                {
                                    panel.Status = sync.LastMessage;
                                    panel.UpgradeStatus = UpgradeStatus.Failed;
                                    Trace.WriteLine(string.Format("^^^^^^^^ Upgrade Panel {0} Failed", panel.SerialNumber));
                                }
                                // Queued to the UI thread once per pushed panel.
                                RefreshDataGrid();
                                if (IsFormClosing)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                // The poller is started even when nothing was pushed; it then ends after its first
                // count finds no InProgress row.
                Thread.Sleep(1000);
                m_panelStatusThread = new Thread(new ThreadStart(GetUpgradeStatus));
                m_panelStatusThread.Name = "PanelStatusThread";
                m_panelStatusThread.IsBackground = true;
                m_panelStatusThread.Start();
            }
            catch (Exception ex)
            {
                UIError.LogError(ex, true);
            }
        }

        /// <summary>
        /// Pushes every ticked touch screen across all panels, then starts the touch poller. Rows
        /// are not refreshed here; the poller refreshes the grid after each status query.
        /// </summary>
        private void SendTouchPadUpgrade()
        {
            try
            {
                // Also publishes the list in m_upgradableTouchList, which the poller started below
                // reads.
                var upgradableList = GetAllUpgradalbleTouchPadList();
                bool isRemoved = false;
                foreach (var item in upgradableList)
                {
                    if (item.Upgrade)
                    {
                        AdvisorSync sync = new AdvisorSync(ProductKey, InstallationId);
                        // The remove call is made once, with the panel serial of the first ticked
                        // touch screen.
                        if (!isRemoved)
                        {
                            sync.RemoveTouchScreenUpgrade(item.SerialNumber);
                            isRemoved = true;
                        }
                        Trace.WriteLine(string.Format("^^^^^^^^ Before sending upgrade on Touch Pad {0}:{1} ", item.SerialNumber, item.TouchPadMAC));
                        bool result = sync.PushTouchScreenUpgrade(item.SerialNumber, item.TouchPadMAC);
                        Trace.WriteLine(string.Format("^^^^^^^^ After sending upgrade  on Touch Pad {0}:{1} ", item.SerialNumber, item.TouchPadMAC));
                        if (result)
                        {
                            item.Online = "Upgrading";
                            item.Status = "In progress...";
                            item.UpgradeStatus = UpgradeStatus.InProgress;
                        }
                        else
                        {
                            item.Status = sync.LastMessage;
                            item.UpgradeStatus = UpgradeStatus.Failed;
                        }
                    }
                    // Checked after every row, ticked or not.
                    if (IsFormClosing)
                    {
                        return;
                    }
                }
                m_panelStatusThread = new Thread(new ThreadStart(GetTouchPadUpgradeStatus));
                m_panelStatusThread.Name = "TouchPadStatusThread";
                m_panelStatusThread.IsBackground = true;
                m_panelStatusThread.Start();
            }
            catch (Exception ex)
            {
                UIError.LogError(ex, true);
            }
        }

        /// <summary>
        /// Runs on its own thread. Each round it queries every InProgress panel, updates its
        /// status, and on a success code checks the panel's current version against the upgrade
        /// version. It waits ten seconds between rounds and stops when no row is InProgress, when
        /// IsFormClosing is set, or on an exception, which is logged.
        /// </summary>
        private void GetUpgradeStatus()
        {
            try
            {
                // The rows pushed are polled, also after an account search has put a new list in
                // m_panelUpgradeGridDataSrc.
                BindingList<PanelUpgrade> panels = m_panelUpgradeGridDataSrc;
                Thread.Sleep(500);
                // Counted afresh each round, so the loop ends once every row has become Completed
                // or Failed.
                while (panels.Count(i => i.UpgradeStatus == UpgradeStatus.InProgress) > 0)
                {
                    // One client per round, shared by the status, account and remove calls of that
                    // round.
                    AdvisorSync sync = new AdvisorSync(ProductKey, InstallationId);

                    foreach (PanelUpgrade panel in panels.Where(i => i.UpgradeStatus == UpgradeStatus.InProgress))
                    {
                        Trace.WriteLine(string.Format("^^^^^^^^ Get Status on Panel {0} ", panel.SerialNumber));
                        XmlDocument result = sync.GetUpgradeStatus(panel.SerialNumber);
                        // A last status code of 400 or more marks the row Failed with the
                        // service's message, but a returned document below can still overwrite
                        // Status.
                        if ((int)sync.LastStatusCode >= 400)
                        {
                            panel.UpgradeStatus = UpgradeStatus.Failed;
                            panel.Status = sync.LastMessage;
                            panel.Online = "";
                        }

                        if (result != null)
                        {
                            XmlNode statusNode = result.SelectSingleNode("//PanelUpgradeStatus");
                            // Status becomes the message child of the first PanelUpgradeStatus
                            // element anywhere in the answer.
                            panel.Status = statusNode.GetChildInnerText("message");
                            // Don't trim null value
                            panel.StatusCode = SafeTrim(statusNode.GetChildInnerText("status"));
                            int statusCode = 0;
                            // Text that does not parse leaves statusCode 0, which matches no case
                            // below, so the row stays InProgress and is polled again.
                            Int32.TryParse(panel.StatusCode, out statusCode);

                            // Success requires 2 call backs because the panel disconnects from the server to rebot and then reconnect.
                            // If the version matches, then the 2nd get will be marked completed.
                            if (statusCode == 11 || statusCode == 20)
                            {
                                // Reads the account again to see the version now installed.
                                // Completion needs the reported version to equal UpgradeVersion
                                // exactly, as text.
                                result = sync.GetAccount(panel.SerialNumber);
                                if (result != null)
                                {
                                    string currentVersion = GetElementText(result, ".//CurrentVersions/Package[Name = \"aio-advisor\"]", "Version");
                                    if (!string.IsNullOrEmpty(currentVersion))
                                    {
                                        panel.Version = currentVersion;
                                    }
                                    if (!string.IsNullOrEmpty(currentVersion) && currentVersion.Equals(panel.UpgradeVersion))
                                    {
                                        panel.UpgradeStatus = UpgradeStatus.Completed;
                                    }
                                    // Online shows the panel's status element, or "" when the
                                    // document has none.
                                    panel.Online = GetElementText(result, "/panel", "status");
                                }
                                else
                                {
                                    // Check for reboot
                                    if (panel.StatusCode == "20")
                                    {
                                        panel.Online = "Rebooting";
                                    }
                                }
                            }
                            else
                            {
                                // Codes 50 to 57, 100 to 104 and 400 or more fail the row. For
                                // example 53 fails it, while 60 leaves it InProgress.
                                if (statusCode >= 50 && statusCode <= 57 ||
                                    statusCode >= 100 && statusCode <= 104 ||
                                    statusCode >= 400)
                                {
                                    panel.UpgradeStatus = UpgradeStatus.Failed;
                                    panel.Online = "";
                                }

                                // A message starting with the failure text, in any letter case,
                                // fails the row whatever its code.
                                if ((panel.Status != null) && panel.Status.StartsWith("FIRMWARE UPGRADE FAILED.", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    panel.UpgradeStatus = UpgradeStatus.Failed;
                                    panel.Online = "";
                                }
                            }
                        }
                        else
                        {
                            // No answer keeps the row InProgress with the service's last message,
                            // so it is asked again next round.
                            panel.Status = sync.LastMessage;
                        }

                        if (panel.UpgradeStatus == UpgradeStatus.Completed)
                        {
                            // Clears the pending upgrade record once the new version is confirmed.
                            sync.RemoveUpgrade(panel.SerialNumber);
                        }

                        // Queued to the UI thread after each panel, so rows update one by one
                        // within a round.
                        RefreshDataGrid();

                        if (IsFormClosing)
                        {
                            break;
                        }
                    }
                    if (IsFormClosing)
                    {
                        break;
                    }

                    // wait 10s
                    for (int i = 0; i < 100; i++)
                    {
                        Thread.Sleep(100);
                        if (IsFormClosing)
                        {
                            break;
                        }
                    }
                    if (IsFormClosing)
                    {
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
        /// Walks every panel row's Children, not only the panel on screen, so touch screens ticked
        /// under other panels are included.
        /// </summary>
        private List<TouchPadUpgrade> GetAllUpgradalbleTouchPadList()
        {
            List<TouchPadUpgrade> upgradableTouchList = new List<TouchPadUpgrade>();
            foreach (PanelUpgrade panel in m_panelUpgradeGridDataSrc)
            {
                foreach (TouchPadUpgrade touchPad in panel.Children)
                {
                    if (touchPad.Upgrade)
                    {
                        upgradableTouchList.Add(touchPad);
                    }
                }
            }
            m_upgradableTouchList = upgradableTouchList;
            return m_upgradableTouchList;
        }

        /// <summary>
        /// Touch-screen version of GetUpgradeStatus. It polls by panel serial and MAC, reads the
        /// version from the panel's touch-screen list, and differs in one case: code "20" with no
        /// list returned marks the row Completed as well as Rebooting.
        /// </summary>
        private void GetTouchPadUpgradeStatus()
        {
            try
            {
                Thread.Sleep(500);
                // This reads the shared m_upgradableTouchList afresh each round. A later call to
                // GetAllUpgradalbleTouchPadList puts a new list there and leaves the one being read
                // unchanged.
                while (m_upgradableTouchList.Count(i => i.UpgradeStatus == UpgradeStatus.InProgress) > 0)
                {
                    AdvisorSync sync = new AdvisorSync(ProductKey, InstallationId);

                    // Iterates the list this round read from the field; rows leave InProgress one
                    // by one until the while test finds none.
                    foreach (TouchPadUpgrade touchPad in m_upgradableTouchList.Where(i => i.UpgradeStatus == UpgradeStatus.InProgress))
                    {
                        Trace.WriteLine(string.Format("^^^^^^^^ Get Status on Touch Pad {0}:{1} ", touchPad.SerialNumber, touchPad.TouchPadMAC));
                        // The status call names the touch-screen package and the device's MAC as
                        // well as the panel serial.
                        XmlDocument result = sync.GetTouchScreenStatus(touchPad.SerialNumber, "cpx-advisor", touchPad.TouchPadMAC);
                        if ((int)sync.LastStatusCode >= 400)
                        {
                            touchPad.UpgradeStatus = UpgradeStatus.Failed;
                            touchPad.Status = sync.LastMessage;
                            touchPad.Online = "";
                        }

                        if (result != null)
                        {
                            XmlNode statusNode = result.SelectSingleNode("//PanelUpgradeStatus");
                            touchPad.Status = statusNode.GetChildInnerText("message");
                            //Don't trim null value
                            touchPad.StatusCode = SafeTrim(statusNode.GetChildInnerText("status"));
                            int statusCode = 0;
                            Int32.TryParse(touchPad.StatusCode, out statusCode);
                            // Codes 11 and 20 lead to a version check, as in the panel poller.
                            if (statusCode == 11 || statusCode == 20)
                            {
                                result = sync.GetTouchScreenList(touchPad.SerialNumber);
                                if (result != null)
                                {
                                    // The first package named in the path anywhere in the panel's
                                    // touch-screen list gives the version that is compared with
                                    // UpgradeVersion.
                                    var version = GetElementText(result, ".//CurrentVersions/Package[Name = \"cpx-advisor\"]", "Version");
                                    if (!string.IsNullOrEmpty(version))
                                    {
                                        touchPad.Version = version;
                                    }
                                    if (!string.IsNullOrEmpty(version) && version.Equals(touchPad.UpgradeVersion))
                                    {
                                        touchPad.UpgradeStatus = UpgradeStatus.Completed;
                                    }
                                    touchPad.Online = GetElementText(result, "/panel", "status");
                                }
                                else
                                {
                                    // Check for reboot
                                    if (touchPad.StatusCode == "20")
                                    {
                                        touchPad.Online = "Rebooting";
                                        // Unlike the panel poller, a reboot code with no list
                                        // counts as done, so the row gets the completed image on
                                        // the next refresh.
                                        touchPad.UpgradeStatus = UpgradeStatus.Completed;
                                    }
                                }
                            }
                            else
                            {
                                if (statusCode >= 50 && statusCode <= 57 ||
                                    statusCode >= 100 && statusCode <= 104 ||
                                    statusCode >= 400)
                                {
                                    touchPad.UpgradeStatus = UpgradeStatus.Failed;
                                    touchPad.Online = "";
                                }

                                if ((touchPad.Status != null) && touchPad.Status.StartsWith("FIRMWARE UPGRADE FAILED.", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    touchPad.UpgradeStatus = UpgradeStatus.Failed;
                                    touchPad.Online = "";
                                }
                            }
                        }
                        else
                        {
                            touchPad.Status = sync.LastMessage;
                        }

                        // Queued to the UI thread after each touch screen.
                        RefreshTouchPadDataGrid();

                        if (IsFormClosing)
                        {
                            break;
                        }
                    }

                    // wait 10 seconds
                    for (int i = 0; i < 100; i++)
                    {
                        Thread.Sleep(100);
                        if (IsFormClosing)
                        {
                            break;
                        }
                    }
                    if (IsFormClosing)
                    {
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
        /// Null passes through, so Int32.TryParse receives null, fails, and the status code reads
        /// as 0.
        /// </summary>
        private string SafeTrim(string value)
        {
            if (value == null) return value;
            return value.Trim();
        }

        /// <summary>
        /// Repaints the panel grid on the UI thread and puts the completed image in the status cell
        /// of every Completed row. The image is only ever set here, never removed.
        /// </summary>
        private void RefreshDataGrid()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(() => RefreshDataGrid()));
                return;
            }
            dataGridViewPanel.Refresh();
            foreach (DataGridViewRow row in dataGridViewPanel.Rows)
            {
                var panel = (row.DataBoundItem as PanelUpgrade);
                // Assumes every grid row is bound to a PanelUpgrade.
                if (panel.UpgradeStatus == UpgradeStatus.Completed)
                {
                    ((MelraRio.TextAndImageCell)row.Cells[row.Cells.Count - 1]).Image = global::EDUI.Properties.Resources.AllAnnotations_Default_16x16_72;
                }
            }
        }

        /// <summary>
        /// Same as RefreshDataGrid for the touch grid; its rows are TouchPadUpgrade objects, read
        /// here through their base type.
        /// </summary>
        private void RefreshTouchPadDataGrid()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(() => RefreshTouchPadDataGrid()));
                return;
            }
            dataGridViewTouch.Refresh();
            foreach (DataGridViewRow row in dataGridViewTouch.Rows)
            {
                var touchPad = (row.DataBoundItem as PanelUpgrade);
                if (touchPad.UpgradeStatus == UpgradeStatus.Completed)
                {
                    ((MelraRio.TextAndImageCell)row.Cells[row.Cells.Count - 1]).Image = global::EDUI.Properties.Resources.AllAnnotations_Default_16x16_72;
                }
            }
        }

        /// <summary>
        /// Compares versions as text, so any difference counts, including an upgrade version that
        /// is lower. A null row gives false.
        /// </summary>
        private bool IsPanelUpgradable(PanelUpgrade panelRowDataSrc)
        {
            bool isUpgradable = false;
            // As Find Upgrade offers an upgrade: both versions known and different.
            if (panelRowDataSrc != null && !string.IsNullOrEmpty(panelRowDataSrc.Version) &&
                !string.IsNullOrEmpty(panelRowDataSrc.UpgradeVersion) && panelRowDataSrc.UpgradeVersion != panelRowDataSrc.Version)
            {
                isUpgradable = true;
            }
            return isUpgradable;
        }

        /// <summary>
        /// This is true only when both versions are present and the upgrade version is later. For
        /// example, "1-10" against "2-0" is upgradable.
        /// </summary>
        private bool IsTouchPadUpgradable(TouchPadUpgrade touchPadRowDataSrc)
        {
            bool isUpgradable = false;
            if (!string.IsNullOrEmpty(touchPadRowDataSrc.Version) && !string.IsNullOrEmpty(touchPadRowDataSrc.UpgradeVersion))
            {
                Version version = ConvertVersion(touchPadRowDataSrc.Version);
                Version upgradeVersion = ConvertVersion(touchPadRowDataSrc.UpgradeVersion);
                // Equal versions give false; for example "2-0" against "2-0" is not upgradable,
                // while "1-9" against "1-9-0" is.
                if (upgradeVersion > version)
                {
                    isUpgradable = true;
                }
            }
            return isUpgradable;
        }

        /// <summary>
        /// Sizes the touch grid's status column to its contents once and then freezes that width,
        /// as GetPanelStatusCompleted does for panels; it reposts itself to the UI thread when
        /// needed.
        /// </summary>
        private void GetTouchPadlStatusCompleted()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(() =>
                                            {
                                                GetTouchPadlStatusCompleted();
                                            }));
                return;
            }
            var columnCount = dataGridViewTouch.Columns.Count - 1;
            if (columnCount > 0)
            {
                dataGridViewTouch.Columns[columnCount].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dataGridViewTouch.Refresh();
                int colw = dataGridViewTouch.Columns[columnCount].Width;
                dataGridViewTouch.Columns[columnCount].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                dataGridViewTouch.Columns[columnCount].Width = colw;
            }
        }

        /// <summary>
        /// Unlike GetFirmwareValue, the entry must also name the touch-screen package, so a panel
        /// firmware entry with the same version is not picked.
        /// </summary>
        private string GetTouchPadUpgradeValue(XmlDocument doc, string currentVersion, string element)
        {
            return GetElementText(doc, string.Format("//FirmwareList/Firmware[Version = \"{0}\" and Package =\"cpx-advisor\"]", currentVersion), element);
        }

        /// <summary>
        /// Binds the touch grid to the Children of the panel with this serial through a new
        /// BindingSource; callable from any thread.
        /// </summary>
        private void ShowTouchScreenStatus(string serialNumber)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(() =>
                                            {
                                                ShowTouchScreenStatus(serialNumber);
                                            }));
                return;
            }
            // Also updates m_touchPadGridDataSrc, which the touch grid's handlers write through.
            BindTouchPadDataSource(serialNumber);
            BindingSource bdSource = new BindingSource(m_touchPadGridDataSrc, null);
            dataGridViewTouch.DataSource = bdSource;
            bdSource.ResetBindings(false);
            if (dataGridViewTouch != null && dataGridViewTouch.Parent != null)
            {
                dataGridViewTouch.Refresh();
                dataGridViewTouch.Parent.Refresh();
            }
        }

        /// <summary>
        /// Returns the one row whose serial matches exactly, compared ordinally with case, or null
        /// when no row or several rows match.
        /// </summary>
        private PanelUpgrade GetPanelUpgrade(string panelSerialNumber)
        {
            try
            {
                // A row with a null SerialNumber makes this lambda throw; the catch turns that
                // into a trace line and a null result.
                var panelList = m_panelUpgradeGridDataSrc.Where(a => a.SerialNumber.Equals(panelSerialNumber)).ToList();
                if (panelList.Count == 1)
                {
                    return panelList[0];
                }
            }
            catch (Exception)
            {
                Trace.WriteLine(string.Format("Panel {0} cannot be found.", panelSerialNumber));
            }
            return null;
        }


        /// <summary>
        /// Returns the panel's own Children list, so changes made through it show in the touch grid
        /// bound to it.
        /// </summary>
        private BindingList<TouchPadUpgrade> GetTouchPadUpgradeList(string panelSerialNumber)
        {
            var panel = GetPanelUpgrade(panelSerialNumber);
            if (panel != null)
            {
                return panel.Children;
            }
            return null;
        }

        /// <summary>
        /// Builds the touch-screen rows of one panel from the cached list, version and status
        /// documents, then replaces the panel row's Children. It does nothing when no touch
        /// documents were fetched, when this panel has none, or when its document is a failure
        /// Status document.
        /// </summary>
        public void ReadPanelConnectedPads(string panelSerialNumber)
        {
            if (m_TouchPadXmlInfo.Count == 0)
            {
                return;
            }
            XmlDocument xmlDoc = null;
            // The //panel test rejects the built failure documents, whose root is Status.
            if (!m_TouchPadXmlInfo.TryGetValue(panelSerialNumber, out xmlDoc) || xmlDoc.SelectSingleNode("//panel") == null)
            {
                return;
            }
            List<TouchPadUpgrade> touchUpgradableList = new List<TouchPadUpgrade>();
            // Every Device element anywhere in the list document becomes one row.
            XmlNodeList touchNodeList = xmlDoc.SelectNodes("//Device");
            foreach (XmlNode node in touchNodeList)
            {
                // Version comes from the version document for this MAC, or is null when the
                // version call failed.
                string version = GetTouchPadVersion(panelSerialNumber, node.SelectSingleNode("Mac").InnerXml);
                string upgradeVersion = GetTouchPadUpgradeValue(m_firmwareList, version, "UpgradeVersion");
                string status = GetTouchPadStatus(panelSerialNumber, node.SelectSingleNode("Mac").InnerXml);
                bool upgrade = false;
                // GetElementText returns "" rather than null when no firmware entry matches, so
                // the length test decides. With an entry found, the status text is replaced by the
                // offer and the row is ticked.
                if (upgradeVersion != null && upgradeVersion.Trim().Length > 0)
                {
                    status = "Upgrade available: " + GetFirmwareValue(m_firmwareList, version, "Description");
                    upgrade = true;
                }

                // SerialNumber holds the panel serial, since the push and status calls address a
                // touch screen by panel serial and MAC.
                TouchPadUpgrade touch = new TouchPadUpgrade
                {
                    SerialNumber = panelSerialNumber,
                    Upgrade = upgrade,
                    Version = version,
                    UpgradeVersion = upgradeVersion,
                    Status = status,
                    PanelType = node.SelectSingleNode("Type").InnerXml,
                    TouchPadSerialNumber = node.SelectSingleNode("SerialNo").InnerXml,
                    Name = node.SelectSingleNode("Name").InnerXml,
                    TouchPadMAC = node.SelectSingleNode("Mac").InnerXml,
                    ConnectType = node.SelectSingleNode("ConnectionType").InnerXml
                };
                touchUpgradableList.Add(touch);
            }
            // When the serial is missing or shared by several rows the built list is dropped.
            var panelList = GetPanelUpgrade(panelSerialNumber);
            if (panelList != null)
                panelList.AddBindingList(touchUpgradableList);
        }

        /// <summary>
        /// Pool callback for one panel: looks up the account and stores either the answer or a
        /// built Status document recording the service's message, status code and exception. The
        /// done event is set after the try and catch, so the waiting phase is released even when
        /// this fails.
        /// </summary>
        private void DoGetPanelStatus(Object state)
        {
            WorkerInfo temp = (WorkerInfo)state;
            string serialNumber = (string) temp.data;
            try
            {
                AdvisorSync sync = new AdvisorSync(ProductKey, InstallationId);
                XmlDocument result = sync.GetAccount(serialNumber);
                // Several pool items write the dictionary at once, so every access holds its lock.
                lock (m_PanelXmlInfo)
                {
                    if (result != null)
                    {
                        // A key already present, compared without case, keeps the first document
                        // and only traces the new one.
                        if (!m_PanelXmlInfo.Keys.Any(key => key.Equals(serialNumber, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            m_PanelXmlInfo.Add(serialNumber, result);
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("DoGetPanelStatus*** {0}   {1}", serialNumber, result.ToString()));
                        }
                    }
                    else
                    {
                        // The built document is a Status element with Message, StatusCode and
                        // Exception children, the shape that GetPanelStatusCompleted reads through
                        // //Status.
                        result = new XmlDocument();
                        XmlNode status = result.AppendChild(result.CreateElement("Status"));
                        status.AppendChild(result.CreateElementWithText("Message", sync.LastMessage));
                        status.AppendChild(result.CreateElementWithText("StatusCode", (int)sync.LastStatusCode));
                        status.AppendChild(result.CreateElementWithText("Exception", sync.LastException != null ? sync.LastException.Message : string.Empty));
                        //Since there can be an external thread which updates to the panel upgrade status, PanelXmlInfo status
                        //may be changed during this call.
                        if (!m_PanelXmlInfo.Keys.Any(key => key.Equals(serialNumber, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            m_PanelXmlInfo.Add(serialNumber, result);
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("DoGetPanelStatus*** {0}   {1}", serialNumber, result.ToString()));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                UIError.LogError(ex, false);
            }
            temp.doneEvent.Set();
        }

        /// <summary>
        /// Pool callback for one panel's touch-screen list. It stores either the answer or a built
        /// Status document, and sets the done event in finally so the phase's WaitAll always
        /// returns.
        /// </summary>
        private void DoGetTouchPadStatus(Object state)
        {
            WorkerInfo temp = (WorkerInfo)state;
            string serialNumber = (string)temp.data;
            try
            {
                AdvisorSync sync = new AdvisorSync(ProductKey, InstallationId);
                XmlDocument result = sync.GetTouchScreenList(serialNumber);
                lock (m_TouchPadXmlInfo)
                {
                    if (result != null)
                    {
                        // Keys come from the distinct keys of m_PanelXmlInfo, so Add sees each
                        // serial once per fetch.
                        m_TouchPadXmlInfo.Add(serialNumber, result);
                    }
                    else
                    {
                        result = new XmlDocument();
                        XmlNode status = result.AppendChild(result.CreateElement("Status"));
                        status.AppendChild(result.CreateElementWithText("Message", sync.LastMessage));
                        status.AppendChild(result.CreateElementWithText("StatusCode", (int)sync.LastStatusCode));
                        status.AppendChild(result.CreateElementWithText("Exception", sync.LastException != null ? sync.LastException.Message : string.Empty));
                        m_TouchPadXmlInfo.Add(serialNumber, result);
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
                temp.doneEvent.Set();
            }
        }

        /// <summary>
        /// Pool callback for one panel: asks for the version of each touch screen listed in the
        /// panel's document, one call after another, and stores the whole list under the panel
        /// serial. On an exception nothing is stored for this panel.
        /// </summary>
        private void DoGetTouchPadVersion(Object state)
        {
            WorkerInfo temp = (WorkerInfo)state;
            var pair = (KeyValuePair<string, XmlDocument>)temp.data;
            var serialNumber = pair.Key;
            var xmlDoc = pair.Value;
            try
            {
                AdvisorSync sync = new AdvisorSync(ProductKey, InstallationId);
                // Only MACs at this exact path are asked for, while ReadPanelConnectedPads builds
                // rows from Device elements anywhere in the document.
                XmlNodeList macNodeList = xmlDoc.SelectNodes("/panel/touchscreen_list/CurrentVersions/Device/Mac");
                List<XmlDocument> packageList = new List<XmlDocument>();
                foreach (XmlNode subNode in macNodeList)
                {
                    XmlDocument result = sync.GetTouchSreenVersion(serialNumber, subNode.InnerXml);
                    if (result != null)
                    {
                        packageList.Add(result);
                    }
                    else
                    {
                        result = new XmlDocument();
                        XmlNode status = result.AppendChild(result.CreateElement("Status"));
                        // The lowercase mac element lets GetStatusText find this failure by MAC,
                        // while GetVersoinNodeText skips it for having no /panel root.
                        status.AppendChild(result.CreateElementWithText("mac", subNode.InnerXml));
                        status.AppendChild(result.CreateElementWithText("Message", sync.LastMessage));
                        status.AppendChild(result.CreateElementWithText("StatusCode", (int)sync.LastStatusCode));
                        status.AppendChild(result.CreateElementWithText("Exception", sync.LastException != null ? sync.LastException.Message : string.Empty));
                        packageList.Add(result);
                    }
                }
                lock (m_TouchPadVersionXmlInfo)
                {
                    // Written once per panel after all its calls, under the dictionary's own lock.
                    m_TouchPadVersionXmlInfo.Add(serialNumber, packageList);
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                UIError.LogError(ex, false);
            }
            finally
            {
                temp.doneEvent.Set();
            }
        }
    }
}
