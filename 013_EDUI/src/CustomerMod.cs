/*
 * Shows and manages the customer tab in the main tab control, with all state kept in shared
 * modMain fields. LoadCustomer builds the customer control and its tab page on first use and
 * reuses the saved search criteria. When the tab already exists, LoadCustomer refreshes its list
 * instead. In either case it then selects the tab. ctlCustomerEvents handles the control's string
 * events, tearing the tab down on "Close". Customer_Refresh repopulates the list only while the
 * tab is present.
 */
using System;
using System.Windows.Forms;

using EDUIRes;

namespace EDUI
{
    internal static class CustomerMod
    {

        // Create a new instance of the control and add it to the main tab control.
        public static void LoadCustomer()
        {
            modMain.LoadMainTabControl();

            if (!modMain.gbl_MainTabControl.
                Controls.Contains(modMain.tabPageCustomer))
            {
                // Criteria are null on first load and after a "Close" event, so only then does a
                // new criteria object get created; otherwise earlier criteria carry over.
                if (modMain.gbl_CustSearchCriteria == null)
                {
                    modMain.gbl_CustSearchCriteria = new __UIWorkFlow.CSearchCriteria();
                }
                modMain.g_ctlCustomer = new ctlCustomer(modMain.gbl_Workflow, modMain.gbl_CustSearchCriteria);

                modMain.g_ctlCustomer.Dock = DockStyle.Fill;

                modMain.InitEventHandlers("ctlCustomer");
                //allow control to set default values

                modMain.tabPageCustomer = new System.Windows.Forms.TabPage();
                // The page takes the control's name so that FindTabIndex can locate it by name
                // below.
                modMain.tabPageCustomer.Name = modMain.g_ctlCustomer.Name;
                modMain.tabPageCustomer.Text = ResourceStrings.LoadString("2008");
                modMain.tabPageCustomer.Controls.Add(modMain.g_ctlCustomer);

                modMain.gbl_MainTabControl.Controls.Add(modMain.tabPageCustomer);
            }
            else
            {
                //refresh the current list
                modMain.g_ctlCustomer.SearchCriteria = modMain.gbl_CustSearchCriteria;
                modMain.g_ctlCustomer.PopulateList();
            }

            modMain.gbl_MainTabControl.TabIndex = modMain.FindTabIndex(modMain.tabPageCustomer.Name);

            var TabIndex = modMain.FindTabIndex(modMain.tabPageCustomer.Name);
            // A negative result leaves the current selection unchanged.
            if (TabIndex > -1)
            {
                modMain.gbl_MainTabControl.SelectedIndex = TabIndex;
            }
        }

        //
        // ctlCustomerEvents
        //
        public static void ctlCustomerEvents(object sender, string e)
        {
            // Any exception raised while handling an event is swallowed here, so the sender never
            // sees a failure.
            try
            {
                switch (e)
                {
                    case "Close":
                        // The page is removed only when the control is found on the main tab
                        // control.
                        if (modMain.ControlExists(modMain.gbl_MainTabControl, "ctlCustomer"))
                        {
                            modMain.g_ctlCustomer.Dispose();
                            modMain.tabPageCustomer.Dispose();
                            modMain.gbl_MainTabControl.TabPages.Remove(modMain.tabPageCustomer);
                        }

                        modMain.CheckMainTabControl();
                        // Clearing the criteria makes the next LoadCustomer start from a fresh
                        // search.
                        modMain.gbl_CustSearchCriteria = null;
                        break;

                    case "Search":
                        modMain.fMainForm.mnuFileSearch_Click(sender, new System.EventArgs());
                        break;

                    case "CustomerChanged":
                        break;

                    default:
                        //do nothing for other events
                        break;
                }


            }
            catch (Exception)
            {
                // bail on error, and move on
            }
        }

        /// <summary>
        /// This does nothing unless LoadCustomer has added the customer page to an existing main
        /// tab control.
        /// </summary>
        public static void Customer_Refresh()
        {
            //if no job tab is loaded, this function will fail, therefore No Try/Catch
            if (modMain.gbl_MainTabControl != null && modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageCustomer))
            {
                modMain.g_ctlCustomer.PopulateList();
            }
        } //CustomerRefresh
    } //CustomerMod
} //EDUI
