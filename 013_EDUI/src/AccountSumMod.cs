/*
 * Runs the account summary tab of the main tab control and handles the events it raises. It builds
 * or refreshes the tab, and opens edit and print dialogs, choosing the form by whether the
 * account's panel is PDO2. It exports accounts to XML files in a chosen folder and dispatches
 * string commands sent by the control. All state lives in modMain's static fields (ctlAccountSum,
 * tabPageAcctSum, gbl_AcctSearchCriteria). Helpers that act on the control first check that the
 * tab is open and otherwise do nothing. The "Close" command disposes the tab and clears the
 * criteria, so the next LoadAccountSummary starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using __UIWorkFlow;

using EDUIRes;
using __UIError;

namespace EDUI
{
    static class AccountSumMod
    {
        /// <summary>
        /// The first call creates the control and wraps it in a new TabPage. On later calls the tab
        /// already exists, so only the current search criteria are pushed and the accounts
        /// reloaded. Either way the tab is shown by name at the end.
        /// </summary>
        public static void LoadAccountSummary()
        {
            modMain.LoadMainTabControl();
            if (!modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageAcctSum))
            {
                modMain.ctlAccountSum = new AccountSummary(modMain.gbl_Workflow, modMain.gbl_Operator);
                // SuspendLayout and ResumeLayout(false) bracket the setup so no layout pass runs
                // for each property set. The false argument skips an immediate layout; adding the
                // page to the tab control lays it out later.
                modMain.ctlAccountSum.SuspendLayout();
                modMain.ctlAccountSum.Dock = DockStyle.Fill;
                modMain.InitEventHandlers("ctlAccountSummary");
                modMain.tabPageAcctSum = new TabPage();
                modMain.tabPageAcctSum.Size = modMain.gbl_MainTabControl.Size;
                // The page takes the control's name so ShowTabPage at the end, and the
                // ControlExists checks elsewhere, can find it by name.
                modMain.tabPageAcctSum.Name = modMain.ctlAccountSum.Name;
                modMain.tabPageAcctSum.Text = ResourceStrings.LoadString("1917");
                modMain.ctlAccountSum.ResumeLayout(false);
                modMain.tabPageAcctSum.Controls.Add(modMain.ctlAccountSum);
                // The criteria survive closing and reopening the tab until the "Close" command
                // sets them to null; only then is a new empty CSearchCriteria made here.
                if (modMain.gbl_AcctSearchCriteria == null)
                {
                    modMain.gbl_AcctSearchCriteria = new CSearchCriteria();
                }
                modMain.ctlAccountSum.SearchCriteria = modMain.gbl_AcctSearchCriteria;
                modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageAcctSum);
            }
            else
            {
                // The tab is already open, but a search made elsewhere may have replaced the
                // global criteria, so they are reassigned before the refresh.
                modMain.ctlAccountSum.SearchCriteria = modMain.gbl_AcctSearchCriteria;
                modMain.ctlAccountSum.RefreshAccounts();
            }
            modMain.ShowTabPage(modMain.tabPageAcctSum.Name);
        }

        private static CError m_UIError = new CError();

        /// <summary>
        /// Opens the modal edit form owned by the main form: frmAccountEdit2 for PDO2 panels,
        /// frmAccountEdit for others. The using block disposes it when the dialog closes. Heap size
        /// is traced in KB before and after. For example, 10,240,000 bytes before and 10,752,000
        /// after traces "10500 KB (500 KB increase)".
        /// </summary>
        public static void AccountSummary_EditAccountEventHandler(object sender, CPanelAccountEventArgs e)
        {
            try
            {
                long pre1 = GC.GetTotalMemory(false);

                if (__UIWorkFlow.__UIWorkFlow.Instance.IsPDO2(e.Account.Panel))
                {
                    using (frmAccountEdit2 frmAcctEd = new frmAccountEdit2(e.Account, e.Accounts, false))
                        frmAcctEd.ShowDialog(modMain.fMainForm);
                }
                else
                {
                    using (frmAccountEdit frmAcctEd = new frmAccountEdit(modMain.gbl_Workflow, e.Account, e.Accounts, false))
                        frmAcctEd.ShowDialog(modMain.fMainForm);
                }

                // Collect, wait for finalizers, then collect again, so objects released by the
                // finalizers that just ran are also reclaimed before the second reading.
                System.GC.Collect();
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();

                long post1 = GC.GetTotalMemory(false);
                System.Diagnostics.Trace.WriteLine(string.Format("AccountSumMod.EditAccount();  Memory usage {0} KB ({1} KB increase)", post1 / 1024, (post1 - pre1) / 1024));

                // Bug 27508 - Refresh Customer Tab after modifying Account screen
                if (modMain.g_ctlCustomer != null & modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageCustomer))
                {
                    modMain.g_ctlCustomer.PopulateList();
                }
            }
            catch (System.Exception ex)
            {
                // The failure is logged under the ACCSUMMOD_ACCEDFAILD key and shown to the user;
                // the handler then returns, so the event raiser never sees the exception.
                m_UIError.AddErrorToEventLog("ACCSUMMOD_ACCEDFAILD", ex.Source, ex);
                MessageBox.Show(ResourceStrings.LoadString("ACCSUMMOD_ACCEDFAILD") + "\r\n\r\n" + ex.Message, ResourceStrings.LoadString("1917"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
        }

        public static void AccountSummary_ViewJobHistoryEventHandler(object sender, CPanelAccountEventArgs e)
        {
            JobHistoryMod.LoadJobHistory(e.Account);
        }

        /// <summary>
        /// PDO2 panels get frmPrintAccount2, all others frmPrintAccount; both dialogs open without
        /// an owner form.
        /// </summary>
        public static void AccountSummary_PrintAccountEventHandler(object sender, CPanelAccountEventArgs e)
        {

            if (__UIWorkFlow.__UIWorkFlow.Instance.IsPDO2(e.Account.Panel))
            {
                var frmwithVal = new frmPrintAccount2(modMain.gbl_Workflow, e.Account);
                frmwithVal.ShowDialog();
                return;
            }

            var frmPrintAccount = new frmPrintAccount(modMain.gbl_Workflow, e.Account);
            frmPrintAccount.ShowDialog();
        }

        /// <summary>
        /// Does nothing when the account summary tab is not open.
        /// </summary>
        public static void AccountSummary_Refresh()
        {

            if (modMain.ControlExists(modMain.gbl_MainTabControl, "AccountSummary"))
            {
                modMain.ctlAccountSum.RefreshAccounts();
            }
        }

        /// <summary>
        /// Asks for a destination folder once and writes one XML file per account in e.Accounts. A
        /// file name is the panel type name with "/" turned into "_", then "_", the account
        /// extension, the account number and ".xml". Type "A/B", extension "X" and number "123"
        /// give "A_B_X123.xml". An exception ends the loop at the failing account, and files
        /// already written stay. The finally block disposes the dialog and restores the cursor.
        /// </summary>
        public static void AccountSummary_ExportAccountEventHandler(CPanelAccountEventArgs e)
        {
            string m_sFileName = null;
            string m_sPanelTypeExt = null;
            bool exportFlag = false;
            FolderBrowserDialog oFolderBrowser = new FolderBrowserDialog();

            try
            {
                oFolderBrowser.Description = "Select Destination to export selected Accounts";
                if (oFolderBrowser.ShowDialog() == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    foreach (CPanelAccount acc in e.Accounts)
                    {
                        // bug 12987 release UI thread for processing messages (keep app responsive)
                        Application.DoEvents();
                        // The flag is reset for each account so a "Yes" given for an earlier file
                        // never carries over to the next one.
                        exportFlag = false;
                        m_sPanelTypeExt = acc.Panel.Type.Name.Replace("/", "_") + "_" + acc.AccountExtension.Extension + acc.AccountNumber + ".xml";
                        m_sFileName = oFolderBrowser.SelectedPath + @"\" + m_sPanelTypeExt;
                        if (File.Exists(m_sFileName))
                        {
                            // Answering No skips only this account; the loop goes on with the
                            // rest.
                            if (MessageBox.Show("The file " + m_sPanelTypeExt + " already exists. Would you like to Overwrite it?", "Export Account", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                            {
                                exportFlag = true;
                            }
                        }
                        else
                        {
                            exportFlag = true;
                        }

                        if (exportFlag)
                        {
                            __UIWorkFlow.__UIWorkFlow.Instance.ExportAccountToXml(acc, m_sFileName);
                        }
                    }
                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ResourceStrings.LoadString("FRMACCSUM_EXPORT"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                oFolderBrowser.Dispose();
                oFolderBrowser = null;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// With the tab open, the export goes through the control; otherwise the user is told to
        /// select an account first.
        /// </summary>
        public static void ExportSelectedAccount()
        {
            if (modMain.ControlExists(modMain.gbl_MainTabControl, "AccountSummary"))
            {
                modMain.ctlAccountSum.ExportAccount();
            }
            else
            {
                MessageBox.Show(ResourceStrings.LoadString("FRMACCSUM_MNUSELECTACCOUNT"), ResourceStrings.LoadString("FRMACCSUM_EXPORT"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Dispatches string commands from the account summary control and from frmChangePanelType.
        /// Unknown strings are ignored and any exception is swallowed.
        /// </summary>
        public static void ctlAccountSumEvents(object sender, System.String e)
        {
            try
            {

                switch (e)
                {
                    case "Close":
                        // The control and page are disposed and the page removed only when the tab
                        // exists. The steps after this block run in every case.
                        if (modMain.ControlExists(modMain.gbl_MainTabControl, "AccountSummary"))
                        {
                            modMain.ctlAccountSum.Dispose();
                            modMain.tabPageAcctSum.Dispose();
                            modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageAcctSum);
                        }

						// bug 12990 close advanced search after leaving account summary after successful search
						modMain.CheckMainTabControl();

                        // Clearing the criteria makes the next LoadAccountSummary create a new
                        // empty CSearchCriteria.
                        modMain.gbl_AcctSearchCriteria = null;
                        break;
                    case "Search":
                        modMain.fMainForm.mnuFileSearch_Click(sender, new EventArgs());
                        break;
                    case "ChangePanelType":
                        LoadPanelType();
                        break;
                    case "RefreshAccountSummary":
                        // Sent by frmChangePanelType through the subscription made in
                        // LoadPanelType.
                        modMain.ctlAccountSum.RefreshAccounts();
                        break;
                }

            }
            catch (Exception ex)
            {
                // Ignore any exceptions
            }
        }

        /// <summary>
        /// Needs an open account summary tab with a selected account. Otherwise it shows a message
        /// and loads the account summary instead, under a wait cursor.
        /// </summary>
        internal static void LoadPanelType()
        {
            var acct = new CPanelAccount();

            if (modMain.gbl_MainTabControl != null && modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageAcctSum) && modMain.ctlAccountSum.GetSelectedAccount() != null)
            {
                using (frmChangePanelType frmChangePanelType = new frmChangePanelType(modMain.ctlAccountSum.GetSelectedAccount(), modMain.gbl_Workflow))
                {
                    // The handler is attached only for the life of the modal dialog. It is removed
                    // right after ShowDialog returns, before the using block disposes the form.
                    frmChangePanelType.RefreshAccountSummary += ctlAccountSumEvents;
                    frmChangePanelType.ShowDialog(modMain.fMainForm);
                    frmChangePanelType.RefreshAccountSummary -= ctlAccountSumEvents;
                }
            }
            else
            {
                MessageBox.Show(ResourceStrings.LoadString("CHANG_PANEL_SLCTACCT"),
                                ResourceStrings.LoadString("CHNG_CHNGPNLTYPE"),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);

                Cursor.Current = Cursors.WaitCursor;
                LoadAccountSummary();
                Cursor.Current = Cursors.Default;
                return;
            }
        }

        /// <summary>
        /// Forwards to the control only while the account summary tab is open; otherwise nothing
        /// happens.
        /// </summary>
        internal static void AssignToFolder(System.Object sender, System.EventArgs e)
        {
            if (modMain.ControlExists(modMain.gbl_MainTabControl, "AccountSummary"))
            {
                modMain.ctlAccountSum.AssignToFolder(sender, e);
            }
        }

        /// <summary>
        /// Like AssignToFolder, this does nothing unless the account summary tab is open.
        /// </summary>
        internal static void CompareAccounts()
        {
            if (modMain.ControlExists(modMain.gbl_MainTabControl, "AccountSummary"))
            {
                modMain.ctlAccountSum.CompareAccounts();
            }
        }
    }
}
