/*
 * Hosts an account-extension control as a tab page in the shared main tab control held by modMain.
 * Loading builds the control and tab once, reusing a shared search-criteria object, or refreshes
 * the control if its tab is already present. Closing removes and disposes both, nulls their
 * references and clears the criteria, so the next load rebuilds them. Refresh acts only while the
 * tab is present.
 */
using System;
using System.Windows.Forms;
using System.Web;
using System.IO.Compression;
using BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor;
using System.Management;
using System.Linq;
using EDUIRes;

namespace EDUI
{
    public static class AccountExtensionmod
    {
        public static void LoadAccountExtension()
        {
            try
            {
                modMain.LoadMainTabControl();

                // The tab is built only when it is absent; if it is already hosted, the existing
                // control is refreshed instead.
                if (!modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageAccountExtension))
                {
                    if (modMain.ctlAccountExtension == null)
                    {
                        modMain.ctlAccountExtension = new AccountExtnCtl(modMain.gbl_Workflow, modMain.gbl_Operator);
                    }

                    modMain.ctlAccountExtension.Dock = DockStyle.Fill;
                    modMain.InitEventHandlers("ctlAccountExtension");

                    modMain.tabPageAccountExtension = new TabPage();
                    modMain.tabPageAccountExtension.Name = modMain.ctlAccountExtension.Name;
                    modMain.tabPageAccountExtension.Text = ResourceStrings.LoadString("FRMACCEXTN_ACCEXTN");
                    modMain.tabPageAccountExtension.Controls.Add(modMain.ctlAccountExtension);

                    // The criteria object outlives the tab, since closing clears it rather than
                    // nulling it, so a reopened tab gets the same instance.
                    if(modMain.gbl_AcctExtensionCriteria == null)
                    { modMain.gbl_AcctExtensionCriteria = new __UIWorkFlow.CSearchCriteria();}
                    modMain.ctlAccountExtension.SearchCriteria = modMain.gbl_AcctExtensionCriteria;

                    modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageAccountExtension);
                }
                else
                {
                    modMain.ctlAccountExtension.RefreshAccountExtension();
                }

                // The tab is found by its name, which was copied from the control's name when the
                // tab was built.
                modMain.ShowTabPage(modMain.tabPageAccountExtension.Name);
            }
            catch (Exception )
            { 
                
            }
        }

        public static void ctlAccountExtension_CloseControl(Object sender, string e)
        {
            if (modMain.ControlExists(modMain.gbl_MainTabControl, modMain.tabPageAccountExtension.Name))
            {
                modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageAccountExtension);

                modMain.tabPageAccountExtension.Dispose();
                modMain.ctlAccountExtension.Dispose();

                // With both references null, the next load fails the containment check and sees a
                // null control, so it creates fresh ones.
                modMain.tabPageAccountExtension = null;
                modMain.ctlAccountExtension = null;
                modMain.gbl_AcctExtensionCriteria.Clear();
            }

            modMain.CheckMainTabControl();
        }

        public static void AccountExtension_Refresh()
        {
            // The null check lets this be called before the main tab control exists.
            if (modMain.gbl_MainTabControl != null && modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageAccountExtension))
            {
                modMain.ctlAccountExtension.RefreshAccountExtension();
            }
        }
    }
}
