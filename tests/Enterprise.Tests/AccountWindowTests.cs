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
using DLPanel;
using NXPanel;
using RemotingJobServer;
using PROPERTYACTION = RemotingJobServer.PROPERTYACTION;
using Xunit;
using WF = __UIWorkFlow;

namespace Enterprise.Tests
{
	/// <summary>
	/// The account windows' panel jobs through their own classes (013) and the live
	/// communicator, against the stand-ins and the MariaDB stand-in (db/start-db.sh must have run).
	/// </summary>
	[Collection("Registry")]
	public class AccountWindowTests
	{
		private const int NX8 = 125;
		private const int AdvisorOne = 310;
		private const int Concord4 = 70;
		private const string User2Name = "310.2(1).1";
		private const string User3Name = "310.2(2).1";
		private const string ArmDisarm = "310.3(0).1";
		private const string SiteName = "310.1.1";
		private const string EntryDelay = "310.1.2";
		private const string ExitDelay = "310.1.3";
		private const string DealerPin = "310.2(2).2";
		private const string EntryTime = "125.1.1.1";
		private const string Account = "125.1000.1020";

		private static WF.__UIWorkFlow wf { get { return WF.__UIWorkFlow.Instance; } }

		public AccountWindowTests()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\BRIVIREN Enterprise"))
			{
				key.SetValue("DBProvider", "MariaDB");
				key.SetValue("SQLAuthentication", 0, RegistryValueKind.DWord);
				key.SetValue("Panels", DefinitionFolder());
			}
			wf.DBConnect = "localhost";
			IOperator op;
			Assert.True(wf.GetLoginOperator("admin", "admin", out op));
		}

		internal static string DefinitionFolder()
		{
			for (DirectoryInfo dir = new FileInfo(typeof(AccountWindowTests).Assembly.Location).Directory; dir != null; dir = dir.Parent)
				if (Directory.Exists(Path.Combine(dir.FullName, "PanelDefinitions")))
					return Path.Combine(dir.FullName, "PanelDefinitions");
			throw new DirectoryNotFoundException("PanelDefinitions");
		}

		internal static object Invoke(object target, string method, params object[] args)
		{
			return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
				.Single(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
		}

		internal static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>Pumps the window's messages until done.</summary>
		private static void Pump(Func<bool> done)
		{
			for (DateTime end = DateTime.Now.AddSeconds(60); !done(); Thread.Sleep(50))
			{
				Assert.True(DateTime.Now < end, "timed out");
				Application.DoEvents();
			}
			Application.DoEvents();
		}

		/// <summary>Connect (or Disconnect, or another Connect item) on the window's toolbar; the status bar when it is done.</summary>
		internal static string ClickConnect(EDUI.frmAccountEdit2 window, string menuItem = "tsbConnect_Click")
		{
			Invoke(window, menuItem, null, EventArgs.Empty);
			Thread connect = Field<Thread>(window, "m_tConnectThread");
			Pump(() => !connect.IsAlive);
			return Field<ToolStripItem>(window, "tslStatus").Text;
		}

		/// <summary>The account the window shows.</summary>
		internal static IPanelAccount Current(EDUI.frmAccountEdit2 window)
		{
			return (IPanelAccount)window.GetType().GetProperty("CurrentAccount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
		}

		/// <summary>The page of the tree node shown in the window.</summary>
		internal static DataGridView ShowPage(EDUI.frmAccountEdit2 window, string page)
		{
			PDOUI2.TreeView_DeviceEditor editor = Field<PDOUI2.TreeView_DeviceEditor>(window, "treeView_DeviceEditor");
			TreeView tree = editor.Controls[0].Controls.Cast<Control>().SelectMany(p => p.Controls.OfType<TreeView>()).Single();
			tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == page);
			return editor.Grid;
		}

		internal static DataGridViewCell Cell(DataGridView grid, string property)
		{
			return grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).Single(c => c.Tag is PDOUI2.CGridObject && ((PDOUI2.CGridObject)c.Tag).Key == property);
		}

		/// <summary>The old-model property's cell in the spreads (an account window's tabs, a dialog's grid).</summary>
		internal static DataGridViewCell SpreadCell(PDOUI.PDOSpreadManager spreads, string property)
		{
			return spreads.Spreads.SelectMany(s => s.Sheets).SelectMany(sheet => sheet.Rows.Cast<DataGridViewRow>())
				.SelectMany(r => r.Cells.Cast<DataGridViewCell>()).Single(c => c.Tag is PDOUI.CGridObject && ((PDOUI.CGridObject)c.Tag).Key == property);
		}

		/// <summary>The user's part in the dialog the next action opens: once it shows, the answer (which presses its OK).</summary>
		internal static void WhenShown<T>(Action<T> answer) where T : Form
		{
			System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 200 };
			user.Tick += (s, e) =>
			{
				T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
				if (dialog == null)
					return;
				user.Stop();
				answer(dialog);
			};
			user.Start();
		}

		/// <summary>
		/// A new old-model account of the type for the panel at 127.0.0.1:port, as the account summary lists
		/// it (none when it was not added). No xunit here: EDUI's domain (ConcordWindowTests) calls it too.
		/// </summary>
		internal static IPanelAccounts AddAccount(int panelType, string accountNumber, int port)
		{
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = panelType;
			account.Panel.Type.CultureCode = "en-US";
			account.Panel.Type.Revision = "1.0";
			account.Panel.AccountNumber = accountNumber;
			account.PanelPhone = "127.0.0.1:" + port;
			account.CreatedBy = "admin";
			account.CreationDate = DateTime.Now;
			account.Customer.ID = 0;
			wf.AddAccount(wf.GetPanelTemplateDefaultID(panelType), account);
			ISearchCriteria criteria = new WF.CSearchCriteria();
			criteria.SearchIDs = ((int)ACCOUNT_FIELD.ACCOUNT_NUMBER).ToString();
			criteria.LookFor = accountNumber;
			IPanelAccounts accounts;
			wf.SearchAccounts(out accounts, criteria);	// the account summary's list
			return accounts;
		}

		/// <summary>
		/// The old-model account window (frmAccountEdit) on a new account of the type for the panel, the
		/// downloader code typed on its Codes tab, connected by TCP/IP; afterwards disconnected, closed
		/// and the account deleted.
		/// </summary>
		private static void InConnectedWindow(int panelType, string accountNumber, int port, string codeProperty, string code, Action<EDUI.PanelEditControl> use)
		{
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			IPanelAccounts accounts = AddAccount(panelType, accountNumber, port);
			IPanelAccount account = Assert.Single(accounts);
			EDUIConfig.EDUIConfig config = EDUIConfig.EDUIConfigManager.EDUIConfig;
			DevSessionSettings modem = config.CommunicatorSetting;
			config.CommunicatorSetting = new DevSessionSettings { ModemName = "TCPIP", DeviceType = "DeviceLib.DevTCPSession", PortStateIsOpen = true };
			EDUI.frmAccountEdit form = new EDUI.frmAccountEdit(wf, account, accounts, false);
			try
			{
				form.Show();
				EDUI.PanelEditControl edit = form.m_ctlPanelEdit;
				Field<IPanelAccount>(edit, "m_CurrentAccount").Panel.PanelDetails[codeProperty].Value = code;	// the Codes tab
				Invoke(edit, "tsbConnect_Click", null, EventArgs.Empty);
				Pump(() => !Field<Thread>(edit, "m_tConnectThread").IsAlive);
				Assert.Equal("Connected", Field<ToolStripItem>(edit, "tslStatus").Text);
				use(edit);
			}
			finally
			{
				if (EDUI.modMain.gbl_Communicator != null)
					EDUI.modMain.gbl_Communicator.Disconnect();
				form.Close();		// as the user closes it: the window releases the panel's details
				config.CommunicatorSetting = modem;
				wf.DeleteAccount(account.Panel.ID);
			}
		}

		/// <summary>Arm/Disarm on the connected window: the user picks the choice for the property and presses OK; the job's status.</summary>
		private static int RunArmDisarm(EDUI.PanelEditControl edit, string property, string choice)
		{
			int status = 0;
			OnCompletedJobDelegate completed = data => status = Convert.ToInt32(((Array)data.Settings).GetValue(11));
			EDUI.modMain.gbl_Communicator.CompletedJob += completed;
			WhenShown<JobEdit.frmArmDisarm>(dialog =>
			{
				SpreadCell(Field<PDOUI.PDOSpreadManager>(dialog, "m_DeviceSpreads"), property).Value = choice;
				Invoke(dialog, "btnOK_Click", null, EventArgs.Empty);
			});
			Button armDisarm = edit.m_PanelTabs.AccountInfoCtl.btnArmDisarm;
			Assert.True(armDisarm.Visible);
			armDisarm.PerformClick();
			Pump(() => status != 0);
			EDUI.modMain.gbl_Communicator.CompletedJob -= completed;
			return status;
		}

		/// <summary>Read Page or Write Page (the window's menu item) on the page shown, until the window has taken the job's result.</summary>
		internal static void RunPage(EDUI.frmAccountEdit2 window, string menuItem)
		{
			bool completed = false;
			OnCompletedJobDelegate handler = data => completed = true;
			EDUI.modMain.gbl_Communicator.CompletedJob += handler;
			Invoke(window, menuItem, null, EventArgs.Empty);
			Pump(() => completed);
			EDUI.modMain.gbl_Communicator.CompletedJob -= handler;
		}

		/// <summary>
		/// The value the database holds as read from the panel. It loads the account anew, which empties
		/// the details of the window still open (there is one details instance): a test's last look.
		/// </summary>
		internal static object Uploaded(IPanelAccount account, string property)
		{
			IPanelAccount read = new WF.CPanelAccount();
			read.Panel.ID = account.Panel.ID;
			read.Panel.Type.ID = account.Panel.Type.ID;
			Assert.True(wf.GetAccount(read));
			object value = read.Panel.PanelDetails2[property].UploadedValue;
			wf.ReleasePanelDetails(read.Panel);
			return value;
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

		/// <summary>
		/// The Advanced dialog for the administrator on an NX-8 account offers Change panel account: the
		/// administrators go without right 11, the installer's, which leaves only Set panel time.
		/// </summary>
		[Fact]
		public void Advanced_TheAdministratorMayChangeThePanelAccount()
		{
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = NX8;
			account.Panel.PanelDetails = wf.CreatePanelDetails(NX8.ToString());
			CPanelSessionSettings session = new CPanelSessionSettings();
			using (EDUI.frmInteractiveAdvanced dialog = new EDUI.frmInteractiveAdvanced(account, ref session))
				Assert.True(dialog.chkChangeAccount.Enabled);
			wf.ReleasePanelDetails(account.Panel.PanelDetails);
		}

		/// <summary>A new AdvisorOne account for the stand-in, as the account summary lists it.</summary>
		private static IPanelAccount NewAccount(AdvisorOneStandIn panel, out IPanelAccounts accounts)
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
		internal static void InWindow(AdvisorOneStandIn panel, int tcpPort, Action<IPanelAccount, EDUI.frmAccountEdit2> use)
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
				window.Show();
				try
				{
					use(account, window);
				}
				finally
				{
					if (EDUI.modMain.gbl_Communicator != null)
						EDUI.modMain.gbl_Communicator.Disconnect();
					Invoke(window, "frmAccountEdit2_FormClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));
				}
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
				// The window's listener takes the call and handles it (IsConnecting, its call-in job) on a
				// pool thread; the status bar then says Connected.
				Pump(() => EDUI.modMain.gbl_Communicator != null && EDUI.modMain.gbl_Communicator.IsConnected && !EDUI.modMain.gbl_Communicator.IsConnecting
					&& Field<ToolStripItem>(window, "tslStatus").Text == "Connected");
				use(window, EDUI.modMain.gbl_Communicator);
			});
		}

		/// <summary>
		/// The AdvisorOne account window's TCP server: the stand-in calls it and stays connected for
		/// two jobs in a row, Read Page then Write Page on the Users page.
		/// </summary>
		[Fact]
		public void TcpServer_APanelThatCallsInIsReadThenWritten()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
			{
				panel.Users[2] = new[] { "Bob", "2222" };
				panel.Users[3] = new[] { "Dan", panel.Pin };	// user 3: the dealer, whose code is the PIN
				InCalledWindow(panel, 54031, (window, communicator) =>
				{
					DataGridView users = ShowPage(window, "Users");
					RunPage(window, "tsmReadPage_Click");
					Assert.Equal("Dan", Convert.ToString(Cell(users, User3Name).Value));
					Cell(users, User2Name).Value = "Carol";
					RunPage(window, "tsmWritePage_Click");
					Assert.Equal("Carol", panel.Users[2][0]);
					Assert.True(communicator.IsConnected);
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
					WhenShown<JobEdit2.frmArmDisarm2>(dialog =>
					{
						DataGridView grid = (DataGridView)dialog.GetType().GetField("m_Grid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
						grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).First(c => c.Tag is PDOUI2.CGridObject).Value = "Arm away";
						Invoke(dialog, "btnOK_Click", null, EventArgs.Empty);
					});
					Invoke(window, "AccountInfoCtl2_btnArmDisarm_Click", null, EventArgs.Empty);
					Assert.True(done.WaitOne(60000));
					Assert.Equal(1, panel.Partitions[1]);
				});
		}

		/// <summary>
		/// Advanced > Change dealer code on a live AdvisorOne connection: the job writes user 3's record
		/// with the new code, so the stand-in's dealer code changes and its name stays.
		/// </summary>
		[Fact]
		public void Advanced_ChangeDealerCode_SetsThePanelsDealerCode()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
			{
				panel.Users[3] = new[] { "Dan", panel.Pin };
				panel.Start();
				InWindow(panel, 51151, (account, window) =>
				{
					panel.AccountNumber = account.Panel.AccountNumber;
					IPanelAccount current = Current(window);
					current.PanelPhone = "127.0.0.1:" + panel.Port;
					current.Panel.PanelDetails2[DealerPin].Value = panel.Pin;
					Assert.Equal("Connected", ClickConnect(window));
					DataGridView users = ShowPage(window, "Users");
					RunPage(window, "tsmReadPage_Click");

					// The user checks Change dealer code, types 4712 and presses OK.
					WhenShown<EDUI.frmInteractiveAdvanced2>(dialog =>
					{
						dialog.chkChangeDealerCode.Checked = true;
						dialog.txtChangeDealerCode.Text = "4712";
						Invoke(dialog, "btnOK_Click", null, EventArgs.Empty);
					});
					bool completed = false;
					OnCompletedJobDelegate handler = data => completed = true;
					EDUI.modMain.gbl_Communicator.CompletedJob += handler;
					Invoke(window, "AccountInfoCtl2_btnAdvanced_Click", null, EventArgs.Empty);
					Pump(() => completed);
					EDUI.modMain.gbl_Communicator.CompletedJob -= handler;
					Assert.Equal(new[] { "Dan", "4712" }, panel.Users[3]);
					Assert.Equal("4712", Convert.ToString(Cell(users, DealerPin).Value));
				});
			}
		}

		/// <summary>
		/// Advanced... on the AdvisorOne account window: Set panel time and OK set the stand-in's clock to
		/// the current UTC time (a command-control session of the panel).
		/// </summary>
		[Fact]
		public void AdvancedSetPanelTime_SetsThePanelsClockToTheCurrentUtcTime()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
				InCalledWindow(panel, 54033, (window, communicator) =>
				{
					ManualResetEvent done = new ManualResetEvent(false);
					communicator.CompletedJob += data => done.Set();
					WhenShown<EDUI.frmInteractiveAdvanced2>(dialog =>
					{
						dialog.chkSetPanelTime.Checked = true;
						Invoke(dialog, "btnOK_Click", null, EventArgs.Empty);
					});
					Invoke(window, "AccountInfoCtl2_btnAdvanced_Click", null, EventArgs.Empty);
					Assert.True(done.WaitOne(60000));
					Assert.InRange((panel.Clock - DateTime.UtcNow).TotalSeconds, -5, 5);
				});
		}

		/// <summary>Customer box of the account window: a last name typed on an account without a customer and then cleared leaves nothing to save.</summary>
		[Fact]
		public void CustomerInfo_ClearAfterTyping_LeavesNothingToSave()
		{
			using (Form form = new Form())
			{
				EDUI.CustomerInfoControl info = new EDUI.CustomerInfoControl(new WF.CPanelAccount());
				form.Controls.Add(info);
				form.Show();
				info.txtLast.Text = "Smith";
				Invoke(info, "Delegate_CellValidating", info.txtLast, new System.ComponentModel.CancelEventArgs());
				Assert.Equal(CUSTOMER_STATE.ADD_AND_ATTACH, info.CustomerInfoState);
				BoxShownBy(() => Invoke(info, "btnClearCustomer_Click", info.btnClearCustomer, EventArgs.Empty));
				Assert.Equal("", info.txtLast.Text);
				Assert.Equal(CUSTOMER_STATE.UNCHANGED, info.CustomerInfoState);
				form.Close();
			}
		}

		/// <summary>The text of the message box that the action shows (closed as it shows), or null.</summary>
		internal static string BoxShownBy(Action action)
		{
			string shown = null;
			System.Windows.Forms.Timer box = new System.Windows.Forms.Timer { Interval = 100 };
			box.Tick += (s, e) =>
			{
				foreach (Form message in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
				{
					shown = Field<string>(message, "msgbox_text");
					message.Close();
				}
			};
			box.Start();
			action();
			box.Stop();
			return shown;
		}

		/// <summary>A mouse press and release on the button as Mono takes them: the focus moves there first (validating the control it leaves), then the click.</summary>
		internal static void Press(Button button)
		{
			MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (int message in new[] { 0x201, 0x202 })		// WM_LBUTTONDOWN, WM_LBUTTONUP at (5, 5)
				wndProc.Invoke(button, new object[] { Message.Create(button.Handle, message, (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)(5 << 16 | 5)) });
		}

		/// <summary>
		/// Advanced... on the AdvisorOne account window: Change encryption key with a 10-character key
		/// and OK show the dialog's invalid-value message and send nothing (the dialog stays); with a
		/// 24-character key OK gives the stand-in the new master key, and the window's account takes it.
		/// </summary>
		[Fact]
		public void AdvancedChangeEncryptionKey_GivesThePanelTheNewKey()
		{
			const string key = "0123456789ABCDEFGHIJKLMN";
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
				InCalledWindow(panel, 54034, (window, communicator) =>
				{
					ManualResetEvent done = new ManualResetEvent(false);
					communicator.CompletedJob += data => done.Set();
					string shown = null;
					DialogResult afterShortKey = DialogResult.Abort;
					WhenShown<EDUI.frmInteractiveAdvanced2>(dialog =>
					{
						dialog.chkChangeEncryptionKey.Checked = true;
						dialog.txtEncryptionKey.Focus();
						dialog.txtEncryptionKey.Text = "AHKEY12345";
						shown = BoxShownBy(() => Press(dialog.btnOK));
						afterShortKey = dialog.DialogResult;
						dialog.txtEncryptionKey.Text = key;
						Press(dialog.btnOK);
					});
					Invoke(window, "AccountInfoCtl2_btnAdvanced_Click", null, EventArgs.Empty);
					Assert.Equal("Invalid value [AdvisorOne][Encryption key] : AHKEY12345", shown);
					Assert.Equal(DialogResult.None, afterShortKey);
					Assert.True(done.WaitOne(60000));
					Assert.Equal(key, panel.EncryptionKey);
					Pump(() => Current(window).EncryptionKey == key);
				});
		}

		/// <summary>
		/// The AdvisorOne account window's System page: an entry delay of 300 (the definition's range
		/// is 0-255) typed into the grid shows the invalid-value box, and the object and the cell keep
		/// the value they had.
		/// </summary>
		[Fact]
		public void EntryDelayOutOfRange_ShowsTheInvalidValueBoxAndKeepsTheValue()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
				InWindow(panel, 54036, (account, window) =>
				{
					DataGridView system = ShowPage(window, "System");
					object before = Current(window).Panel.PanelDetails2[EntryDelay].Value;
					string shown = BoxShownBy(() => Cell(system, EntryDelay).Value = 300);
					Assert.Equal("The value of [AdvisorOne][System options][Entry delay] is not valid: 300", shown);
					Assert.Equal(before, Current(window).Panel.PanelDetails2[EntryDelay].Value);
					Assert.Equal(before, Cell(system, EntryDelay).Value);
				});
		}

		/// <summary>
		/// The AdvisorOne account window's status text under Mono: once the window is shown and
		/// connected (Connect then reads Disconnect), its status label is on the tool strip, not on the
		/// strip's overflow, and wider than its default size.
		/// </summary>
		[Fact]
		public void StatusLabel_IsOnTheToolStripOnceConnected()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
				InCalledWindow(panel, 54035, (window, communicator) =>
				{
					ToolStripItem status = Field<ToolStripItem>(window, "tslStatus");
					Assert.Equal(ToolStripItemPlacement.Main, status.Placement);
					Assert.True(status.Width > ((System.Drawing.Size)typeof(ToolStripItem).GetProperty("DefaultSize", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(status)).Width);
				});
		}

		/// <summary>
		/// Create Panel Template on the AdvisorOne account window leaves the window its values: Apply of
		/// a value changed after it saves that value and keeps the ones saved before.
		/// </summary>
		[Fact]
		public void CreatePanelTemplate_ThenApplySavesTheChangedValueAndKeepsTheOthers()
		{
			string name = "T" + Guid.NewGuid().ToString("N").Substring(0, 9);
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
				InWindow(panel, 54033, (account, window) =>
				{
					DataGridView system = ShowPage(window, "System");
					Cell(system, EntryDelay).Value = 46;
					Invoke(window, "cmdApply_Click", null, EventArgs.Empty);
					WhenShown<PanelTemplateCtl.frmTemplates>(dialog =>
					{
						((TextBox)dialog.GetType().GetProperty("txtTemplateName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).Text = name;
						Invoke(dialog, "btnOK_Click", null, EventArgs.Empty);
					});
					Invoke(window, "cmdPanelTemplate_Click", null, EventArgs.Empty);
					Cell(system, ExitDelay).Value = 67;
					Invoke(window, "cmdApply_Click", null, EventArgs.Empty);

					wf.DeletePanelTemplate(wf.PanelTemplates.Cast<IPanelTemplate>().Single(t => t.Name == name).PanelID);
					IPanelAccount saved = new WF.CPanelAccount();
					saved.Panel.ID = account.Panel.ID;
					saved.Panel.Type.ID = AdvisorOne;
					Assert.True(wf.GetAccount(saved));
					int[] delays = { Convert.ToInt32(saved.Panel.PanelDetails2[EntryDelay].Value), Convert.ToInt32(saved.Panel.PanelDetails2[ExitDelay].Value) };
					wf.ReleasePanelDetails(saved.Panel);
					Assert.Equal(new[] { 46, 67 }, delays);
				});
		}

		/// <summary>
		/// Arm/Disarm on the NX-8 account window (PanelEditControl) connected live to the stand-in:
		/// the dialog's Arm stay and Arm away each arm partition 1, its Disarm disarms it again.
		/// </summary>
		[Fact]
		public void NX8ArmDisarm_ArmsThePartitionAndDisarmsIt()
		{
			using (NXPanelStandIn panel = new NXPanelStandIn(0))
			{
				panel.AccountNumber = new Random().Next(100000, 999999).ToString();
				panel.Start();
				InConnectedWindow(NX8, panel.AccountNumber, panel.Port, "125.5", panel.DownloaderCode, edit =>
				{
					foreach (string choice in new[] { "Arm stay", "Disarm", "Arm away", "Disarm" })
					{
						RunArmDisarm(edit, "125.6(0).1", choice);
						Assert.Equal(choice != "Disarm", panel.Armed[0]);
					}
				});
			}
		}

		/// <summary>
		/// Connect on the AdvisorOne account window: the window is connected, and Read Page then Write
		/// Page on the System page run on that one connection (values in the database and on the
		/// stand-in); Disconnect ends it. A PIN the panel does not know is refused.
		/// </summary>
		[Fact]
		public void Connect_StaysConnectedForReadPageThenWritePage_AWrongPinIsRefused()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
			{
				panel.SystemOptions["SysName"] = "Shop";
				panel.Start();
				InWindow(panel, 51150, (account, window) =>
				{
					panel.AccountNumber = account.Panel.AccountNumber;
					// The panel's address and the dealer PIN entered on the window's Users page (user 3's code).
					IPanelAccount current = Current(window);
					current.PanelPhone = "127.0.0.1:" + panel.Port;
					current.Panel.PanelDetails2[DealerPin].Value = panel.Pin;
					Assert.Equal("Connected", ClickConnect(window));

					DataGridView system = ShowPage(window, "System");
					RunPage(window, "tsmReadPage_Click");
					Assert.Equal("Shop", Convert.ToString(Cell(system, SiteName).Value));
					Cell(system, EntryDelay).Value = 45;
					RunPage(window, "tsmWritePage_Click");
					Assert.Equal(45, Convert.ToInt32(panel.SystemOptions["EntryDelay"]));
					Assert.Equal(1, panel.Connections);
					Assert.Equal("Disconnected", ClickConnect(window));

					panel.Pin = "9999";
					Assert.StartsWith("Connection failed", ClickConnect(window));
					Assert.Equal("Shop", Convert.ToString(Uploaded(account, SiteName)));
				});
			}
		}

		/// <summary>
		/// Connect on the AdvisorOne account window to a panel at an IP address before any communicator
		/// settings exist: as with a modem, the window says to configure them first and stays ready to
		/// connect.
		/// </summary>
		[Fact]
		public void Connect_ToAnIPAddressWithoutCommunicatorSettings_AsksForThemFirst()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(0))
				InWindow(panel, 54037, (account, window) =>
				{
					EDUIConfig.EDUIConfig config = EDUIConfig.EDUIConfigManager.EDUIConfig;
					DevSessionSettings settings = config.CommunicatorSetting;
					Current(window).PanelPhone = "127.0.0.1:54038";
					string shown;
					config.CommunicatorSetting = null;
					try
					{
						shown = BoxShownBy(() => Invoke(window, "tsbConnect_Click", null, EventArgs.Empty));
					}
					finally
					{
						config.CommunicatorSetting = settings;
					}
					Assert.Equal("Configure a modem first.", shown);
					Assert.True(Field<ToolStripItem>(window, "tsbConnect").Enabled);
				});
		}

		/// <summary>
		/// Arm/Disarm on the Concord 4 account window connected live to the stand-in: the button shows,
		/// the dialog's partition command (arm away, then disarm) reaches the stand-in's partition and
		/// each job completes.
		/// </summary>
		[Fact]
		public void ConcordArmDisarm_ArmsThePartitionAndDisarmsItAgain()
		{
			using (DLPanelStandIn panel = new DLPanelStandIn(0))
			{
				panel.AccountNumber = new Random().Next(100000, 999999).ToString();
				panel.Start();
				InConnectedWindow(Concord4, panel.AccountNumber, panel.Port, "70.20200.20035", panel.DownloadCode, edit =>
				{
					foreach (string command in new[] { "Arm away", "Disarm" })
					{
						Assert.Equal((int)RemotingJobServer.JOBSTATUS.COMPLETED, RunArmDisarm(edit, "70.100000(0).100001", command));
						Assert.Equal(command == "Disarm" ? 1 : 4, panel.ArmingStatus(0));
					}
				});
			}
		}
	}
}
