using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using EDUIRes;
using EDUIWorkflowInterfaces;

namespace JobEdit
{
	/// <summary>
	/// Schedules a job from a job template for an account (for each of the given accounts when
	/// there are several), or moves existing jobs onto another template and time window. Each job
	/// saved is reported through EvJobChanged.
	/// </summary>
	public class frmJobEdit : Form
	{
		public delegate void JobChangedEventHandler(object sender, __UIWorkFlow.CJobEventArgs e);

		public event JobChangedEventHandler EvJobChanged;

		protected IPanelAccountWorkflow m_Workflow;
		protected List<IPanelAccount> m_Accounts = new List<IPanelAccount>();
		protected List<IJob> m_Jobs = new List<IJob>();
		protected int m_PanelTypeID;

		private Label lblTemplate;
		private ComboBox cboJobTemplates;
		private Label lblStart;
		private DateTimePicker dtpStart;
		private Label lblStop;
		private DateTimePicker dtpStop;
		private CheckBox chkSetPanelTime;
		private CheckBox chkDiffTracking;
		private CheckBox chkUnassigned;
		private Button cmdOK;
		private Button cmdCancel;

		/// <summary>
		/// New jobs: one for each of the accounts, or for the account alone when no accounts are
		/// given.
		/// </summary>
		public frmJobEdit(IPanelAccountWorkflow wf, IPanelAccount account, IPanelAccounts accounts)
		{
			m_Workflow = wf;
			if (accounts != null && accounts.Count > 0)
				m_Accounts.AddRange(accounts);
			else if (account != null)
				m_Accounts.Add(account);
			if (m_Accounts.Count > 0)
				m_PanelTypeID = m_Accounts[0].Panel.Type.ID;
			InitializeComponent();
			dtpStart.Value = DateTime.Now;
			dtpStop.Value = DateTime.Now.AddDays(1);
		}

		/// <summary>
		/// Existing jobs: the jobs, or the job alone when no jobs are given.
		/// </summary>
		public frmJobEdit(IPanelAccountWorkflow wf, IJob job, IJobs jobs)
		{
			m_Workflow = wf;
			if (jobs != null && jobs.Count > 0)
				m_Jobs.AddRange(jobs);
			else if (job != null)
				m_Jobs.Add(job);
			InitializeComponent();
			// A job of the jobs summary holds no phone, call method, panel security or details: the
			// job's own are read, and it gets a panel security as New Job gives a new job.
			foreach (IJob edited in m_Jobs)
			{
				((IWFJob)m_Workflow).GetJob(edited);
				m_Workflow.ReleasePanelDetails(edited.Panel);
				edited.PanelSecurity = new __UIWorkFlow.CPanelSecurity();
			}
			if (m_Jobs.Count > 0)
			{
				m_PanelTypeID = m_Jobs[0].Panel.Type.ID;
				dtpStart.Value = m_Jobs[0].StartTime;
				dtpStop.Value = m_Jobs[0].StopTime;
				chkSetPanelTime.Checked = m_Jobs[0].SetCurrentTime;
				chkDiffTracking.Checked = m_Jobs[0].EnableDiffTracking;
				chkUnassigned.Checked = m_Jobs[0].UseUnassignedCommChannel;
			}
		}

		/// <summary>
		/// Whether the templates are read as templates of new-model (PDO2) panels.
		/// </summary>
		protected virtual bool IsPDO2Job
		{
			get { return false; }
		}

		private void InitializeComponent()
		{
			lblTemplate = new Label();
			cboJobTemplates = new ComboBox();
			lblStart = new Label();
			dtpStart = new DateTimePicker();
			lblStop = new Label();
			dtpStop = new DateTimePicker();
			chkSetPanelTime = new CheckBox();
			chkDiffTracking = new CheckBox();
			chkUnassigned = new CheckBox();
			cmdOK = new Button();
			cmdCancel = new Button();
			SuspendLayout();

			// The short date and short time, a pattern both .NET's and Mono's picker show.
			string sDateTimeFormat = DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
			lblTemplate.Location = new Point(12, 15);
			lblTemplate.Size = new Size(110, 20);
			cboJobTemplates.DropDownStyle = ComboBoxStyle.DropDownList;
			cboJobTemplates.DisplayMember = "Name";
			cboJobTemplates.Location = new Point(128, 12);
			cboJobTemplates.Size = new Size(220, 21);
			lblStart.Location = new Point(12, 45);
			lblStart.Size = new Size(110, 20);
			dtpStart.Format = DateTimePickerFormat.Custom;
			dtpStart.CustomFormat = sDateTimeFormat;
			dtpStart.Location = new Point(128, 42);
			dtpStart.Size = new Size(220, 20);
			lblStop.Location = new Point(12, 75);
			lblStop.Size = new Size(110, 20);
			dtpStop.Format = DateTimePickerFormat.Custom;
			dtpStop.CustomFormat = sDateTimeFormat;
			dtpStop.Location = new Point(128, 72);
			dtpStop.Size = new Size(220, 20);
			chkSetPanelTime.Location = new Point(12, 102);
			chkSetPanelTime.Size = new Size(336, 20);
			chkDiffTracking.Location = new Point(12, 126);
			chkDiffTracking.Size = new Size(336, 20);
			chkUnassigned.Location = new Point(12, 150);
			chkUnassigned.Size = new Size(336, 20);
			cmdOK.Location = new Point(192, 182);
			cmdOK.Size = new Size(75, 23);
			cmdOK.Click += new EventHandler(cmdOK_Click);
			cmdCancel.DialogResult = DialogResult.Cancel;
			cmdCancel.Location = new Point(273, 182);
			cmdCancel.Size = new Size(75, 23);

			AcceptButton = cmdOK;
			CancelButton = cmdCancel;
			ClientSize = new Size(360, 217);
			Controls.AddRange(new Control[] { lblTemplate, cboJobTemplates, lblStart, dtpStart, lblStop, dtpStop, chkSetPanelTime, chkDiffTracking, chkUnassigned, cmdOK, cmdCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmJobEdit";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Load += new EventHandler(frmJobEdit_Load);
			ResumeLayout(false);
		}

		private void frmJobEdit_Load(object sender, EventArgs e)
		{
			Text = ResourceStrings.LoadString("FRMJOBSETTING_JOBDET");
			lblTemplate.Text = ResourceStrings.LoadString("FRMJOBTEMPLATE_JOBTEMP");
			lblStart.Text = ResourceStrings.LoadString("FRMJOBSETTING_STTIME");
			lblStop.Text = ResourceStrings.LoadString("FRMJOBSETTING_STPTIME");
			chkSetPanelTime.Text = ResourceStrings.LoadString("FRMJOBSETTING_SETPTIME");
			chkDiffTracking.Text = ResourceStrings.LoadString("FRMJOBSETTING_DIFFTRK");
			chkUnassigned.Text = ResourceStrings.LoadString("FRMJOBSETTING_UNASCOMSER");
			cmdOK.Text = ResourceStrings.LoadString("FRMJOBTEMPLATE_OK");
			cmdCancel.Text = ResourceStrings.LoadString("FRMJOBTEMPLATE_CANCEL");

			foreach (IJobTemplate template in ((IWFJobTemplate)m_Workflow).GetJobTemplates(m_PanelTypeID))
				cboJobTemplates.Items.Add(template);
			if (cboJobTemplates.Items.Count > 0)
				cboJobTemplates.SelectedIndex = 0;
			// An existing job shows its own template: the one whose details are the job's.
			foreach (IJobTemplate template in cboJobTemplates.Items)
			{
				if (m_Jobs.Count > 0 && IsTemplateOf(template, m_Jobs[0]))
				{
					cboJobTemplates.SelectedItem = template;
					break;
				}
			}
			cmdOK.Enabled = cboJobTemplates.Items.Count > 0 && (m_Accounts.Count > 0 || m_Jobs.Count > 0);
		}

		private void cmdOK_Click(object sender, EventArgs e)
		{
			IJobTemplate template = cboJobTemplates.SelectedItem as IJobTemplate;
			if (template == null)
				return;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				((IWFJobTemplate)m_Workflow).GetJobTemplate(template, IsPDO2Job);
				if (template.Details == null || template.Details.Count == 0)
				{
					MessageBox.Show(this, ResourceStrings.LoadString("FRMJOBSETTING_JOBACT"), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				foreach (IJob job in m_Jobs)
				{
					SetJob(job, template);
					// A new-model job's details are found in the panel's details, made for each job
					// as New Job makes them (the model keeps one instance of them).
					if (IsPDO2Job)
						job.Panel.PanelDetails2 = m_Workflow.CreatePanelDetails2(job.Panel.Type.ID.ToString());
					// ChangeJob shows why it failed; the dialog stays.
					if (!((IWFJob)m_Workflow).ChangeJob(job))
						return;
					OnJobChanged(job);
				}
				foreach (IPanelAccount account in m_Accounts)
				{
					IJob job = new __UIWorkFlow.CJob();
					job.Panel = account.Panel;
					job.PanelPhone = account.PanelPhone;
					job.PanelSecurity = new __UIWorkFlow.CPanelSecurity();
					job.Status = m_Workflow.JobStatuses[Convert.ToInt32(JOBSTATUS.STARTED).ToString()];
					job.Owner = m_Workflow.GetLoginOperator().UserName;
					job.CommServerName = ResourceStrings.LoadString("MSG_NOT_AVAILABLE");
					job.JOBServerName = ResourceStrings.LoadString("MSG_NOT_AVAILABLE");
					job.AllowEarlyCallin = false;
					job.LastPanelContactDate = DateTime.Now;
					SetJob(job, template);
					// A new-model job's details are found in the panel's details (as BatchJobs2 saves a job).
					if (IsPDO2Job && job.Panel.PanelDetails2 == null)
						job.Panel.PanelDetails2 = m_Workflow.CreatePanelDetails2(job.Panel.Type.ID.ToString());
					int id = ((IWFJob)m_Workflow).AddJob(job);
					if (id > 0)
					{
						job.ID = id;
						account.JobID = id;
						OnJobChanged(job);
					}
				}
				DialogResult = DialogResult.OK;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private bool IsTemplateOf(IJobTemplate template, IJob job)
		{
			((IWFJobTemplate)m_Workflow).GetJobTemplate(template, IsPDO2Job);
			if (template.Details == null)
				return false;
			// An old-model job holds an object's properties where its template names the object (AddJob).
			IJobDetails details = IsPDO2Job ? template.Details : ((__UIWorkFlow.__UIWorkFlow)m_Workflow).LeafDetails(job.Panel, template.Details);
			if (details.Count != job.Details.Count)
				return false;
			foreach (IJobDetail detail in details)
			{
				if (!job.Details.Contains(detail.PropertyID) || job.Details[detail.PropertyID].PropertyAction != detail.PropertyAction)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Takes the template's details and options and the chosen times into the job. The job type
		/// follows the details: upload only, download only, or both (merge).
		/// </summary>
		protected void SetJob(IJob job, IJobTemplate template)
		{
			job.Details = template.Details;
			job.OEMState = template.OEMState;
			job.SetCurrentTime = chkSetPanelTime.Checked;
			job.EnableDiffTracking = chkDiffTracking.Checked;
			job.UseUnassignedCommChannel = chkUnassigned.Checked;
			job.StartTime = dtpStart.Value;
			job.StopTime = dtpStop.Value;
			if (job.PanelPhone != null && (job.PanelPhone.LastIndexOf(":") > 0 || job.PanelPhone.LastIndexOf(".") > 0))
				job.HowToCallID = HowToCall.IpCall;
			else
				job.HowToCallID = HowToCall.Call;

			bool bUpload = false;
			bool bDownload = false;
			foreach (IJobDetail detail in template.Details)
			{
				bUpload |= detail.PropertyAction == PROPERTYACTION.GET;
				bDownload |= detail.PropertyAction == PROPERTYACTION.SET;
			}
			string sTodoType = bUpload && bDownload ? "Merge" : (bDownload ? "Download" : "Upload");
			foreach (ILookupString todoType in m_Workflow.JobToDoTypes)
			{
				if (todoType.Name.IndexOf(sTodoType) >= 0)
				{
					job.TypeID = todoType.ID;
					break;
				}
			}
		}

		protected void OnJobChanged(IJob job)
		{
			if (EvJobChanged != null)
				EvJobChanged(this, new __UIWorkFlow.CJobEventArgs(job));
		}
	}
}
