/*
 * Opens panel template editors as modal dialogs over the main form, with one overload for each
 * kind of panel definition.
 */
namespace EDUI
{
    using __UIWorkFlow;
    using EDUIWorkflowInterfaces;
    using PanelDefinition;
    using PanelTemplateCtl;

    internal static class PanelTemplateMod
    {
        public static void LoadPanelTemplateControl(IPanelAccountWorkflow workflow, IPanelDefinition iSelectedPanelDef)
        {
            // Uses the global workflow and operator from modMain together with the selected
            // definition.
            frmPanelTemplateContainer container = new frmPanelTemplateContainer(modMain.gbl_Workflow, iSelectedPanelDef, modMain.gbl_Operator);
            container.ShowDialog(modMain.fMainForm);
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // once the dialog returns.
            container.Dispose();
        }

        public static void LoadPanelTemplateControl(PanelDefinition2.CDeviceDefinition selectedPanelDef)
        {
            // The using block disposes the editor after the dialog closes, even if ShowDialog
            // throws.
            using (frmPanelTemplateEditor2 editor2 = new frmPanelTemplateEditor2(selectedPanelDef))
            {
                editor2.ShowDialog(modMain.fMainForm);
            }
        }

        public static void PanelTemplate_EditTemplateEventHandler(object sender, CPanelAccountEventArgs e)
        {
        }
        public static void ctlPanelTemplateEvents(object sender, string e)
        {
        }
    }
}
