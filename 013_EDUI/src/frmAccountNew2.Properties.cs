/*
 * Resolves the form's working values from whichever panel definition is selected, reading the
 * first definition field when it is set and the second otherwise. Whether the second field is set
 * also decides which detail type PanelDetails casts m_PanelDetails to. Folder, extension and
 * template come from their combo boxes, and the account object is created on first use. On
 * closing, older-style panel details are handed back to the workflow.
 */
using System.Windows.Forms;
using System.ComponentModel;
using PanelDefinition2;

namespace EDUI
{
    public partial class frmAccountNew2 : Form
    {
        private string SelectedPanelDefinition_Name
        {
            get {
                if (m_SelectedPanelDefinition != null)
                    return m_SelectedPanelDefinition.Name;
                else
                    return m_SelectedPanelDefinition2.Name;
            }
        }

        private int SelectedPanelDefinition_BaseObjectID
        {
            get
            {
                if (m_SelectedPanelDefinition != null)
                    return m_SelectedPanelDefinition.BaseObjectID;
                else
                    return m_SelectedPanelDefinition2.BaseObjectID;
            }
        }

        /// <summary>
        /// This is true whenever the second definition field is set, even if the first is set too,
        /// while the name and ID getters read the first field in that case.
        /// </summary>
        private bool IsPDO2
        {
            get {
                return m_SelectedPanelDefinition2 != null;
            }
        }

        protected __UIWorkFlow.__UIWorkFlow Workflow
        {
            get { return __UIWorkFlow.__UIWorkFlow.Instance; }
        }

        protected EDUIWorkflowInterfaces.IPanelAccount NewAccount
        {
            get {
                // The account is created on first access and reused afterwards, so every caller
                // shares one instance.
                if (m_Account == null) {
                    m_Account = new global::__UIWorkFlow.CPanelAccount();
                }
                return m_Account;
            }
        }

        protected object PanelDetails(string propStringID)
        {
            if (IsPDO2)
                return (m_PanelDetails as CDeviceInstance)[propStringID];
            else
                return (m_PanelDetails as PanelDefinition.IPanelInstance)[propStringID];
        }

        protected EDUIWorkflowInterfaces.IAccountFolder SelectedFolder
        {
            get
            {
                // Index 0 counts as no selection here, so the first entry yields null; the
                // template box below accepts index 0.
                if (cboFolder.SelectedIndex > 0) {
                    return (EDUIWorkflowInterfaces.IAccountFolder)cboFolder.SelectedItem;
                }
                return null;
            }
        }

        protected EDUIWorkflowInterfaces.IAccountExtension SelectedExtension
        {
            get
            {
                if (cboAccountExtension.SelectedIndex > 0) {
                    return (EDUIWorkflowInterfaces.IAccountExtension)cboAccountExtension.SelectedItem;
                }
                return null;
            }
        }

        protected EDUIWorkflowInterfaces.IPanelTemplate SelectedTemplate
        {
            get
            {
                if (cboPanelTemplate.SelectedIndex >= 0) {
                    return (EDUIWorkflowInterfaces.IPanelTemplate)cboPanelTemplate.SelectedItem;
                }
                return null;
            }
        }

        private void frmAccountNew2_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only older-style instance details are released; device-instance details are left
            // untouched.
            if (m_PanelDetails != null && m_PanelDetails is PanelDefinition.IPanelInstance)
            {
                // The dynamic field picks the ReleasePanelDetails overload from the runtime type,
                // which needs Microsoft.CSharp.
                Workflow.ReleasePanelDetails(m_PanelDetails);
                // Clearing the field keeps a repeated Closing event from releasing the same
                // details twice.
                m_PanelDetails = null;
            }
        }
    }
}
