/*
 * Opens or refreshes the Comm Monitor tab and handles its close and search events. The control
 * shares modMain.gbl_ActiveJobsSearchCriteria with the rest of the program: a first load creates
 * it if missing, every load hands it to the control, and closing sets it to null. Load errors go
 * to the CError event log instead of a message box.
 */
using System;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using __UIError;
using EDUIRes;
using CommonObjects;
using __UIWorkFlow;

namespace EDUI
{
	internal static class CommMonitormod
	{
		/// <summary>
		/// Replaced with a new instance on each call to LoadCommMonitorSummary.
		/// </summary>
		static CError m_ErrorClassObject;

		///------------------------------------------------------------------------------------------
		/// <summary>
		/// This method loads the CommMonitor tab.
		/// 
		/// 
		/// </summary>
		/// <remarks></remarks>
		///------------------------------------------------------------------------------------------
        public static void LoadCommMonitorSummary()
        {
            m_ErrorClassObject = new CError();
            try
            {
                modMain.LoadMainTabControl();

                if (!modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageCommMonitor))
                {
                    modMain.ctlCommMonitor = new CommMonitor(modMain.gbl_Workflow, modMain.gbl_Operator);
                    modMain.ctlCommMonitor.Dock = System.Windows.Forms.DockStyle.Fill;
                    modMain.InitEventHandlers("ctlCommMonitor");
                    modMain.tabPageCommMonitor = new TabPage();
                    modMain.tabPageCommMonitor.Name = modMain.ctlCommMonitor.Name;
                    modMain.tabPageCommMonitor.Text = ResourceStrings.LoadString("1921");

                    modMain.tabPageCommMonitor.Controls.Add(modMain.ctlCommMonitor);
                    // Creates empty criteria when none exist, so a newly built control gets a
                    // criteria object.
                    if (modMain.gbl_ActiveJobsSearchCriteria==null)
                    {
                        modMain.gbl_ActiveJobsSearchCriteria = new CSearchCriteria();
                    }
                    modMain.ctlCommMonitor.SearchCriteria = modMain.gbl_ActiveJobsSearchCriteria; //we can send the criteria down to the ActiveJobs 
                    modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageCommMonitor);                    
                }
                else
                {
                    // When the tab already exists, the control is kept: it gets the current
                    // criteria and reloads its accounts.
                    modMain.ctlCommMonitor.SearchCriteria = modMain.gbl_ActiveJobsSearchCriteria; //we can send the criteria down to the ActiveJobs 
                    modMain.ctlCommMonitor.RefreshAccounts();
                }

                modMain.ShowTabPage(modMain.tabPageCommMonitor.Name);
            }

            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", "LoadCommMonitor", ex, ErrorStatus.Halt, ErrorSkip.DisableErrorMessage, DisplayButtons.btnOK, MessageBoxType.TaskModal, DefaultButton.DefaultButton1, MessageAlignment.DefaultDesktopOnly);
            }
        }


        /// <summary>
        /// Unlike the loader, this has no try block, so failures reach the caller. The tab control
        /// is taken off the main form's container once it has no pages left.
        /// </summary>
        public static void ctlCommMonitor_CloseControl(object sender, string e)
		{
                if (modMain.ControlExists(modMain.gbl_MainTabControl, modMain.ctlCommMonitor.Name))
                {
                    modMain.gbl_ActiveJobsSearchCriteria = null; 
                    modMain.ctlCommMonitor.Dispose();
                    modMain.tabPageCommMonitor.Dispose();
                    modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageCommMonitor);
                }
                if (modMain.gbl_MainTabControl.TabPages.Count==0)
                {
                    modMain.fMainForm.pnlContainer.Controls.Remove(modMain.gbl_MainTabControl);
                }
		}

		public static void ctlActiveJobEvents(object sender, string e)
		{
			// "Close" only clears the shared criteria; "Search" runs the main form's search menu
			// handler with empty EventArgs; other strings do nothing.
			switch (e)
			{
				case "Close":
					modMain.gbl_ActiveJobsSearchCriteria = null;
					break;
				case "Search":

					modMain.fMainForm.mnuFileSearch_Click(sender, new System.EventArgs());

					break;
			}
		}
	}

}
