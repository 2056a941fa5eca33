/*
 * Hosts a PanelEditControl filling the form's panel so a panel account can be edited, or viewed
 * when archived, and closes the form when the control raises Saved, Canceled or Close. A save also
 * reloads the account summary through modMain. When the control asks to link a customer, a link
 * dialog opens only if the workflow has customers, and the chosen customer is handed back to the
 * control. Dispose releases the control and clears the workflow reference.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Microsoft.VisualBasic;
using EDUIRes;
using EDUIHelp;
using EDUIWorkflowInterfaces;

namespace EDUI
{
    public partial class frmAccountEdit
    {
        protected IPanelAccountWorkflow m_Workflow;

        protected IPanelAccountWorkflow Workflow
        {
            get
            {
                return m_Workflow;
            }
        }

        public frmAccountEdit(EDUIWorkflowInterfaces.IPanelAccountWorkflow workflow, EDUIWorkflowInterfaces.IPanelAccount account, 
            EDUIWorkflowInterfaces.IPanelAccounts accounts, bool blnIsArchivedAccount)
        {

            //This call is required by the Windows Form Designer.
            InitializeComponent();

            //Add any initialization after the InitializeComponent() call
            //using Font for MessageBoxFont, in case Device Profiles set MessageBoxFont
            Font = SystemFonts.MessageBoxFont;
            // Archived accounts get a fixed title; otherwise the title comes from resource string
            // 1357.
            if (!blnIsArchivedAccount)
            {
                Text = ResourceStrings.LoadString("1357");

            }
            else
            {
                Text = "View Archived accounts";
            }
            m_Workflow = workflow;
            // Built after InitializeComponent because it is added to pnlAccountEdit, which exists
            // only after that call.
            m_ctlPanelEdit = new PanelEditControl(workflow, account, accounts);
            this.m_ctlPanelEdit.LinkCustomer += m_ctlPanelEdit_LinkCustomerHandler;
            this.m_ctlPanelEdit.Saved += new PanelEditControl.SavedEventHandler(m_ctlPanelEdit_Saved);
            this.m_ctlPanelEdit.Canceled += new PanelEditControl.CanceledEventHandler(m_ctlPanelEdit_Canceled);
            this.m_ctlPanelEdit.Close += new PanelEditControl.CloseEventHandler(this.ctlPanelEdit_Close);
            m_ctlPanelEdit.IsArchivedAccount = blnIsArchivedAccount;
            m_ctlPanelEdit.Dock = DockStyle.Fill;
            pnlAccountEdit.Controls.Add(m_ctlPanelEdit);
        }


        private void ctlPanelEdit_Close()
        {
            Close();
        }

        private void m_ctlPanelEdit_Canceled()
        {
            this.Close();
        }

        private void m_ctlPanelEdit_Saved()
        {
            this.Close();
            // Runs after Close so the summary list reflects what was just saved.
            modMain.ctlAccountSum.RefreshAccounts();
        }

        protected void CustomerSelectedEventHandler(object sender, __UIWorkFlow.CCustomerEventArgs e)
        {
            ICustomer customer = null;
            customer = e.Customer;
            // A null customer is ignored, leaving the control's current selection unchanged.
            if (customer != null)
            {
                m_ctlPanelEdit.SetSelectedCustomerInfo(customer);
            }
        }

        private void m_ctlPanelEdit_LinkCustomerHandler()
        {
            var frm = new frmLinkCust(modMain.gbl_Workflow);
            // With zero customers an error box is shown and the already created link dialog is
            // never displayed.
            if (Workflow.Customers.Count <= 0)
            {
                Interaction.MsgBox(ResourceStrings.LoadString("1349"), MsgBoxStyle.Critical, null);
                return;
            }
            else
            {
                frm.CustomerSelected += this.CustomerSelectedEventHandler;
                frm.ShowDialog();
                // Detaching after the modal dialog returns keeps the dialog's event from holding a
                // reference to this form.
                frm.CustomerSelected -= this.CustomerSelectedEventHandler;
            }
        }
        internal PanelEditControl m_ctlPanelEdit;

    }
}
