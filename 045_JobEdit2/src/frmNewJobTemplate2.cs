using EDUIWorkflowInterfaces;

namespace JobEdit2
{
    /// <summary>
    /// Names and adds a new job template; the same dialog as JobEdit.frmNewJobTemplate.
    /// </summary>
    public class frmNewJobTemplate2 : JobEdit.frmNewJobTemplate
    {
        public frmNewJobTemplate2(IPanelAccountWorkflow wf, ref IJobTemplate template)
            : base(wf, ref template)
        {
        }
    }
}
