using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Panels.Session;
using CommonObjects;
using DeviceMap.Loader;
using EDUIWorkflowInterfaces;
using Microsoft.Win32;
using AdvisorOnePanel;
using NXPanel;
using RemotingJobServer;
using PROPERTYACTION = RemotingJobServer.PROPERTYACTION;
using Xunit;
using WF = __UIWorkFlow;

namespace Enterprise.Tests
{
	/// <summary>
	/// The account windows' panel jobs (issue 31) through their own classes (013) and the live
	/// communicator, against the stand-ins and the MariaDB stand-in (db/start-db.sh must have run).
	/// </summary>
	[Collection("Registry")]
	public class AccountWindowTests
	{
		private const int NX8 = 125;
		private const int AdvisorOne = 310;
		private const string User2Name = "310.2(1).1";
		private const string User3Name = "310.2(2).1";
		private const string ArmDisarm = "310.3(0).1";
		private const string SiteName = "310.1.1";
		private const string EntryDelay = "310.1.2";
		private const string A1Account = "310.1.8";
		private const string DealerPin = "310.2(2).2";
		private const string EntryTime = "125.1.1.1";
		private const string Account = "125.1000.1020";

		private readonly WF.__UIWorkFlow wf;

		public AccountWindowTests()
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

		private static string DefinitionFolder()
		{
			for (DirectoryInfo dir = new FileInfo(typeof(AccountWindowTests).Assembly.Location).Directory; dir != null; dir = dir.Parent)
				if (Directory.Exists(Path.Combine(dir.FullName, "PanelDefinitions")))
					return Path.Combine(dir.FullName, "PanelDefinitions");
			throw new DirectoryNotFoundException("PanelDefinitions");
		}

		private static object Invoke(object target, string method, params object[] args)
		{
			return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
				.Single(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
		}

		/// <summary>A job on the communicator; the job as it comes back.</summary>
		private static JobData Run(E4CommServer.EDUICommunicator communicator, CPanelSessionSettings session, JobDetail[] details)
		{
			JobData completed = null;
			ManualResetEvent done = new ManualResetEvent(false);
			// The job of these details (a call-in's own job may still be reporting).
			OnCompletedJobDelegate handler = data => { if (data.Details != null && data.Details.Any(d => d.id == details[0].id)) { completed = data; done.Set(); } };
			communicator.CompletedJob += handler;
			communicator.DoJob(new JobData(new JobSettings(session).RawData, details));
			Assert.True(done.WaitOne(60000));
			communicator.CompletedJob -= handler;
			return completed;
		}

		private static E4CommServer.EDUICommunicator Communicator(bool callin)
		{
			E4CommServer.EDUICommunicator communicator = new E4CommServer.EDUICommunicator(new CDeviceMapLoader(), Guid.Empty.ToString());
			CommunicatorSetting setting = new CommunicatorSetting();
			setting.Guid = Guid.Empty.ToString();
			setting.DevSessionType = "DeviceLib.DevTCPSession";
			setting.AllowCallin = callin;
			setting.SessionSettings = new DevSessionSettings();
			setting.SessionSettings.PortStateIsOpen = true;
			Assert.True(communicator.Initialize(@"SOFTWARE\BRIVIREN Enterprise\E4CommServer", setting));
			return communicator;
		}

		/// <summary>
		/// Read Entire Panel on the NX-8 account window: the job lists the type's Full Upload
		/// template and reads the stand-in's values.
		/// </summary>
		[Fact]
		public void ReadEntirePanel_ReadsTheTemplatesPropertiesFromThePanel()
		{
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = NX8;
			account.Panel.PanelDetails = wf.CreatePanelDetails(NX8.ToString());
			EDUI.PanelEditControl control = new EDUI.PanelEditControl(wf, account, null);
			JobDetail[] details = (JobDetail[])Invoke(control, "GetJobDetails", EDUI.PanelEditControl.GETJOBTYPE.READ_PANEL, null);
			Assert.Contains(details, d => d.id == Account);

			using (NXPanelStandIn panel = new NXPanelStandIn(0))
			using (E4CommServer.EDUICommunicator communicator = Communicator(false))
			{
				panel.Eeprom(NXPanelStandIn.PanelDevice)[0x170] = 30;	// entry time 1 in the device map
				panel.Start();
				CPanelSessionSettings session = new CPanelSessionSettings();
				session.HowToCallID = 2;
				session.PanelAccessCode = "12345678";
				session.PanelID.AccountNumber = "1234";
				session.PanelID.Type.ID = NX8.ToString();
				session.PhoneNumber = "127.0.0.1:" + panel.Port;
				session.StayOnline = true;
				session.SupportedOEMCodes = new int[] { 0 };
				Assert.True(communicator.Connect(session, Account));

				JobData read = Run(communicator, session, details);
				Assert.Equal("30", Convert.ToString(read.Details.Single(d => d.id == EntryTime).value));
				Assert.Equal("1234", read.Details.Single(d => d.id == Account).value);
				communicator.Disconnect();
			}
			wf.ReleasePanelDetails(account.Panel.PanelDetails);
		}

		/// <summary>A new AdvisorOne account for the stand-in, as the account summary lists it.</summary>
		private IPanelAccount NewAccount(AdvisorOneStandIn panel, out IPanelAccounts accounts)
		{
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = AdvisorOne;
			account.Panel.Type.CultureCode = "en-US";
			account.Panel.Type.Revision = "RC_001.50";
			account.Panel.AccountNumber = new Random().Next(100000, 999999).ToString();
			account.CreatedBy = "admin";
			account.CreationDate = DateTime.Now;
			account.DownloaderCode = panel.Pin;
			account.Customer.ID = 0;
			account.Panel.PanelDetails2 = wf.CreatePanelDetails2(AdvisorOne.ToString());
			Assert.True(wf.AddAccount(wf.GetPanelTemplateDefaultID(AdvisorOne), account) > 0);
			ISearchCriteria criteria = new WF.CSearchCriteria();
			criteria.SearchIDs = ((int)ACCOUNT_FIELD.ACCOUNT_NUMBER).ToString();
			criteria.LookFor = account.Panel.AccountNumber;
			wf.SearchAccounts(out accounts, criteria);
			account = accounts.Single();
			account.Panel.PanelDetails2 = wf.CreatePanelDetails2(AdvisorOne.ToString());
			return account;
		}

		/// <summary>
		/// The new account opened in its window (its TCP server on the given port); the shared client
		/// settings that the window or a call changes are put back after.
		/// </summary>
		private void InWindow(AdvisorOneStandIn panel, int tcpPort, Action<IPanelAccount, EDUI.frmAccountEdit2> use)
		{
			IPanelAccounts accounts;
			IPanelAccount account = NewAccount(panel, out accounts);
			EDUIConfig.EDUIConfig config = EDUIConfig.EDUIConfigManager.EDUIConfig;
			int port = config.TcpListeningPort;
			bool portOpen = config.CommunicatorSetting.PortStateIsOpen, initCommServer = config.CommunicatorSetting.InitCommServer;
			config.TcpListeningPort = tcpPort;
			try
			{
			using (EDUI.frmAccountEdit2 window = new EDUI.frmAccountEdit2(account, accounts, false))
			{
				use(account, window);
				Invoke(window, "frmAccountEdit2_FormClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));
			}
			}
			finally
			{
				config.TcpListeningPort = port;
				config.CommunicatorSetting.PortStateIsOpen = portOpen;
				config.CommunicatorSetting.InitCommServer = initCommServer;
			}
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>The stand-in calls the window's TCP server and the window handles the call.</summary>
		private void InCalledWindow(AdvisorOneStandIn panel, int tcpPort, Action<EDUI.frmAccountEdit2, E4CommServer.EDUICommunicator> use)
		{
			InWindow(panel, tcpPort, (account, window) =>
			{
				panel.AccountNumber = account.Panel.AccountNumber;
				panel.CallIn("127.0.0.1", tcpPort);
				// The window's listener takes the call and handles it (IsConnecting) on a pool thread.
				for (int i = 0; i < 600 && (EDUI.modMain.gbl_Communicator == null || !EDUI.modMain.gbl_Communicator.IsConnected || EDUI.modMain.gbl_Communicator.IsConnecting); i++)
					Thread.Sleep(100);
				Assert.True(EDUI.modMain.gbl_Communicator.IsConnected);
				use(window, EDUI.modMain.gbl_Communicator);
				EDUI.modMain.gbl_Communicator.Disconnect();
			});
		}

		/// <summary>
		/// The AdvisorOne account window's TCP server: the stand-in calls it and is read and
		/// written like a panel the window called.
		/// </summary>
		[Fact]
		public void TcpServer_APanelThatCallsInIsReadAndWritten()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
			{
				panel.Users[2] = new[] { "Bob", "2222" };
				panel.Users[3] = new[] { "Dan", "3333" };
				InCalledWindow(panel, 54031, (window, communicator) =>
				{
					CPanelSessionSettings session = (CPanelSessionSettings)Invoke(window, "GetSessionSettings");
					JobData job = Run(communicator, session, new[] { new JobDetail(User3Name, PROPERTYACTION.GET, null), new JobDetail(User2Name, PROPERTYACTION.SET, "Carol") });
					Assert.Equal("Dan", job.Details.Single(d => d.id == User3Name).value);
					Assert.Equal("Carol", panel.Users[2][0]);
				});
			}
		}

		/// <summary>
		/// Arm/Disarm on the AdvisorOne account window: the dialog's choice (arm away) reaches the
		/// stand-in's partition.
		/// </summary>
		[Fact]
		public void ArmDisarm_TheWindowsChoiceReachesThePanel()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
				InCalledWindow(panel, 54032, (window, communicator) =>
				{
					ManualResetEvent done = new ManualResetEvent(false);
					communicator.CompletedJob += data => { if (data.Details != null && data.Details.Any(d => d.id == ArmDisarm)) done.Set(); };
					// The user picks "Arm away" in the dialog and presses OK.
					System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 200 };
					user.Tick += (s, e) =>
					{
						Form dialog = Application.OpenForms.OfType<JobEdit2.frmArmDisarm2>().FirstOrDefault();
						if (dialog == null)
							return;
						user.Stop();
						DataGridView grid = (DataGridView)dialog.GetType().GetField("m_Grid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
						grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).First(c => c.Tag is PDOUI2.CGridObject).Value = "Arm away";
						Invoke(dialog, "btnOK_Click", null, EventArgs.Empty);
					};
					user.Start();
					Invoke(window, "AccountInfoCtl2_btnArmDisarm_Click", null, EventArgs.Empty);
					Assert.True(done.WaitOne(60000));
					Assert.Equal(1, panel.Partitions[1]);
				});
		}

		/// <summary>
		/// Connect on the AdvisorOne account window (called out, as its Connect does): the System page
		/// is read and written on the stand-in; a PIN the panel does not know is refused.
		/// </summary>
		[Fact]
		public void Connect_ReadsAndWritesTheSystemPage_AWrongPinIsRefused()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
			using (E4CommServer.EDUICommunicator communicator = Communicator(false))
			{
				panel.SystemOptions["SysName"] = "Shop";
				panel.Start();
				InWindow(panel, 51150, (account, window) =>
				{
					panel.AccountNumber = account.Panel.AccountNumber;
					// The dealer PIN entered on the window's Users page (user 3's code).
					((IPanelAccount)window.GetType().GetProperty("CurrentAccount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).Panel.PanelDetails2[DealerPin].Value = panel.Pin;
					CPanelSessionSettings session = (CPanelSessionSettings)Invoke(window, "GetSessionSettings");
					session.HowToCallID = 2;
					session.PhoneNumber = "127.0.0.1:" + panel.Port;
					Assert.True(communicator.Connect(session, A1Account));
					// Read Page, then Write Page (the options are one record: a job reads or writes it).
					Assert.Equal("Shop", Run(communicator, session, new[] { new JobDetail(SiteName, PROPERTYACTION.GET, null) }).Details.Single().value);
					Run(communicator, session, new[] { new JobDetail(EntryDelay, PROPERTYACTION.SET, 45) });
					Assert.Equal(45, Convert.ToInt32(panel.SystemOptions["EntryDelay"]));
					communicator.Disconnect();

					panel.Pin = "9999";
					Assert.False(communicator.Connect(session, A1Account));
				});
			}
		}
	}
}
