using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DLPanel;
using EDUIWorkflowInterfaces;
using Microsoft.Win32;
using Xunit;
using WF = __UIWorkFlow;

namespace Enterprise.Tests
{
	/// <summary>
	/// The Concord 4 account window (013 frmAccountEdit, old panel model) connected live to the DL
	/// stand-in (stubs/DLPanel). The window runs in an application domain whose base is EDUI's build
	/// output, so it loads what EDUI ships (the processor factory finds the DL processor by name
	/// there), not what the tests reference. The MariaDB stand-in must be running.
	/// </summary>
	[Collection("Registry")]
	public class ConcordWindowTests
	{
		private const string EntryDelay = "70.1100";

		/// <summary>The account window in EDUI's domain, on a new Concord 4 account for the stand-in.</summary>
		public class Window : MarshalByRefObject
		{
			private WF.__UIWorkFlow wf;
			private IPanelAccount account;
			private EDUI.frmAccountEdit form;
			private readonly List<string> boxes = new List<string>();	// the boxes shown, each closed with OK

			private EDUI.PanelEditControl Control { get { return form.m_ctlPanelEdit; } }

			private static bool Pump(Func<bool> done)
			{
				for (DateTime end = DateTime.Now.AddSeconds(60); !done() && DateTime.Now < end; Thread.Sleep(50))
					Application.DoEvents();
				Application.DoEvents();
				return done();
			}

			/// <summary>The property's cell on the window's tab, the tab shown.</summary>
			private DataGridViewCell Cell(string tab, string property)
			{
				PDOUI.Controls.TabControl_PDODeviceEditor tabs = Control.m_PanelTabs;
				tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == tab);
				return AccountWindowTests.SpreadCell(tabs.SpreadManager, property);
			}

			/// <summary>Logs in, adds the account (phone 127.0.0.1:port) and opens it; the downloader code is typed on the Codes tab.</summary>
			public void Open(string definitions, string accountNumber, int port, string code)
			{
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\BRIVIREN Enterprise"))
				{
					key.SetValue("DBProvider", "MariaDB");
					key.SetValue("SQLAuthentication", 0, RegistryValueKind.DWord);
					key.SetValue("Panels", definitions);
				}
				wf = WF.__UIWorkFlow.Instance;
				wf.DBConnect = "localhost";
				IOperator op;
				wf.GetLoginOperator("admin", "admin", out op);
				EDUI.modMain.LoadWorkflow("localhost", "en-US");
				// Connect's drop-down > Modem Settings > TCPIP.
				var modem = EDUIConfig.EDUIConfigManager.EDUIConfig.CommunicatorSetting;
				modem.DeviceType = "DeviceLib.DevTCPSession";
				modem.DirectModem = modem.ModemName = E4CSRes.ResourceStrings.LoadString("cbo_TCPIP");
				modem.Port = "";
				IPanelAccounts accounts = AccountWindowTests.AddAccount(70, accountNumber, port);
				account = accounts.Single();
				System.Windows.Forms.Timer ok = new System.Windows.Forms.Timer { Interval = 100 };
				ok.Tick += (sender, e) =>
				{
					foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
					{
						boxes.Add(AccountWindowTests.Field<string>(box, "msgbox_text"));
						box.Close();
					}
				};
				ok.Start();
				form = new EDUI.frmAccountEdit(wf, account, accounts, false);
				form.Show();
				Application.DoEvents();
				Cell("Codes", "70.20200.20035").Value = code;
			}

			/// <summary>Connect on the window's toolbar; the status bar when it is done, and any box shown.</summary>
			public string Connect()
			{
				AccountWindowTests.Invoke(Control, "tsbConnect_Click", null, EventArgs.Empty);
				Thread connect = AccountWindowTests.Field<Thread>(Control, "m_tConnectThread");
				Pump(() => !connect.IsAlive);
				return AccountWindowTests.Field<ToolStripItem>(Control, "tslStatus").Text + string.Concat(boxes.Select(b => " [" + b + "]"));
			}

			/// <summary>A menu item or button of the window (on the tab shown); the job's details as they came back (id=value).</summary>
			public string[] Run(string tab, string menuItem)
			{
				if (tab != null)
					Control.m_PanelTabs.SelectedTab = Control.m_PanelTabs.TabPages.Cast<TabPage>().Single(t => t.Text == tab);
				RemotingJobServer.JobData completed = null;
				RemotingJobServer.OnCompletedJobDelegate handler = data => completed = data;
				EDUI.modMain.gbl_Communicator.CompletedJob += handler;
				AccountWindowTests.Invoke(Control, menuItem, null, EventArgs.Empty);
				Pump(() => completed != null);
				EDUI.modMain.gbl_Communicator.CompletedJob -= handler;
				return completed == null ? null : completed.Details.Select(d => d.id + "=" + Convert.ToString(d.value)).ToArray();
			}

			/// <summary>Account Information > Advanced...: Set panel time with the offset, OK; the job's details as they came back.</summary>
			public string[] SetPanelTime(int offset)
			{
				AccountWindowTests.WhenShown<EDUI.frmInteractiveAdvanced>(dialog =>
				{
					AccountWindowTests.Field<CheckBox>(dialog, "chkSetPanelTime").Checked = true;
					AccountWindowTests.Field<NumericUpDown>(dialog, "numTimeOfDayOffset").Value = offset;
					AccountWindowTests.Invoke(dialog, "btnOK_Click", null, EventArgs.Empty);
				});
				return Run(null, "AcctInfoCtl_btnAdvanced_OnClick");
			}

			/// <summary>The text of the property's cell on the tab, once it is the expected one (or after a minute).</summary>
			public string Shown(string tab, string property, string expected)
			{
				Pump(() => Convert.ToString(Cell(tab, property).Value) == expected);
				return Convert.ToString(Cell(tab, property).Value);
			}

			/// <summary>Disconnects, closes the window and deletes the account.</summary>
			public void Close()
			{
				if (EDUI.modMain.gbl_Communicator != null)
					EDUI.modMain.gbl_Communicator.Disconnect();
				form.Dispose();
				wf.DeleteAccount(account.Panel.ID);
			}
		}

		/// <summary>The window in a domain whose base is EDUI's build output, opened on an account for the stand-in.</summary>
		private static void InWindow(DLPanelStandIn panel, Action<Window> use)
		{
			string definitions = AccountWindowTests.DefinitionFolder();
			string bin = Path.Combine(Path.GetDirectoryName(definitions), "013_EDUI", "bin", "Debug", "net48");
			AppDomain domain = AppDomain.CreateDomain("EDUI", null, new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = Path.Combine(bin, "EDUI.exe.config") });
			try
			{
				// Loaded from its bytes, the tests' assembly takes what it references from EDUI's folder.
				domain.Load(File.ReadAllBytes(typeof(Window).Assembly.Location));
				Window window = (Window)domain.CreateInstanceAndUnwrap(typeof(Window).Assembly.FullName, typeof(Window).FullName);
				panel.AccountNumber = new Random().Next(100000, 999999).ToString();
				panel.Start();
				window.Open(definitions, panel.AccountNumber, panel.Port, panel.DownloadCode);
				try
				{
					use(window);
				}
				finally
				{
					window.Close();
				}
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}

		/// <summary>
		/// Connect and Read Page (Timers) on the Concord 4 account window: the window is connected
		/// and shows the stand-in's entry delay.
		/// </summary>
		[Fact]
		public void Connect_ReadPageShowsThePanelsEntryDelay()
		{
			using (DLPanelStandIn panel = new DLPanelStandIn(0))
			{
				panel[0x20] = 45;	// the entry delay in the device map
				InWindow(panel, window =>
				{
					Assert.Equal("Connected", window.Connect());
					Assert.Contains(EntryDelay + "=45", window.Run("Timers", "tsmReadPage_Click"));
					Assert.Equal("45", window.Shown("Timers", EntryDelay, "45"));
				});
			}
		}

		/// <summary>
		/// Account Information > Advanced..., Set panel time with offset 2, OK on a connected Concord 4
		/// account window: the stand-in's clock holds this machine's time two hours on (to the minute).
		/// </summary>
		[Fact]
		public void SetPanelTime_WritesThePanelsClock()
		{
			using (DLPanelStandIn panel = new DLPanelStandIn(0))
				InWindow(panel, window =>
				{
					Assert.Equal("Connected", window.Connect());
					DateTime from = DateTime.Now.AddHours(2).AddMinutes(-1);
					Assert.NotNull(window.SetPanelTime(2));
					Assert.InRange(panel.Clock, from, DateTime.Now.AddHours(2));
				});
		}

		/// <summary>
		/// Read Entire Panel on a connected Concord 4 account window reads every property of the
		/// definition (CPD70) from the stand-in's image, at the device map's addresses.
		/// </summary>
		[Fact]
		public void ReadEntirePanel_ReadsEveryPropertyOfTheDefinition()
		{
			using (DLPanelStandIn panel = new DLPanelStandIn(0))
			{
				Action<int, string> text = (address, value) => { for (int i = 0; i < value.Length; i++) panel[address + i] = (byte)value[i]; };
				panel[0x20] = 30;
				panel[0x21] = 60;
				text(0x30, "5550100".PadRight(20));
				panel[0xA0] = panel[0xA1] = panel[0xA2] = panel[0xA3] = panel[0xBC] = 1;
				panel[0xA4] = 7;
				text(0xB8, "4321");
				InWindow(panel, window =>
				{
					Assert.Equal("Connected", window.Connect());
					string[] read = window.Run(null, "tsmReadEntirePanel_Click");
					foreach (string value in new[] { "70.1100=30", "70.1110=60", "70.20048(0).20049=5550100", "70.20039(0).20044=True",
						"70.20124(0).20127=True", "70.20142(0).20149=True", "70.20200.20035=12345678", "70.20200.20036=4321",
						"70.20200.20041=True", "70.20201.20504=True", "70.20202.20092=7" })
						Assert.Contains(value, read);
					Assert.Contains(read, r => r.StartsWith("70.1000.1020="));
				});
			}
		}
	}
}
