/*
 * Drives the archived-account summary tab of the main window: opening, closing and refreshing it,
 * and handling archive, restore and view requests raised by the account summary controls. All
 * shared state lives in static members of modMain: the main tab control, the archived summary
 * control, its tab page and the saved search criteria. These methods therefore depend on modMain
 * having set those up. Archive and restore go through AccountImportExport and then refresh both
 * the live and the archived summaries, so moved accounts show on the right side.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;
using EDUIRes;
using EDUIWorkflowInterfaces;
using EDUIHelp;
using MelraRio;
using CommonTools;
using __UIWorkFlow;


namespace EDUI
{
    static class ArchiveAccountSumMod
    {
        #region --Account Archive Summary--********************************************

        
        /// <summary>
        /// Archives the accounts carried by the event. Both summaries are refreshed only when
        /// ArchiveAccounts returns true. Any exception is shown with its message, and the cursor is
        /// reset on both paths.
        /// </summary>
        public static void ArchiveAccountSummary_ArchiveAccountEventHandler(CPanelAccountEventArgs e)
        {
            try
            {
                AccountImportExport objAccountImportExport = new AccountImportExport(modMain.gbl_Workflow);

                //Display Wait Cursor
                Application.DoEvents();
                Cursor.Current = Cursors.WaitCursor;

                if (objAccountImportExport.ArchiveAccounts(e.Accounts))
                {
                    AccountSumMod.AccountSummary_Refresh();
                    ArchiveAccountSummary_Refresh();
                }

                //Restore Default Cursor
                Cursor.Current = Cursors.Default;
            }
            catch (Exception Ex)
            {
                MessageBox.Show(ResourceStrings.LoadString("ACCSUMMOD_ARCH_ACCTFAILED") + Environment.NewLine + Ex.Message, ResourceStrings.LoadString("ARCHIVE_MNU_ACCOUNTS"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                Cursor.Current = Cursors.Default;
            }
        }
        

        /// <summary>
        /// Restores the archived accounts in the event and then refreshes both summaries. No result
        /// is checked, so a completed call always refreshes, and an exception skips the refresh and
        /// shows its message.
        /// </summary>
        public static void ArchiveAccountSummary_RestoreAccountEventHandler(CArchivedPanelAccountEventArgs e)
        {
            try
            {
                //Display Wait Cursor
                Cursor.Current = Cursors.WaitCursor;


                AccountImportExport objAccountImportExport = new AccountImportExport(modMain.gbl_Workflow);
                objAccountImportExport.RestoreArchivedAccounts(e.Accounts);
                AccountSumMod.AccountSummary_Refresh();
                ArchiveAccountSummary_Refresh();


                //Restore Default Cursor
                Cursor.Current = Cursors.Default;
            }
            catch (Exception Ex)
            {
                MessageBox.Show(ResourceStrings.LoadString("ACCSUMMOD_EXPORTACCFAILD") + Environment.NewLine + Ex.Message, ResourceStrings.LoadString("FRMACCSUM_EXPORT"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Does nothing unless a tab named ArchivedAccountSummary is present, so it can be called
        /// after any account change even while the archive tab is closed.
        /// </summary>
        public static void ArchiveAccountSummary_Refresh()
        {
            if (modMain.ControlExists(modMain.gbl_MainTabControl, "ArchivedAccountSummary"))
            {
                modMain.ctlArchivedAccountSum.RefreshAccounts();
            }
        }


        /// <summary>
        /// Dispatches command strings raised by the archived summary control. Unknown strings do
        /// nothing, and any exception is swallowed so the control never sees it.
        /// </summary>
        public static void ctlArchivedAccountSumEvents(object sender, string e)
        {
            try
            {
                switch (e)
                {
                    
                    case "Close":
                        if (modMain.ControlExists(modMain.gbl_MainTabControl, "ArchivedAccountSummary"))
                        {
                            // The control and page are disposed before the page is removed.
                            // CheckMainTabControl then runs on the changed tab set, and clearing
                            // the criteria makes the next open start from a fresh CSearchCriteria.
                            modMain.ctlArchivedAccountSum.Dispose();
                            modMain.tabPageArchivedAcctSum.Dispose();
                            modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageArchivedAcctSum);
                        }
                        modMain.CheckMainTabControl();
                        modMain.gbl_ArchivedAccSearchCriteria = null;
                        break;
                    
                    
                    case "Search":
                        // Search is delegated to the main form's File > Search menu handler, with
                        // a fresh EventArgs.
                        modMain.fMainForm.mnuFileSearch_Click(sender, new EventArgs());
                        break;
                    
                    case "ChangePanelType":
                        AccountSumMod.LoadPanelType();
                        break;
                    case "RefreshAccountSummary":
                        modMain.ctlArchivedAccountSum.RefreshAccounts();
                        break;
                }
            }

            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Opens the archived summary tab, building it on first use or refreshing it if it is
        /// already there, and always ends by bringing it to the front by name.
        /// </summary>
        public static void LoadArchivedAccountSummary()
        {
            modMain.LoadMainTabControl();
            // The test uses the page object, not its name. After Close removes the page, a new
            // control and a new page are built.
            if ((!(modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageArchivedAcctSum))))
            {
                modMain.ctlArchivedAccountSum = new ArchivedAccountSummary(modMain.gbl_Workflow, modMain.gbl_Operator);
                // Layout is suspended while the control is configured. ResumeLayout(false) resumes
                // it without forcing an immediate layout pass; layout happens once the control is
                // added.
                modMain.ctlArchivedAccountSum.SuspendLayout();
                modMain.ctlArchivedAccountSum.Dock = DockStyle.Fill;

                
                // Event wiring is keyed by this string and has to follow the assignment above, so
                // the new control instance is the one that gets hooked.
                modMain.InitEventHandlers("ctlArchivedAccountSummary");


                modMain.tabPageArchivedAcctSum = new TabPage();
                modMain.tabPageArchivedAcctSum.Size = modMain.gbl_MainTabControl.Size;
                // The page takes the control's name, which ShowTabPage uses below to find it.
                modMain.tabPageArchivedAcctSum.Name = modMain.ctlArchivedAccountSum.Name;

                modMain.tabPageArchivedAcctSum.Text = "Archived Account Summary";

                modMain.ctlArchivedAccountSum.ResumeLayout(false);

                modMain.tabPageArchivedAcctSum.Controls.Add(modMain.ctlArchivedAccountSum);

                // The criteria object is created once and kept in modMain. The control gets the
                // same reference, so its searches persist across refreshes until Close clears it.
                if ((modMain.gbl_ArchivedAccSearchCriteria == null))
                {
                    modMain.gbl_ArchivedAccSearchCriteria = new CSearchCriteria();
                }
                modMain.ctlArchivedAccountSum.SearchCriteria = modMain.gbl_ArchivedAccSearchCriteria;


                modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageArchivedAcctSum);
            }

            else
            {
                // An existing tab gets the saved criteria re-applied and its accounts reloaded.
                modMain.ctlArchivedAccountSum.SearchCriteria = modMain.gbl_ArchivedAccSearchCriteria;
                modMain.ctlArchivedAccountSum.RefreshAccounts();
            }

            modMain.ShowTabPage(modMain.tabPageArchivedAcctSum.Name);
        }


        #region --Account Archive Summary Edit Event Handlers--   ***************************


        /// <summary>
        /// Shows an archived account read-only. AccountImportExport converts the archived record
        /// into a panel account, which is wrapped in a one-item collection and shown modally.
        /// IsPDO2 on the account's panel decides whether frmAccountEdit2 or frmAccountEdit is used.
        /// </summary>
        public static void ArchivedAccountSummary_ViewAccountEventHandler(object sender, CArchivedPanelAccountEventArgs e)
        {
            frmAccountEdit fAccountEdit = null;
            frmAccountEdit2 fAccountEdit2 = null;
            try
            {
                //Display Wait Cursor
                Cursor.Current = Cursors.WaitCursor;

                AccountImportExport objAccountImportExport = new AccountImportExport(modMain.gbl_Workflow);
                IPanelAccount objPanelAccount = objAccountImportExport.GetPanelAccount(e.Account);

                // The editors take both the account and a collection containing it, so a
                // single-entry collection is built here.
                IPanelAccounts objPanelAccounts = new CPanelAccounts();
                objPanelAccounts.Add(objPanelAccount);
                // set readonly = true
                if (__UIWorkFlow.__UIWorkFlow.Instance.IsPDO2(objPanelAccount.Panel))
                {
                    fAccountEdit2 = new frmAccountEdit2(objPanelAccount, objPanelAccounts, true);
                    fAccountEdit2.ShowDialog(modMain.fMainForm);
                    fAccountEdit2.Dispose();
                    fAccountEdit2 = null;
                }
                else
                {
                    fAccountEdit = new frmAccountEdit(modMain.gbl_Workflow, objPanelAccount, objPanelAccounts, true);
                    fAccountEdit.ShowDialog(modMain.fMainForm);
                    fAccountEdit.Dispose();
                    fAccountEdit = null;
                }
                // The customer list is repopulated only when the customer control exists and its
                // tab is open.
                if (modMain.g_ctlCustomer != null && modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageCustomer))
                {
                    modMain.g_ctlCustomer.PopulateList();
                }
            }

            catch (Exception Ex)
            {
                // The failure is written to the event log through the shared m_UIError and is also
                // shown directly in a message box.
                m_UIError.AddErrorToEventLog("ACCSUMMOD_ACCEDFAILD", Ex.Source, Ex, ErrorStatus.ContinueOperation, ErrorSkip.LogError | ErrorSkip.ShowMessage, DisplayButtons.OK, MessageBoxType.ErrorMessage, DefaultButton.Button1, MessageAlignment.Left);
                MessageBox.Show(ResourceStrings.LoadString("ACCSUMMOD_ACCEDFAILD") + "\r\n\r\n" + Ex.Message, ResourceStrings.LoadString("1917"), MessageBoxButtons.OK, MessageBoxIcon.Error);


                // fix crash when fAccEdit crashes by disposing of the Window, if it was loaded.
                if (fAccountEdit != null)
                {
                    // Only one of the two forms is created per call, so at most one can still need
                    // disposing here.
                    fAccountEdit.Dispose();
                }
                else if (fAccountEdit2 != null)
                {
                    fAccountEdit2.Dispose();
                }
            }
        }


        /// <summary>
        /// Archiving needs a selection in the account summary tab. Without that tab, the user is
        /// asked to select accounts and the tab is opened, and nothing is archived.
        /// </summary>
        public static void ArchiveSelectedAccount()
        {
            if (modMain.ControlExists(modMain.gbl_MainTabControl, "AccountSummary") == true)
            {
                modMain.ctlAccountSum.ArchiveAccount();
            }
            else
            {
                MessageBox.Show(ResourceStrings.LoadString("FRMACCSUM_MNUSELECTACCOUNT"), "Archive Accounts", MessageBoxButtons.OK, MessageBoxIcon.Information);
                AccountSumMod.LoadAccountSummary();
            }
        }


        /// <summary>
        /// Restore works the same way against the archived summary tab, opening it when it is
        /// absent instead of restoring.
        /// </summary>
        public static void RestoreSelectedArchivedAccount()
        {
            if (modMain.ControlExists(modMain.gbl_MainTabControl, "ArchivedAccountSummary") == true)
            {
                modMain.ctlArchivedAccountSum.RestoreAccounts();
            }

            else
            {
                MessageBox.Show(ResourceStrings.LoadString("MSG_ARCHIVE_SELECTACCTS"), ResourceStrings.LoadString("MSG_ARCHIVE_RESTOREACCTS"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                LoadArchivedAccountSummary();
            }
        }

        #endregion --Account Archive Summary Edit Event Handlers--     ***********************

        /// <summary>
        /// Shared error reporter used by the view handler's catch block; it is created once, when
        /// the class is first used.
        /// </summary>
        private static __UIError.CError m_UIError = new __UIError.CError();

        #endregion --Account Archive Summary--********************************************
    }
}
