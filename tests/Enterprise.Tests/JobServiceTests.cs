using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AdvisorOnePanel;
using BridaFen.Enterprise.Downloader.Server;
using CommonObjects;
using E3Job;
using E3JobServerUI;
using E4CommServer;
using Microsoft.Win32;
using NXPanel;
using RemotingJobServer;
using Xunit;
using WF = __UIWorkFlow;

namespace Enterprise.Tests
{
	/// <summary>
	/// Runs the job manager of the job service (007) in this process on a port of its own, with
	/// the MariaDB stand-in (db/start-db.sh) as its call-out database.
	/// </summary>
	public class JobServiceFixture : IDisposable
	{
		public readonly int Port;
		private readonly object m_savedPort;

		public JobServiceFixture() : this(20000 + System.Diagnostics.Process.GetCurrentProcess().Id % 10000)
		{
		}

		protected JobServiceFixture(int port)
		{
			Port = port;
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\BRIVIREN Enterprise"))
			{
				key.SetValue("DBProvider", "MariaDB");
				key.SetValue("SQLAuthentication", 0, RegistryValueKind.DWord);
				key.SetValue("Panels", JobJobsTests.DefinitionFolder());
			}
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\TorriTec\EDJobServer\Callout"))
				key.SetValue("Database1", "localhost");
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\TorriTec\EDJobServer"))
			{
				m_savedPort = key.GetValue("Port");
				key.SetValue("Port", Port);
			}
			E3JobManager.StartManager();
		}

		public void Dispose()
		{
			E3JobManager.StopManager();
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\TorriTec\EDJobServer"))
			{
				if (m_savedPort == null) key.DeleteValue("Port", false);
				else key.SetValue("Port", m_savedPort);
			}
		}
	}

	[Collection("Registry")]
	public class JobServiceTests : IClassFixture<JobServiceFixture>
	{
		private const string Server = "localhost";
		private readonly JobServiceFixture m_service;

		public JobServiceTests(JobServiceFixture service)
		{
			m_service = service;
		}

		/// <summary>Adds a panel and a call-out job of this owner, due now, as the client does.</summary>
		private static int AddJob(string owner, out int panelId)
		{
			TransServer server = new TransServer();
			PanelOperation panel = new PanelOperation(PanelOptionType.PanelOldPDO);
			foreach (object value in new object[] { 5, owner, 0, "en-US", "2.1", 0, 0, 0, 0, "admin",
				DateTime.Now, "5551234", "test", "1234", "5678", "SN" + owner, "", 0 })
				panel.AddParameter(value);
			panelId = server.AddNewPanel(Server, new[] { panel });
			JobOperation job = new JobOperation(JobOptionType.Add);
			foreach (object value in new object[] { panelId, 1, 1, false, false, false, DateTime.Now, "", "",
				DateTime.Now.AddMinutes(-1), DateTime.Now.AddDays(1), "5551234", 1, DBNull.Value, DBNull.Value,
				owner, DBNull.Value, DBNull.Value, false, false, 0, 0, false })
				job.AddParameter(value);
			int templateId = 0;
			return server.JobAdd(Server, new[] { job }, ref templateId);
		}

		/// <summary>Logs a comm server of this job owner on over WCF, as E4CommServer's Communicator does.</summary>
		private IJobServer LogOn(string owner, ManualResetEvent newJob, out uint cookie)
		{
			CommServer sink = new CommServer();
			sink.OnNewJob += () => newJob.Set();
			DuplexChannelFactory<IJobServer> factory = new DuplexChannelFactory<IJobServer>(new InstanceContext(sink),
				new NetTcpBinding(SecurityMode.Transport, true), "net.tcp://localhost:" + m_service.Port + "/RemoteJobServer");
			// On a thread of its own: Mono's channel factory leaves an ambient transaction on the
			// thread that opens it, which this thread's database calls would then join.
			IJobServer server = null;
			Thread thread = new Thread(() => server = factory.CreateChannel());
			thread.Start();
			thread.Join();
			string[] users = { owner };
			cookie = 0;
			server.EDCommLogon("Comm" + owner, 1, ref users, ref cookie);
			return server;
		}

		private static string NewName()
		{
			return "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
		}

		private static int StatusInDB(int jobId)
		{
			DataSet ds = new E3TransServer().ExecuteDataset(Server, "SELECT JobStatusID FROM tblJob WHERE PKID = @id", new[] { "id" }, jobId);
			return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
		}

		[Fact]
		public void LoggedOnCommServerIsNotifiedAndGetsTheQueuedJob()
		{
			string owner = NewName();
			int jobId = AddJob(owner, out int panelId);
			ManualResetEvent newJob = new ManualResetEvent(false);

			IJobServer server = LogOn(owner, newJob, out uint cookie);

			Assert.True(newJob.WaitOne(30000));
			JobData data = new JobData();
			server.GetJob(cookie, out string dbName, out int panelTypeId, out int id, ref data);
			Assert.Equal(new object[] { Server, 5, jobId }, new object[] { dbName, panelTypeId, id });
			Assert.Equal(panelId, Convert.ToInt32(data.Settings[12]));
			Assert.Equal(3, StatusInDB(jobId));
			server.EDCommLogoff(cookie);
		}

		[Fact]
		public void CompletedJobIsSavedAndGetsItsStatus()
		{
			string owner = NewName();
			int jobId = AddJob(owner, out int panelId);
			ManualResetEvent newJob = new ManualResetEvent(false);
			IJobServer server = LogOn(owner, newJob, out uint cookie);
			Assert.True(newJob.WaitOne(30000));
			JobData data = new JobData();
			server.GetJob(cookie, out string dbName, out int panelTypeId, out int id, ref data);

			data.Settings[(int)JOBVALUES.STATUS] = (int)JOBSTATUS.icJOBSTATUS_COMPLETED;
			data.Details = new[] { new JobDetail("Panel.Zone(1).Name", PROPERTYACTION.PROPERTYACTION_GET, "Back door") };
			server.CompletedJob(data);

			for (int i = 0; i < 100 && StatusInDB(jobId) != 4; i++)
				Thread.Sleep(200);
			Assert.Equal(4, StatusInDB(jobId));
			DataSet ds = new E3TransServer().GetPanelWithDataType(Server, panelId, PanelDataType.Saved);
			Assert.Equal("Back door", ds.Tables[1 + 4].Rows.Cast<DataRow>().Single(r => (string)r[1] == "Panel.Zone(1).Name")["UploadedValue"]);
			server.EDCommLogoff(cookie);
		}

		/// <summary>A panel calls in: the service gives its downloader code and its pending job, here one with no OEM option or time offset.</summary>
		[Fact]
		public void CallinGetsTheDownloaderCodeAndThePanelsJob()
		{
			string owner = NewName();
			int jobId = AddJob(owner, out int panelId);
			new E3TransServer().ExecuteDataset(Server, "UPDATE tblJob SET OEMOption = NULL, TimeOffset = NULL WHERE PKID = @id", new[] { "id" }, jobId);
			IJobServer server = LogOn(NewName(), new ManualResetEvent(false), out uint cookie);
			try
			{
				string[] keys = null;
				server.GetSecurityKeys(5, owner, "", ref keys);
				Assert.Equal(new[] { "1234" }, keys);
				JobData data = new JobData();
				server.CallinJob(cookie, 5, owner, "", "", out string dbName, out int id, ref data);
				Assert.Equal(jobId, id);
				// The time zone and OEM set/clear settings (JOBSETTING_ID 27 and 36) are read as numbers.
				Assert.Equal(0, Convert.ToInt32(data.Settings[27]) + Convert.ToInt32(data.Settings[36]));
			}
			finally
			{
				server.EDCommLogoff(cookie);
				new E3TransServer().DeletePanelFully(Server, PanelOptionType.Panel, panelId);
			}
		}

		/// <summary>Sets (null: deletes) values under the job service's key, each named subkey\value; gives the values they had.</summary>
		private static object[] SetOptions(string[] names, object[] values)
		{
			object[] old = new object[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				int slash = names[i].LastIndexOf('\\');
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\TorriTec\EDJobServer\" + names[i].Substring(0, slash)))
				{
					string name = names[i].Substring(slash + 1);
					old[i] = key.GetValue(name);
					if (values[i] == null) key.DeleteValue(name, false);
					else key.SetValue(name, values[i]);
				}
			}
			return old;
		}

		/// <summary>
		/// An NX-8 (or an AdvisorOne, with the Custom template) the database does not know calls the comm server's TCP listener:
		/// each logs in with the options' default code of its type, and with the call-in options' folder and new-account job
		/// type (Upload) the service makes its account in that folder, and the upload brings the panel's values. The job search
		/// of the Jobs summary and Batch Jobs then lists the job with the times a job dialog gives (and the panel's revision).
		/// </summary>
		[Theory]
		[InlineData(125, "Default")]
		[InlineData(310, "Custom")]
		public void CallinOfAnUnknownPanelMakesItsAccountInTheCallinFolder(int panelTypeId, string template)
		{
			string folder = NewName(), account = new Random().Next(100000, 999999).ToString();
			// A port of its own: Mono lists the previous case's closed connections (TIME_WAIT) among the listeners.
			int listenerPort = CommServerTests.FreePort();
			E3TransServer db = new E3TransServer();
			db.ExecuteDataset(Server, "INSERT INTO tblFolders (Name) VALUES (@name)", new[] { "name" }, folder);
			string[] names = { @"Callin\Folder", @"Callin\JobTypeNew", @"Callin\JobTypeExist", @"Callin\NewAcctPnlTemplate", @"DefaultKeys\NX-8", @"DefaultKeys\AdvisorOne" };
			object[] saved = SetOptions(names, new object[] { folder, "Upload", "", template, "24681357", "4322" });
			string file = CommServerSettings.SettingsFile;
			string savedSettings = File.Exists(file) ? File.ReadAllText(file) : null;
			CommServerSettings settings = new CommServerSettings();
			settings.TcpListeners = new TcpListenerSettings();
			settings.TcpListeners.PortNumber = listenerPort.ToString();
			settings.TcpListeners.JobServerName = "localhost";
			settings.TcpListeners.JobServerPort = m_service.Port;
			CommServerSettings.SaveSettings(settings);
			global::E4CommServer.E4CommServer commServer = new global::E4CommServer.E4CommServer();
			DataTable panel = null;
			try
			{
				commServer.Init(@"Software\BRIVIREN Enterprise\E4CommServer");
				for (int i = 0; i < 100 && !Array.Exists(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners(), e => e.Port == listenerPort); i++)
					Thread.Sleep(100);
				using (NXPanelStandIn nx = panelTypeId == 125 ? new NXPanelStandIn(0) : null)
				using (AdvisorOneStandIn a1 = panelTypeId == 310 ? new AdvisorOneStandIn(0) : null)
				{
					if (nx != null)
					{
						nx.AccountNumber = account;
						nx.DownloaderCode = "24681357";
						nx.Start();
						nx.CallIn(listenerPort);
					}
					else
					{
						a1.AccountNumber = account;
						a1.Pin = "4322";
						a1.CallIn("127.0.0.1", listenerPort);
					}
					string query = "SELECT P.PanelID, F.Name, J.JobStatusID, V.UploadedValue FROM tblPanels P JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID"
						+ " JOIN tblFolders F ON F.PKID = A.FolderID JOIN tblJob J ON J.PanelID = P.PanelID"
						+ " LEFT JOIN tblPanelPropString V ON V.PanelID = P.PanelID AND V.PropStringID = '125.1000.1020'"
						+ " WHERE P.IsTemplate = 0 AND P.PanelTypeID = @type AND P.Account = @account";
					for (int i = 0; i < 300 && (panel == null || panel.Rows.Count == 0 || Convert.ToInt32(panel.Rows[0][2]) != 4); i++, Thread.Sleep(200))
						panel = db.ExecuteDataset(Server, query, new[] { "type", "account" }, panelTypeId, account).Tables[0];
				}
				Assert.Equal(new object[] { folder, 4, panelTypeId == 125 ? account : null }, new object[] { panel.Rows[0][1], Convert.ToInt32(panel.Rows[0][2]), panel.Rows[0][3] as string });
				WF.__UIWorkFlow wf = WF.__UIWorkFlow.Instance;
				wf.DBConnect = Server;
				Assert.True(wf.GetLoginOperator("admin", "admin", out _));
				EDUIWorkflowInterfaces.ISearchCriteria criteria = new WF.CSearchCriteria();
				criteria.SearchIDs = ((int)EDUIWorkflowInterfaces.ACCOUNT_FIELD.ACCOUNT_NUMBER).ToString();
				criteria.LookFor = account;
				// A job row the search cannot read shows an error box (closed here) and is left out.
				if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
					new InstallerTests();		// starts a private Xvfb for WinForms
				System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 100 };
				close.Tick += (s, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList()) box.Close(); };
				close.Start();
				wf.SearchJobs(out var jobs, criteria);
				close.Stop();
				var job = Assert.Single(jobs);
				Assert.Equal(job.StartTime.AddDays(1), job.StopTime);
				if (panelTypeId == 310)
					Assert.Equal("RC_001.50", job.Panel.Type.Revision);
			}
			finally
			{
				commServer.Shutdown();
				if (savedSettings != null)
					File.WriteAllText(file, savedSettings);
				else
					File.Delete(file);
				SetOptions(names, saved);
				if (panel != null && panel.Rows.Count > 0)
					db.DeletePanelFully(Server, PanelOptionType.Panel, Convert.ToInt32(panel.Rows[0][0]));
				db.ExecuteDataset(Server, "DELETE FROM tblFolders WHERE Name = @name", new[] { "name" }, folder);
			}
		}

		[Fact]
		public void PauseFromTheManagerWindowReachesTheService()
		{
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
				new InstallerTests();		// starts a private Xvfb for WinForms
			string owner = NewName();
			int jobId = AddJob(owner, out int panelId);
			IJobServer server = LogOn(owner, new ManualResetEvent(false), out uint cookie);
			using (frmJobServiceManager form = new frmJobServiceManager())
			{
				form.Show();
				// The job list fills from the service's messages.
				ListView jobs = (ListView)typeof(frmJobServiceManager).GetField("lvJobQueue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
				ListViewItem item = null;
				for (int i = 0; i < 200 && item == null; i++, Thread.Sleep(100))
				{
					Application.DoEvents();
					item = jobs.Items.Cast<ListViewItem>().FirstOrDefault(it => it.SubItems[7].Text == jobId.ToString());
				}
				Assert.NotNull(item);
				item.Selected = true;

				typeof(frmJobServiceManager).GetMethod("mnuPauseJob_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });

				for (int i = 0; i < 100 && StatusInDB(jobId) != 7; i++)
					Thread.Sleep(100);
				Assert.Equal(7, StatusInDB(jobId));
				Assert.Equal(7, E3JobManager.g_JobQueue.GetJob(Server, 5, jobId).lJobStatusID);
			}
			server.EDCommLogoff(cookie);
		}
	}
}
