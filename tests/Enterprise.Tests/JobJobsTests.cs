using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Server;
using CommonObjects;
using DeviceMap.Loader;
using NXPanel;
using EDUIWorkflowInterfaces;
using Microsoft.Win32;
using Xunit;
using WF = __UIWorkFlow;

namespace Enterprise.Tests
{
	/// <summary>
	/// EDUI's job jobs through the classes its screens call: the job form (017), the
	/// workflow (001) against the MariaDB stand-in. Needs db/start-db.sh to have run; sets the
	/// registry values the README sets and logs in as the administrator.
	/// </summary>
	[Collection("Registry")]
	public class JobJobsTests
	{
		private const int NX8 = 125;			// old panel model
		private const int AdvisorOne = 310;	// new panel model (PDO2)
		private const string CSPhone = "125.3.1";
		private const string EntryTime = "125.1.1.1";

		private readonly WF.__UIWorkFlow wf;

		public JobJobsTests()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\BRIVIREN Enterprise"))
			{
				key.SetValue("DBProvider", "MariaDB");
				key.SetValue("SQLAuthentication", 0, RegistryValueKind.DWord);
				key.SetValue("Panels", DefinitionFolder());
			}
			wf = WF.__UIWorkFlow.Instance;
			wf.DBConnect = "localhost";
			IOperator op;
			Assert.True(wf.GetLoginOperator("admin", "admin", out op));
		}

		internal static string DefinitionFolder()
		{
			for (DirectoryInfo dir = new FileInfo(typeof(JobJobsTests).Assembly.Location).Directory; dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "PanelDefinitions");
				if (Directory.Exists(path))
					return path;
			}
			throw new DirectoryNotFoundException("PanelDefinitions");
		}

		private IPanelAccount AddAccount(int panelTypeID)
		{
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = panelTypeID;
			account.Panel.Type.CultureCode = "en-US";
			account.Panel.Type.Revision = "1.0";
			account.Panel.AccountNumber = "J" + Guid.NewGuid().ToString("N").Substring(0, 9);
			account.CreatedBy = "admin";
			account.CreationDate = DateTime.Now;
			account.PanelPhone = "127.0.0.1:5050";
			account.Customer.ID = 0;
			Assert.True(wf.AddAccount(wf.GetPanelTemplateDefaultID(panelTypeID), account) > 0);
			return account;
		}

		/// <summary>A pending upload job of the account, as the batch jobs screen adds it.</summary>
		private IJob AddJob(IPanelAccount account, params string[] properties)
		{
			IJob job = new WF.CJob();
			job.Panel = account.Panel;
			job.PanelSecurity = new WF.CPanelSecurity();
			job.HowToCallID = HowToCall.IpCall;
			job.TypeID = 1;
			job.Status = wf.JobStatuses[((int)JOBSTATUS.STARTED).ToString()];
			job.StartTime = DateTime.Now;
			job.StopTime = DateTime.Now.AddDays(1);
			job.Owner = "admin";
			job.PanelPhone = account.PanelPhone;
			job.Details = new WF.CJobDetails();
			foreach (string property in properties)
				job.Details.Add(new WF.CJobDetail(0, property, PROPERTYACTION.GET));
			if (wf.IsPDO2(job.Panel))
				job.Panel.PanelDetails2 = wf.CreatePanelDetails2(job.Panel.Type.ID.ToString());	// as BatchJobs2 saves a job
			job.ID = wf.AddJob(job);
			Assert.True(job.ID > 0);
			return job;
		}

		private static ISearchCriteria ByAccount(IPanelAccount account)
		{
			ISearchCriteria criteria = new WF.CSearchCriteria();
			criteria.SearchIDs = ((int)ACCOUNT_FIELD.ACCOUNT_NUMBER).ToString();
			criteria.LookFor = account.Panel.AccountNumber;
			criteria.MaxRecords = 100;
			return criteria;
		}

		private IJobs SearchJobs(IPanelAccount account)
		{
			IJobs jobs;
			wf.SearchJobs(out jobs, ByAccount(account));
			return jobs;
		}

		[Fact]
		public void JobFromTemplate_IsAddedForTheAccountAsUpload()
		{
			int templateID = AddTemplate(NX8, CSPhone, PROPERTYACTION.GET);
			IPanelAccount account = AddAccount(NX8);

			using (JobEdit.frmJobEdit form = new JobEdit.frmJobEdit(wf, account, null))
			{
				form.Show();
				ComboBox templates = form.Controls.OfType<ComboBox>().Single();
				templates.SelectedItem = templates.Items.Cast<IJobTemplate>().Single(t => t.ID == templateID);
				((Button)form.AcceptButton).PerformClick();
			}

			IJob job = Assert.Single(SearchJobs(account));
			Assert.Equal((int)JOBSTATUS.STARTED, job.Status.ID);
			Assert.Equal("Upload", wf.JobToDoTypes[job.TypeID.ToString()].Name);
			wf.DeleteJobTemplate(templateID);
			wf.DeleteAccount(account.Panel.ID);
		}

		[Fact]
		public void NewJobDialog_StartPickerShowsTheDateAndTimeOfItsValue()
		{
			IPanelAccount account = AddAccount(NX8);
			using (JobEdit.frmJobEdit form = new JobEdit.frmJobEdit(wf, account, null))
			{
				form.Show();
				DateTimePicker start = form.Controls.OfType<DateTimePicker>().First();
				Assert.Equal(start.Value.ToString("g"), start.Text);
			}
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>The job IDs the summary grid of a jobs tab shows, once the tab is loaded.</summary>
		private static int[] GridJobs(EDUI.JobSummary summary)
		{
			DataGridView grid = summary.Controls.OfType<DataGridView>().Single();
			return grid.Rows.Cast<DataGridViewRow>().Select(r => ((IJob)r.Tag).ID).ToArray();
		}

		[Fact]
		public void JobsSummary_ListsTheAccountsJob_DeletedJobLeavesIt()
		{
			IPanelAccount account = AddAccount(NX8);
			IJob job = AddJob(account, CSPhone);
			using (Form form = new Form())
			using (EDUI.JobSummary summary = new EDUI.JobSummary(wf, wf.GetLoginOperator()))
			{
				summary.SearchCriteria = ByAccount(account);
				form.Controls.Add(summary);
				form.Show();
				Assert.Equal(new[] { job.ID }, GridJobs(summary));

				// What the tab's delete does for each selected job (JobSummarymod).
				Assert.True(wf.DeleteJob(job.ID));
				summary.RefreshAccounts();
				Assert.Empty(GridJobs(summary));
			}
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>
		/// Jobs summary > Edit (the summary's handler: frmJobEdit, frmJobEdit2 for AdvisorOne) of a
		/// job made by New Job: the dialog shows the job's template; another template, start now, stop
		/// in two hours, OK: the job holds them.
		/// </summary>
		[Theory]
		[InlineData(NX8, EntryTime, CSPhone)]
		[InlineData(AdvisorOne, "310.1.1", "310.1.2")]
		public void JobsSummaryEdit_SavesTheNewTemplateAndTimes(int panelTypeID, string property, string newProperty)
		{
			string name = "J" + Guid.NewGuid().ToString("N").Substring(0, 9);
			int[] templateIDs = new[] { property, newProperty }.Select((p, i) =>
			{
				IJobTemplate template = new WF.CJobTemplate();
				template.Name = name + i;
				template.PanelTypeID = panelTypeID;
				template.Details = new WF.CJobDetails();
				template.Details.Add(new WF.CJobDetail(0, p, PROPERTYACTION.GET));
				return wf.AddJobTemplate(template);
			}).ToArray();
			IPanelAccount account = AddAccount(panelTypeID);
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			using (JobEdit.frmJobEdit form = wf.IsPDO2(panelTypeID) ? new JobEdit2.frmJobEdit2(wf, account, null) : new JobEdit.frmJobEdit(wf, account, null))
			{
				form.Show();
				ComboBox templates = form.Controls.OfType<ComboBox>().Single();
				templates.SelectedItem = templates.Items.Cast<IJobTemplate>().Single(t => t.ID == templateIDs[0]);
				((Button)form.AcceptButton).PerformClick();
			}
			DateTime now = DateTime.Now, start = now.Date.AddHours(now.Hour).AddMinutes(now.Minute);
			string shown = null, box = null;
			bool clicked = false;
			System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 100 };
			user.Tick += (s, e) =>
			{
				foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
				{
					box = (string)open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(open);
					open.Close();
				}
				JobEdit.frmJobEdit dialog = Application.OpenForms.OfType<JobEdit.frmJobEdit>().FirstOrDefault();
				if (dialog == null || shown != null)
				{
					if (dialog != null && clicked)
						dialog.Close();		// it stayed open: Cancel
					return;
				}
				ComboBox templates = dialog.Controls.OfType<ComboBox>().Single();
				shown = ((IJobTemplate)templates.SelectedItem).Name;
				templates.SelectedItem = templates.Items.Cast<IJobTemplate>().Single(t => t.ID == templateIDs[1]);
				DateTimePicker[] times = dialog.Controls.OfType<DateTimePicker>().ToArray();
				times[0].Value = start;
				times[1].Value = start.AddHours(2);
				dialog.BeginInvoke((Action)(() => { ((Button)dialog.AcceptButton).PerformClick(); clicked = true; }));
			};
			using (Form form = new Form())
			using (EDUI.JobSummary summary = new EDUI.JobSummary(wf, wf.GetLoginOperator()))
			{
				summary.SearchCriteria = ByAccount(account);
				summary.EditJob += EDUI.JobSummarymod.ctlJobSummary_EditJob;
				form.Controls.Add(summary);
				form.Show();
				user.Start();
				AccountWindowTests.Invoke(summary, "tsbEdit_Click", null, EventArgs.Empty);
				user.Stop();
			}
			// The job's row (tblJob) and its details (tblJobDetail).
			DataSet saved = new E3TransServer().JobGet("localhost", JobOptionType.JobDetail, JobOptionType.Job, Assert.Single(SearchJobs(account)).ID);
			foreach (int templateID in templateIDs)
				wf.DeleteJobTemplate(templateID);
			wf.DeleteAccount(account.Panel.ID);
			Assert.Null(box);
			Assert.Equal(name + 0, shown);
			Assert.Equal(new object[] { start, start.AddHours(2) }, new[] { saved.Tables[0].Rows[0][2], saved.Tables[0].Rows[0][3] });
			Assert.Equal(newProperty, Assert.Single(saved.Tables[1].Rows.Cast<DataRow>())[1]);
		}

		[Fact]
		public void CommMonitor_ListsOnlyTheActiveJob_CancelledJobLeavesIt()
		{
			IPanelAccount account = AddAccount(NX8);
			IJob done = AddJob(account, CSPhone);
			done.Status = wf.JobStatuses[((int)JOBSTATUS.COMPLETED).ToString()];
			Assert.True(wf.ChangeJobStatus(done));
			IJob job = AddJob(account, CSPhone);
			using (Form form = new Form())
			using (EDUI.CommMonitor monitor = new EDUI.CommMonitor(wf, wf.GetLoginOperator()))
			{
				monitor.SearchCriteria = ByAccount(account);
				form.Controls.Add(monitor);
				form.Show();
				Assert.Equal(new[] { job.ID }, GridJobs(monitor));

				// What the monitor's cancel does for each selected job.
				Assert.True(wf.CancelBatchJob(job));
				monitor.RefreshAccounts();
				Assert.Empty(GridJobs(monitor));
			}
			Assert.Equal((int)JOBSTATUS.C_JOBSTATUS_JOB_CANCELED, SearchJobs(account).Single(j => j.ID == job.ID).Status.ID);
			wf.DeleteAccount(account.Panel.ID);
		}

		[Theory]
		[InlineData(NX8, EntryTime, (byte)45)]
		[InlineData(AdvisorOne, "310.1.7", "5550101")]
		public void BatchJobs_AddJobsForSeveralAccounts_ChangeTheirProperties(int panelTypeID, string property, object value)
		{
			IPanelAccount[] accounts = { AddAccount(panelTypeID), AddAccount(panelTypeID) };
			foreach (IPanelAccount account in accounts)
			{
				AddJob(account, property);
				ChangePanelProperty[] change = { new ChangePanelProperty(property, PanelDataType.ValidAccountExtensionValue, value) };
				Assert.True(wf.ChangeBatchJobProps(account, change, 0));
			}

			foreach (IPanelAccount account in accounts)
			{
				Assert.Single(SearchJobs(account));
				IPanelAccount read = new WF.CPanelAccount();
				read.Panel.ID = account.Panel.ID;
				read.Panel.Type.ID = panelTypeID;
				Assert.True(wf.GetAccount(read));
				Assert.Equal(Convert.ToString(value), Convert.ToString(panelTypeID == NX8 ? read.Panel.PanelDetails[property].Value : read.Panel.PanelDetails2[property].Value));
				wf.ReleasePanelDetails(read.Panel);
				wf.DeleteAccount(account.Panel.ID);
			}
		}

		/// <summary>
		/// The account window (from the account summary's list) of an account with a job: a changed Panel
		/// phone and Apply save it on the account and as the job's call-out phone.
		/// </summary>
		[Fact]
		public void AccountWindow_ChangedPhoneAndApply_SavesItOnTheAccountAndItsJob()
		{
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			IPanelAccount account = AddAccount(NX8);
			IJob job = AddJob(account, CSPhone);
			IPanelAccounts accounts;
			wf.SearchAccounts(out accounts, ByAccount(account));
			EDUI.frmAccountEdit form = new EDUI.frmAccountEdit(wf, accounts.Single(), accounts, false);
			form.Show();
			Application.DoEvents();
			EDUI.AccountInfoControl info = form.m_ctlPanelEdit.m_PanelTabs.AccountInfoCtl;
			Assert.True(info.txtPanelPhone.Visible);
			info.txtPanelPhone.Text = "127.0.0.1:5061";
			AccountWindowTests.Invoke(info, "Field_Validating", info.txtPanelPhone, new System.ComponentModel.CancelEventArgs());
			AccountWindowTests.Invoke(form.m_ctlPanelEdit, "cmdApply_Click", null, EventArgs.Empty);
			form.Close();		// as the user closes it: the window releases the panel's details
			IJob saved = new WF.CJob();
			saved.ID = job.ID;
			Assert.True(wf.GetJob(saved));	// as the job window opens it
			wf.ReleasePanelDetails(saved.Panel);
			wf.SearchAccounts(out accounts, ByAccount(account));
			wf.DeleteAccount(account.Panel.ID);
			Assert.Equal("127.0.0.1:5061", accounts.Single().PanelPhone);
			Assert.Equal("127.0.0.1:5061", saved.PanelPhone);
		}

		/// <summary>
		/// The batch jobs tab as the account summary opens it for the ticked accounts (BatchJobsMod):
		/// a job template, all accounts but the first ticked, Run Jobs; the run's thread reports its
		/// progress on the tab's tool strip. Once the jobs are completed, Refresh shows it and the Job
		/// Status filter lists the rows by it.
		/// </summary>
		[Fact]
		public void BatchJobs_RunMakesAJobForEachTickedAccount()
		{
			int templateID = AddTemplate(NX8, EntryTime, PROPERTYACTION.GET);
			IPanelAccount[] accounts = { AddAccount(NX8), AddAccount(NX8), AddAccount(NX8) };
			IPanelAccounts listed = new WF.CPanelAccounts();
			foreach (IPanelAccount account in accounts)
			{
				IPanelAccounts found;
				wf.SearchAccounts(out found, ByAccount(account));
				listed.Add(found.Single());
			}

			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			EDUI.modMain.gbl_AcctSearchCriteria = new WF.CSearchCriteria();	// the summary's search (all accounts)
			using (Form form = new Form())
			{
				EDUI.BatchJobs batch = new EDUI.BatchJobs(wf) { Accounts = listed, m_blnLoadFromAcntSum = true, m_DefaultPanelTypeIDFromAcntSum = NX8 };
				form.Controls.Add(batch);
				form.Show();
				DataGridView grid = (DataGridView)Field(batch, "dgvAccounts");
				Assert.Equal(3, grid.Rows.Count);
				ToolStripComboBox templates = (ToolStripComboBox)Field(batch, "tsCboJobTemplate");
				templates.SelectedItem = templates.Items.Cast<IJobTemplate>().Single(t => t.ID == templateID);
				foreach (DataGridViewRow row in grid.Rows)
					row.Cells[0].Value = row.Index > 0;
				RunBatch(batch);

				// What the job service stores once each job is done.
				foreach (IJob job in accounts.Skip(1).Select(a => SearchJobs(a).Single()))
				{
					job.Status = wf.JobStatuses[((int)JOBSTATUS.COMPLETED).ToString()];
					Assert.True(wf.ChangeJobStatus(job));
				}
				((ToolStripButton)Field(batch, "tsbRefresh")).PerformClick();
				Func<string, string[]> rows = status => grid.Rows.Cast<DataGridViewRow>().Where(r => status == null || Convert.ToString(r.Cells[5].Value) == status).Select(r => ((IPanelAccount)r.Cells[0].Tag).AccountNumber).OrderBy(n => n).ToArray();
				string[] ran = accounts.Skip(1).Select(a => a.Panel.AccountNumber).OrderBy(n => n).ToArray();
				Assert.Equal(ran, rows("Completed"));
				ToolStripComboBox status = (ToolStripComboBox)Field(batch, "tsJobStatus");
				status.SelectedItem = "Incomplete";
				Assert.Equal(new[] { accounts[0].Panel.AccountNumber }, rows(null));
				status.SelectedItem = "Completed";
				Assert.Equal(ran, rows(null));
				status.SelectedItem = "All";
				Assert.Equal(3, rows(null).Length);
			}

			foreach (IPanelAccount account in accounts)
			{
				Assert.Equal(account == accounts[0] ? 0 : 1, SearchJobs(account).Count);
				wf.DeleteAccount(account.Panel.ID);
			}
			wf.DeleteJobTemplate(templateID);
		}

		/// <summary>
		/// The same on two AdvisorOne accounts (BatchJobs2, the new model): the tab lists both, the
		/// chosen job template fills the property grid, the entry delay typed there is saved with
		/// each account's job.
		/// </summary>
		[Fact]
		public void BatchJobs2_RunOnAdvisorOneAccounts_SavesTheTypedValue()
		{
			int templateID = AddTemplate(AdvisorOne, "310.1.2", PROPERTYACTION.SET);
			IPanelAccount[] accounts = { AddAccount(AdvisorOne), AddAccount(AdvisorOne) };
			IPanelAccounts listed = new WF.CPanelAccounts();
			foreach (IPanelAccount account in accounts)
			{
				IPanelAccounts found;
				wf.SearchAccounts(out found, ByAccount(account));
				listed.Add(found.Single());
			}

			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			EDUI.modMain.gbl_AcctSearchCriteria = ByAccount(accounts[0]);
			using (Form form = new Form())
			{
				EDUI.BatchJobs2 batch = new EDUI.BatchJobs2(wf) { Accounts = listed, m_blnLoadFromAcntSum = true, m_DefaultPanelTypeIDFromAcntSum = AdvisorOne };
				form.Controls.Add(batch);
				form.Show();
				DataGridView grid = (DataGridView)Field(batch, "dgvAccounts");
				Assert.Equal(accounts.Select(a => a.Panel.AccountNumber).OrderBy(n => n), grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).OrderBy(n => n));
				ToolStripComboBox templates = (ToolStripComboBox)Field(batch, "tsCboJobTemplate");
				templates.SelectedItem = templates.Items.Cast<IJobTemplate>().Single(t => t.ID == templateID);
				DataGridView properties = (DataGridView)Field(batch, "dgvPropOptions");
				DataGridViewRow delay = Assert.Single(properties.Rows.Cast<DataGridViewRow>());
				Assert.Equal("310.1.2", delay.Cells[1].Tag);
				delay.Cells[2].Value = 45;
				foreach (DataGridViewRow row in grid.Rows)
					row.Cells[0].Value = true;
				RunBatch(batch);
			}

			foreach (IPanelAccount account in accounts)
			{
				IJob job = Assert.Single(SearchJobs(account));
				Assert.Equal((int)JOBSTATUS.STARTED, job.Status.ID);
				IPanelAccount read = new WF.CPanelAccount();
				read.Panel.ID = account.Panel.ID;
				read.Panel.Type.ID = AdvisorOne;
				read.Panel.PanelDetails2 = wf.CreatePanelDetails2(AdvisorOne.ToString());
				Assert.True(wf.GetAccount(read));
				Assert.Equal(45, Convert.ToInt32(read.Panel.PanelDetails2["310.1.2"].Value));
				wf.DeleteAccount(account.Panel.ID);
			}
			wf.DeleteJobTemplate(templateID);
		}

		/// <summary>
		/// Save Only on the batch jobs tab of each model for an account with only a plain property
		/// ticked (no security property): the workflow is asked to save that property alone, and no
		/// empty entry goes through the security upload.
		/// </summary>
		[Theory]
		[InlineData(NX8, EntryTime)]
		[InlineData(AdvisorOne, "310.1.2")]
		public void BatchJobs_SaveOnlyWithoutSecurityProperties_SavesOnlyTheTypedProperty(int panelTypeID, string property)
		{
			int templateID = AddTemplate(panelTypeID, property, PROPERTYACTION.SET);
			IPanelAccount account = AddAccount(panelTypeID);
			IPanelAccounts listed;
			wf.SearchAccounts(out listed, ByAccount(account));

			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			EDUI.modMain.gbl_AcctSearchCriteria = ByAccount(account);
			Recorder workflow = new Recorder(wf);
			using (Form form = new Form())
			{
				IPanelAccountWorkflow proxy = (IPanelAccountWorkflow)workflow.GetTransparentProxy();
				UserControl batch = panelTypeID == NX8
					? (UserControl)new EDUI.BatchJobs(proxy) { Accounts = listed, m_blnLoadFromAcntSum = true, m_DefaultPanelTypeIDFromAcntSum = NX8 }
					: new EDUI.BatchJobs2(proxy) { Accounts = listed, m_blnLoadFromAcntSum = true, m_DefaultPanelTypeIDFromAcntSum = AdvisorOne };
				form.Controls.Add(batch);
				form.Show();
				ToolStripComboBox templates = (ToolStripComboBox)Field(batch, "tsCboJobTemplate");
				templates.SelectedItem = templates.Items.Cast<IJobTemplate>().Single(t => t.ID == templateID);
				((DataGridView)Field(batch, "dgvPropOptions")).Rows[0].Cells[2].Value = 45;
				((DataGridView)Field(batch, "dgvAccounts")).Rows[0].Cells[0].Value = true;
				RunBatch(batch, "tsbUpdateOnly_Click");
			}
			wf.DeleteAccount(account.Panel.ID);
			wf.DeleteJobTemplate(templateID);
			Assert.Equal(new[] { new[] { property } }, workflow.Changes);
		}

		/// <summary>The workflow as a screen holds it: each call goes to the workflow; ChangeBatchJobProps's property IDs are noted.</summary>
		private class Recorder : System.Runtime.Remoting.Proxies.RealProxy
		{
			private readonly object target;
			public readonly System.Collections.Generic.List<string[]> Changes = new System.Collections.Generic.List<string[]>();

			public Recorder(object target) : base(typeof(IPanelAccountWorkflow))
			{
				this.target = target;
			}

			public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
			{
				System.Runtime.Remoting.Messaging.IMethodCallMessage call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)message;
				object[] args = call.Args;
				if (call.MethodName == "ChangeBatchJobProps")
					Changes.Add(((ChangePanelProperty[])args[1]).Select(p => p.PropertyID).ToArray());
				try
				{
					return new System.Runtime.Remoting.Messaging.ReturnMessage(call.MethodBase.Invoke(target, args), args, args.Length, call.LogicalCallContext, call);
				}
				catch (TargetInvocationException e)
				{
					return new System.Runtime.Remoting.Messaging.ReturnMessage(e.InnerException, call);
				}
			}
		}

		/// <summary>
		/// The batch jobs tab as frmMain's Batch Jobs handler opens it for the accounts selected in
		/// the account summary, in each model: Close, with the focus in the tab, leaves the main
		/// window with the summary's tab, and Batch Jobs opens and closes again.
		/// </summary>
		[Theory]
		[InlineData(NX8, "BatchJobs")]
		[InlineData(AdvisorOne, "BatchJobs2")]
		public void BatchJobs_CloseLeavesTheMainWindowsOtherTabs(int panelTypeID, string tab)
		{
			IPanelAccount[] accounts = { AddAccount(panelTypeID), AddAccount(panelTypeID) };
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			Assert.True(wf.GetLoginOperator("admin", "admin", out EDUI.modMain.gbl_Operator));
			EDUI.modMain.gbl_AcctSearchCriteria = new WF.CSearchCriteria();
			EDUI.modMain.gbl_MainTabControl = null;
			using (EDUI.frmMain main = EDUI.modMain.fMainForm = new EDUI.frmMain())
			{
				main.Show();
				Func<string> tabs = () => string.Join(",", EDUI.modMain.gbl_MainTabControl.TabPages.Cast<TabPage>().Select(p => p.Name));
				for (int i = 0; i < 2; i++)
				{
					main.mnuViewAccountSummary_Click(null, EventArgs.Empty);
					IPanelAccounts listed = (IPanelAccounts)typeof(EDUI.AccountSummary).GetProperty("Accounts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(EDUI.modMain.ctlAccountSum);
					foreach (DataGridViewRow row in EDUI.modMain.ctlAccountSum.lvAccountSummary.Rows)
						row.Selected = accounts.Any(a => a.Panel.ID == listed[row.Tag.ToString()].Panel.ID);
					main.GetType().GetMethod("mnuBatchJobs_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { null, EventArgs.Empty });
					Assert.Equal("AccountSummary," + tab, tabs());
					Control batch = EDUI.modMain.tabPageBatchJobs.Controls[0];
					Assert.Equal(2, ((DataGridView)Field(batch, "dgvAccounts")).Rows.Count);
					((Control)Field(batch, "dgvAccounts")).Focus();
					((ToolStripButton)Field(batch, "tsbClose")).PerformClick();
					Application.DoEvents();
					Assert.Equal("AccountSummary", tabs());
				}
			}
			EDUI.modMain.gbl_MainTabControl = null;
			foreach (IPanelAccount account in accounts)
				wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>
		/// The job template editor that frmMain's Job Templates handler opens (a Lite-gated menu), in
		/// each model: a click on a property's Download box (mouse down, up and click, as Mono's grid
		/// takes it) ticks that row and enables Apply, which saves the property for download.
		/// </summary>
		[Theory]
		[InlineData(NX8, new[] { 0, 0, 0, 0 }, EntryTime)]
		[InlineData(AdvisorOne, new[] { 0, 0 }, "310.1.1")]
		public void JobTemplateEditor_ClickOnACheckBoxEnablesApplyWhichSavesIt(int panelTypeID, int[] treePath, string property)
		{
			int templateID = EditNewTemplate(panelTypeID, null, editor =>
			{
				Control details = (Control)Field(editor, "ctlJobDetails");
				TreeView tree = details.Controls.OfType<TreeView>().Single();
				TreeNode node = tree.Nodes[treePath[0]];
				foreach (int i in treePath.Skip(1))
					node = node.Nodes[i];
				tree.SelectedNode = node;
				DataGridView sheet = (DataGridView)details.Controls.OfType<Control>().Single(c => c.Controls.OfType<DataGridView>().Any()).Controls[0];
				Button apply = (Button)Field(editor, "cmdApply");
				Assert.False(apply.Enabled);
				// The first property's Download box: the 13-pixel glyph at the left of the cell's content.
				Rectangle cell = sheet.GetCellDisplayRectangle(1, 1, false), box = sheet[1, 1].ContentBounds;
				MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + box.X + 6, cell.Y + box.Y + box.Height / 2, 0);
				foreach (string mouse in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
					typeof(DataGridView).GetMethod(mouse, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sheet, new object[] { click });
				Assert.Equal(new object[] { false, true }, new[] { sheet[0, 1].Value, sheet[1, 1].Value });
				Assert.True(apply.Enabled);
			});
			IJobTemplate saved = wf.GetJobTemplates(panelTypeID).Single(t => t.ID == templateID);
			wf.GetJobTemplate(saved, wf.IsPDO2(panelTypeID));
			IJobDetail detail = Assert.Single(saved.Details);
			Assert.Equal(new object[] { property, PROPERTYACTION.SET }, new object[] { detail.PropertyID, detail.PropertyAction });
			wf.DeleteJobTemplate(templateID);
		}

		/// <summary>
		/// The same editor in each model: a description typed into the box is what Apply saves on
		/// the template.
		/// </summary>
		[Theory]
		[InlineData(NX8)]
		[InlineData(AdvisorOne)]
		public void JobTemplateEditor_ApplySavesTheEditedDescription(int panelTypeID)
		{
			int templateID = EditNewTemplate(panelTypeID, "before", editor =>
			{
				((TextBox)Field(editor, "txtDescription")).Text = "after";
				Assert.True(((Button)Field(editor, "cmdApply")).Enabled);
			});
			Assert.Equal("after", wf.GetJobTemplates(panelTypeID).Single(t => t.ID == templateID).Description);
			wf.DeleteJobTemplate(templateID);
		}

		/// <summary>Adds a job template of the panel type under a new name, with the one property and action; returns its ID.</summary>
		private int AddTemplate(int panelTypeID, string property, PROPERTYACTION action)
		{
			IJobTemplate template = new WF.CJobTemplate();
			template.Name = "J" + Guid.NewGuid().ToString("N").Substring(0, 9);
			template.PanelTypeID = panelTypeID;
			template.Details = new WF.CJobDetails();
			template.Details.Add(new WF.CJobDetail(0, property, action));
			return wf.AddJobTemplate(template);
		}

		/// <summary>
		/// Makes a template of the model (with the description, if one is given), opens the job
		/// template editor from frmMain's Job Templates handler, selects the template, lets edit act
		/// on the editor as a user, presses Apply and closes the editor; returns the template's ID.
		/// </summary>
		private int EditNewTemplate(int panelTypeID, string description, Action<Form> edit)
		{
			IJobTemplate template = new WF.CJobTemplate();
			template.Name = "J" + Guid.NewGuid().ToString("N").Substring(0, 9);
			if (description != null)
				template.Description = description;
			template.PanelTypeID = panelTypeID;
			template.Details = new WF.CJobDetails();
			int templateID = wf.AddJobTemplate(template);
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			Assert.True(wf.GetLoginOperator("admin", "admin", out EDUI.modMain.gbl_Operator));
			Exception failed = null;
			using (EDUI.frmMain main = EDUI.modMain.fMainForm = new EDUI.frmMain())
			{
				main.CreatePanelMenus(wf.PanelDefinitions2);
				main.CreatePanelMenus(wf.PanelDefinitions);
				ToolStripItem item = main.mnuSetupTemplateJob.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == (wf.IsPDO2(panelTypeID) ? "AdvisorOne" : "NX-8"));
				System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 200 };
				user.Tick += (s, e) =>
				{
					Form editor = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name.StartsWith("frmEditJobTemplate"));
					if (editor == null)
						return;
					user.Stop();
					try
					{
						ComboBox templates = (ComboBox)Field(editor, "cboJobTemplates");
						templates.SelectedItem = templates.Items.Cast<IJobTemplate>().Single(t => t.ID == templateID);
						edit(editor);
						((Button)Field(editor, "cmdApply")).PerformClick();
					}
					catch (Exception ex)
					{
						failed = ex;
					}
					editor.Close();
				};
				user.Start();
				main.GetType().GetMethod("JobTemplates_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { item, EventArgs.Empty });
			}
			Assert.Null(failed);
			return templateID;
		}

		/// <summary>
		/// The batch jobs tab's Run, as its button runs it, until the run's thread ends. Meanwhile a
		/// comm server whose network channel takes anyone's jobs is registered, as one registers at its
		/// logon, so the first job (on an unassigned channel, the tab's default) shows no "will not
		/// process" warning on the run's thread (Mono's forms on two threads race).
		/// </summary>
		private static void RunBatch(UserControl batch, string button = "tsbRun_Click")
		{
			E3Load.GlobalLoad load = new E3Load.GlobalLoad();
			load.RegisterCommServer("localhost", "JobJobsTests", "JobJobsTests", 2, "AnyOne");
			try
			{
				batch.GetType().GetMethod(button, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(batch, new object[] { null, EventArgs.Empty });
				Thread run = (Thread)Field(batch, "JobThread");
				for (DateTime end = DateTime.Now.AddSeconds(60); run.IsAlive; Application.DoEvents())
					Assert.True(DateTime.Now < end, "The run still waits (a message box on its thread?)");
			}
			finally
			{
				load.UnregisterCommServer("localhost", "JobJobsTests", "JobJobsTests");
			}
		}

		private static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		[Fact]
		public void JobHistory_KeepsTheValuesACompletedJobRead_DeleteRemovesIt()
		{
			IPanelAccount account = AddAccount(NX8);
			IJob job = AddJob(account, CSPhone, EntryTime);
			// What the job service's loader saves from the panel, then the job's final status.
			wf.ServerE3TransServer.ChangePanel(wf.DBConnect, PanelOptionType.PanelPropertyValueType, account.Panel.ID,
				new[] { new ChangePanelProperty(CSPhone, PanelDataType.PropertyValue, "5551212"), new ChangePanelProperty(EntryTime, PanelDataType.PropertyValue, (byte)45) });
			job.Status = wf.JobStatuses[((int)JOBSTATUS.COMPLETED).ToString()];
			Assert.True(wf.ChangeJobStatus(job));
			// A later job changes the panel; the history keeps what this job read.
			wf.ServerE3TransServer.ChangePanel(wf.DBConnect, PanelOptionType.PanelPropertyValueType, account.Panel.ID,
				new[] { new ChangePanelProperty(CSPhone, PanelDataType.PropertyValue, "5559999") });

			IJobHistories histories = new WF.CJobHistories();
			wf.GetJobHistories(account.Panel.ID, histories);
			Assert.Equal(job.ID, Assert.Single(histories).PKID);
			IJobHistoriesData data = new WF.CHistoriesData();
			wf.GetJobHistData(job.ID, data);
			Assert.Equal(new object[] { (byte)45, "5551212" }, data.OrderBy(d => d.PropStringID).Select(d => d.HistoryValue));
			IJobHistPropertiesData propertyHistory = new WF.CJobHistPropertiesData();
			wf.GetJobHistPropData(account.Panel.ID, CSPhone, propertyHistory);
			Assert.Equal("5551212", Assert.Single(propertyHistory).HistoryValue);

			Assert.True(wf.DeleteJobHistory(job.ID));
			histories = new WF.CJobHistories();
			wf.GetJobHistories(account.Panel.ID, histories);
			Assert.Empty(histories);
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>Account Summary > Job History, Show Properties of a completed job that read a yes/no value (the chime), a zone type and a number; Property History of the zone type.</summary>
		[Fact]
		public void JobHistory_ShowPropertiesListsTheYesNoValueAndTheZoneTypeByName()
		{
			IPanelAccount account = AddAccount(NX8);
			IJob job = AddJob(account, "125.1.2", "125.2(0).2", EntryTime);
			wf.ServerE3TransServer.ChangePanel(wf.DBConnect, PanelOptionType.PanelPropertyValueType, account.Panel.ID,
				new[] { new ChangePanelProperty("125.1.2", PanelDataType.PropertyValue, true), new ChangePanelProperty("125.2(0).2", PanelDataType.PropertyValue, (byte)1),
					new ChangePanelProperty(EntryTime, PanelDataType.PropertyValue, (byte)45) });
			job.Status = wf.JobStatuses[((int)JOBSTATUS.COMPLETED).ToString()];
			Assert.True(wf.ChangeJobStatus(job));
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			Assert.True(wf.GetLoginOperator("admin", "admin", out EDUI.modMain.gbl_Operator));
			EDUI.modMain.gbl_AcctSearchCriteria = ByAccount(account);
			EDUI.modMain.gbl_MainTabControl = null;
			using (EDUI.frmMain main = EDUI.modMain.fMainForm = new EDUI.frmMain())
			{
				main.Show();
				main.mnuViewAccountSummary_Click(null, EventArgs.Empty);
				EDUI.modMain.ctlAccountSum.lvAccountSummary.Rows[0].Selected = true;
				typeof(EDUI.AccountSummary).GetMethod("tsmJobHistory_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(EDUI.modMain.ctlAccountSum, new object[] { null, EventArgs.Empty });
				Application.DoEvents();
				EDUI.ctlJobHistory history = EDUI.modMain.g_ctlJobHistory;
				for (int i = 0; i < 2; i++)		// the second time: the panel details of the first were given back
				{
					history.dgvJobHistory.Rows[0].Selected = true;
					history.tsbGetProperties.PerformClick();
					Assert.Equal(new[] { "125.1.1.1=45", "125.1.2=Yes", "125.2(0).2=Entry/Exit" }, history.dgvPropertyHistory.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value).OrderBy(s => s));
					history.dgvPropertyHistory.CurrentCell = history.dgvPropertyHistory.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Tag == "125.2(0).2").Cells[0];
					history.tsbPropHistory.PerformClick();
					Assert.Equal("Entry/Exit", Assert.Single(history.dgvDataHistory.Rows.Cast<DataGridViewRow>()).Cells[1].Value);
					history.tsbBack.PerformClick();
					history.tsbBack.PerformClick();
				}
			}
			EDUI.modMain.gbl_MainTabControl = null;
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>
		/// The account screen's live connection (PanelEditControl): the communicator connects to the
		/// stand-in NX-8 asking for the account number property, reads the screen's entry time, writes
		/// a changed one and hangs up.
		/// </summary>
		[Fact]
		public void LiveConnection_ReadsAndWritesTheScreensValue_HangsUp()
		{
			using (NXPanelStandIn panel = new NXPanelStandIn(0))
			{
				panel.Eeprom(NXPanelStandIn.PanelDevice)[0x170] = 30;	// entry time 1 in the device map
				panel.Start();
				E4CommServer.EDUICommunicator communicator = new E4CommServer.EDUICommunicator(new CDeviceMapLoader(), Guid.Empty.ToString());
				RemotingJobServer.JobData completed = null;
				AutoResetEvent completedEvent = new AutoResetEvent(false);
				communicator.CompletedJob += data => { completed = data; completedEvent.Set(); };
				CommunicatorSetting setting = new CommunicatorSetting();
				setting.Guid = Guid.Empty.ToString();
				setting.DevSessionType = "DeviceLib.DevTCPSession";
				setting.SessionSettings = new DevSessionSettings();
				setting.SessionSettings.PortStateIsOpen = true;
				Assert.True(communicator.Initialize(@"SOFTWARE\BRIVIREN Enterprise\E4CommServer", setting));

				CPanelSessionSettings session = new CPanelSessionSettings();
				session.HowToCallID = 2;
				session.PanelAccessCode = "12345678";
				session.PanelID.AccountExtension = "";
				session.PanelID.AccountNumber = "1234";
				session.PanelID.Type.ID = NX8.ToString();
				session.PhoneNumber = "127.0.0.1:" + panel.Port;
				session.StayOnline = true;
				session.SupportedOEMCodes = new int[] { 0 };
				string accountProperty = wf.PropertyAliases[PROPERTY_ALIAS.ACCOUNTNUMBER, new WF.CPanelType { ID = NX8 }].PropID;
				Assert.True(communicator.Connect(session, accountProperty));
				Assert.True(communicator.IsConnected);

				completedEvent.Reset();
				communicator.DoJob(new RemotingJobServer.JobData(new JobSettings(session).RawData,
					new[] { new RemotingJobServer.JobDetail(EntryTime, RemotingJobServer.PROPERTYACTION.GET, null) }));
				Assert.True(completedEvent.WaitOne(60000));
				Assert.Equal("30", Convert.ToString(completed.Details.Single(d => d.id == EntryTime).value));

				// The user writes once the read value shows: the read's thread has ended by then (a job
				// sent while it ends has that thread report its job a second time).
				Thread.Sleep(500);
				communicator.DoJob(new RemotingJobServer.JobData(new JobSettings(session).RawData,
					new[] { new RemotingJobServer.JobDetail(EntryTime, RemotingJobServer.PROPERTYACTION.SET, (byte)45) }));
				Assert.True(completedEvent.WaitOne(60000));
				Assert.Equal(45, panel.Eeprom(NXPanelStandIn.PanelDevice)[0x170]);

				// The communicator drops the job's processor after reporting the job; the user hangs up later.
				Thread.Sleep(2000);
				communicator.Disconnect();
				Assert.False(communicator.IsConnected);
			}
		}
	}
}
