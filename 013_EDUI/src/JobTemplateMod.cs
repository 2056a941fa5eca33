using System;
using EDUIWorkflowInterfaces;
using System.Windows.Forms;
using PanelDefinition;

namespace EDUI
{
    static class JobTemplateMod
    {
        public static void LoadJobTemplateControl(IPanelAccountWorkflow workflow, IPanelDefinition iSelectedPanelDef)
        {
            // The workflow argument goes unused; the global workflow is passed instead.
            using (JobEdit.frmEditJobTemplate frmActualSyncErrors = new JobEdit.frmEditJobTemplate(modMain.gbl_Workflow, iSelectedPanelDef))
                frmActualSyncErrors.ShowDialog();
        }
       
        public static void LoadJobTemplateControl2(IPanelAccountWorkflow workflow, PanelDefinition2.CDeviceDefinition panelDef)
        {
            JobEdit2.frmEditJobTemplate2 temp = new JobEdit2.frmEditJobTemplate2(__UIWorkFlow.__UIWorkFlow.Instance, panelDef);
            temp.ShowDialog();
            temp.Dispose();
            //This is for PDO2 panel/job templates performance issue on close
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

        }
     }
}
