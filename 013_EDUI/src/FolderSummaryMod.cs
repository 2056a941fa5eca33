/*
 * Hosts a folder summary control in a tab of the main tab control, keeping the control and tab in
 * shared modMain fields. Loading builds both on first use and otherwise refreshes them; closing
 * disposes both and removes the tab.
 */
namespace EDUI
{
    public static class FolderSummarymod
    {

        // Loads the selected folder in the Folder Summary Control.
        public static void LoadFolderSummary(bool ShowAdd = false)
        {
            modMain.LoadMainTabControl();

            // Membership, not null, is tested, so a tab removed on close is rebuilt with a new
            // control.
            if (modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageFolderSummary) == false)
            {
                modMain.ctlFolderSummary = new FolderSummaryctl(modMain.gbl_Workflow);
                modMain.ctlFolderSummary.Dock = System.Windows.Forms.DockStyle.Fill;

                modMain.InitEventHandlers("ctlFolderSummary");

                modMain.tabPageFolderSummary = new System.Windows.Forms.TabPage();
                // The tab shares the control's name so ShowTabPage and ControlExists can find it.
                modMain.tabPageFolderSummary.Name = modMain.ctlFolderSummary.Name;
                modMain.tabPageFolderSummary.Text = EDUIRes.ResourceStrings.LoadString("2009");
                modMain.tabPageFolderSummary.Controls.Add(modMain.ctlFolderSummary);
                modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageFolderSummary);
            }
            else
            {
                modMain.ctlFolderSummary.RefreshFolders();
            }

            modMain.ShowTabPage(modMain.tabPageFolderSummary.Name);
        }

        public static void DisplayFolderAdd()
        {
            // The using block disposes the modal dialog once it closes.
            using (FolderManager oForm = new FolderManager(modMain.gbl_Workflow, -1))
                oForm.ShowDialog();
        }

        public static void ctlFolderSummary_CloseControl(object sender, string e)
        {
            if (modMain.ControlExists(modMain.gbl_MainTabControl , modMain.tabPageFolderSummary.Name) == true)
            {
                modMain.ctlFolderSummary.Dispose();
                modMain.tabPageFolderSummary.Dispose();
                modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageFolderSummary);
            }

            // Runs whether or not the tab was found.
            modMain.CheckMainTabControl();
        }

        public static void FolderSummary_Refresh()
        {
            // Does nothing before the tab control exists or while the tab is closed.
            if (modMain.gbl_MainTabControl != null && modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageFolderSummary))
            {
                modMain.ctlFolderSummary.RefreshFolders();
            }
        }
    }

}
