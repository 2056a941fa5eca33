using EDUIWorkflowInterfaces;

namespace JobEdit2
{
    /// <summary>
    /// JobEdit.frmJobEdit for panels of the new model (PDO2): their templates are read as PDO2
    /// templates.
    /// </summary>
    public class frmJobEdit2 : JobEdit.frmJobEdit
    {
        public frmJobEdit2(IPanelAccountWorkflow wf, IPanelAccount account, IPanelAccounts accounts)
            : base(wf, account, accounts)
        {
        }

        public frmJobEdit2(IPanelAccountWorkflow wf, IJob job, IJobs jobs)
            : base(wf, job, jobs)
        {
        }

        protected override bool IsPDO2Job
        {
            get { return true; }
        }
    }
}
