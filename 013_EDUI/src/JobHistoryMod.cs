/*
 * Shows a job history control in its own tab of the shared main tab control, and removes it when
 * the control reports "Close". LoadJobHistory builds the tab page and control on the first call.
 * It rebuilds them when a panel account with a different ID is passed, and otherwise reuses the
 * existing pair; in every case it then selects the tab. All state lives in shared modMain fields
 * (tab control, tab page, control), which both methods read and replace. ctlJobHistoryEvents
 * disposes the tab and control, and detaches the tab control from the main form once it has no
 * pages left.
 */
using System;
using System.Collections.Generic;

namespace EDUI
{
    internal static class JobHistoryMod
    {
        public static void LoadJobHistory(EDUIWorkflowInterfaces.IPanelAccount e)
        {
            double dX = 0;
            double dY = 0;
            int nTabIndex = 0;

            // The main tab control must be loaded first, because the existence check and the
            // sizing below both read it.
            EDUI.modMain.LoadMainTabControl();

            // The lookup is by the name "ctlJobHistory", the same name given to each new tab page.
            if (!EDUI.modMain.ControlExists(EDUI.modMain.gbl_MainTabControl, "ctlJobHistory"))
            {
                EDUI.modMain.tabPageJobHist = new System.Windows.Forms.TabPage();
                EDUI.modMain.tabPageJobHist.Name = "ctlJobHistory";
                EDUI.modMain.tabPageJobHist.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBHISTORY_JOBHIST");

                // The page starts at 90% of the tab control's size; for example, 1000 by 600 gives
                // 900 by 540.
                dX = EDUI.modMain.gbl_MainTabControl.Width * 0.9;
                dY = EDUI.modMain.gbl_MainTabControl.Height * 0.9;

                EDUI.modMain.tabPageJobHist.Size = new System.Drawing.Size(Convert.ToInt32(dX), Convert.ToInt32(dY));

                // The control is bound to the shared workflow and gets the caller's panel, whose
                // ID decides on later calls whether to rebuild.
                EDUI.modMain.g_ctlJobHistory = new ctlJobHistory(EDUI.modMain.gbl_Workflow);
                EDUI.modMain.InitEventHandlers("ctlJobHistory");
                EDUI.modMain.g_ctlJobHistory.Panel = e;

                EDUI.modMain.gbl_MainTabControl.Controls.Add(EDUI.modMain.tabPageJobHist);
                EDUI.modMain.tabPageJobHist.Controls.Add(EDUI.modMain.g_ctlJobHistory);

                // Integer division runs before Convert; for example, a page 900 wide with a
                // 500-wide control gives Left 200, and Top gets a quarter of the spare height.
                EDUI.modMain.g_ctlJobHistory.Left = Convert.ToInt32((EDUI.modMain.tabPageJobHist.Width - EDUI.modMain.g_ctlJobHistory.Width) / 2);
                EDUI.modMain.g_ctlJobHistory.Top = Convert.ToInt32((EDUI.modMain.tabPageJobHist.Height - EDUI.modMain.g_ctlJobHistory.Height) / 4);
                // With Fill docking, the control takes the whole page, which supersedes the Left
                // and Top just set.
                EDUI.modMain.g_ctlJobHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            }
            else if (EDUI.modMain.g_ctlJobHistory.Panel.ID != e.ID)
            {
                // The old page is taken out before its replacement is added under the same name.
                EDUI.modMain.gbl_MainTabControl.Controls.Remove(EDUI.modMain.tabPageJobHist);

                EDUI.modMain.tabPageJobHist = new System.Windows.Forms.TabPage();
                EDUI.modMain.tabPageJobHist.Name = "ctlJobHistory";
                EDUI.modMain.tabPageJobHist.Text = "Job History";

                dX = EDUI.modMain.gbl_MainTabControl.Width * 0.9;
                dY = EDUI.modMain.gbl_MainTabControl.Height * 0.9;

                EDUI.modMain.tabPageJobHist.Size = new System.Drawing.Size(Convert.ToInt32(dX), Convert.ToInt32(dY));

                EDUI.modMain.g_ctlJobHistory = new ctlJobHistory(EDUI.modMain.gbl_Workflow);
                EDUI.modMain.InitEventHandlers("ctlJobHistory");
                EDUI.modMain.g_ctlJobHistory.Panel = e;

                EDUI.modMain.gbl_MainTabControl.Controls.Add(EDUI.modMain.tabPageJobHist);
                EDUI.modMain.tabPageJobHist.Controls.Add(EDUI.modMain.g_ctlJobHistory);

                EDUI.modMain.g_ctlJobHistory.Left = Convert.ToInt32((EDUI.modMain.tabPageJobHist.Width - EDUI.modMain.g_ctlJobHistory.Width) / 2);
                EDUI.modMain.g_ctlJobHistory.Top = Convert.ToInt32((EDUI.modMain.tabPageJobHist.Height - EDUI.modMain.g_ctlJobHistory.Height) / 4);
                EDUI.modMain.g_ctlJobHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            }

            // A result of -1 means the tab was not found, and the current selection is left as it
            // is.
            nTabIndex = EDUI.modMain.FindTabIndex(EDUI.modMain.g_ctlJobHistory.Name);
            if (nTabIndex > -1)
            {
                EDUI.modMain.gbl_MainTabControl.SelectedIndex = nTabIndex;
            }
        }

        public static void ctlJobHistoryEvents(object sender, string e)
        {
            // Only the "Close" message is handled; any other string is ignored.
            if (e == "Close")
            {
                if (EDUI.modMain.ControlExists(EDUI.modMain.gbl_MainTabControl, "ctlJobHistory"))
                {
                    EDUI.modMain.g_ctlJobHistory.Dispose();
                    EDUI.modMain.tabPageJobHist.Dispose();
                    EDUI.modMain.gbl_MainTabControl.TabPages.Remove(EDUI.modMain.tabPageJobHist);
                }

                // The tab control is removed from the container only when no tab pages remain.
                if (EDUI.modMain.gbl_MainTabControl.TabPages.Count == 0)
                {
                    EDUI.modMain.fMainForm.pnlContainer.Controls.Remove(EDUI.modMain.gbl_MainTabControl);
                }
            }
        }
    }
}
