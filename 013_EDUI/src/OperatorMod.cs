using System;
using System.Windows.Forms;

using EDUIRes;

namespace EDUI
{
    /// <summary>
    /// Opens and closes the single operators tab.
    /// </summary>
    internal static class OperatorMod
    {
        public static void LoadOperatorControl()
        {
            modMain.LoadMainTabControl();

            if (!modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageOperator))
            {
                modMain.g_ctlOperator = new ctlOperator(modMain.gbl_Workflow);
                modMain.g_ctlOperator.Dock = DockStyle.Fill;

                modMain.InitEventHandlers("ctlOperator");

                modMain.tabPageOperator = new TabPage();
                modMain.tabPageOperator.Name = modMain.g_ctlOperator.Name;
                modMain.tabPageOperator.Text = ResourceStrings.LoadString("FRMMAIN_OPERATOR").Replace("&", "").TrimEnd('.');
                modMain.tabPageOperator.Controls.Add(modMain.g_ctlOperator);

                modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageOperator);
            }

            modMain.ShowTabPage(modMain.tabPageOperator.Name);
        }

        public static void ctlOperatorEvents(object sender, string e)
        {
            try
            {
                switch (e)
                {
                    case "Close":
                        if (modMain.ControlExists(modMain.gbl_MainTabControl, modMain.g_ctlOperator.Name))
                        {
                            modMain.g_ctlOperator.Dispose();
                            modMain.tabPageOperator.Dispose();
                            modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageOperator);
                        }
                        modMain.CheckMainTabControl();
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
