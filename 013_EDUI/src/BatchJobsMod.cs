/*
 * Creates, reuses or replaces the Batch Jobs tab in the shared main tab control, working through
 * globals in modMain: ctlBatchJob, ctlBatchJob2 and tabPageBatchJobs. LoadBatchJobs picks
 * BatchJobs2 or BatchJobs by whether the first account's panel type is PDO2. LoadImportBatchJobs
 * always builds a BatchJobs and swaps out any control already on the tab. Both loaders prepare the
 * tab control first and select the tab by name at the end. The event handlers receive string
 * commands from the hosted controls and either close the tab or run an account search and reload
 * the grid.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using EDUIRes;
using CommonObjects;
using __UIWorkFlow;
using PDOUI2;
using System.Collections.Generic;
using Validation;


namespace EDUI
{
	internal static class BatchJobsMod
	{
	    ///------------------------------------------------------------------------------------------
		/// <summary>
		/// This method loads the Batch tab and process batch jobs for a single selected account.
		/// 
		/// its also process single iterated account during Account Importing.
		/// </summary>
		/// <param name="oAccounts"></param>
		/// <remarks></remarks>
		///------------------------------------------------------------------------------------------
        public static void LoadBatchJobs(IPanelAccounts oAccounts,  int intDefaultPanelTypeID)
        {
            // Any failure is shown as the full exception text in a message box and is not
            // rethrown.
            try
            {
                // Makes sure the main tab control exists before the checks below use it.
                modMain.LoadMainTabControl();

                // The control is built only when the tab is not already present; otherwise the
                // existing control keeps its accounts and the tab is only selected.
                if (!modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageBatchJobs))
                {
                    // The first account's panel type decides the control for the whole set, so the
                    // collection needs at least one account.
                    if (__UIWorkFlow.__UIWorkFlow.Instance.IsPDO2(oAccounts[0].Panel.Type.ID))
                    {

                        modMain.ctlBatchJob2 = new BatchJobs2(modMain.gbl_Workflow);
                        modMain.ctlBatchJob2.Accounts = oAccounts;
                        modMain.ctlBatchJob2.Dock = System.Windows.Forms.DockStyle.Fill;
                        // InitEventHandlers takes the global's field name as a string, so the
                        // control is assigned to that global before this call.
                        modMain.InitEventHandlers("ctlBatchJob2");
                        modMain.tabPageBatchJobs = new TabPage();
                        // The page takes the control's name; FindTabIndex later looks the page up
                        // by this name.
                        modMain.tabPageBatchJobs.Name = modMain.ctlBatchJob2.Name;
                        modMain.tabPageBatchJobs.Text = ResourceStrings.LoadString("BATCH_JOBSTAB");

                        //DevTrack 2020
                        modMain.ctlBatchJob2.m_blnLoadFromAcntSum = true;
                        // Marks the control as opened from the account summary and passes the
                        // default panel type it should use.
                        modMain.ctlBatchJob2.m_DefaultPanelTypeIDFromAcntSum = intDefaultPanelTypeID;

                        modMain.tabPageBatchJobs.Controls.Add(modMain.ctlBatchJob2);
                       
                        modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageBatchJobs);
                        
                    }
                    else
                    {
                        modMain.ctlBatchJob = new BatchJobs(modMain.gbl_Workflow);
                        modMain.ctlBatchJob.Accounts = oAccounts;
                        modMain.ctlBatchJob.Dock = System.Windows.Forms.DockStyle.Fill;
                        modMain.InitEventHandlers("ctlBatchJob");
                        modMain.tabPageBatchJobs = new TabPage();
                        modMain.tabPageBatchJobs.Name = modMain.ctlBatchJob.Name;
                        modMain.tabPageBatchJobs.Text = ResourceStrings.LoadString("BATCH_JOBSTAB");

                        //DevTrack 2020
                        modMain.ctlBatchJob.m_blnLoadFromAcntSum = true;
                        modMain.ctlBatchJob.m_DefaultPanelTypeIDFromAcntSum = intDefaultPanelTypeID;

                        modMain.tabPageBatchJobs.Controls.Add(modMain.ctlBatchJob);
                        modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageBatchJobs);
                    }
                }

                // TabIndex only sets tab order, with the page index as its value; the page is
                // actually shown through SelectedIndex, which is set only when the lookup does not
                // return -1.
                modMain.gbl_MainTabControl.TabIndex = modMain.FindTabIndex(modMain.tabPageBatchJobs.Name);
                int intTabPage = modMain.FindTabIndex(modMain.tabPageBatchJobs.Name);
                if (intTabPage > -1) modMain.gbl_MainTabControl.SelectedIndex = intTabPage;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }


        /// <summary>
        /// objValidAcnts and blnLogExits are passed by ref into the BatchJobs constructor, so
        /// values it assigns reach the caller; strImportPath fills two constructor parameters.
        /// </summary>
        public static void LoadImportBatchJobs(int SelectedPanelType, IAccountFolder SelectedFolder, DataTable SelectedImpFields, string strImportPath, ImportBatchLog objLogImport, ref IDictionary<string, IPanelAccount> objValidAcnts, ref bool blnLogExits)
        {
            try
            {
                modMain.LoadMainTabControl();

                if (!modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageBatchJobs))
                {
                    modMain.ctlBatchJob = new BatchJobs(modMain.gbl_Workflow, SelectedPanelType, SelectedFolder, SelectedImpFields, strImportPath, objLogImport, strImportPath,ref objValidAcnts,ref blnLogExits);
                    modMain.ctlBatchJob.Dock = System.Windows.Forms.DockStyle.Fill;
                    modMain.InitEventHandlers("ctlBatchJob");
                    modMain.tabPageBatchJobs = new TabPage();
                    modMain.tabPageBatchJobs.Name = modMain.ctlBatchJob.Name;
                    modMain.tabPageBatchJobs.Text = ResourceStrings.LoadString("BATCH_JOBSTAB");
                    modMain.tabPageBatchJobs.Controls.Add(modMain.ctlBatchJob);
                    modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageBatchJobs);
                }
                else
                {
                    // When the tab already exists, the old control is taken off the page and a new
                    // one is built in its place, so each import gets a fresh control.
                    modMain.tabPageBatchJobs.Controls.Remove(modMain.ctlBatchJob);
                    modMain.ctlBatchJob = new BatchJobs(modMain.gbl_Workflow, SelectedPanelType, SelectedFolder, SelectedImpFields, strImportPath, objLogImport, strImportPath,ref objValidAcnts, ref blnLogExits);
                    modMain.ctlBatchJob.Dock = System.Windows.Forms.DockStyle.Fill;
                    modMain.InitEventHandlers("ctlBatchJob");
                    // Clears the account-summary flag, because this control comes from an import
                    // and not from the account summary.
                    modMain.ctlBatchJob.m_blnLoadFromAcntSum = false;
                    modMain.tabPageBatchJobs.Controls.Add(modMain.ctlBatchJob);
                    // Repaints the page so the new control shows at once.
                    modMain.tabPageBatchJobs.Refresh();
                }

                modMain.gbl_MainTabControl.TabIndex = modMain.FindTabIndex(modMain.tabPageBatchJobs.Name);
                int intTabPage = modMain.FindTabIndex(modMain.tabPageBatchJobs.Name);
                if (intTabPage > -1) modMain.gbl_MainTabControl.SelectedIndex = intTabPage;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

		/// <summary>
		/// called from AccountSummary
		/// </summary>

		static public void AccountSummary_OpenAccountsInBatchJobs(object sender, CPanelAccountEventArgs e, int intDefaultPanelType)
		{
			//' update so that the accounts selected get loaded into the Batch Job tab
			LoadBatchJobs(e.Accounts, intDefaultPanelType);
		}


        /// <summary>
        /// Strings other than "Close" and "Search" are ignored, and the empty catch below drops any
        /// exception from either case.
        /// </summary>
        static public void ctlBatchJobsEvents(object sender, string e)
        {
            try
            {
                switch (e)
                {
                    case "Close":
                        // The control and tab are disposed and removed only if a control named
                        // "BatchJobs" is found; CheckMainTabControl runs in both cases.
                        if (modMain.ControlExists(modMain.gbl_MainTabControl, "BatchJobs"))
                        {
                            modMain.ctlBatchJob.Dispose();
                            modMain.tabPageBatchJobs.Dispose();
                            modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageBatchJobs);
                        }
                        modMain.CheckMainTabControl();
                        break;
                      

                    case "Search":
                        frmSearch2 fSrch = new frmSearch2(modMain.gbl_Workflow);
                        fSrch.SearchFor = "Account";
                        fSrch.cboSearchIn.Enabled = false; //Devtrack 905 - Grey out the option of searching inside a folder
                        fSrch.ShowDialog();
                        // The criteria are applied only when SearchAcct is 1; Accounts is then
                        // cleared so the grid reload does not reuse the earlier account list.
                        if (fSrch.SearchAcct == 1)
                        {
                            modMain.ctlBatchJob.SearchCriteria = fSrch.SearchCriteria; //we can send the criteria down to the ActiveJobs
                            modMain.ctlBatchJob.Accounts = null;
                            modMain.ctlBatchJob.LoadAccountsDataOntoGrid("");
                        }
                        break;                 
                }
            }
            catch //Devtrack 1986
            {
            }
        }
        /// <summary>
        /// Same command handling as ctlBatchJobsEvents, but for the BatchJobs2 control and the
        /// control name "BatchJobs2".
        /// </summary>
        static public void ctlBatchJobs2Events(object sender, string e)
        {
            try
            {
                switch (e)
                {
                    case "Close":
                        if (modMain.ControlExists(modMain.gbl_MainTabControl, "BatchJobs2"))
                        {
                            modMain.ctlBatchJob2.Dispose();
                            modMain.tabPageBatchJobs.Dispose();
                            modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageBatchJobs);
                        }
                        modMain.CheckMainTabControl();
                        break;


                    case "Search":
                        frmSearch2 fSrch = new frmSearch2(modMain.gbl_Workflow);
                        fSrch.SearchFor = "Account";
                        fSrch.cboSearchIn.Enabled = false; //Devtrack 905 - Grey out the option of searching inside a folder
                        fSrch.ShowDialog();
                        if (fSrch.SearchAcct == 1)
                        {
                            modMain.ctlBatchJob2.SearchCriteria = fSrch.SearchCriteria; //we can send the criteria down to the ActiveJobs
                            modMain.ctlBatchJob2.Accounts = null;
                            modMain.ctlBatchJob2.LoadAccountsDataOntoGrid("");
                        }
                        break;
                }
            }
            catch //Devtrack 1986
            {
            }
        }

        /// <summary>
        /// Handles only "Close", checking for "BatchJobsPropertyCtl" and removing the property tab
        /// page; exceptions are dropped.
        /// </summary>
        static public void ctlBatchJobsPropertyEvents(object sender, string e)
        {
            try
            {
                if (e == "Close")
                {
                    if (modMain.ControlExists(modMain.gbl_MainTabControl, "BatchJobsPropertyCtl"))
                    {
                        modMain.ctlBatchJob.Dispose();
                        modMain.tabPageBatchJobsProperty.Dispose();
                        modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageBatchJobsProperty);
                    }
                    modMain.CheckMainTabControl();
                }
            }
            catch //Devtrack 1986
            {
            }
		}

		/// <summary>
		/// Pairs an account with its proposed extension and number, with flags marking which of the
		/// two changed; as a struct it is copied on assignment.
		/// </summary>
		public struct ChangedAccountNumbers
		{
			public IPanelAccount Account;
			public string NewExtension;
			public string NewAcctNumber;
			public bool bExtChanged;
			public bool bAcctNumChanged;
		}
	}

}
