/*
 * Hosts the job summary control in a tab of the shared main tab control and handles the events
 * that control raises. LoadJobSummary builds the control and its tab once; later calls only
 * re-apply the search criteria, refresh the existing control and show the tab. The handlers edit,
 * view, delete or show the history of jobs. Closing disposes the tab, removes the tab control from
 * the main panel when no pages remain, and clears the shared search criteria. All state lives in
 * modMain globals, so the close and delete handlers rely on LoadJobSummary having set the control
 * and the error logger.
 */
using System;
using System.Collections.Generic;
using PanelDefinition;
using EDUIWorkflowInterfaces;
using System.Windows.Forms;
using __UIError;
using __UIWorkFlow;
using EDUIRes;

namespace EDUI
{
    static class JobSummarymod
    {
        /// <summary>
        /// Created anew on each LoadJobSummary call; ctlJobSummary_JobDelete logs through it, so it
        /// is null until a load has happened.
        /// </summary>
        static CError m_ErrorClassObject;

        public static void LoadJobSummary()
        {
            m_ErrorClassObject = new CError();

            try
            {
				modMain.LoadMainTabControl();

                if (!modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageJobSummary))
                {
                    modMain.ctlJobSummary = new JobSummary(modMain.gbl_Workflow,modMain.gbl_Operator);
                    modMain.ctlJobSummary.Dock = DockStyle.Fill;

                    modMain.InitEventHandlers("ctlJobSummary");

                    modMain.tabPageJobSummary = new TabPage();
                    // The tab page takes the control's name, because ShowTabPage and ControlExists
                    // later find the page by that name.
                    modMain.tabPageJobSummary.Name = modMain.ctlJobSummary.Name;
                    modMain.tabPageJobSummary.Text = ResourceStrings.LoadString("FRMJOBSUMM_JOBSUMM");

                    // The criteria object is created only when none exists, so a search kept from
                    // an earlier load survives; closing sets it to null, so the next load starts
                    // fresh.
                    if (modMain.gbl_JobSearchCriteria == null)
                    {
                        modMain.gbl_JobSearchCriteria = new CSearchCriteria();
                    }
                    modMain.ctlJobSummary.SearchCriteria = modMain.gbl_JobSearchCriteria;

                    modMain.tabPageJobSummary.Controls.Add(modMain.ctlJobSummary);
                   
                    modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageJobSummary);

                }
                else
                {
                    // When the tab already exists, the global criteria are re-applied because a
                    // search may have replaced that object since the control was built.
                    modMain.ctlJobSummary.SearchCriteria = modMain.gbl_JobSearchCriteria;
                    modMain.ctlJobSummary.RefreshAccounts();
                }

                modMain.ShowTabPage(modMain.tabPageJobSummary.Name);
            }
            catch (System.Exception e)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", "LoadJobSummary", e, ErrorStatus.ERROR,
                    ErrorSkip.UI, DisplayButtons.OK, MessageBoxType.Warning, DefaultButton.Accept, MessageAlignment.Center);
            }
        }

        public static void ctlJobEvents(object sender, string e)
        {
            try
            {
                // Only "Close" and "Search" are acted on; any other string does nothing, and
                // exceptions from either branch are swallowed.
                switch (e)
                {
                    case "Close":
                        modMain.gbl_JobSearchCriteria = null;
                        break;

                    case "Search":
                        modMain.fMainForm.mnuFileSearch_Click(sender, new EventArgs());
                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        public static void ctlJobSummary_CloseControl(object sender, string e)
        {
            //make sure the control exists before trying to remove it
            if ((modMain.ControlExists(modMain.gbl_MainTabControl, modMain.ctlJobSummary.Name) == true))
            {
                // The control and page are disposed before the page is removed from the
                // collection, and only when a control with that name is still present.
                modMain.ctlJobSummary.Dispose();
                modMain.tabPageJobSummary.Dispose();
                modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageJobSummary);
            }

            // When the last page is gone, the whole tab control is taken off the container panel,
            // so the next load has to add it back.
            if (modMain.gbl_MainTabControl.TabPages.Count == 0) //no more jobs in the window to process - remove controls
            {
                modMain.fMainForm.pnlContainer.Controls.Remove(modMain.gbl_MainTabControl);
            }
            
            modMain.gbl_JobSearchCriteria = null;
        }

        public static void ctlJobSummary_EditJob(object sender, CJobEventArgs e)
        {
            //if it's a PDO 2 printer...
            int deviceTypeId = 0;
            // The list takes priority over the single job: the first listed job's panel type picks
            // the editor for the whole list. If both are null, the ID stays 0 and is still passed
            // to IsPDO2.
            if (e.Jobs != null)
            {
                deviceTypeId = e.Jobs[0].Panel.Type.ID;
            }
            else if (e.Job != null)
            {
                deviceTypeId = e.Job.Panel.Type.ID;
            }

            try
            {
                if (__UIWorkFlow.__UIWorkFlow.Instance.IsPDO2(deviceTypeId))
                {
                    JobEdit2.frmJobEdit2 frmNewProfile = new JobEdit2.frmJobEdit2(__UIWorkFlow.__UIWorkFlow.Instance, e.Job, e.Jobs);

                    frmNewProfile.ShowDialog();
                    frmNewProfile.Dispose();
                }
                else
                {
                    JobEdit.frmJobEdit frmEditJobProfile = new JobEdit.frmJobEdit(modMain.gbl_Workflow, e.Job, e.Jobs);
                    frmEditJobProfile.ShowDialog();
                    frmEditJobProfile.Dispose();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error in ctlJobSummary_EditJob: " + ex.Message);
            }
        }

        public static void ctlJobSummary_JobDelete(object sender, CJobEventArgs e)
        {
            try
            {
                // An empty list returns without a prompt; a null list throws, and the catch logs
                // it.
                if (e.Jobs.Count == 0)
                {
                    return;
                }

                if (MessageBox.Show(ResourceStrings.LoadString("FRMJOBSUMM_SUREDEL"), ResourceStrings.LoadString("FRMJOBSUMM_JOB") + " " + ResourceStrings.LoadString("FRMJOBSUMM_DELETE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Jobs are deleted one at a time, so a failure partway through stops the loop,
                    // leaves earlier deletions done, and logs the error.
                    foreach (IJob job in e.Jobs)
                    {
                        modMain.gbl_Workflow.DeleteJob(job.ID);
                    }
                }
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE", "ctlJobSummary_JobDelete", ex, ErrorStatus.ERROR,
                    ErrorSkip.UI, DisplayButtons.OK, MessageBoxType.Warning, DefaultButton.Accept, MessageAlignment.Center);
            }
        }

        public static void ctlJobSummary_ViewJob(object sender, CJobEventArgs e)
        {
            // Viewing passes a null list so that only e.Job opens, always in the first-generation
            // editor whatever the panel type.
            IJobs jobs = null;

            JobEdit.frmJobEdit frmEditJobProfile = new JobEdit.frmJobEdit(modMain.gbl_Workflow, e.Job,jobs);
            frmEditJobProfile.ShowDialog();
            frmEditJobProfile.Dispose();
        }

        public static void ctlJobSummary_ViewJobHistory(object sender, CPanelAccountEventArgs e)
        {
            JobHistoryMod.LoadJobHistory(e.Account);
        }
    }
}
