/*
 * Shows archived panel accounts in a read-only grid and turns toolbar, menu and key actions into
 * workflow calls or outward events. RefreshAccounts is the central path. It saves the selected row
 * keys and the current sort, then LoadAccounts fetches accounts into m_Accounts through the
 * workflow using the shared search criteria. PopulateAccountSummaryGrid then writes one row per
 * account with the account ID in the row Tag, and the sort and selection are put back. Every
 * selection-based action maps row Tags back to accounts through the Accounts indexer, so Tags and
 * m_Accounts must come from the same load. View, search, close and restore are raised as events
 * for the host, while delete and compare run here.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using EDUIWorkflowInterfaces;
using EDUIConfig;
using EDUIHelp;
using ErrUtil = __UIError.CError;
using __UIWorkFlow;
using CommonTools.Collections;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace EDUI
{
    [DesignerGenerated]
    public partial class ArchivedAccountSummary : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Workflow supplied by the host and never reassigned after the constructor; it serves
        /// archived searches and deletes, and it is handed on to the compare form.
        /// </summary>
        private IPanelAccountWorkflow m_Workflow;
        /// <summary>
        /// Backing field for SearchCriteria, created lazily by that property's getter. Several
        /// methods read this field directly, so they depend on the getter having run first;
        /// LoadAccounts does that at the start of every refresh.
        /// </summary>
        private ISearchCriteria m_SearchCriteria;
        /// <summary>
        /// Result of the most recent search. LoadAccounts replaces it through the workflow's out
        /// parameter, and every row Tag is a key into it.
        /// </summary>
        private IArchivedPanelAccounts m_Accounts;
        /// <summary>
        /// Its UserRights decide which registered controls SetSecurityEnabledState leaves enabled.
        /// </summary>
        protected IOperator m_Operator;
        private EDUIHelp.HelpManager objUIHelp = new EDUIHelp.HelpManager();
        /// <summary>
        /// Tags (account IDs as strings) of the rows selected when RefreshAccounts started, or null
        /// if none were selected; PopulateAccountSummaryGrid reselects rows whose Tag matches one
        /// of them.
        /// </summary>
        private string[] m_SelectedAccountKey;
        public ArchivedAccountSummary(IPanelAccountWorkflow workflow, IOperator @operator)
        {
            // Both handlers are attached before InitializeComponent. The Load handler performs the
            // first fetch, so nothing is queried until the host loads the control.
            Load += AccountSummary_Load;
            Disposed += AccountSummary_Disposed;
            InitializeComponent();

            //Hack to align the button on the toolstrip the way we want
            ToolStrip1.Location = new System.Drawing.Point(16, 0);
            // Places ToolStrip2 16 pixels in from the panel's right edge. With the designer sizes
            // this is 928 − 239 − 16 = 673, so the strip starts at x 673.
            ToolStrip2.Location = new System.Drawing.Point(this.Panel1.Width - this.ToolStrip2.Width - 16, 0);
            //end Hack

            m_Workflow = workflow;
            // Must be assigned before SetSecurityEnabledState runs at the end of the constructor,
            // which reads this operator's UserRights; a null operator makes that call throw.
            m_Operator = @operator;


            //Localize the Datagridview Columns
            lvArchivedAccountSummary.Columns["AcctExt"].HeaderText = EDUIRes.ResourceStrings.LoadString("2103");
            // Columns are found by the Name strings set in the designer, so renaming a column
            // there means changing these keys as well, or the lookup finds no column and the
            // assignment fails.
            lvArchivedAccountSummary.Columns["AcctNum"].HeaderText = EDUIRes.ResourceStrings.LoadString("600");
            lvArchivedAccountSummary.Columns["PanelType"].HeaderText = EDUIRes.ResourceStrings.LoadString("1400");
            lvArchivedAccountSummary.Columns["PanelRev"].HeaderText = EDUIRes.ResourceStrings.LoadString("1102");
            lvArchivedAccountSummary.Columns["Folder"].HeaderText = EDUIRes.ResourceStrings.LoadString("604");
            lvArchivedAccountSummary.Columns["CustName"].HeaderText = EDUIRes.ResourceStrings.LoadString("605");
            lvArchivedAccountSummary.Columns["Created"].HeaderText = EDUIRes.ResourceStrings.LoadString("606");
            lvArchivedAccountSummary.Columns["Modified"].HeaderText = EDUIRes.ResourceStrings.LoadString("607");
            lvArchivedAccountSummary.Columns["PanelStatus"].HeaderText = EDUIRes.ResourceStrings.LoadString("ACC_SUMMARY_PANELSTATUS");
            lvArchivedAccountSummary.Columns["JobStatus"].HeaderText = EDUIRes.ResourceStrings.LoadString("608");
            lvArchivedAccountSummary.Columns["Comment"].HeaderText = EDUIRes.ResourceStrings.LoadString("609");	
            lvArchivedAccountSummary.Columns["Archivedby"].HeaderText = EDUIRes.ResourceStrings.LoadString("ARCHIVE_ARCHIVEDBY");
            lvArchivedAccountSummary.Columns["Archiveddate"].HeaderText = EDUIRes.ResourceStrings.LoadString("ARCHIVE_ARCHIVEDDATE");

            // Only these two header cells get an explicit alignment; the other headers keep the
            // grid's ColumnHeadersDefaultCellStyle from the designer.
            lvArchivedAccountSummary.Columns["PanelStatus"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            lvArchivedAccountSummary.Columns["Comment"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;

            // FormatCaption replaces the designer's button and menu texts with localized ones;
            // security then decides which of those controls are enabled.
            FormatCaption();
            SetSecurityEnabledState();
        }

        /// <summary>
        /// The arguments carry the first selected account and the whole selection; raised by
        /// tsbEdit_Click, which also handles double-click and the View menu.
        /// </summary>
        public delegate void ViewArchivedAccountEventHandler(object sender, CArchivedPanelAccountEventArgs e );
        public event ViewArchivedAccountEventHandler ViewArchivedAccount;

        /// <summary>
        /// The string argument is always "Close" here; raised from tsbClose_Click only when a
        /// handler is attached.
        /// </summary>
        public delegate void CloseControlEventHandler(object sender, string e);
        public event CloseControlEventHandler CloseControl;

        /// <summary>
        /// Raised from tsbSearch_Click with "Search"; the host is expected to show the search UI
        /// and update SearchCriteria.
        /// </summary>
        public delegate void DisplayAcctSearchEventHandler(object sender, string e);
        public event DisplayAcctSearchEventHandler DisplayAcctSearch;

        /// <summary>
        /// Raised by RestoreAccounts with the selection; the restore itself happens in the
        /// subscriber.
        /// </summary>
        public delegate void RestoreSelectedAccountEventHandler(CArchivedPanelAccountEventArgs e);
        public event RestoreSelectedAccountEventHandler RestoreSelectedAccount;

        protected IArchivedPanelAccounts Accounts
        {
            get
            {
                // Never returns null: an empty collection is created on first read. LoadAccounts
                // later swaps in the search result.
                if (m_Accounts == null)
                {
                    m_Accounts = new CArchivedPanelAccounts();
                }
                return m_Accounts;
            }
            set
            {
                m_Accounts = value;
            }
        }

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
                // Reading the property first guarantees m_SearchCriteria exists; the four values
                // are then copied into that object instead of keeping the passed instance. A null
                // value throws on the first line.
                SearchCriteria.SearchIDs = value.SearchIDs ;
                m_SearchCriteria.MaxRecords = value.MaxRecords;
                m_SearchCriteria.LookFor = value.LookFor;
                m_SearchCriteria.Filter = value.Filter;
            }
        }

        protected IPanelAccountWorkflow Workflow
        {
            get
            {
                return m_Workflow;
            }
        }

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

        //----------------------------------------------------
        //  SetGridColor
        //----------------------------------------------------
        private void SetGridColor()
        {
            // Replaces the designer's LemonChiffon alternate-row color with the configured ARGB
            // integer; runs on every Load, before the first fetch.
            var alt = new DataGridViewCellStyle();
            alt.BackColor = Color.FromArgb(EDUIConfigManager.EDUIConfig.GridColor);
            lvArchivedAccountSummary.AlternatingRowsDefaultCellStyle = alt;
        }

        //-----------------------------------------------------
        //  RemoveAllHandlers
        //-----------------------------------------------------
        private void RemoveAllHandlers()
        {
            // Unsubscribes the ArchiveAccountSumMod handlers on dispose so the module no longer
            // holds this control through its events. Removing a delegate that was never added does
            // nothing, so this is harmless when the host skipped a subscription.
            CloseControl -= ArchiveAccountSumMod.ctlArchivedAccountSumEvents;
            ViewArchivedAccount -= ArchiveAccountSumMod.ArchivedAccountSummary_ViewAccountEventHandler;
            DisplayAcctSearch -= ArchiveAccountSumMod.ctlArchivedAccountSumEvents;
            RestoreSelectedAccount -= ArchiveAccountSumMod.ArchiveAccountSummary_RestoreAccountEventHandler;
        }

        //-------------------------------------------------------
        //  AccountSummary_Disposed
        //-------------------------------------------------------
        private void AccountSummary_Disposed(object sender, System.EventArgs e)
        {
            RemoveAllHandlers();
        }

        //------------------------------------------------------
        //  AccountSummary_Load
        //------------------------------------------------------
        private void AccountSummary_Load(object sender, System.EventArgs e)
        {
            // The color is set before RefreshAccounts so the first rows already show the
            // configured alternating color.
            SetGridColor();
            RefreshAccounts();
        }

        //------------------------------------------------------
        //  FormatCaption
        //------------------------------------------------------
        private void FormatCaption()
        {
            //Localize form grid header captions
            tsbDelete.Text = EDUIRes.ResourceStrings.LoadString("FRMACCSUM_DELETE");
            // View and Edit share the RESTORE_VIEW text, matching the menu item set below.
            tsbEdit.Text = EDUIRes.ResourceStrings.LoadString("RESTORE_VIEW"); 
            tsbHelp.Text = EDUIRes.ResourceStrings.LoadString("FRMACCSUM_HELP");
            tsbClose.Text = EDUIRes.ResourceStrings.LoadString("FRMACCSUM_CLOSE");
            tsbRefresh.Text = EDUIRes.ResourceStrings.LoadString("FRMACCSUM_REFRESH");
            tsbSearch.Text = EDUIRes.ResourceStrings.LoadString("FRMACCSUM_SRCH");
            tsbFindAccount.Text = EDUIRes.ResourceStrings.LoadString("FRMACCSUM_FINDACNT");
            mnuEdit.Text = EDUIRes.ResourceStrings.LoadString("RESTORE_VIEW");
            mnuDelete.Text = EDUIRes.ResourceStrings.LoadString("FRMACCSUM_MNUDELETE");
            mnuRestore.Text = EDUIRes.ResourceStrings.LoadString("RESTORE_TITLE");
            tsbRestore.Text = EDUIRes.ResourceStrings.LoadString("RESTORE_TITLE");
            mnuCompare.Text = EDUIRes.ResourceStrings.LoadString("COMPARE_TITLE");

        }

        //-------------------------------------------------------
        //  SetSecurityEnbledState
        //-------------------------------------------------------
        protected void SetSecurityEnabledState()
        {
            WinAuth.CSecurityObject securityObject = null;

            //Default all control to disabled.
            tsbEdit.Enabled = false;
            tsbDelete.Enabled = false;
            mnuEdit.Enabled = false;
            mnuDelete.Enabled = false;
            // Items[0], [1] and [2] are mnuEdit, mnuDelete and mnuSep1 in the designer's AddRange
            // order, so these are the same objects disabled above. Reordering the menu changes
            // which item each index refers to.
            ContextMenuStrip1.Items[0].Enabled = false;
            ContextMenuStrip1.Items[1].Enabled = false;
            ContextMenuStrip1.Items[2].Enabled = false;


            //Edit Button
            securityObject = new WinAuth.CSecurityObject(false, true, false, false, false, true, false, false, false, "cmdAccountEdit");
            // Each control is registered with the extender together with a security object naming
            // it; nothing is enabled here, the decision comes from DetermineSecurityEnabledState
            // at the end.
            SecurityExtender1.SetHasSecurityProperty(tsbEdit, "True");
            SecurityExtender1.SetPropertyVal(tsbEdit, securityObject);
            //Delete Button
            securityObject = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "cmdAccountDelete");
            SecurityExtender1.SetHasSecurityProperty(tsbDelete, "True");
            SecurityExtender1.SetPropertyVal(tsbDelete, securityObject);
            //Edit Menu
            securityObject = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "mnuEdit");
            SecurityExtender1.SetHasSecurityProperty(mnuEdit, "True");
            SecurityExtender1.SetPropertyVal(mnuEdit, securityObject);
            //Delete Menu
            securityObject = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "mnuDelete");
            SecurityExtender1.SetHasSecurityProperty(mnuDelete, "True");
            SecurityExtender1.SetPropertyVal(mnuDelete, securityObject);
            //Edit Menu
            securityObject = new WinAuth.CSecurityObject(false, true, false, false, false, true, false, false, false, "ContextMenuStrip1.Items(0)");
            SecurityExtender1.SetHasSecurityProperty(ContextMenuStrip1.Items[0], "True");
            SecurityExtender1.SetPropertyVal(ContextMenuStrip1.Items[0], securityObject);
            //Delete Menu
            securityObject = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "ContextMenuStrip1.Items(1)");
            SecurityExtender1.SetHasSecurityProperty(ContextMenuStrip1.Items[1], "True");
            SecurityExtender1.SetPropertyVal(ContextMenuStrip1.Items[1], securityObject);

            // Applies the operator's rights to every registered control. tsbRestore, mnuRestore
            // and mnuCompare are never registered, so they keep their designer state of enabled.
            this.SecurityExtender1.DetermineSecurityEnabledState(this.m_Operator.UserRights);
        }

        // ---------------------------------------------
        // Name         : PopulateAccountSummaryGrid
        // Created Date : 08/23/05
        // Description  : Uses the code from the
        //                AccountSummaryFrm.frm form's
        //                RefreshAccounts Method code to
        //                populate the Data Grid 
        // --------------------------------------------
        public void PopulateAccountSummaryGrid()
        {
            IArchivedPanelAccount archiveAccount = null;
            int recordCount = 0;
            //Call this function to Load the Accounts based on the
            //Query/Search Criteria. The Number of records returned
            //is captured in the return value. We want to keep the
            //filter information, since we are overriding it
            //laster
            recordCount = LoadAccounts();
            // RowCount is resized to the collection size, adding or removing rows, and the loop
            // writes by position i. Rows therefore follow the collection's enumeration order until
            // RefreshAccounts sorts them; an empty result leaves zero rows.
            lvArchivedAccountSummary.RowCount = Accounts.Count;
            int i = 0;
            if (!ReferenceEquals(Accounts, null))
            {
                foreach (IArchivedPanelAccount archiveAccount_loopVariable in Accounts)
                {
                    archiveAccount = archiveAccount_loopVariable;
                    //Populate our GridView
                    DataGridViewRow dgr = lvArchivedAccountSummary.Rows[i];

                    dgr.Cells["AcctExt"].Value = archiveAccount.AccountExtension.Extension;
                    dgr.Cells["AcctNum"].Value = archiveAccount.Panel.AccountNumber;
                    dgr.Cells["PanelType"].Value = archiveAccount.Panel.Type.Name;
                    dgr.Cells["PanelRev"].Value = archiveAccount.Panel.Type.Revision;
                    dgr.Cells["Folder"].Value = archiveAccount.Folder.Name;
                    // With a last name L and first name F the cell shows "L, F"; with an empty
                    // last name only the first name is shown.
                    if (!string.IsNullOrEmpty(archiveAccount.Customer.LastName))
                    {
                        dgr.Cells["CustName"].Value = archiveAccount.Customer.LastName + ", " + archiveAccount.Customer.FirstName;
                    }
                    else
                    {
                        dgr.Cells["CustName"].Value = archiveAccount.Customer.FirstName;

                    }
                    dgr.Cells["Created"].Value = archiveAccount.CreationDate;
                    dgr.Cells["Modified"].Value = archiveAccount.LastModifiedDate;

                    dgr.Cells["Archivedby"].Value  = archiveAccount.ArchivedBy;
                    dgr.Cells["Archiveddate"].Value = archiveAccount.ArchivedDate;
                    dgr.Cells["Comment"].Value = archiveAccount.Comment;
                    // The account ID as text is the row's key: GetSelectedAccount,
                    // GetSelectedAccounts, delete and reselection all look accounts up by this
                    // value.
                    dgr.Tag = archiveAccount.ID.ToString();


                    // Reselects rows saved by RefreshAccounts; the inner loop stops at the first
                    // matching key.
                    if (m_SelectedAccountKey != null)
                    {
                        for (int j = 0; j <= m_SelectedAccountKey.Length - 1; j++)
                        {
                            if (dgr.Tag.ToString() == m_SelectedAccountKey[j])
                            {
                                dgr.Selected = true;
                                break;
                            }
                        }
                    }
                    i += 1;
                }
            }
            // Holds the filter text LoadAccounts just set. For 25 accounts the label becomes "25
            // <accounts caption> (<criteria caption>: <filter text>)".
            string filterInfo = lblFilterInfo.Text.Trim();
            lblFilterInfo.Text = string.Format("{0} {1} ({2}: {3})", recordCount, EDUIRes.ResourceStrings.LoadString("ARCHIVE_CAPTION_ACCOUNTS"), EDUIRes.ResourceStrings.LoadString("FRMACCSUM_SEARCHCRITERIA"), filterInfo);

        }

        //-----------------------------------------------------
        //  GetComplementaryColor
        //! Description: Returns black or white, whichever
        //              contrasts better with the given color
        //! Parameter:   c:Color [in]
        //! Returns:     Color
        //----------------------------------------------------
        private Color GetComplementaryColor(Color c)
        {
            int color1 = 0;
            int colorDiff1 = 0;
            int colorDiff2 = 0;
            // Compares packed ARGB integers rather than separate channels. For White, diff1 is
            // |-16776961 − (-1)| = 16776960 and diff2 is 0, so Black is returned.
            color1 = c.ToArgb();
            colorDiff1 = Math.Abs((Color.Blue.ToArgb() - color1));
            colorDiff2 = Math.Abs(Color.White.ToArgb() - color1);
            if (colorDiff1 > colorDiff2)
            {
                return Color.Black;
            }
            else
            {
                return Color.White;
            }
        }

        // ---------------------------------------------
        // Name         : LoadAccounts
        // Created Date : 08/08/2005
        // Description  : Loads the Accounts and sets the filter
        //                information based on the selected criiteria
        // Parameter   :    InArg   : None
        //                  OutArg  : Number of Records Loaded
        //---------------------------------------------
        private int LoadAccounts()
        {
            string columnFilter = null;
            string columnText = "";
            int recordCount = 0;

            try
            {
                // This read goes through the property, which creates m_SearchCriteria if needed;
                // every later line reads the field directly and relies on it being non-null after
                // this point.
                if (string.IsNullOrEmpty(SearchCriteria.Filter) == true)
                {
                    lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("1150");
                }
                else
                {
                    // If the filter equals the localized text of resource 1150, the label simply
                    // repeats that text.
                    if (m_SearchCriteria.Filter == EDUIRes.ResourceStrings.LoadString("1150"))
                    {
                        lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("1150");
                    }
                    else
                    {
                        //trim any trailing comma
                        if (m_SearchCriteria.Filter.Trim().EndsWith(","))
                        {
                            // Removes one trailing comma, so "Account Number," becomes "Account
                            // Number".
                            columnFilter = m_SearchCriteria.Filter.Trim().Substring(0, m_SearchCriteria.Filter.Trim().Length - 1);
                        }
                        else
                        {
                            columnFilter = m_SearchCriteria.Filter.Trim();
                        }
                        // Strings.Len returns 0 for null, so a LookFor of zero or one character
                        // leaves columnText empty. Example: "AB12," gives "AB12".
                        if (Strings.Len(m_SearchCriteria.LookFor) > 1)
                        {
                            //trim any trailing comma
                            if (m_SearchCriteria.LookFor.Trim().EndsWith(","))
                            {
                                columnText = m_SearchCriteria.LookFor.Trim().Substring(0, m_SearchCriteria.LookFor.Trim().Length - 1);
                            }
                            else
                            {
                                // Without a trailing comma the untrimmed LookFor is used as it
                                // stands.
                                columnText = m_SearchCriteria.LookFor;
                            }
                        }
                        //initialize the filter info and format the search string 
                        lblFilterInfo.Text = columnFilter + EDUIRes.ResourceStrings.LoadString("1151") + FormatSearchString(columnText);
                    }
                    //replace IDs with corresonding panel status name
                    GetPanelStatusString(m_SearchCriteria.SearchIDs, ref columnText);
                }
                // else if there are values in search criteria search for them
                if (!string.IsNullOrEmpty(m_SearchCriteria.SearchIDs) & !string.IsNullOrEmpty(m_SearchCriteria.LookFor))
                {
                    // Only when both SearchIDs and LookFor are non-empty does the user's criteria
                    // drive the search; the count returned is then the size of m_Accounts.
                    Workflow.SearchArchivedAccounts(out m_Accounts, m_SearchCriteria);
                }
                else
                {
                    // Otherwise the shared criteria are overwritten with the default query:
                    // SearchIDs "1", empty LookFor and the configured maximum. Later refreshes
                    // reuse these values until a search or Find changes them, and the label is
                    // reset to the resource 1150 text.
                    recordCount = EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
                    m_SearchCriteria.SearchIDs = "1";
                    m_SearchCriteria.LookFor = "";
                    m_SearchCriteria.MaxRecords = recordCount;
                    Workflow.SearchArchivedAccounts(out m_Accounts, m_SearchCriteria);
                    lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("1150");
                }
                // The returned count comes from the collection, not from recordCount; a null
                // result counts as 0.
                if (m_Accounts != null)
                {
                    return m_Accounts.Count;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                // Any failure is shown in a message box and 0 is returned, so the grid repopulates
                // from whatever m_Accounts holds.
                Interaction.MsgBox(e.Message, MsgBoxStyle.OkOnly);

            }
            return 0;
        }
 
        // ---------------------------------------------
        // Name         : RefreshAccounts
        // Created Date : 08/23/05
        // Description  : Updated the DataGridview with
        //                based on the Results returned
        //                from the LoadAccounts() function(which
        //                query the DB).
        // --------------------------------------------
        public void RefreshAccounts()
        {
            // -1 means the grid had no sorted column before the reload.
            int sortCol = -1;
            ListSortDirection sortDir = ListSortDirection.Ascending;
            int i;
            DataGridViewRow dgr = null;

            Cursor.Current = Cursors.WaitCursor;

            //reset collection
            if (lvArchivedAccountSummary.SelectedRows.Count > 0)
            {
                // Tags are saved before the rows are rewritten, because repopulation reuses rows
                // by position. Without this, the old selection would land on whichever accounts
                // now occupy those positions.
                m_SelectedAccountKey = new string[lvArchivedAccountSummary.SelectedRows.Count];
                i = 0;
                foreach (DataGridViewRow dgr_loopVariable in lvArchivedAccountSummary.SelectedRows)
                {
                    dgr = dgr_loopVariable;
                    m_SelectedAccountKey[i] = dgr.Tag.ToString();
                    i += 1;
                }
            }
            else
            {
                m_SelectedAccountKey = null;
            }
            //set sort attribute
            if ((object)lvArchivedAccountSummary.SortedColumn != null)
            {
                sortCol = lvArchivedAccountSummary.SortedColumn.Index;
                // A SortOrder of None leaves the direction at Ascending.
                if (lvArchivedAccountSummary.SortOrder == SortOrder.Ascending)
                {
                    sortDir = ListSortDirection.Ascending;
                }
                else if (lvArchivedAccountSummary.SortOrder == SortOrder.Descending)
                {
                    sortDir = ListSortDirection.Descending;
                }
            }
            // Cleared so that only rows matching the saved keys end up selected after
            // repopulation.
            lvArchivedAccountSummary.ClearSelection();

            //Get the Accounts and populate the datagridview
            PopulateAccountSummaryGrid();
            // Multi-select is set after every population; the delete, restore and compare actions
            // depend on being able to select several rows.
            lvArchivedAccountSummary.MultiSelect = true;
            lvArchivedAccountSummary.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            /*The Items.Add method adds the datagridview rows 
              in the order in which they are added. When a sort 
              column is clicked, the datagridview sorts the 
              values in that column in either ascending or 
              descending order. After the sort click, if a new 
              item is added, it is added at the bottom of the list. 
              Therefore to maintain the Ascendind and Descending supported
              by the listview sorting, I have done it manually supplying 
              the specific column and oredr number
              */
            if (sortCol >= 0)
            {
                // Sorting runs after population because rows were written in load order. The
                // previous column and direction are reapplied.
                lvArchivedAccountSummary.Sort(lvArchivedAccountSummary.Columns[sortCol], sortDir);
            }
            else if (lvArchivedAccountSummary.RowCount < 1001)
            {
                // With no previous sort, grids of up to 1000 rows are sorted by Modified, newest
                // first. At 1500 rows the grid stays in load order.
                lvArchivedAccountSummary.Sort(lvArchivedAccountSummary.Columns["Modified"], ListSortDirection.Descending);
            }
            //turn off wait
            Cursor.Current = Cursors.Default;
        }


        //--------------------------------------------
        //  lvAccountSummary_DoubleClick
        //--------------------------------------------
        private void lvAccountSummary_DoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Double-clicks on the header row arrive with RowIndex -1 and are ignored.
            if (e.RowIndex < 0)
                return;
            tsbEdit_Click(sender, new System.EventArgs());
        }

        //--------------------------------------------
        //  getSelectedAccount
        // Description: Returns only one selected account,
        //              the first one in the list.
        //------------------------------------------- 
        public IArchivedPanelAccount GetSelectedAccount()
        {
            string acctKey = null;
            if (lvArchivedAccountSummary.SelectedRows.Count > 0)
            {
                // Takes the row at index 0 of SelectedRows and resolves its Tag through Accounts.
                acctKey = lvArchivedAccountSummary.SelectedRows[0].Tag.ToString();
                return Accounts[acctKey];
            }
            return null;
        }


        //--------------------------------------------
        //  getSelectedAccounts
        // Description: Returns multiple selected accounts.
        //------------------------------------------- 
        public IArchivedPanelAccounts GetSelectedAccounts()
        {
            string acctKey = null;
            IArchivedPanelAccount acctItem = null;
            // A new collection is filled from the selected rows' Tags; null, not an empty
            // collection, is returned when nothing is selected.
            var retAccounts = new CArchivedPanelAccounts();

            if (lvArchivedAccountSummary.SelectedRows.Count > 0)
            {
                foreach (DataGridViewRow dgr in lvArchivedAccountSummary.SelectedRows)
                {
                    acctKey = dgr.Tag.ToString();
                    acctItem = Accounts[acctKey];
                    retAccounts.Add(acctItem);
                }
            }
            if (retAccounts.Count > 0)
            {
                return retAccounts;
            }
            return null;
        }

        //--------------------------------------------
        //  lvAccountSummary_CellMouseEnter
        //-------------------------------------------- 
        private void lvAccountSummary_CellMouseEnter(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
        }

        //---------------------------------------------
        //  lvAccountSummary_KeyDown
        //---------------------------------------------
        private void lvAccountSummary_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Delete, F5 and F1 call the same methods as the Delete, Refresh and Help buttons. F1
            // works even though tsbHelp starts disabled in the designer.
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

        //-----------------------------------------------
        //  ShowHTMLHelp
        //-----------------------------------------------
        public void ShowHTMLHelp(System.Windows.Forms.Control Control, string HelpID)
        {
            try
            {
                // The help file comes from the HelpManager and the topic comes from tsbHelp.Tag.
                Help.ShowHelp(Control, objUIHelp.UIFileName, HelpID);
            }
            catch (Exception exc)
            {
                // A failure to open help is reported through the shared error utility instead of
                // being thrown to the caller.
                new ErrUtil().DisplayMessageOnly(exc, ErrorStatus.LogAndMessage, ErrorSkip.SkipFileContributed | ErrorSkip.DisableTraceWriter, DisplayButtons.OKOnly | DisplayButtons.DisplayErrorInDialog | DisplayButtons.DisplayPrinter | DisplayButtons.DisplaySupportBullentBoard, MessageBoxType.Exclamation, DefaultButton.Default, MessageAlignment.Center);
            }
        }


        //--------------------------------------------
        // ReturnSelectedAccounts
        // Name         : ReturnSelectedAccounts
        // Created Date : 08/10/05
        // Description  : 
        //---------------------------------------------
        public IArchivedPanelAccounts ReturnSelectedAccounts()
        {
            IArchivedPanelAccounts retAccounts = null;
            IArchivedPanelAccount acctItem = null;
            string acctKey = null;

            // Builds the same result as GetSelectedAccounts, walking SelectedRows by index and
            // showing a wait cursor while it works.
            retAccounts = new CArchivedPanelAccounts();
            if (lvArchivedAccountSummary.SelectedRows.Count > 0)
            {
                Cursor.Current = Cursors.WaitCursor;
                for (int i = 0; i <= lvArchivedAccountSummary.SelectedRows.Count - 1; i++)
                {
                    //Add to the Return accounts
                    acctKey = lvArchivedAccountSummary.SelectedRows[i].Tag.ToString();
                    acctItem = Accounts[acctKey];
                    retAccounts.Add(acctItem);
                }
                if (retAccounts.Count == 0)
                {
                    return null;
                }
                return retAccounts;
            }
            else
            {
                return null;
            }
        }


        //---------------------------------------------
        // Name         : fpAccountSummary_HelpRequested
        // Created Date : 08/07/05
        // Description  : Catches the Showing of HElp
        // --------------------------------------------
        private void fpAccountSummary_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
           // Uses the same help topic as the Help button and F1.
           ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }

        //---------------------------------------------
        // Name         : mnuEdit_Click
        // Created Date : 08/09/05
        // Description  : Event Handler for the Edit Menu
        // --------------------------------------------
        private void mnuEdit_Click(object sender, System.EventArgs e)
        {
            // The context-menu View entry shares the toolbar button's handler.
            tsbEdit_Click(sender, e);
        }

        //---------------------------------------------
        // Name         : mnuDelete_Click
        // Created Date : 08/09/05
        // Description  : Event Handler for the Delete Menu
        // --------------------------------------------
        private void mnuDelete_Click(object sender, System.EventArgs e)
        {
            // The context-menu Delete entry shares the toolbar handler, including its confirmation
            // prompt.
            tsbDelete_Click(sender, e);
        }

        //------------------------------------------------
        //  tsbSearch_Click
        //------------------------------------------------
        private void tsbSearch_Click(object sender, System.EventArgs e)
        {
            // The event is raised only when a handler is attached; otherwise the click does
            // nothing.
            if (DisplayAcctSearch != null)
                DisplayAcctSearch(sender, "Search");
        }

        //------------------------------------------------
        //  tsbRefresh_Click
        //------------------------------------------------
        private void tsbRefresh_Click(object sender, System.EventArgs e)
        {
            RefreshAccounts();
        }

        //------------------------------------------------
        //  tsbClose_Click
        //------------------------------------------------
        private void tsbClose_Click(object sender, System.EventArgs e)
        {
            if (CloseControl != null)
                CloseControl(sender, "Close");
        }

        //-------------------------------------------------
        //  tsbHelp_Click
        //-------------------------------------------------
        private void tsbHelp_Click(object sender, System.EventArgs e)
        {
            ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }

        //---------------------------------------------
        // Name         : tsbEdit_Click
        // Created Date : 08/09/05
        // Description  : Event Handler for the Edit Button
        // --------------------------------------------
        private void tsbEdit_Click(object sender, System.EventArgs e)
        {
            //If an account is selected, raise an event
            //and pass the selected accounts
            if (lvArchivedAccountSummary.SelectedRows.Count > 0)
            {
                if (ViewArchivedAccount != null)
                {
                    // Both the first selected account and the full selection are passed, so the
                    // subscriber can handle either one account or many.
                    ViewArchivedAccount(this, new CArchivedPanelAccountEventArgs(GetSelectedAccount(), GetSelectedAccounts()));
                }
                // Focus returns to the grid so keyboard shortcuts keep working after the view is
                // opened.
                lvArchivedAccountSummary.Focus();
            }
        }

        //---------------------------------------------
        // Name         : tsbDelete_Click
        // Created Date : 08/09/05
        // Description  : Handler for the Delete Button Click
        //                Event
        // --------------------------------------------
        private void tsbDelete_Click(object sender, System.EventArgs e)
        {
            IArchivedPanelAccount acct = null;
            string key = null;

            if (lvArchivedAccountSummary.SelectedRows.Count > 0)
            {
                // Nothing is deleted unless the user answers OK.
                if (Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("MSG_DELETE_ARCHIVEACCTS"), MsgBoxStyle.OkCancel | MsgBoxStyle.Question, EDUIRes.ResourceStrings.LoadString("MSG_TITLE_ARCHIVESUMMARY")) == MsgBoxResult.Ok)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    for (int i = 0; i <= lvArchivedAccountSummary.SelectedRows.Count - 1; i++)
                    {
                        //Delete each one
                        key = lvArchivedAccountSummary.SelectedRows[i].Tag.ToString();
                        acct = Accounts[key];
                        // Each account is deleted by its Panel.ID, which the Tag lookup resolves;
                        // the grid is refreshed once, after the whole loop.
                        m_Workflow.DeleteArchivedAccount(acct.Panel.ID);
                    }
                    //Refresh the control
                    RefreshAccounts();
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        //-----------------------------------------------
        //  tsbFindAccount_Click
        //-----------------------------------------------
        private void tsbFindAccount_Click(object sender, System.EventArgs e)
        {
            //Raise the event RefreshAccounts
            if (!string.IsNullOrEmpty(tstxAccount.Text.Trim()))
            {
                // Writes the field directly, relying on m_SearchCriteria created by the first
                // refresh on Load. The trailing comma on LookFor is stripped again by LoadAccounts
                // when it builds the label.
                m_SearchCriteria.Filter = "Account Number";
                m_SearchCriteria.LookFor = tstxAccount.Text.Trim() + ",";
                m_SearchCriteria.MaxRecords = EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
                m_SearchCriteria.SearchIDs = "3,";
            }
            else
            {
                // An empty box clears the criteria; whatever Clear leaves decides which branch
                // LoadAccounts takes on the refresh below.
                m_SearchCriteria.Clear();
            }

            RefreshAccounts();
        }

        private void tstxAccount_KeyPress(object sender, KeyPressEventArgs e)
        {
            //Restrict the user to typing only valid characters in to the box
            if (!Regex.IsMatch(e.KeyChar.ToString(), "[0-9A-Fa-f\\b]"))
            {
                // Only hex digits and backspace reach the box; for example "G" is marked handled
                // and dropped.
                e.Handled = true;
            }
            // Enter does not match the pattern, so it is already marked handled above; here it
            // also starts the same search as the Find Account button.
            if (e.KeyChar == Strings.Chr(13))
            {
                //It was pressed, now we check
                tsbFindAccount_Click(sender, new System.EventArgs());
                e.Handled = true;
            }
        }

        //---------------------------------------------
        //  GetPanelStatusString
        //---------------------------------------------
        private void GetPanelStatusString(string sSearchIds, ref string sSearchFor)
        {
            string[] arr = null;
            string[] stringArray = null;
            int i = 0;

            //set up resource based on ID
            if (!string.IsNullOrEmpty(sSearchIds))
            {
                // Finds the position of ID "5" in the list. For "3,5," the loop stops at i = 1;
                // with no "5" present, i ends at the list length; with empty IDs, i stays 0.
                arr = sSearchIds.Split(char.Parse(","));
                for (i = 0; i <= arr.Length - 1; i++)
                {
                    if (arr[i] == "5")
                    {
                        break;
                    }
                }
            }
            if (!string.IsNullOrEmpty(sSearchFor))
            {
                stringArray = sSearchFor.Split(char.Parse(","));
                sSearchFor = "";
                for (int idx = 0; idx <= stringArray.Length - 1; idx++)
                {
                    string temp = stringArray[idx];
                    // Only the value at position i is replaced, by the resource whose key is 5000
                    // plus that value. For LookFor "AB,2," with i = 1, the result is "AB,<text of
                    // 5002>,".
                    if (i == idx)
                    {
                        temp = EDUIRes.ResourceStrings.LoadString((5000 + System.Convert.ToInt32(stringArray[i])).ToString());
                    }
                    if (sSearchFor.Length > 0)
                    {
                        sSearchFor = sSearchFor + ",";
                    }
                    sSearchFor = sSearchFor + temp;
                }
            }
        }

        //-----------------------------------------------
        //  FormatSearchString
        //-----------------------------------------------
        private string FormatSearchString(string sSearchFor)
        {
            string[] arr = null;

            if (!string.IsNullOrEmpty(sSearchFor))
            {
                // Each comma-separated item is checked on its own and the items are rejoined with
                // single commas.
                arr = sSearchFor.Split(char.Parse(","));
                sSearchFor = "";
                for (int i = 0; i <= arr.Length - 1; i++)
                {
                    string temp = arr[i];
                    // IndexOf > 0 requires text before the asterisk. An item "X*Y" whose two sides
                    // both pass IsDate becomes "X to Y"; any other item is kept as it is.
                    if (temp.IndexOf("*") > 0 && Information.IsDate(temp.Substring(0, temp.IndexOf("*"))) & Information.IsDate(temp.Substring(temp.IndexOf("*") + 1, temp.Length - temp.IndexOf("*") - 1)))
                    {
                        temp = temp.Replace("*", " to ");
                    }
                    if (sSearchFor.Length > 0)
                    {
                        sSearchFor += ",";
                    }
                    sSearchFor += temp;
                }
            }

            return sSearchFor;
        }

        //-----------------------------------------------
        //  mnuRestore_Click
        //-----------------------------------------------
        private void mnuRestore_Click(object sender, System.EventArgs e)
        {
            RestoreAccounts();
        }

        public void RestoreAccounts()
        {
            // Restore raises an event for the selection; with nothing selected, a message is shown
            // instead.
            if (lvArchivedAccountSummary.SelectedRows.Count > 0)
            {
                if (RestoreSelectedAccount != null)
                    RestoreSelectedAccount(new CArchivedPanelAccountEventArgs(GetSelectedAccount(), GetSelectedAccounts()));
            }
            else
            {
                // The message and caption reuse the export resource strings.
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("FRMACCSUM_EXPSELECTACNT"), EDUIRes.ResourceStrings.LoadString("FRMACCSUM_EXPORT"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        //-----------------------------------------------
        //  tsbRestore_Click
        //-----------------------------------------------
        private void tsbRestore_Click(object sender, System.EventArgs e)
        {
            RestoreAccounts();
        }

        //-----------------------------------------------
        //  mnuCompare_Click
        //-----------------------------------------------
        private void mnuCompare_Click(object sender, System.EventArgs e)
        {
            IArchivedPanelAccounts accounts = null;

            try
            {
                // Compare needs exactly two selected rows; any other count shows a warning and
                // returns.
                if (lvArchivedAccountSummary.SelectedRows.Count != 2) //if 2 records are not selected, inform the user
                {
                    MessageBox.Show(EDUIRes.ResourceStrings.LoadString("ARCHIVE_SELECT2ACCOUNTS"), EDUIRes.ResourceStrings.LoadString("ARCHIVE_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;

                // With two rows selected the collection is non-null, and its entries 0 and 1 are
                // the two accounts compared below.
                accounts = GetSelectedAccounts();

                //if we have different panel types, inform the user that they cannot be compared
                if (accounts[0].Panel.Type.ID != accounts[1].Panel.Type.ID)
                {
                    // Accounts whose panel type IDs differ are refused before any decompression.
                    MessageBox.Show(EDUIRes.ResourceStrings.LoadString("ARCHIVE_WRONGTYPES"), EDUIRes.ResourceStrings.LoadString("ARCHIVE_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                System.Xml.XmlDocument xmlOrigDoc = new System.Xml.XmlDocument();
                System.Xml.XmlDocument xmlNewDoc = new System.Xml.XmlDocument();
                // A null XmlResolver stops XmlDocument from fetching external DTDs or entities
                // while loading the panel data.
                xmlOrigDoc.XmlResolver = null;
                xmlNewDoc.XmlResolver = null;
                //Load each panel data into an xml doc
                using (MemoryStream msPanelData = CommonTools.ZipHelper.Decompress(accounts[0].PanelData, 0, accounts[0].PanelData.Length))
                {
                // The whole PanelData byte array is decompressed into a MemoryStream, loaded, and
                // disposed when the using block ends.
                xmlOrigDoc.Load(msPanelData);
                }
                using (MemoryStream msPanelData = CommonTools.ZipHelper.Decompress(accounts[1].PanelData, 0, accounts[1].PanelData.Length))
                {
                    xmlNewDoc.Load( msPanelData);
                }
                //Now create and show the comparison window. Since are creating two panels using one ever increasing stream, we
                //need to create them one at a time in the constructor or we will get null values for the second panel
                frmCompare frmTemp = new frmCompare(m_Workflow, xmlOrigDoc, xmlNewDoc);
                // The comparison window is modal and owned by the main form; this handler waits
                // until it closes.
                frmTemp.ShowDialog(modMain.fMainForm);
                Cursor.Current = Cursors.Default;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, EDUIRes.ResourceStrings.LoadString("ARCHIVE_MSGTITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Cursor.Current = Cursors.Default;
            }
            finally
            {
                // The finally block also runs after the two early returns, so the wait cursor set
                // above is always reset.
                Cursor.Current = Cursors.Default;

            }
        }

        private void lvArchivedAccountSummary_MouseDown(object sender, MouseEventArgs e)
        {
            // Every mouse-down on the grid goes to the shared helper together with the event data.
            MelraRio.DataGridViewUtilities.HandleMouseDownRightClick(lvArchivedAccountSummary, e);
            
        }
    }

}
