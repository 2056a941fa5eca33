using System;
using System.Data;
using System.Linq;
using System.Threading;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Server;
using CommonObjects;
using DeviceMap.Loader;
using E3Job;
using E4CommServer;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Microsoft.Win32;
using NXPanel;
using RemotingJobServer;
using Xunit;
using WF = __UIWorkFlow;

namespace Enterprise.Tests
{
	/// <summary>The NX jobs' job service (007) in this process on port 52010, as the README's services.</summary>
	public class NXJobService : IDisposable
	{
		public const int Port = 52010;

		public NXJobService()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\TorriTec\EDJobServer\Callout"))
				key.SetValue("Database1", "localhost");
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\TorriTec\EDJobServer"))
				key.SetValue("Port", Port);
			E3JobManager.StartManager();
		}

		public void Dispose()
		{
			E3JobManager.StopManager();
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\TorriTec\EDJobServer"))
				key.DeleteValue("Port", false);
		}
	}

	/// <summary>
	/// NX-8 jobs through the program's chain: an account and its job made with the workflow (001) as
	/// EDUI makes them, the job service, the comm server (010) and the stand-in NX-8 (stubs/NXPanel).
	/// </summary>
	[Collection("Registry")]
	public class NXJobTests : IClassFixture<NXJobService>, IDisposable
	{
		private const int NX8 = 125;
		private const string Code = "125.5", ZoneName = "125.2(2).1", ZoneType = "125.2(2).2", Bypass = "125.2(2).3", Chime = "125.1.2", EntryTime = "125.1.1.1";
		private const string PanelCode = "24681357";
		private readonly WF.__UIWorkFlow wf;
		private readonly string m_Account = new Random().Next(100000, 999999).ToString();
		private int m_PanelID;

		public NXJobTests()
		{
			new JobJobsTests();		// sets the README's registry values and logs in as the administrator
			wf = WF.__UIWorkFlow.Instance;
		}

		public void Dispose()
		{
			if (m_PanelID > 0)
				wf.DeleteAccount(m_PanelID);
		}

		/// <summary>An NX-848 module's stored RF keypad identifier is the same after a load and a save.</summary>
		[Fact]
		public void NX848Module_KeypadIdentifier_IsKeptOverLoadAndSave()
		{
			var parser = BridaFen.Enterprise.Downloader.Jobs.JobParser.JobParserFactory.CreateModuleJobParser("240");
			var props = new JobProperties("4", "240");
			props.Add(new JobProperty("4.240.1160(0).210", "123456-654321", RemotingJobServer.PROPERTYACTION.SET));
			parser.JobProperties = props;
			parser.ConvertDatabaseValuesToProperties();
			parser.ConvertPropertiesToDatabaseValues();
			Assert.Equal("123456-654321", props["4.240.1160(0).210"].Value);
		}

		/// <summary>
		/// An NX-8 account whose Codes tab got this downloader code, and its upload job (of the entry
		/// time, or of a job template's details), as EDUI saves them.
		/// </summary>
		private IPanelAccount AddAccountAndJob(string code, string owner, int port, IJobDetails details)
		{
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = NX8;
			account.Panel.Type.CultureCode = "en-US";
			account.Panel.Type.Revision = "1.0";
			account.Panel.AccountNumber = m_Account;
			account.CreatedBy = "admin";
			account.CreationDate = DateTime.Now;
			account.PanelPhone = "127.0.0.1:" + port;
			account.Customer.ID = 0;
			Assert.True((m_PanelID = wf.AddAccount(wf.GetPanelTemplateDefaultID(NX8), account)) > 0);
			account.Panel.PanelDetails = wf.CreatePanelDetails(NX8.ToString());
			Assert.True(wf.GetAccount(account));
			account.Panel.PanelDetails[Code].Value = code;
			account.Panel.PanelDetails[EntryTime].Value = (byte)45;
			Assert.True(wf.ChangeAccount(account));
			wf.ReleasePanelDetails(account.Panel);
			AddJob(account, owner, details);
			return account;
		}

		private void AddJob(IPanelAccount account, string owner, IJobDetails details)
		{
			IJob job = new WF.CJob();
			job.Panel = account.Panel;
			job.PanelSecurity = new WF.CPanelSecurity();
			job.HowToCallID = HowToCall.IpCall;
			job.TypeID = 1;
			job.Status = wf.JobStatuses[((int)EDUIWorkflowInterfaces.JOBSTATUS.STARTED).ToString()];
			job.StartTime = DateTime.Now.AddMinutes(-1);
			job.StopTime = DateTime.Now.AddDays(1);
			job.Owner = owner;
			job.PanelPhone = account.PanelPhone;
			job.Details = details;
			if (details == null)
			{
				job.Details = new WF.CJobDetails();
				job.Details.Add(new WF.CJobDetail(0, EntryTime, EDUIWorkflowInterfaces.PROPERTYACTION.GET));
			}
			Assert.True(wf.AddJob(job) > 0);
		}

		/// <summary>
		/// Runs the account's job (after firstJob, if given) on a comm server logged on for its owner; the
		/// job's history entry, once the stand-in, which is then handed to panelAfterJob, has been called.
		/// </summary>
		private IJobHistory RunJob(string code, IJobDetails details = null, Action<NXPanelStandIn> panelAfterJob = null, IJobDetails firstJob = null)
		{
			string owner = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
			using (NXPanelStandIn panel = new NXPanelStandIn(52011))
			{
				panel.DownloaderCode = PanelCode;
				panel.AccountNumber = m_Account;
				panel.Eeprom(NXPanelStandIn.PanelDevice)[0x170] = 20;		// partition 1's entry and exit time
				panel.Eeprom(NXPanelStandIn.PanelDevice)[0x171] = 40;
				panel.Start();
				IPanelAccount account = AddAccountAndJob(code, owner, panel.Port, firstJob ?? details);
				CommunicatorSetting setting = new CommunicatorSetting();
				setting.Guid = Guid.NewGuid().ToString().ToUpper();
				setting.DevSessionType = "DeviceLib.DevTCPSession";
				setting.JobServer = "localhost";
				setting.JobServerPort = NXJobService.Port;
				setting.AllowCallout = true;
				setting.SessionSettings = new DevSessionSettings();
				setting.SessionSettings.PortStateIsOpen = true;
				setting.SessionSettings.Users = new[] { owner };
				IJobHistories histories = new WF.CJobHistories();
				using (Communicator communicator = new Communicator(new CDeviceMapLoader(), setting.Guid))
				{
					communicator.Initialize(@"Software\BRIVIREN Enterprise\E4CommServer", setting);
					for (int jobs = 1; jobs <= (firstJob == null ? 1 : 2); jobs++)
					{
						if (jobs == 2)
							AddJob(account, owner, details);
						for (int i = 0; i < 300 && histories.Count < jobs; i++, Thread.Sleep(200))
							wf.GetJobHistories(account.Panel.ID, histories = new WF.CJobHistories());
					}
				}
				panelAfterJob?.Invoke(panel);
				Assert.Equal(firstJob == null ? 1 : 2, histories.Count);
				return histories.OrderBy(h => h.PKID).Last();
			}
		}

		/// <summary>
		/// The job's history values, at least this many: the job service saves them with the status the
		/// comm server reports and again, deleted and written anew, once it has stored what the job read.
		/// </summary>
		private IJobHistoriesData HistoryData(IJobHistory history, int count)
		{
			IJobHistoriesData data = new WF.CHistoriesData();
			for (int i = 0; i < 50 && data.Count < count; i++, Thread.Sleep(200))
				wf.GetJobHistData(history.PKID, data = new WF.CHistoriesData());
			return data;
		}

		/// <summary>
		/// Runs a job of an NX-8 job template of these details, saved with the workflow and taken back as
		/// New Job takes it; the template is deleted afterwards.
		/// </summary>
		private IJobHistory RunTemplateJob(Action<NXPanelStandIn> panelAfterJob, IJobDetails firstJob, params IJobDetail[] details)
		{
			IJobTemplate template = new WF.CJobTemplate();
			template.Name = "J" + Guid.NewGuid().ToString("N").Substring(0, 9);
			template.PanelTypeID = NX8;
			template.Details = new WF.CJobDetails();
			foreach (IJobDetail detail in details)
				template.Details.Add(detail);
			int templateID = wf.AddJobTemplate(template);
			try
			{
				template = wf.GetJobTemplates(NX8).Single(t => t.ID == templateID);
				wf.GetJobTemplate(template, false);
				return RunJob(PanelCode, template.Details, panelAfterJob, firstJob);
			}
			finally
			{
				wf.DeleteJobTemplate(templateID);
			}
		}

		[Fact]
		public void CalloutAndCallin_LogInWithTheCodeEnteredOnTheCodesTab()
		{
			IJobHistory history = RunJob(PanelCode);

			Assert.Equal((int)RemotingJobServer.JOBSTATUS.COMPLETED, history.StatusID);
			string[] keys = null;
			new E3Load.NXLoad().GetSecurityKeys("localhost", history.Account, "", new object[] { NX8, "", "" }, ref keys);
			Assert.Contains(PanelCode, keys);
		}

		[Fact]
		public void FailedJob_ShowsItsStatusName_AndKeepsItsHistory()
		{
			IJobHistory history = RunJob("11111111");

			Assert.Equal("Failed", wf.JobStatuses[history.StatusID.ToString()].Name);
			IJobHistoriesData data = HistoryData(history, 1);
			Assert.Equal(new object[] { EntryTime, (byte)45 }, data.Select(d => new[] { d.PropStringID, d.HistoryValue }).Single());
		}

		/// <summary>
		/// A job of an NX-8 job template whose details are partition 1's timers (125.1.1: the job template
		/// editor saves both timers ticked for Upload by their object's ID) and the Zones group (125.9002:
		/// a fully ticked group by the group's ID), taken as New Job takes the template, reads entry and
		/// exit time and every zone's properties into the account and its job history.
		/// </summary>
		[Fact]
		public void JobOfATemplateOfBothTimers_UploadsEntryAndExitTime()
		{
			IJobHistory history = RunTemplateJob(null, null, new WF.CJobDetail(0, "125.1.1", EDUIWorkflowInterfaces.PROPERTYACTION.GET),
				new WF.CJobDetail(0, "125.9002", EDUIWorkflowInterfaces.PROPERTYACTION.GET));

			Assert.Equal((int)RemotingJobServer.JOBSTATUS.COMPLETED, history.StatusID);
			// The history keeps the values the job service saved with the job's final status.
			IJobHistoriesData data = HistoryData(history, 26);
			Assert.Equal(new[] { "125.1.1.1=20", "125.1.1.2=40" }, data.Select(d => d.PropStringID + "=" + d.HistoryValue).Where(s => s.StartsWith("125.1")).OrderBy(s => s));
			Assert.Equal(24, data.Count(d => d.PropStringID.StartsWith("125.2(")));
		}

		/// <summary>
		/// A job of a template that writes both timers (125.1.1), on an account that holds a saved value
		/// for the entry time only (the exit time only as uploaded by a first job), writes that one, leaves
		/// the panel's own exit time and lists only the entry time as written in its history.
		/// </summary>
		[Fact]
		public void JobOfATemplateThatWritesBothTimers_WritesTheOneTheAccountHolds()
		{
			byte[] timers = null;
			IJobDetails uploadExitTime = new WF.CJobDetails();
			uploadExitTime.Add(new WF.CJobDetail(0, "125.1.1.2", EDUIWorkflowInterfaces.PROPERTYACTION.GET));
			IJobHistory history = RunTemplateJob(panel => timers = panel.Eeprom(NXPanelStandIn.PanelDevice).Skip(0x170).Take(2).ToArray(),
				uploadExitTime, new WF.CJobDetail(0, "125.1.1", EDUIWorkflowInterfaces.PROPERTYACTION.SET));

			Assert.Equal("Completed", wf.JobStatuses[history.StatusID.ToString()].Name);
			Assert.Equal(new byte[] { 45, 40 }, timers);
			IJobHistoriesData data = HistoryData(history, 1);
			Assert.Equal(new[] { "125.1.1.1=45" }, data.Select(d => d.PropStringID + "=" + d.HistoryValue));
		}

		/// <summary>The account screen's live connection (PanelEditControl) to the stand-in, with this code.</summary>
		private static EDUICommunicator Connect(NXPanelStandIn panel, CPanelSessionSettings session, Action<JobData> completed)
		{
			EDUICommunicator communicator = new EDUICommunicator(new CDeviceMapLoader(), Guid.Empty.ToString());
			communicator.CompletedJob += data => completed(data);
			CommunicatorSetting setting = new CommunicatorSetting();
			setting.Guid = Guid.Empty.ToString();
			setting.DevSessionType = "DeviceLib.DevTCPSession";
			setting.SessionSettings = new DevSessionSettings();
			setting.SessionSettings.PortStateIsOpen = true;
			Assert.True(communicator.Initialize(@"SOFTWARE\BRIVIREN Enterprise\E4CommServer", setting));
			session.HowToCallID = 2;
			session.PanelID.AccountExtension = "";
			session.PanelID.AccountNumber = "1234";
			session.PanelID.Type.ID = NX8.ToString();
			session.PhoneNumber = "127.0.0.1:" + panel.Port;
			session.StayOnline = true;
			session.SupportedOEMCodes = new int[] { 0 };
			return communicator;
		}

		[Fact]
		public void LiveConnection_WrongCode_ShowsTheStatusName()
		{
			using (NXPanelStandIn panel = new NXPanelStandIn(52012))
			{
				panel.Start();
				JobData completed = null;
				CPanelSessionSettings session = new CPanelSessionSettings { PanelAccessCode = "11111111" };
				EDUICommunicator communicator = Connect(panel, session, data => completed = data);

				Assert.False(communicator.Connect(session, "125.1000.1020"));
				int status = Convert.ToInt32(completed.Settings[(int)JOBVALUES.STATUS]);
				Assert.Equal("Failed: wrong downloader code", wf.JobStatuses[status.ToString()].Name);
			}
		}

		[Fact]
		public void LiveConnection_ZonesChimeAndCodes_AreWrittenAndReadBack()
		{
			using (NXPanelStandIn panel = new NXPanelStandIn(52013))
			{
				panel.Start();
				JobData completed = null;
				AutoResetEvent completedEvent = new AutoResetEvent(false);
				CPanelSessionSettings session = new CPanelSessionSettings { PanelAccessCode = "12345678" };
				EDUICommunicator communicator = Connect(panel, session, data => { completed = data; completedEvent.Set(); });
				Assert.True(communicator.Connect(session, "125.1000.1020"));
				completedEvent.Reset();

				object[] values = { "Back door", (byte)1, true, true };
				string[] ids = { ZoneName, ZoneType, Bypass, Chime };
				communicator.DoJob(new JobData(new JobSettings(session).RawData,
					ids.Select((id, i) => new JobDetail(id, RemotingJobServer.PROPERTYACTION.SET, values[i])).ToArray()));
				Assert.True(completedEvent.WaitOne(60000));
				Assert.Equal("Back door", System.Text.Encoding.ASCII.GetString(panel.Eeprom(NXPanelStandIn.PanelDevice), 0x1C0, 9));

				// Every tab's Read Page: each property of the NX-8 definition is read from the panel.
				IPanelInstance details = wf.CreatePanelDetails(NX8.ToString());
				string[] all = details.Properties.Cast<IObjectInstance>().Select(p => p.FullObjectID).ToArray();
				wf.ReleasePanelDetails(details);
				communicator.DoJob(new JobData(new JobSettings(session).RawData,
					all.Select(id => new JobDetail(id, RemotingJobServer.PROPERTYACTION.GET, null)).ToArray()));
				Assert.True(completedEvent.WaitOne(60000));
				Assert.Equal(32, all.Length);
				Assert.All(all, id => Assert.NotNull(completed.Details.Single(d => d.id == id).value));
				Assert.Equal(values.Concat(new object[] { "12345678" }).Select(Convert.ToString),
					ids.Concat(new[] { Code }).Select(id => Convert.ToString(completed.Details.Single(d => d.id == id).value)));
				Thread.Sleep(2000);
				communicator.Disconnect();
			}
		}

		/// <summary>An NX-416E module's transmitter in sensor slot 2 gets its sensor type when the job is saved.</summary>
		[Fact]
		public void NX416EModule_TransmitterInSlot2_GetsItsSensorTypeOnSave()
		{
			var parser = BridaFen.Enterprise.Downloader.Jobs.JobParser.JobParserFactory.CreateModuleJobParser("205");
			var props = new JobProperties("3", "205");
			props.Add(new JobProperty("3.205.2661(2).1299", "A31234", RemotingJobServer.PROPERTYACTION.SET));
			parser.JobProperties = props;
			parser.ConvertPropertiesToDatabaseValues();
			Assert.True(props.Contains("3.205.2661(2).1298"));
			Assert.Equal((byte)10, props["3.205.2661(2).1298"].Value);
		}
	}
}
