/*
 * Shows the panel accounts found by the current search criteria in a read-only, full-row-select
 * grid, and turns toolbar, context-menu and keyboard commands into actions on the selected rows.
 * RefreshAccounts is the central path. It saves the selected row keys and the sort column, then
 * LoadAccounts runs the workflow search into m_Accounts and writes the filter label.
 * PopulateAccountSummaryGrid then fills one row per account, storing the account ID in the row
 * Tag, and the saved selection and sort are restored. Every selection helper maps row Tags back
 * through the Accounts collection, so the rows and that collection must come from the same search.
 * Some commands are raised as events for the host to handle (edit, print, export, archive, batch
 * jobs); others open dialogs here and refresh afterward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using EDUIRes;
using Microsoft.VisualBasic;
using EDUIHelp;
using System.ComponentModel;
using __UIError;
using System.Text.RegularExpressions;
using WinAuth;
using CommonTools.Collections;
using __UIWorkFlow;
using EDUIConfig;

namespace EDUI
{
    public partial class AccountSummary : UserControl
    {

        /// <summary>
        /// Row keys (account IDs as strings, taken from row Tags) that were selected before the
        /// last refresh. RefreshAccounts clears and refills this list each time, and
        /// PopulateAccountSummaryGrid reselects any row whose Tag is in it.
        /// </summary>
        private List<String> m_SelectedAccountKey = new List<string>();

        /// <summary>
        /// Workflow given to the constructor and never reassigned here. It runs searches and
        /// deletes, and supplies job statuses, preferences and property aliases.
        /// </summary>
        private IPanelAccountWorkflow m_Workflow;

        /// <summary>
        /// Backing field for SearchCriteria. It stays null until that getter first runs; from
        /// LoadAccounts on, the code reads it directly and relies on the getter having created it.
        /// </summary>
        private ISearchCriteria m_SearchCriteria;

        /// <summary>
        /// Accounts from the last search. Workflow.SearchAccounts replaces it through an out
        /// parameter, and every row Tag in the grid is a key into it.
        /// </summary>
        private IPanelAccounts m_Accounts;

        /// <summary>
        /// Operator whose UserRights are handed to the security extender in
        /// SetSecurityEnabledState.
        /// </summary>
        protected IOperator m_Operator;

        /// <summary>
        /// Supplies the help file name used by ShowHTMLHelp.
        /// </summary>
        private HelpManager objUIHelp = new HelpManager();


        
        /// <summary>
        /// Both arguments must be stored before SetSecurityEnabledState runs at the end, because
        /// that method reads m_Operator.UserRights.
        /// </summary>
        public AccountSummary(IPanelAccountWorkflow workflow, IOperator @operator)
        {
            // Load and Disposed are wired before InitializeComponent. The first search and grid
            // fill therefore happen when the control is loaded, not during construction.
            Load += AccountSummary_Load;
            Disposed += AccountSummary_Disposed;
            InitializeComponent();

            // The tool strips are positioned by hand: ToolStrip2 sits 16 pixels in from the
            // panel's right edge. For example, a 928-wide panel and a 239-wide strip give x = 928
            // - 239 - 16 = 673.
            ToolStrip1.Location = new System.Drawing.Point(16, 0);
            ToolStrip2.Location = new System.Drawing.Point(Panel1.Width - ToolStrip2.Width - 16, 0);

            m_Workflow = workflow;
            m_Operator = @operator;

            // Replaces the designer header texts with localized strings, looked up by column name;
            // SerialNumber keeps its designer text. lvAccountSummary_CellMouseEnter finds the
            // status column by comparing its header with the same localized string, so the two
            // must stay in step.
            lvAccountSummary.Columns[ "AcctExt" ].HeaderText = ResourceStrings.LoadString("2103");
            lvAccountSummary.Columns["AcctNum"].HeaderText = ResourceStrings.LoadString("600");
            lvAccountSummary.Columns["PanelType"].HeaderText = ResourceStrings.LoadString("1400");
            lvAccountSummary.Columns["PanelRev"].HeaderText = ResourceStrings.LoadString("1102");
            lvAccountSummary.Columns["Folder"].HeaderText = ResourceStrings.LoadString("604");
            lvAccountSummary.Columns["CustName"].HeaderText = ResourceStrings.LoadString("605");
            lvAccountSummary.Columns["Created"].HeaderText = ResourceStrings.LoadString("606");
            lvAccountSummary.Columns["Modified"].HeaderText = ResourceStrings.LoadString("607");
            lvAccountSummary.Columns["PanelStatus"].HeaderText = ResourceStrings.LoadString("ACC_SUMMARY_PANELSTATUS");
            lvAccountSummary.Columns["JobStatus"].HeaderText = ResourceStrings.LoadString("608");
            lvAccountSummary.Columns["Comment"].HeaderText = ResourceStrings.LoadString("609");

            lvAccountSummary.Columns["PanelStatus"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft; 
            lvAccountSummary.Columns["Comment"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft; 

            // Localizes captions first, then registers each guarded command with the security
            // extender and applies the operator's rights.
            FormatCaption();
            SetSecurityEnabledState();
            
        }
        
        
        /// <summary>
        /// Raised by tsbEdit_Click with the first selected account and the whole loaded collection;
        /// the handler does the actual editing.
        /// </summary>
        public event EditAccountEventHandler EditAccount;

        public delegate void EditAccountEventHandler(object sender, CPanelAccountEventArgs e);
        
        /// <summary>
        /// Raised by tsmJobHistory_Click with the first selected account, except for panels IsPDO2
        /// accepts, which get a message instead.
        /// </summary>
        public event ViewJobHistoryEventHandler ViewJobHistory;

        public delegate void ViewJobHistoryEventHandler(object sender, CPanelAccountEventArgs e);
        

        /// <summary>
        /// Raised by the Close button with the string "Close"; this control does nothing else on
        /// close.
        /// </summary>
        public event CloseControlEventHandler CloseControl;

        public delegate void CloseControlEventHandler(object sender, string e);
      

        /// <summary>
        /// Raised by the Search button with the string "Search". A handler can update
        /// SearchCriteria, whose setter copies fields into the existing criteria, and then call
        /// RefreshAccounts.
        /// </summary>
        public event DisplayAcctSearchEventHandler DisplayAcctSearch;
        

        public delegate void DisplayAcctSearchEventHandler(object sender, string e);
        

        public delegate void AddAccountEventHandler(object sender, string e);
        

        /// <summary>
        /// Raised by tsbPrint_Click with the first selected account and the whole loaded
        /// collection.
        /// </summary>
        public event PrintAccountEventHandler PrintAccount;
        public delegate void PrintAccountEventHandler(object sender, CPanelAccountEventArgs e);
        
        /// <summary>
        /// Raised by tsmBatchJobs_Click with three things: the first selected account, all selected
        /// accounts, and the panel type ID of the last entry in SelectedRows.
        /// </summary>
        public event OpenAccountsInBatchJobsEventHandler OpenAccountsInBatchJobs;

        public delegate void OpenAccountsInBatchJobsEventHandler(object sender, CPanelAccountEventArgs e, int intDefaultPanelType);
        
        /// <summary>
        /// Raised by the Change Panel Type menu item with the string "ChangePanelType"; this
        /// control does no other work for that command.
        /// </summary>
        public event ChangePanelTypeEventHandler ChangePanelType;

        public delegate void ChangePanelTypeEventHandler(object sender, string strEvent);
        
        /// <summary>
        /// Raised by ExportAccount with the first selected account and all selected accounts; no
        /// sender argument is passed.
        /// </summary>
        public event ExportSelectedAccountEventHandler ExportSelectedAccount;
        public delegate void ExportSelectedAccountEventHandler(CPanelAccountEventArgs e);
        /// <summary>
        /// Raised by ArchiveAccount with the same arguments as ExportSelectedAccount.
        /// </summary>
        public event ArchiveSelectedAccountEventHandler ArchiveSelectedAccount;

        public delegate void ArchiveSelectedAccountEventHandler(CPanelAccountEventArgs e);

        #region  Methods 

        /// <summary>
        /// The getter lazily creates an empty collection, so key lookups before the first search
        /// reach an empty collection rather than null. A search later replaces the backing field
        /// directly, without going through the setter.
        /// </summary>
        protected IPanelAccounts Accounts
        {
            get
            {
                if (m_Accounts == null)
                {
                    m_Accounts = new CPanelAccounts();
                }
                return m_Accounts;
            }
            set
            {
                m_Accounts = value;
            }
        }
       

        /// <summary>
        /// The getter creates empty criteria on first use, so reading this property never returns
        /// null.
        /// </summary>
        public ISearchCriteria SearchCriteria
        {
            get
            {
                if (m_SearchCriteria == null)
                {
                    m_SearchCriteria = new CSearchCriteria();
                }
                return m_SearchCriteria;
            }
            set
            {
                // The setter copies four fields into the existing criteria rather than keeping the
                // caller's object, so later changes to that object do not reach this control.
                // Reading SearchCriteria first creates m_SearchCriteria if needed, so the three
                // direct field writes below never meet a null field; a null value argument throws
                // NullReferenceException.
                this.SearchCriteria.SearchIDs = value.SearchIDs;
                this.m_SearchCriteria.MaxRecords = value.MaxRecords;
                this.m_SearchCriteria.LookFor = value.LookFor;
                this.m_SearchCriteria.Filter = value.Filter;
            }
        }
       

        /// <summary>
        /// Read-only access to the workflow given to the constructor.
        /// </summary>
        protected IPanelAccountWorkflow Workflow
        {
            get
            {
                return m_Workflow;
            }
        }
     

        /// <summary>
        /// Assigning a new operator does not re-run SetSecurityEnabledState, so enabled states stay
        /// as computed in the constructor.
        /// </summary>
        protected IOperator Operator
        {
            get
            {
                return m_Operator;
            }
            set
            {
                m_Operator = value;

            }
        }
      

        /// <summary>
        /// Replaces the designer's alternating row color with the configured packed ARGB value. It
        /// runs on every Load, so a config change shows on the next load.
        /// </summary>
        private void SetGridColor()
        {
            DataGridViewCellStyle style = new DataGridViewCellStyle();

            // Color.FromArgb(int) takes alpha from the top byte, so a configured value whose top
            // byte is 0 gives a fully transparent alternating color.
            style.BackColor = System.Drawing.Color.FromArgb(EDUIConfigManager.EDUIConfig.GridColor);

            lvAccountSummary.AlternatingRowsDefaultCellStyle = style;

        }

        /// <summary>
        /// Detaches handlers from the control held in modMain.ctlAccountSum, which need not be this
        /// instance. In C#, removing a handler that was never attached has no effect, so calling
        /// this more than once changes nothing further.
        /// </summary>
        private void RemoveAllHandlers()
        {
            modMain.ctlAccountSum.ViewJobHistory -= AccountSumMod.AccountSummary_ViewJobHistoryEventHandler;
            modMain.ctlAccountSum.CloseControl -= AccountSumMod.ctlAccountSumEvents;
            modMain.ctlAccountSum.EditAccount -= AccountSumMod.AccountSummary_EditAccountEventHandler;
            modMain.ctlAccountSum.DisplayAcctSearch -= AccountSumMod.ctlAccountSumEvents;
            modMain.ctlAccountSum.ChangePanelType -= AccountSumMod.ctlAccountSumEvents;
            modMain.ctlAccountSum.PrintAccount -= AccountSumMod.AccountSummary_PrintAccountEventHandler;
            modMain.ctlAccountSum.OpenAccountsInBatchJobs -= BatchJobsMod.AccountSummary_OpenAccountsInBatchJobs;
            modMain.ctlAccountSum.ExportSelectedAccount -= AccountSumMod.AccountSummary_ExportAccountEventHandler;
            modMain.ctlAccountSum.ArchiveSelectedAccount -= ArchiveAccountSumMod.ArchiveAccountSummary_ArchiveAccountEventHandler;

        }


        /// <summary>
        /// Runs on disposal so the handlers listed in RemoveAllHandlers come off
        /// modMain.ctlAccountSum.
        /// </summary>
        private void AccountSummary_Disposed(object sender, EventArgs e)
        {
            RemoveAllHandlers();
        }
       

        /// <summary>
        /// The grid color is set before the first RefreshAccounts, which performs the initial
        /// search and fill.
        /// </summary>
        private void AccountSummary_Load(object sender, System.EventArgs e)
        {
            SetGridColor();

            RefreshAccounts();
        }
     

        /// <summary>
        /// Only captions and one tooltip change here; enabled state is set separately by
        /// SetSecurityEnabledState.
        /// </summary>
        private void FormatCaption()
        {
            
            tsbJobs.Text = ResourceStrings.LoadString("FRMACCSUM_JOBS");
            tsbDifferences.Text = ResourceStrings.LoadString("FRMACCSUM_DIFF");
            tsmBatchJobs.Text = ResourceStrings.LoadString("FRMACCSUM_OPENBATCHJOBS");
            tsbPrint.Text = ResourceStrings.LoadString("FRMACCSUM_PRINT");
            tsbDelete.Text = ResourceStrings.LoadString("FRMACCSUM_DELETE");
            tsbEdit.Text = ResourceStrings.LoadString("FRMACCSUM_EDITACC");
            tsmNewJob.Text = ResourceStrings.LoadString("FRMPANEDITCTL_NEWEDIT");
            tsmJobHistory.Text = ResourceStrings.LoadString("FRMACCSUM_HIST");
            tsbHelp.Text = ResourceStrings.LoadString("FRMACCSUM_HELP");
            tsbClose.Text = ResourceStrings.LoadString("FRMACCSUM_CLOSE");
            tsbRefresh.Text = ResourceStrings.LoadString("FRMACCSUM_REFRESH");
            tsbSearch.Text = ResourceStrings.LoadString("FRMACCSUM_SRCH");
            tsbFindAccount.Text = ResourceStrings.LoadString("FRMACCSUM_FINDACNT");
            
            mnuEdit.Text = ResourceStrings.LoadString("FRMACCSUM_MNUEDIT");
            mnuDelete.Text = ResourceStrings.LoadString("FRMACCSUM_MNUDELETE");
            mnuImport.Text = ResourceStrings.LoadString("FRMMAIN_IMPORTACCOUNT");
            mnuExport.Text = ResourceStrings.LoadString("FRMMAIN_EXPORTACCOUNT");
            mnuChangePanelType.Text = ResourceStrings.LoadString("FRMACCSUM_MNUCHANGEPANELTYPE");
            mnuArchive.Text = ResourceStrings.LoadString("ARCHIVE_MNU_ACCOUNTS");
            mnuArchive.ToolTipText = ResourceStrings.LoadString("TOOLTIP_MOVEACCT_TOARCHIVEDB");
            mnuAssignToFolder.Text = ResourceStrings.LoadString("FRMACCSUM_MNUASSIGNTOFOLDER");
        }


        /// <summary>
        /// First disables every guarded command, then attaches a CSecurityObject to each command it
        /// registers. The final DetermineSecurityEnabledState call receives the operator's rights
        /// to set the state of the registered items. Nothing in this method re-enables an item it
        /// leaves unregistered. Print, search, refresh, close, help, find and remote upgrade are
        /// never disabled here.
        /// </summary>
        protected void SetSecurityEnabledState()
        {
            CSecurityObject cso = null;

            tsbEdit.Enabled = false;
            tsbDelete.Enabled = false;
            tsmNewJob.Enabled = false;
            tsmJobHistory.Enabled = false;
            mnuEdit.Enabled = false;
            mnuDelete.Enabled = false;
            tsmBatchJobs.Enabled = false;
            tsbDifferences.Enabled = false;
            mnuEdit.Enabled = false;
            mnuDelete.Enabled = false;
            mnuArchive.Enabled = false;
            mnuAssignToFolder.Enabled = false;
            mnuChangePanelType.Enabled = false;
            mnuImport.Enabled = false;
            mnuExport.Enabled = false;
            mnuCompare.Enabled = false;

            // New job, history, batch jobs, differences, export, change panel type, assign to
            // folder, archive, compare and import are registered only when this is not the lite
            // version. Otherwise they keep the disabled state set above.
            if (__UIWorkFlow.__UIWorkFlow.Instance.IsLiteVersion == false)
            {

                cso = new CSecurityObject(false, false, true, false, false, false, false, false, false, "cmdJobNew");
                SecurityExtender1.SetHasSecurityProperty(tsmNewJob, "True");
                SecurityExtender1.SetPropertyVal(tsmNewJob, cso);

                cso = new CSecurityObject(false, false, true, false, false, false, true, false, false, "cmdjobHistory");
                SecurityExtender1.SetHasSecurityProperty(tsmJobHistory, "True");
                SecurityExtender1.SetPropertyVal(tsmJobHistory, cso);

                cso = new CSecurityObject(false, false, true, false, false, false, false, false, false, "tsmBatchJobs");
                SecurityExtender1.SetHasSecurityProperty(tsmBatchJobs, "True");
                SecurityExtender1.SetPropertyVal(tsmBatchJobs, cso);

                cso = new CSecurityObject(false, true, false, false, false, true, false, false, false, "tsbDifferences");
                SecurityExtender1.SetHasSecurityProperty(tsbDifferences, "True");
                SecurityExtender1.SetPropertyVal(tsbDifferences, cso);

                cso = new CSecurityObject(false, true, false, false, false, false, false, false, false, "mnuExport");
                SecurityExtender1.SetHasSecurityProperty(mnuExport, "True");
                SecurityExtender1.SetPropertyVal(mnuExport, cso);

                cso = new CSecurityObject(false, true, false, false, false, false, false, false, false, "mnuChangePanelType");
                SecurityExtender1.SetHasSecurityProperty(mnuChangePanelType, "True");
                SecurityExtender1.SetPropertyVal(mnuChangePanelType, cso);

                cso = new CSecurityObject(true, false, false, false, false, false, false, false, false, "mnuAssignToFolder");
                SecurityExtender1.SetHasSecurityProperty(mnuAssignToFolder, "True");
                SecurityExtender1.SetPropertyVal(mnuAssignToFolder, cso);

                cso = new CSecurityObject(true, false, false, false, false, false, false, false, false, "mnuArchive");
                SecurityExtender1.SetHasSecurityProperty(mnuArchive, "True");
                SecurityExtender1.SetPropertyVal(mnuArchive, cso);

                cso = new CSecurityObject(false, true, false, false, false, false, false, false, false, "mnuCompare");
                SecurityExtender1.SetHasSecurityProperty(mnuCompare, "True");
                SecurityExtender1.SetPropertyVal(mnuCompare, cso);

                cso = new CSecurityObject(false, true, false, false, false, false, false, false, false, "mnuImport");
                SecurityExtender1.SetHasSecurityProperty(mnuImport, "True");
                SecurityExtender1.SetPropertyVal(mnuImport, cso);

            }

            // Edit and delete, on both the tool strip and the context menu, are registered in
            // every version.
            cso = new CSecurityObject(false, true, false, false, false, true, false, false, false, "cmdAccountEdit");
            SecurityExtender1.SetHasSecurityProperty(tsbEdit, "True");
            SecurityExtender1.SetPropertyVal(tsbEdit, cso);

            cso = new CSecurityObject(false, true, false, false, false, false, false, false, false, "cmdAccountDelete");
            SecurityExtender1.SetHasSecurityProperty(tsbDelete, "True");
            SecurityExtender1.SetPropertyVal(tsbDelete, cso);

            cso = new CSecurityObject(false, true, false, false, false, true, false, false, false, "mnuEdit");
            SecurityExtender1.SetHasSecurityProperty(mnuEdit, "True");
            SecurityExtender1.SetPropertyVal(mnuEdit, cso);

            cso = new CSecurityObject(false, true, false, false, false, false, false, false, false, "mnuDelete");
            SecurityExtender1.SetHasSecurityProperty(mnuDelete, "True");
            SecurityExtender1.SetPropertyVal(mnuDelete, cso);

            cso = new CSecurityObject(false, true, false, false, false, false, false, false, false, "mnuEdit");
            SecurityExtender1.SetHasSecurityProperty(mnuEdit, "True");
            SecurityExtender1.SetPropertyVal(mnuEdit, cso);

            cso = new CSecurityObject(false, true, false, false, false, false, false, false, false, "mnuDelete");
            SecurityExtender1.SetHasSecurityProperty(mnuDelete, "True");
            SecurityExtender1.SetPropertyVal(mnuDelete, cso);

            // Must come after all the registrations above, since it works from what has been
            // registered by then.
            SecurityExtender1.DetermineSecurityEnabledState(m_Operator.UserRights);

        }
        

        /// <summary>
        /// Runs the search through LoadAccounts, sizes the unbound grid to the account count, and
        /// writes each account into the row with the same index, in the collection's enumeration
        /// order. Existing rows keep their cells between refreshes, so every column is written for
        /// each row, including clearing old status text and icons.
        /// </summary>
        public void PopulateAccountSummaryGrid()
        {
            IPanelAccount a = null;
            int accountCount = 0;

            // LoadAccounts also writes the search description into lblFilterInfo, which the
            // summary line at the end of this method reads back. That order must be kept.
            accountCount = LoadAccounts();
            
            
            //Filling the grid

            lvAccountSummary.RowCount = Accounts.Count;

            int rowCount = 0;
            if (Accounts != null)
            {
                foreach (IPanelAccount gPanelAccount in Accounts)
                {
                    a = gPanelAccount;

                    // rowCount advances once per account, so row i always holds the i-th account
                    // enumerated.
                    DataGridViewRow row = lvAccountSummary.Rows[rowCount];


                    row.Cells["AcctExt"].Value = a.AccountExtension.Extension;
                    row.Cells["AcctNum"].Value = a.Panel.AccountNumber;
                    row.Cells["PanelType"].Value = a.Panel.Type.Name;
                    row.Cells["PanelRev"].Value = a.Panel.Type.Revision;
                    row.Cells["Folder"].Value = a.Folder.Name;
                    // Names show as "Last, First" when a last name exists, otherwise as the first
                    // name alone; for example, last name "L" and first name "F" give "L, F".
                    if (string.IsNullOrEmpty(a.Customer.LastName) == false)
                    {
                        row.Cells["CustName"].Value = a.Customer.LastName + ", " + a.Customer.FirstName;
                    }
                    else
                    {
                        row.Cells["CustName"].Value = a.Customer.FirstName;
                    }
                    // Created uses the designer's "G" format, so it shows the general date and
                    // time for the current culture; Modified has no format of its own.
                    row.Cells["Created"].Value = a.CreationDate;
                    row.Cells["Modified"].Value = a.LastModifiedDate;
                    string strBuiList = string.Empty;
                    // Status text and icon appear only when PanelStatusID is nonzero and the
                    // LateToTest preference is on. The & between two bools evaluates both sides,
                    // so Preferences is read even when the status is 0.
                    if ((a.PanelStatusID != 0) & m_Workflow.Preferences.LateToTest)
                    {
                        // Swaps the plain cell for a text-and-image cell carrying the error icon.
                        // CellMouseEnter later treats a cell of this type with an image as the
                        // signal to build a tooltip.
                        MelraRio.TextAndImageCell oTextImageCell = new MelraRio.TextAndImageCell();
                        row.Cells["PanelStatus"] = oTextImageCell;
                        oTextImageCell.Image = Properties.Resources.Control_ErrorProvider;

                        // PanelStatusID is read as bit flags: bit 1 adds the text of resource
                        // "5001" and bit 2 the text of "5002", joined by a comma. So a value of 3
                        // shows both texts, and a value of 4 shows the icon with empty text.
                        if ((a.PanelStatusID & 1) == 1)
                        {
                            strBuiList = ResourceStrings.LoadString("5001");
                        }
                        if ((a.PanelStatusID & 2) == 2)
                        {
                            if (strBuiList.Length > 0)
                                strBuiList += ",";

                            strBuiList += ResourceStrings.LoadString("5002");
                        }
                        row.Cells["PanelStatus"].Value = strBuiList;
                    }
                    else
                    {
                        // Clears the row style, text and any icon left from an earlier fill, since
                        // rows are reused across refreshes.
                        row.DefaultCellStyle = null;
                        row.Cells["PanelStatus"].Value = "";
                        if (row.Cells["PanelStatus"] is MelraRio.TextAndImageCell)
                            ((MelraRio.TextAndImageCell)row.Cells["PanelStatus"]).Image = null;
                    }

                    // For a job status ID above 0, shows the looked-up name plus the returned
                    // value in parentheses; a name N with value V gives "N (V)". If the ID is
                    // missing from JobStatuses or its name is null, the numeric ID is shown
                    // instead and no new tooltip is set. An ID of 0 or less shows blank.
                    if (a.JobStatusID > 0)
                    {
                        ILookupString jobStatus = null;
                        if (m_Workflow.JobStatuses.ContainsKey(a.JobStatusID.ToString()))
                        {
                            jobStatus = m_Workflow.JobStatuses[a.JobStatusID.ToString()];
                        }
                        string jobValue = a.JobReturnedValue;
                        if (jobValue != null && jobValue.Length > 0)
                        {
                            jobValue = " (" + jobValue + ")";
                        }
                        if (jobStatus != null && jobStatus.Name != null)
                        {
                            row.Cells["JobStatus"].Value = jobStatus.Name + jobValue;
                            row.Cells["JobStatus"].ToolTipText = jobStatus.Tooltip;
                        }
                        else
                        {
                            row.Cells["JobStatus"].Value = a.JobStatusID.ToString();
                        }
                    }
                    else
                    {
                        row.Cells["JobStatus"].Value = "";
                    }
                    row.Cells["Comment"].Value = a.Comment;
                    row.Cells["SerialNumber"].Value = a.SerialNumber;
                    // The account ID string in Tag is the only link from a row back to Accounts;
                    // the selection methods, deletion and the tooltip code all look accounts up by
                    // it.
                    row.Tag = a.ID.ToString();
                    // Reselects rows saved by RefreshAccounts; keys of accounts that no longer
                    // exist simply match no row.
                    if (m_SelectedAccountKey != null && m_SelectedAccountKey.Contains(row.Tag.ToString()))
                    {
                        row.Selected = true;
                    }

                    rowCount++;
                }
                
            }

            
            // Wraps the label text from LoadAccounts in a summary. For example, 25 accounts and
            // label text T give "25 <accounts> (<criteria>: T)", with the two bracketed words
            // localized.
            string searchFilter = this.lblFilterInfo.Text.Trim();
            this.lblFilterInfo.Text = string.Format("{0} {1} ({2}: {3})", accountCount, ResourceStrings.LoadString("FRMACCSUM_ACCNTS"), ResourceStrings.LoadString("FRMACCSUM_SEARCHCRITERIA"), searchFilter);
           
        }


        /// <summary>
        /// Picks black or white by comparing packed ARGB integers and returning the farther of the
        /// two. For opaque red, ToArgb is -65536: its distance to black (-16777216) is 16711680 and
        /// to white (-1) is 65535, so black is returned. Equal distances return white.
        /// </summary>
        private Color GetComplementaryColor(Color c)
        {
            int intColor = 0;
            int intDiffBlack = 0;
            int intDiffWhite = 0;

                intColor = c.ToArgb();

                    intDiffBlack = Math.Abs(Color.Black.ToArgb() - intColor);
                    intDiffWhite = Math.Abs(Color.White.ToArgb() - intColor);
                
                if ((intDiffBlack > intDiffWhite))
                {
                    return Color.Black;
                }
                else
                {
                    return Color.White;
                }
       
        }

        /// <summary>
        /// Turns the current criteria into the filter label, runs the workflow search into
        /// m_Accounts, and returns how many accounts came back. Any exception is shown in a message
        /// box and the method returns 0.
        /// </summary>
        private int LoadAccounts()
        {
            string strFilter = null;
            string strSearchFor = "";
            int intMaxRecords = 0;

            try
            {

                // Reading the SearchCriteria property here creates m_SearchCriteria if needed, so
                // the direct field reads that follow are not null. An empty filter, or one equal
                // to the text of resource "1150", shows that text as the label.
                if (string.IsNullOrEmpty(SearchCriteria.Filter))
                {
                    lblFilterInfo.Text = ResourceStrings.LoadString("1150");
                }
                else
                {
                    if (m_SearchCriteria.Filter == ResourceStrings.LoadString("1150"))
                    {
                        lblFilterInfo.Text = ResourceStrings.LoadString("1150");
                    }
                    else
                    {
                        // One trailing comma is cut from the trimmed filter, so "X," and "X, "
                        // both become "X".
                        if (m_SearchCriteria.Filter.Trim().EndsWith(","))
                        {
                            strFilter = m_SearchCriteria.Filter.Trim().Substring(0, m_SearchCriteria.Filter.Trim().Length - 1);
                        }
                        else
                        {
                            strFilter = m_SearchCriteria.Filter.Trim();
                        }

                        // LookFor is shown only when longer than one character (Strings.Len gives
                        // 0 for null), so a one-character value leaves strSearchFor empty. A
                        // trailing comma is cut from the trimmed form; otherwise the untrimmed
                        // text is kept.
                        if (Strings.Len(m_SearchCriteria.LookFor) > 1)
                        {
                            if (m_SearchCriteria.LookFor.Trim().EndsWith(","))
                            {
                                strSearchFor = m_SearchCriteria.LookFor.Trim().Substring(0, m_SearchCriteria.LookFor.Trim().Length - 1);
                            }
                            else
                            {
                                strSearchFor = m_SearchCriteria.LookFor;
                            }


                        }

                        // The label reads: the filter, then the text of resource "1151", then
                        // LookFor with date ranges rewritten by FormatSearchString.
                        lblFilterInfo.Text = strFilter + ResourceStrings.LoadString("1151") + FormatSearchString(strSearchFor);
                    }

                    //Now format panel statuses
                    GetPanelStatusString(m_SearchCriteria.SearchIDs, ref strSearchFor);
                }



                //Validate the filters
                if (!string.IsNullOrEmpty(m_SearchCriteria.SearchIDs) & !string.IsNullOrEmpty(m_SearchCriteria.LookFor))
                {
                    //Populate the grid
                    Workflow.SearchAccounts(out m_Accounts, m_SearchCriteria);
                }
                else
                {
                    // Unless both SearchIDs and LookFor are non-empty, the criteria are reset to
                    // SearchIDs "1", an empty LookFor and the configured display limit before
                    // searching, and the label falls back to the text of resource "1150". The
                    // reset stays in m_SearchCriteria for later refreshes.
                    intMaxRecords = EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;

                    m_SearchCriteria.SearchIDs = "1";
                    m_SearchCriteria.LookFor = "";
                    m_SearchCriteria.MaxRecords = intMaxRecords;

                    Workflow.SearchAccounts(out m_Accounts, m_SearchCriteria);

                    lblFilterInfo.Text = ResourceStrings.LoadString("1150");
                }


                // A null search result counts as zero accounts; the Accounts getter then supplies
                // an empty collection.
                if (m_Accounts != null)
                {
                    return m_Accounts.Count;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message, MsgBoxStyle.OkOnly, null);
            }

            return 0;
        }
       

        /// <summary>
        /// Rebuilds the grid from a fresh search while keeping the user's place. It refreshes
        /// account extensions and folders in the workflow, saves the selected keys and sorted
        /// column, fills the grid (which reselects those keys), then sorts again.
        /// </summary>
        public void RefreshAccounts()
        {
            int iSelectedIndex = -1;
            ListSortDirection sortDirection = ListSortDirection.Ascending;
            DataGridViewRow selectedRow = null;

            Cursor.Current = Cursors.WaitCursor;

            //Refresh account extensions
            m_Workflow.RefreshAccountExtensions();
            m_Workflow.RefreshFolders();

            m_SelectedAccountKey.Clear();
           
            //Remember the selected keys so the same accounts get selected again after the grid is refreshed
            if ((!(lvAccountSummary.SelectedRows.Count == 0)))
            {

                // Every selected row's Tag key is saved before the grid is cleared and refilled.
                foreach (DataGridViewRow row in lvAccountSummary.SelectedRows)
                {
                    selectedRow = row;
                    m_SelectedAccountKey.Add(selectedRow.Tag.ToString());
                }
            }


            // The direction stays ascending unless the grid reports a descending order.
            if (!(lvAccountSummary.SortedColumn == null))
            {
                iSelectedIndex = lvAccountSummary.SortedColumn.Index;
                if (lvAccountSummary.SortOrder == SortOrder.Ascending)
                {
                    sortDirection = ListSortDirection.Ascending;
                }
                else if (lvAccountSummary.SortOrder == SortOrder.Descending)
                {
                    sortDirection = ListSortDirection.Descending;
                }
            }

            // Selection is cleared before filling so that only rows with saved keys end up
            // selected.
            lvAccountSummary.ClearSelection();
            PopulateAccountSummaryGrid();

            // Multi-select must stay on for the batch, delete, export, archive and compare paths,
            // which act on several selected rows.
            lvAccountSummary.MultiSelect = true;
            lvAccountSummary.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            //Restore the lastsorting column
            if (iSelectedIndex > 0)
            {
                // A saved sort is restored only for columns after the first (index > 0).
                // Otherwise, with at most 1000 rows, the grid is ordered by Modified, newest
                // first; larger lists keep the search order.
                lvAccountSummary.Sort(lvAccountSummary.Columns[iSelectedIndex], sortDirection);
            }
            else if (lvAccountSummary.RowCount < 1001)
            {
                //Sort by dated
                lvAccountSummary.Sort(lvAccountSummary.Columns["Modified"], ListSortDirection.Descending);
            }
            Cursor.Current = Cursors.Default;
        }



        /// <summary>
        /// After the edit handler runs, the grid is refreshed so changes made to the account show
        /// at once.
        /// </summary>
        private void lvAccountSummary_DoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Ignore clicks that are not on rows.
            if (e.RowIndex < 0)
                return;

            tsbEdit_Click(sender, new EventArgs());
            RefreshAccounts();
        }


        /// <summary>
        /// Returns the account for SelectedRows[0], looked up by its Tag key, or null with no
        /// selection; any other selected rows are ignored.
        /// </summary>
        public IPanelAccount GetSelectedAccount()
        {
            string accountKey = null;

            if (!(lvAccountSummary.SelectedRows.Count == 0))
            {
                accountKey = lvAccountSummary.SelectedRows[0].Tag.ToString();
                return this.Accounts[accountKey];
            }
            else
            {
                return null;
            }
        }
       

        /// <summary>
        /// Collects the accounts of all selected rows into a new collection. With no selection it
        /// returns null rather than an empty collection, so callers must check for null.
        /// </summary>
        public IPanelAccounts GetSelectedAccounts()
        {
            string accountKey = null;
            IPanelAccount account = null;
            IPanelAccounts accounts = new CPanelAccounts();

            if (!(lvAccountSummary.SelectedRows.Count == 0))
            {

                foreach (DataGridViewRow row in lvAccountSummary.SelectedRows)
                {
                    accountKey = row.Tag.ToString();
                    account = this.Accounts[accountKey];
                    accounts.Add(account);
                }
            }

            if (accounts.Count > 0)
            {
                return accounts;
            }
            else
            {
                return null;
            }
        }
        

        /// <summary>
        /// Builds the status tooltip as the mouse enters a cell. It acts only on data rows in the
        /// column whose header equals the localized panel status text. The tooltip is cleared
        /// first, then rebuilt only when the cell carries the error icon set by
        /// PopulateAccountSummaryGrid.
        /// </summary>
        private void lvAccountSummary_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            string sTooltip = "";
            IPanelAccount oPanelAccount;
            IPropertyAlias oPropertyAlias;

            if ((sender is DataGridView))
            {
                DataGridView dgv = (DataGridView)sender;

                // & binds tighter than &&, so this reads ColumnIndex >= 0 && (header match &
                // RowIndex >= 0). ColumnIndex is tested first, so Columns is never indexed with
                // -1.
                if (e.ColumnIndex >= 0 && dgv.Columns[e.ColumnIndex].HeaderText == ResourceStrings.LoadString("ACC_SUMMARY_PANELSTATUS") & e.RowIndex >= 0)
                {
                    dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = "";

                    if (dgv.Rows[e.RowIndex].Cells[e.ColumnIndex] is MelraRio.TextAndImageCell && ((MelraRio.TextAndImageCell)dgv.Rows[e.RowIndex].Cells[e.ColumnIndex]).Image != null)
                    {

                        //Creating Tooltip
                        oPanelAccount = this.Accounts[dgv.Rows[e.RowIndex].Tag.ToString()];

                        //error
                        sTooltip = ResourceStrings.LoadString("L2T_TOOLTIP_1") + "\n";

                        //ACCOUNTING PHONE
                        oPropertyAlias = Workflow.PropertyAliases[PROPERTY_ALIAS.PROPERTY_1, oPanelAccount.Panel.Type];

                        // Each alias lookup adds a line only when the alias exists for this panel
                        // type and has a non-empty PropID. The PROPERTY_3 line includes the phone
                        // test frequency from the global workflow preferences.
                        if (oPropertyAlias != null)
                        {
                            if (oPropertyAlias.PropID.Length > 0)
                                sTooltip = sTooltip + ResourceStrings.LoadString("L2T_TOOLTIP_2") + "\n";
                        }

                        oPropertyAlias = Workflow.PropertyAliases[PROPERTY_ALIAS.PROPERTY_3, oPanelAccount.Panel.Type];

                        if (oPropertyAlias != null)
                        {
                            if (oPropertyAlias.PropID.Length > 0)
                                sTooltip = sTooltip + string.Format(ResourceStrings.LoadString("L2T_TOOLTIP_3"), 
                                    modMain.gbl_Workflow.Preferences.PhoneTestFrequency.ToString()) + "\n";

                        }

                        oPropertyAlias = Workflow.PropertyAliases[PROPERTY_ALIAS.PROPERTY_4, oPanelAccount.Panel.Type];

                        if (oPropertyAlias != null)
                        {
                            if (oPropertyAlias.PropID.Length > 0)
                                sTooltip += ResourceStrings.LoadString("L2T_TOOLTIP_4");
                        }
                        oPropertyAlias = null;

                        // Lines are joined with \n; the PROPERTY_4 text comes last with no
                        // trailing newline.
                        dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = sTooltip;
                    }
                }
            }

        }
        

        /// <summary>
        /// Delete deletes the selection after confirmation, F5 refreshes, and F1 opens the help
        /// topic stored in tsbHelp's Tag.
        /// </summary>
        private void lvAccountSummary_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                tsbDelete_Click(sender, e);
            }
            else if (e.KeyCode == Keys.F5)
            {
                RefreshAccounts();
            }
            else if (e.KeyCode == Keys.F1)
            {
                ShowHTMLHelp(this, tsbHelp.Tag.ToString());
            }
        }

        /// <summary>
        /// Opens the help file named by HelpManager at the given topic. Any failure is shown as a
        /// message rather than propagated to the caller.
        /// </summary>
        public void ShowHTMLHelp(Control Control, String HelpID)
        {
            try
            {
                Help.ShowHelp(Control, objUIHelp.UIFileName, HelpID);
            }
            catch (Exception ex)
            {
                new CError().DisplayMessageOnly(ex);
            }
        }
        

        /// <summary>
        /// Returns all selected accounts and writes the panel type ID of the last entry in
        /// SelectedRows to intDefaultPanel. With no selection it returns null and leaves
        /// intDefaultPanel unchanged.
        /// </summary>
        public IPanelAccounts ReturnSelectedAccountsForBatch(ref int intDefaultPanel)
        {
            IPanelAccounts colAccounts = null;
            IPanelAccount account = null;
            IPanelAccount lastAccount = null;
            string accountKey = null;

            ArrayList panelTypeIDs = new ArrayList();
            colAccounts = new CPanelAccounts();

            if (!(lvAccountSummary.SelectedRows.Count == 0))
            {
                Cursor.Current = Cursors.WaitCursor;

                string selectedPanel = lvAccountSummary.SelectedRows[lvAccountSummary.SelectedRows.Count - 1].Cells[2].Value.ToString();
                lastAccount = this.Accounts[lvAccountSummary.SelectedRows[lvAccountSummary.SelectedRows.Count - 1].Tag.ToString()];
                intDefaultPanel = lastAccount.Panel.Type.ID;

                // Accounts are collected in SelectedRows order, each looked up by its row key.
                for (int i = 0; i <= lvAccountSummary.SelectedRows.Count - 1; i++)
                {
                    accountKey = lvAccountSummary.SelectedRows[i].Tag.ToString();
                    account = this.Accounts[accountKey];
                    colAccounts.Add(account);
                }

                if (colAccounts.Count == 0)
                {
                    return null;
                }
                else
                {
                    return colAccounts;
                }
            }
            else
            {
                return null;
            }
        }
        

        /// <summary>
        /// Shows the same help topic as F1 and the Help button.
        /// </summary>
        private void fpAccountSummary_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }

        /// <summary>
        /// Needs at least one selected row; otherwise a localized prompt is shown and no event is
        /// raised.
        /// </summary>
        public void ExportAccount()
        {
            if (!(lvAccountSummary.SelectedRows.Count == 0))
            {
                if (ExportSelectedAccount != null)
                {
                    ExportSelectedAccount(new CPanelAccountEventArgs(GetSelectedAccount(), GetSelectedAccounts()));
                }
            }
            else
            {
                MessageBox.Show(ResourceStrings.LoadString("FRMACCSUM_EXPSELECTACNT"), ResourceStrings.LoadString("FRMACCSUM_EXPORT"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }


        /// <summary>
        /// Refreshes after the edit so changes made by the EditAccount handler show in the grid.
        /// </summary>
        private void mnuEdit_Click(object sender, EventArgs e)
        {
            tsbEdit_Click(sender, e);
            RefreshAccounts();
        }

        /// <summary>
        /// Shares the confirmation and delete path of the toolbar button.
        /// </summary>
        private void mnuDelete_Click(object sender, EventArgs e)
        {
            tsbDelete_Click(sender, e);
        }

        /// <summary>
        /// Raises DisplayAcctSearch only when a handler is attached; the search itself happens
        /// outside this control.
        /// </summary>
        private void tsbSearch_Click(object sender, System.EventArgs e)
        {
            if (DisplayAcctSearch != null)
            {
                DisplayAcctSearch(sender, "Search");
            }
        }

        private void tsbRefresh_Click(object sender, System.EventArgs e)
        {
            RefreshAccounts();
        }

        private void tsbClose_Click(object sender, System.EventArgs e)
        {
            if (CloseControl != null)
            {
                CloseControl(sender, "Close");
            }
        }
       

        private void tsbHelp_Click(object sender, System.EventArgs e)
        {
            ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }

        /// <summary>
        /// With a selection, hands EditAccount the first selected account and the whole loaded
        /// collection, not just the selection, then returns focus to the grid. With no selection
        /// nothing happens.
        /// </summary>
        private void tsbEdit_Click(object sender, System.EventArgs e)
        {
            if (!(lvAccountSummary.SelectedRows.Count == 0))
            {
                if (EditAccount != null)
                {
                    EditAccount(this, new CPanelAccountEventArgs(this.GetSelectedAccount(),  m_Accounts));
                }
                lvAccountSummary.Focus();
            }
        }

        /// <summary>
        /// Deletes every selected account after an OK/Cancel confirmation, then puts the selection
        /// back at the same position in the list.
        /// </summary>
        private void tsbDelete_Click(object sender, System.EventArgs e)
        {
            IPanelAccount account = null;
            string accountKey = null;

            if ((!(lvAccountSummary.SelectedRows.Count == 0)))
            {
                ListSortDirection sortDirection = ListSortDirection.Ascending;
                // The top selected row index and first visible row are captured before deleting,
                // so the helper can restore that position once the rows are gone.
                int previousPos = MelraRio.DataGridViewUtilities.GetTopSelectedRowIndex(lvAccountSummary);
                int previousFirstDisplayedRow = MelraRio.DataGridViewUtilities.GetFirstDisplayedRowIndex(lvAccountSummary);

                if (Interaction.MsgBox(ResourceStrings.LoadString("FRMACCSUM_DELEACC"), MsgBoxStyle.OkCancel | MsgBoxStyle.Question, ResourceStrings.LoadString("FRMACCSUM_CAPTION")) == MsgBoxResult.Ok)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    for (int i = 0; i <= lvAccountSummary.SelectedRows.Count - 1; i++)
                    {
                        // Accounts are found by row key, but the workflow deletes by each
                        // account's panel ID.
                        accountKey = lvAccountSummary.SelectedRows[i].Tag.ToString();
                        account = this.Accounts[accountKey];
                        m_Workflow.DeleteAccount(account.Panel.ID);
                    }

                    // The refresh reruns the search, so deleted accounts drop out and their saved
                    // keys match no row.
                    RefreshAccounts();
                    Cursor.Current = Cursors.Default;

                    // Re-sorts on the column the grid reports after the refresh, descending only
                    // if that is its current order.
                    if (lvAccountSummary.SortOrder == SortOrder.Descending)
                    {
                        sortDirection = ListSortDirection.Descending;
                    }

                    if (!(lvAccountSummary.SortedColumn == null))
                    {
                        lvAccountSummary.Sort(lvAccountSummary.SortedColumn, sortDirection);
                    }

                    // The saved keys belonged to the deleted rows, so the selection is cleared and
                    // set by position instead.
                    lvAccountSummary.ClearSelection();
                    MelraRio.DataGridViewUtilities.SetSelected(lvAccountSummary, previousPos, previousFirstDisplayedRow);

                }
            }
        }
       

        /// <summary>
        /// Raises PrintAccount with the first selected account and the whole loaded collection;
        /// without a selection it does nothing.
        /// </summary>
        private void tsbPrint_Click(object sender, System.EventArgs e)
        {
            if (!(lvAccountSummary.SelectedRows.Count == 0))
            {

                if (PrintAccount != null)
                {
                    PrintAccount(this, new CPanelAccountEventArgs(GetSelectedAccount(), m_Accounts));
                }

                return;
            }
        }

        /// <summary>
        /// Shows a modal differences dialog for the first selected account: Differences2 when
        /// IsPDO2 accepts the panel, Differences otherwise. With no selection it warns and restores
        /// the cursor before returning.
        /// </summary>
        private void tsbDifferences_Click(object sender, System.EventArgs e)
        {
            IPanelAccount account = null;

            Cursor.Current = Cursors.WaitCursor;
            account = GetSelectedAccount();

            if (account == null)
            {
                MessageBox.Show(ResourceStrings.LoadString("FRMDIFFERENCES_NOPAN"), ResourceStrings.LoadString("FRMDIFFERENCES_CAPTION"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                Cursor.Current = Cursors.Default;
                return;
            }

            if (__UIWorkFlow.__UIWorkFlow.Instance.IsPDO2(account.Panel))
            {
                Differences2 objFrmDifferences = new Differences2(m_Workflow, account);
                {
                    objFrmDifferences.ShowDialog();
                }
            }
            else
            {
                {
                    Differences objFrmDifferences = new Differences(m_Workflow, account);
                    objFrmDifferences.ShowDialog();
                }
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Passes the full selection to the job editor only when more than one row is selected; for
        /// a single row that argument is null. The first selected account is always passed.
        /// </summary>
        private void tsmNewJob_Click(object sender, System.EventArgs e)
        {
            IPanelAccount account = null;
            IPanelAccounts accounts = null;


            if (!(lvAccountSummary.SelectedRows.Count == 0))
            {
                if (lvAccountSummary.SelectedRows.Count > 1)
                {
                    accounts = GetSelectedAccounts();
                }

                account = GetSelectedAccount();


                if (account != null)
                {

                    Cursor.Current = Cursors.WaitCursor;
                    // The editor class depends on IsPDO2. Both branches dispose the modal form and
                    // refresh the grid so job status changes appear.
                    if (__UIWorkFlow.__UIWorkFlow.Instance.IsPDO2(account.Panel))
                    {
                        JobEdit2.frmJobEdit2 objFrmJobs = new JobEdit2.frmJobEdit2(__UIWorkFlow.__UIWorkFlow.Instance, account, accounts);
                        objFrmJobs.ShowDialog();
                        objFrmJobs.Dispose();
                        //We must ensure the GC get's this
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();//Lets ensure it's cleaned up

                        RefreshAccounts();
                    }
                    else
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        JobEdit.frmJobEdit objFrmJobs = new JobEdit.frmJobEdit(m_Workflow, account, accounts);
                        objFrmJobs.ShowDialog();
                        objFrmJobs.Dispose();
                        RefreshAccounts();
                    }


                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Job history is refused for panels IsPDO2 accepts; other panels raise ViewJobHistory with
        /// the first selected account and the loaded collection.
        /// </summary>
        private void tsmJobHistory_Click(object sender, System.EventArgs e)
        {
            if (!(lvAccountSummary.SelectedRows.Count == 0))
            {
                IPanelAccount account = GetSelectedAccount();
                //Check if a panel is plus or advisor-one, if it is, then it cannot have job
                //because they do not have job
                if (__UIWorkFlow.__UIWorkFlow.Instance.IsPDO2(account.Panel))
                {
                    MessageBox.Show(ResourceStrings.LoadString("ACCSUMMOD_JOB_UNAVAILABLE"),
                    ResourceStrings.LoadString("715"),//Title
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (ViewJobHistory != null)
                {
                    ViewJobHistory(this, new CPanelAccountEventArgs(account, m_Accounts));
                }
            }
        }

        /// <summary>
        /// Loads the main tab control first, then gathers the selection and checks that panels of
        /// type ID 310 are not mixed with other types before raising OpenAccountsInBatchJobs. With
        /// no selection the event is still raised, with null accounts and a default panel type of
        /// 0.
        /// </summary>
        public void tsmBatchJobs_Click(object sender, System.EventArgs e)
        {
            int intDefaultPanelType = 0;
            modMain.LoadMainTabControl();

            IPanelAccount intAccount = null;
            IPanelAccounts intAccounts = null;

            if (!(lvAccountSummary.SelectedRows.Count == 0))
            {
                intAccount = GetSelectedAccount();
            }

            intAccounts = ReturnSelectedAccountsForBatch(ref intDefaultPanelType);
            //Verify Advisor ONE panels
            bool have310FirstTime = false;
            bool haveGeneralPanel = false;
            if (intAccounts != null)
            {
                // Two flags make the check independent of order: whichever kind comes first, the
                // first account of the other kind stops the method with a message. For example,
                // types 12 then 310, or 310 then 12, both stop.
                foreach (IPanelAccount a in intAccounts)
                {
                    if (a.Panel.Type.ID == 310)
                    {
                        have310FirstTime = true;
                        if (haveGeneralPanel)
                        {
                            MessageBox.Show("Advisor One panels may not be selected along with other panel types", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            return;
                        }
                    }
                    else
                    {
                        haveGeneralPanel = true;
                        if (have310FirstTime)
                        {
                            MessageBox.Show("Advisor One panels may not be selected along with other panel types", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            return;
                        }
                    }
                }
            }



            if (OpenAccountsInBatchJobs != null)
            {
                OpenAccountsInBatchJobs(this, new CPanelAccountEventArgs(intAccount, intAccounts), intDefaultPanelType);
            }

        }

        #endregion

     

        #region Search SubRoutines:

        /// <summary>
        /// A non-empty box sets a search with the text plus a trailing comma as LookFor and "3," as
        /// SearchIDs, matching the comma-separated form LoadAccounts trims. An empty box clears the
        /// criteria. Either way the refresh runs the search. This reads m_SearchCriteria directly,
        /// relying on the Load refresh having created it.
        /// </summary>
        private void tsbFindAccount_Click(object sender, System.EventArgs e)
        {

            if (!string.IsNullOrEmpty(tstxAccount.Text.Trim()))
            {
                m_SearchCriteria.Filter = ResourceStrings.LoadString("2235");
                m_SearchCriteria.LookFor = tstxAccount.Text.Trim() + ",";
                m_SearchCriteria.MaxRecords = EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
                m_SearchCriteria.SearchIDs = "3,";
            }
            else
            {
                m_SearchCriteria.Clear();
            }

            RefreshAccounts();
        }


        /// <summary>
        /// Only hex digits and backspace get through; other keys are marked handled. Enter is
        /// marked handled by the first test too, but the second test still runs the find.
        /// </summary>
        private void tstxAccount_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {

            if (!Regex.IsMatch(e.KeyChar.ToString(), "[0-9A-Fa-f\\b]"))
            {
                e.Handled = true;
            }

            if (e.KeyChar == Strings.Chr(13))
            {
                tsbFindAccount_Click(sender, new EventArgs());
                e.Handled = true;
            }

        }
       


        /// <summary>
        /// Replaces the LookFor entry that lines up with search ID "5" by the text of resource
        /// number 5000 plus its value. Example: SearchIDs "3,5," and LookFor "AB,2," give index 1,
        /// so "2" becomes resource "5002" text and the result is "AB,&lt;text&gt;,", keeping the
        /// empty last entry. When no ID is "5" the index equals the array length and nothing
        /// changes. When SearchIDs is empty the index stays 0, so the first entry is converted, and
        /// a non-numeric one makes Convert.ToInt32 throw.
        /// </summary>
        private void GetPanelStatusString(string sSearchIds, ref string sSearchFor)
        {
            string[] aSearchIDs = null;
            string[] aSearchFor = null;
            int i = 0;
            int idxofPanelStatus = 0;

            //Get the index of panelstatus
            if ((!string.IsNullOrEmpty(sSearchIds)))
            {
                aSearchIDs = sSearchIds.Split(char.Parse(","));

                for (i = 0; i <= aSearchIDs.Length - 1; i++)
                {
                    if (aSearchIDs[i] == "5")//Panel Status
                        break;
                }
                idxofPanelStatus = i;
            }

            if ((!string.IsNullOrEmpty(sSearchFor)))
            {
                aSearchFor = sSearchFor.Split(char.Parse(","));
                sSearchFor = "";

                for (i = 0; i <= aSearchFor.Length - 1; i++)
                {
                    string tmp = aSearchFor[i];

                    if (idxofPanelStatus == i)
                    {
                        tmp = ResourceStrings.LoadString((5000 + Convert.ToInt32(aSearchFor[idxofPanelStatus])).ToString());
                    }

                    //We have the index of the array with Panel Status
                    if ((sSearchFor.Length > 0))
                    {
                        sSearchFor = sSearchFor + ",";
                    }

                    sSearchFor = sSearchFor + tmp;
                }
            }
            
        }

        /// <summary>
        /// Rewrites each comma-separated entry of the form A*B, where both halves pass
        /// Information.IsDate, as "A to B". Other entries pass through unchanged, with the commas
        /// kept. The * must not be the first character, since its IndexOf must be greater than 0.
        /// </summary>
        private string FormatSearchString(string sSearchFor)
        {
            string[] aSearchFor = null;
            int i = 0;

            if ((!string.IsNullOrEmpty(sSearchFor)))
            {
                aSearchFor = sSearchFor.Split(char.Parse(","));
                sSearchFor = "";

                for (i = 0; i <= aSearchFor.Length - 1; i++)
                {
                    string tmp = aSearchFor[i];

                    if ((tmp.IndexOf("*") > 0))
                    {
                        if ((Information.IsDate(tmp.Substring(0, tmp.IndexOf("*"))) & Information.IsDate(tmp.Substring(tmp.IndexOf("*") + 1, tmp.Length - tmp.IndexOf("*") - 1))))
                        {
                            tmp = tmp.Replace("*", " to ");
                        }
                    }

                    if ((sSearchFor.Length > 0))
                    {
                        sSearchFor += ",";
                    }

                    sSearchFor += tmp;
                }

            }

            return sSearchFor;

        }

        #endregion

        /// <summary>
        /// Works like ExportAccount: with a selection it raises ArchiveSelectedAccount with the
        /// first selected account and all selected accounts; otherwise it shows a prompt.
        /// </summary>
        public void ArchiveAccount()
        {
            if (!(lvAccountSummary.SelectedRows.Count == 0))
            {
                if (ArchiveSelectedAccount != null)
                {
                    ArchiveSelectedAccount(new CPanelAccountEventArgs(GetSelectedAccount(), GetSelectedAccounts()));
                }
            }
            else
            {
                MessageBox.Show(ResourceStrings.LoadString("FRMACCSUM_ARCHIVE_SELECTACNT"), ResourceStrings.LoadString("ARCHIVE_MNU_ACCOUNTS"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        private void mnuArchive_Click(object sender, EventArgs e)
        {
            ArchiveAccount();
        }

        private void mnuAssignToFolder_Click(object sender, EventArgs e)
        {
            AssignToFolder(sender, e);
        }

        /// <summary>
        /// Opens the move-to-folder dialog for all selected accounts and refreshes only when it
        /// returns OK. The form is disposed whatever the result; with no selection a prompt is
        /// shown instead.
        /// </summary>
        public void AssignToFolder(object sender, EventArgs e)
        {
            if (lvAccountSummary.SelectedRows.Count > 0)
            {
                IPanelAccount account = Accounts[this.lvAccountSummary.SelectedRows[0].Tag.ToString()];

                frmMoveAccounttoFolder frmMoveAccount = new frmMoveAccounttoFolder(GetSelectedAccounts());
                
                if (frmMoveAccount.ShowDialog(this) == DialogResult.OK)
                {
                    RefreshAccounts();
                }

                frmMoveAccount.Dispose();
                frmMoveAccount.Close();
            }
            else
            {
                MessageBox.Show(ResourceStrings.LoadString("FRMACCSUM_MNUSELECTACCOUNT"), ResourceStrings.LoadString("FRMACCSUM_CAPTION"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        private void mnuChangePanelType_Click(object sender, EventArgs e)
        {
            if (ChangePanelType != null)
            {
                ChangePanelType(this, "ChangePanelType");
            }
        }

        private void mnuExport_Click(object sender, EventArgs e)
        {
            ExportAccount();
        }

        private void CompareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CompareAccounts();
        }

        /// <summary>
        /// Compares exactly two selected accounts, which must share a panel type ID, in a modal
        /// frmCompare owned by the main form. Any other count, or mixed types, gets a warning.
        /// Errors are shown as messages, and the finally block restores the cursor on every path.
        /// </summary>
        public void CompareAccounts()
        {
            IPanelAccount account1 = null;
            IPanelAccount account2 = null;
            try
            {
                if (lvAccountSummary.SelectedRows.Count != 2)
                {
                    MessageBox.Show(ResourceStrings.LoadString("ARCHIVE_SELECT2ACCOUNTS"), ResourceStrings.LoadString("ARCHIVE_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                account1 = Accounts[this.lvAccountSummary.SelectedRows[0].Tag.ToString()];
                account2 = Accounts[this.lvAccountSummary.SelectedRows[1].Tag.ToString()];
                if (account1.Panel.Type.ID != account2.Panel.Type.ID)
                {
                    MessageBox.Show(ResourceStrings.LoadString("ARCHIVE_WRONGTYPES"), ResourceStrings.LoadString("ARCHIVE_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;


                frmCompare objFrmCompa = new frmCompare(m_Workflow, account1, account2);
                objFrmCompa.ShowDialog(modMain.fMainForm);


            }
            catch (Exception ex)
            {
                new CError().DisplayMessageOnly(ex);
            }
            finally
            {
                account1 = null;
                account2 = null;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Every mouse-down goes to the shared grid helper, which handles the right-button case
        /// used with the context menu.
        /// </summary>
        private void lvAccountSummary_MouseDown(object sender, MouseEventArgs e)
        {
            MelraRio.DataGridViewUtilities.HandleMouseDownRightClick(lvAccountSummary, e);
        }

        /// <summary>
        /// Import is left to the module function; this control does not refresh itself afterward.
        /// </summary>
        private void mnuImport_Click(object sender, EventArgs e)
        {
            modMain.ImportAccountfromXML();
        }

        /// <summary>
        /// Opens the firmware upgrade summary only when the logged-in operator's UserRights contain
        /// "1"; others get a not-authorized warning. This check is separate from the security
        /// extender, which never disables this item.
        /// </summary>
        internal void remoteUpgradeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(!__UIWorkFlow.__UIWorkFlow.Instance.GetLoginOperator().UserRights.Contains("1"))
            {
                MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRM_MAIN_NOT_AUTHORIZED"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                FirmwareUpgradeMod.LoadFirmwareUpgradeSummary();
            }
        }
    }


}
