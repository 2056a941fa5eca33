/*
 * Opens, refreshes and closes the firmware upgrade summary tab inside the main tab control shared
 * through modMain. LoadFirmwareUpgradeSummary builds the tab page and its FirmwareUpgradeSummary
 * control on first use and reuses them afterwards. Either way it passes the shared account search
 * criteria to the control before showing the tab. ctlFirmwareUpgradeEvents acts on string events
 * from the control: Close disposes and removes the tab, Search runs the main form's file search,
 * and RefreshAccountSummary reloads the accounts.
 */
using System;
using System.Windows.Forms;
using __UIError;
using EDUIRes;
using __UIWorkFlow;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor;

namespace EDUI
{
    static class FirmwareUpgradeMod
    {
        static CError m_UIError = new CError();

        public static void LoadFirmwareUpgradeSummary()
        {
            modMain.LoadMainTabControl();

            // The page is built only once; later calls just push the current search criteria and
            // show the existing tab.
            if (modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageUpgradeSummary) == false)
            {
                modMain.ctlUpgradeSummary = new FirmwareUpgradeSummary();
                // Layout stays suspended while the control is docked and its handlers are wired,
                // and resumes before the control is added to the page.
                modMain.ctlUpgradeSummary.SuspendLayout();
                modMain.ctlUpgradeSummary.Dock = DockStyle.Fill;

                modMain.InitEventHandlers("ctlUpgradeSummary");
                modMain.tabPageUpgradeSummary = new TabPage();
                modMain.tabPageUpgradeSummary.Size = modMain.gbl_MainTabControl.Size;
                // The page takes the control's name so that ShowTabPage below can find it by that
                // name.
                modMain.tabPageUpgradeSummary.Name = modMain.ctlUpgradeSummary.Name;
                modMain.tabPageUpgradeSummary.Text = ResourceStrings.LoadString("FRMUPGRADE_TABTITLE");
                modMain.ctlUpgradeSummary.ResumeLayout(false);
                modMain.tabPageUpgradeSummary.Controls.Add(modMain.ctlUpgradeSummary);

                // A null shared criteria is replaced by a new object, so the control gets an
                // instance from here and later loads reuse it.
                if (modMain.gbl_AcctSearchCriteria == null)
                {
                    modMain.gbl_AcctSearchCriteria = new CSearchCriteria();
                }

                modMain.ctlUpgradeSummary.SearchCriteria = modMain.gbl_AcctSearchCriteria;
                modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageUpgradeSummary);
            }
            else
            {
                modMain.ctlUpgradeSummary.SearchCriteria = modMain.gbl_AcctSearchCriteria;
            }

            modMain.ShowTabPage(modMain.tabPageUpgradeSummary.Name);
        }

        public static void AccountSummary_Refresh()
        {
            if (modMain.ControlExists(modMain.gbl_MainTabControl, "FirmwareUpgradeSummary"))
            {
                modMain.ctlUpgradeSummary.RefreshAccounts();
            }
        }

        /// <summary>
        /// Any exception is caught and dropped, and an event string matching no case does nothing.
        /// </summary>
        public static void ctlFirmwareUpgradeEvents(object sender, string e)
        {
            try
            {
                switch (e)
                {
                    case "Close":
                        if (modMain.ControlExists(modMain.gbl_MainTabControl, "FirmwareUpgradeSummary"))
                        {
                            modMain.ctlUpgradeSummary.Dispose();
                            modMain.tabPageUpgradeSummary.Dispose();
                            modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageUpgradeSummary);
                        }
                        modMain.CheckMainTabControl();
                        break;
                    case "Search":
                        modMain.fMainForm.mnuFileSearch_Click(sender, new EventArgs());
                        break;
                    case "RefreshAccountSummary":
                        modMain.ctlUpgradeSummary.RefreshAccounts();
                        break;
                }
            }
            catch (Exception)
            { }
        }
    }
}
