using System;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;

namespace EDUI
{
    /// <summary>
    /// The jobs summary shown as the comm monitor tab: the same grid and tool bar over the active
    /// jobs (not yet finished), refreshed every few seconds while the tab is shown so that running
    /// jobs show their progress.
    /// </summary>
    public class CommMonitor : JobSummary
    {
        private Timer m_RefreshTimer;

        public CommMonitor(IPanelAccountWorkflow wf, IOperator @operator) : base(wf, @operator)
        {
            this.Name = "CommMonitor";
            m_RefreshTimer = new Timer();
            m_RefreshTimer.Interval = 5000;
            m_RefreshTimer.Tick += new EventHandler(RefreshTimer_Tick);
            m_RefreshTimer.Start();
        }

        protected override int SearchJobs(out IJobs jobs, ISearchCriteria criteria)
        {
            return __UIWorkFlow.__UIWorkFlow.Instance.SearchActiveJobs(out jobs, criteria);
        }

        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            if (this.Visible && this.Parent != null && this.Parent.Visible)
            {
                RefreshAccounts();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_RefreshTimer != null)
            {
                m_RefreshTimer.Stop();
                m_RefreshTimer.Dispose();
                m_RefreshTimer = null;
            }
            base.Dispose(disposing);
        }
    }
}
