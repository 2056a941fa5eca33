using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AdvisorOnePanel;
using BridaFen.Enterprise.Downloader.Server;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Panels.Session;
using CommonObjects;
using DeviceMap.Loader;
using DLPanel;
using E4CommServer;
using EDUIWorkflowInterfaces;
using Microsoft.Win32;
using Xunit;
using WF = __UIWorkFlow;

namespace Enterprise.Tests
{
	/// <summary>
	/// Concord 4 (DL) and AdvisorOne (CA) call-out jobs made through the workflow (001), queued by
	/// the job service (007, in this process on port 51001) and run by a comm server's communicator
	/// (010) on the stand-ins (stubs/DLPanel, stubs/AdvisorOnePanel), found by its recognition.
	/// </summary>
	[Collection("Registry")]
	public class CalloutFamilyTests : IClassFixture<CalloutFamilyTests.Service>
	{
		public class Service : JobServiceFixture
		{
			public Service() : base(51001) { }
		}

		private const int Concord4 = 70, AdvisorOne = 310;
		private readonly JobServiceFixture m_Service;
		private readonly WF.__UIWorkFlow wf;

		public CalloutFamilyTests(Service service)
		{
			m_Service = service;
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\BRIVIREN Enterprise"))
				key.SetValue("Panels", JobJobsTests.DefinitionFolder());
			wf = WF.__UIWorkFlow.Instance;
			wf.DBConnect = "localhost";
			IOperator op;
			Assert.True(wf.GetLoginOperator("admin", "admin", out op));
		}

		/// <summary>
		/// An account of this type whose panel is the stand-in at this port, and its job of the
		/// properties. An AdvisorOne account holds the dealer PIN the loader gives the job (user 3's code).
		/// </summary>
		private IJob AddJob(int panelTypeID, string accountNumber, int port, params object[] propertiesAndValues)
		{
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = panelTypeID;
			account.Panel.Type.CultureCode = "en-US";
			account.Panel.Type.Revision = "1.0";
			account.Panel.AccountNumber = accountNumber;
			account.DownloaderCode = "12345678";
			account.DealerCode = "1234";
			account.CreatedBy = "admin";
			account.CreationDate = DateTime.Now;
			account.PanelPhone = "127.0.0.1:" + port;
			account.Customer.ID = 0;
			Assert.True(wf.AddAccount(wf.GetPanelTemplateDefaultID(panelTypeID), account) > 0);
			return AddJob(account.Panel, account.PanelPhone, panelTypeID == AdvisorOne ? "1234" : null, propertiesAndValues);
		}

		/// <summary>
		/// A job of the account's properties (property, value, ...), made after the account window's
		/// Apply of the values entered (and of the dealer PIN, when given): a property with a value is
		/// written, one without is read, and the job's to-do type is found by name as the New Job
		/// dialog finds it (Upload, Download, or Merge for both).
		/// </summary>
		private IJob AddJob(IPanel panel, string phone, string dealerPin, params object[] propertiesAndValues)
		{
			int panelTypeID = panel.Type.ID;
			// What the account window's Apply does with the values entered.
			IPanelAccount edit = new WF.CPanelAccount();
			edit.Panel.ID = panel.ID;
			edit.Panel.Type.ID = panelTypeID;
			Assert.True(wf.GetAccount(edit));
			if (dealerPin != null)
				edit.Panel.PanelDetails2["310.2(2).2"].Value = dealerPin;
			for (int i = 0; i < propertiesAndValues.Length; i += 2)
				if (propertiesAndValues[i + 1] == null)
					continue;
				else if (panelTypeID == AdvisorOne)
					edit.Panel.PanelDetails2[(string)propertiesAndValues[i]].Value = propertiesAndValues[i + 1];
				else
					edit.Panel.PanelDetails[(string)propertiesAndValues[i]].Value = propertiesAndValues[i + 1];
			Assert.True(wf.ChangeAccount(edit));
			wf.ReleasePanelDetails(edit.Panel);

			IJob job = new WF.CJob();
			job.Panel = panel;
			job.PanelSecurity = new WF.CPanelSecurity();
			job.HowToCallID = HowToCall.IpCall;
			job.Status = wf.JobStatuses[((int)JOBSTATUS.STARTED).ToString()];
			job.StartTime = DateTime.Now.AddMinutes(-1);
			job.StopTime = DateTime.Now.AddDays(1);
			job.Owner = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
			job.PanelPhone = phone;
			job.Details = new WF.CJobDetails();
			for (int i = 0; i < propertiesAndValues.Length; i += 2)
				job.Details.Add(new WF.CJobDetail(0, (string)propertiesAndValues[i], propertiesAndValues[i + 1] == null ? PROPERTYACTION.GET : PROPERTYACTION.SET));
			bool upload = job.Details.Cast<IJobDetail>().Any(d => d.PropertyAction == PROPERTYACTION.GET);
			bool download = job.Details.Cast<IJobDetail>().Any(d => d.PropertyAction == PROPERTYACTION.SET);
			job.TypeID = wf.JobToDoTypes.Cast<ILookupString>().First(t => t.Name.Contains(upload && download ? "Merge" : (download ? "Download" : "Upload"))).ID;
			if (wf.IsPDO2(job.Panel))
				job.Panel.PanelDetails2 = wf.CreatePanelDetails2(panelTypeID.ToString());
			job.ID = wf.AddJob(job);
			Assert.True(job.ID > 0);
			return job;
		}

		/// <summary>
		/// Runs the job on a communicator of its owner until the workflow's job list shows it
		/// completed; gives the account's uploaded value of the property then. The account is deleted
		/// after its last job.
		/// </summary>
		private object Run(IJob job, string property, bool last = true)
		{
			try
			{
				Assert.Equal((int)JOBSTATUS.COMPLETED, Ended(job, job.Owner).Status.ID);
				// The comm server reports the status before the job service has saved the values.
				object value = Uploaded(job, property);
				for (int i = 0; i < 100 && job.Details.Cast<IJobDetail>().Any(d => d.PropertyAction == PROPERTYACTION.GET && d.PropertyID == property) && string.IsNullOrEmpty(Convert.ToString(value)); i++, Thread.Sleep(100))
					value = Uploaded(job, property);
				return value;
			}
			finally
			{
				if (last)
					wf.DeleteAccount(job.Panel.ID);
			}
		}

		private object Uploaded(IJob job, string property)
		{
			if (!wf.IsPDO2(job.Panel))
			{
				DataSet ds = new E3TransServer().GetPanelWithDataType("localhost", job.Panel.ID, PanelDataType.Saved);
				return ds.Tables.Cast<DataTable>().Skip(1).SelectMany(t => t.Rows.Cast<DataRow>()).Single(r => Convert.ToString(r[1]) == property)["UploadedValue"];
			}
			IPanelAccount read = new WF.CPanelAccount();
			read.Panel.ID = job.Panel.ID;
			read.Panel.Type.ID = job.Panel.Type.ID;
			Assert.True(wf.GetAccount(read));
			object value = read.Panel.PanelDetails2[property].UploadedValue;
			wf.ReleasePanelDetails(read.Panel);
			return value;
		}

		private static string Number()
		{
			return new Random().Next(100000, 999999).ToString();
		}

		/// <summary>
		/// An account made as New Account saves it with a blank Version (the type's revision) and the
		/// code entered; the New Job dialog (cmdNewJob_Click: frmJobEdit, frmJobEdit2 for AdvisorOne) at
		/// its defaults adds the type's first template as a job that names no server; the job service
		/// hands it to a comm server of its owner, and it ends as the stand-in answers.
		/// </summary>
		[Theory]
		[InlineData(Concord4, "12345678", (int)JOBSTATUS.COMPLETED)]
		[InlineData(Concord4, "87654321", (int)JOBSTATUS.FAILEDPREREQUISITES)]		// a code the panel refuses: Failed
		[InlineData(AdvisorOne, "12345678", (int)JOBSTATUS.COMPLETED)]
		public void NewJobDialogDefaults_JobIsRunAndEnds(int panelTypeID, string code, int status)
		{
			using (DLPanelStandIn c4 = panelTypeID == Concord4 ? new DLPanelStandIn(51014) : null)
			using (AdvisorOneStandIn a1 = panelTypeID == AdvisorOne ? new AdvisorOneStandIn(51015) : null)
			{
				string number = Number();
				if (c4 != null) { c4.AccountNumber = number; c4.Start(); }
				if (a1 != null) { a1.AccountNumber = number; a1.Start(); }
				IPanelAccount account = new WF.CPanelAccount();
				account.Panel.Type.ID = panelTypeID;
				account.Panel.Type.CultureCode = "en-US";
				account.Panel.Type.Revision = wf.PanelTypes[panelTypeID.ToString()].Revision;
				account.Panel.AccountNumber = number;
				account.DownloaderCode = code;
				account.CreatedBy = "admin";
				account.CreationDate = DateTime.Now;
				account.PanelPhone = "127.0.0.1:" + (c4 != null ? c4.Port : a1.Port);
				account.Customer.ID = 0;
				Assert.True(wf.AddAccount(wf.GetPanelTemplateDefaultID(panelTypeID), account) > 0);
				IPanelAccount listed = null;
				try
				{
					if (panelTypeID == AdvisorOne)
					{
						IPanelAccount edit = Listed(number);
						edit.Panel.PanelDetails2 = wf.CreatePanelDetails2(panelTypeID.ToString());
						Assert.True(wf.GetAccount(edit));
						edit.Panel.PanelDetails2["310.2(2).2"].Value = "1234";
						Assert.True(wf.ChangeAccount(edit));
					}
					listed = Listed(number);
					Assert.Equal(account.Panel.Type.Revision, listed.Panel.Type.Revision);
					using (JobEdit.frmJobEdit form = wf.IsPDO2(listed.Panel) ? new JobEdit2.frmJobEdit2(wf, listed, null) : new JobEdit.frmJobEdit(wf, listed, null))
					{
						form.Show();
						((Button)form.AcceptButton).PerformClick();
					}
					IJob job = Ended(Assert.Single(Jobs(number)), "admin");
					Assert.Equal(status, job.Status.ID);
				}
				finally
				{
					wf.DeleteAccount(account.Panel.ID);
				}
			}
		}

		private IPanelAccount Listed(string number)
		{
			ISearchCriteria criteria = new WF.CSearchCriteria();
			criteria.SearchIDs = ((int)ACCOUNT_FIELD.ACCOUNT_NUMBER).ToString();
			criteria.LookFor = number;
			IPanelAccounts accounts;
			wf.SearchAccounts(out accounts, criteria);
			return accounts.Single();
		}

		private IJobs Jobs(string number)
		{
			IJobs jobs;
			ISearchCriteria criteria = new WF.CSearchCriteria();
			criteria.SearchIDs = ((int)ACCOUNT_FIELD.ACCOUNT_NUMBER).ToString();
			criteria.LookFor = number;
			criteria.MaxRecords = 1000;
			wf.SearchJobs(out jobs, criteria);
			return jobs;
		}

		/// <summary>Runs a communicator of the owner until the workflow's job list shows the job ended.</summary>
		private IJob Ended(IJob job, string owner)
		{
			CommunicatorSetting setting = new CommunicatorSetting();
			setting.Guid = Guid.NewGuid().ToString().ToUpper();
			setting.DevSessionType = "DeviceLib.DevTCPSession";
			setting.JobServer = "localhost";
			setting.JobServerPort = m_Service.Port;
			setting.AllowCallout = true;
			setting.SessionSettings = new DevSessionSettings();
			setting.SessionSettings.PortStateIsOpen = true;
			setting.SessionSettings.Users = new[] { owner };
			using (Communicator communicator = new Communicator(new CDeviceMapLoader(), setting.Guid))
			{
				communicator.Initialize(@"Software\BRIVIREN Enterprise\E4CommServer", setting);
				for (int i = 0; i < 600 && new[] { 1, 2, 3, 10 }.Contains(job.Status.ID); i++, Thread.Sleep(100))
					job = Jobs(job.Panel.AccountNumber).Single(j => j.ID == job.ID);
			}
			return job;
		}

		[Fact]
		public void ConcordUpload_ReadsTheEntryDelay()
		{
			using (DLPanelStandIn panel = new DLPanelStandIn(51010))
			{
				panel.AccountNumber = Number();
				panel[0x20] = 25;
				panel.Start();
				object value = Run(AddJob(Concord4, panel.AccountNumber, panel.Port, "70.1100", null), "70.1100");
				Assert.Equal("25", Convert.ToString(value));
			}
		}

		[Fact]
		public void ConcordDownload_WritesTheExitDelay()
		{
			using (DLPanelStandIn panel = new DLPanelStandIn(51011))
			{
				panel.AccountNumber = Number();
				panel.Start();
				Run(AddJob(Concord4, panel.AccountNumber, panel.Port, "70.1110", (byte)45), "70.1110");
				Assert.Equal(45, panel[0x21]);
			}
		}

		[Fact]
		public void AdvisorOneUpload_ReadsAUser()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(51012))
			{
				panel.AccountNumber = Number();
				panel.Users[2] = new[] { "Bob", "2222" };
				panel.Start();
				object value = Run(AddJob(AdvisorOne, panel.AccountNumber, panel.Port, "310.2(1).1", null), "310.2(1).1");
				Assert.Equal("Bob", Convert.ToString(value));
			}
		}

		/// <summary>
		/// A job that writes a user and reads the entry delay and the firmware is a Merge: the
		/// stand-in holds the user written, and the account stores what the job read.
		/// </summary>
		[Fact]
		public void AdvisorOneMerge_WritesAUserAndStoresWhatItReads()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(51013))
			{
				panel.AccountNumber = Number();
				panel.Users[2] = new[] { "Bob", "2222" };
				panel.SystemOptions["EntryDelay"] = 35;
				panel.Start();
				IJob job = AddJob(AdvisorOne, panel.AccountNumber, panel.Port, "310.2(1).1", "Carol", "310.1.2", null, "310.1.6", null);
				Assert.Equal("Merge", wf.JobToDoTypes[job.TypeID.ToString()].Name);
				Assert.Equal("35", Convert.ToString(Run(job, "310.1.2", false)));
				Assert.Equal(panel.Version, Convert.ToString(Uploaded(job, "310.1.6")));
				Assert.Equal("Carol", panel.Users[2][0]);
				wf.DeleteAccount(job.Panel.ID);
			}
		}

		/// <summary>
		/// An upload (the dealer PIN), a download of the site name and the exit delay, and an upload
		/// of the system options, on one AdvisorOne account: each job logs in with the PIN read back,
		/// and the options the download did not write stay as the panel held them.
		/// </summary>
		[Fact]
		public void AdvisorOneDownload_KeepsTheOtherSystemOptions()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(51014))
			{
				panel.AccountNumber = Number();
				panel.SystemOptions["EntryDelay"] = 25;
				panel.Start();
				IJob upload = AddJob(AdvisorOne, panel.AccountNumber, panel.Port, "310.2(2).2", null);
				Assert.Equal("1234", Convert.ToString(Run(upload, "310.2(2).2", false)));
				Run(AddJob(upload.Panel, upload.PanelPhone, null, "310.1.1", "Office", "310.1.3", 45), "310.1.1", false);
				IJob last = AddJob(upload.Panel, upload.PanelPhone, null, "310.1.1", null, "310.1.2", null, "310.1.3", null, "310.1.8", null);
				Assert.Equal("Office", Convert.ToString(Run(last, "310.1.1", false)));
				Assert.Equal(new[] { "45", "25", panel.AccountNumber }, new[] { "310.1.3", "310.1.2", "310.1.8" }.Select(p => Convert.ToString(Uploaded(last, p))));
				wf.DeleteAccount(last.Panel.ID);
			}
		}
	}
}
