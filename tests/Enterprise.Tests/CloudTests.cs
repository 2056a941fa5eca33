using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using AdvisorOnePanel;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using CloudService;
using CommonObjects;
using DeviceMap.Loader;
using EDUIWorkflowInterfaces;
using Microsoft.Win32;
using Xunit;
using WF = __UIWorkFlow;

namespace Enterprise.Tests
{
	/// <summary>
	/// EDUI's cloud jobs against the cloud stand-in (stubs/CloudService) and the
	/// AdvisorOne stand-in behind its relay, through the windows' own code. EDUI's settings are set
	/// in this process only (ports 53001-53004). Needs db/start-db.sh to have run.
	/// </summary>
	[Collection("Registry")]
	public class CloudTests
	{
		private const int HttpPort = 53001, RelayPort = 53002, PanelPort = 53003;
		private const string User2Name = "310.2(1).1";
		private readonly WF.__UIWorkFlow wf;

		public CloudTests()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\BRIVIREN Enterprise"))
			{
				key.SetValue("DBProvider", "MariaDB");
				key.SetValue("SQLAuthentication", 0, RegistryValueKind.DWord);
				key.SetValue("Panels", System.IO.Path.GetFullPath(System.IO.Path.Combine(typeof(CloudTests).Assembly.Location, "../../../../../../PanelDefinitions")));
			}
			wf = WF.__UIWorkFlow.Instance;
			wf.DBConnect = "localhost";
			IOperator op;
			Assert.True(wf.GetLoginOperator("admin", "admin", out op));
			EDUIConfig.EDUIConfig config = EDUIConfig.EDUIConfigManager.EDUIConfig;
			config.PingRestServer = "http://127.0.0.1:" + HttpPort;
			config.FirmwareServer = "http://127.0.0.1:" + HttpPort + "/firmware/Upgrades";
			config.PingServer = "127.0.0.1:" + RelayPort;
		}

		private static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}

		private static object Field(object target, string field)
		{
			return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>Registers with the cloud as Setup > Cloud Registration does (it registers the product key too).</summary>
		private static void RegisterWithCloud()
		{
			using (EDUI.frmCloudRegistration registration = new EDUI.frmCloudRegistration())
			{
				registration.txtUsername.Text = "installer";
				registration.txtPassword.Text = "secret";
				Call(registration, "btnRegister_Click", null, EventArgs.Empty);
			}
		}

		/// <summary>Shows the upgrade summary in the host as FirmwareUpgradeMod opens it.</summary>
		private static EDUI.FirmwareUpgradeSummary ShowUpgradeSummary(Form host)
		{
			EDUI.FirmwareUpgradeSummary summary = new EDUI.FirmwareUpgradeSummary();
			EDUI.modMain.ctlUpgradeSummary = summary;
			host.Controls.Add(summary);
			host.Show();
			return summary;
		}

		/// <summary>Runs the test with DB options set, and puts them back after.</summary>
		private void WithOptions(Action test, params string[] keysAndValues)
		{
			string[] before = new string[keysAndValues.Length / 2];
			for (int i = 0; i < keysAndValues.Length; i += 2)
			{
				before[i / 2] = wf.GetDBOption(keysAndValues[i]);
				wf.SetDBOption(keysAndValues[i], keysAndValues[i + 1]);
			}
			try { test(); }
			finally
			{
				for (int i = 0; i < keysAndValues.Length; i += 2)
					wf.SetDBOption(keysAndValues[i], before[i / 2] ?? "");
			}
		}

		[Fact]
		public void CloudRegistration_StoresCloudRegistered()
		{
			using (CloudStandIn cloud = new CloudStandIn(HttpPort, RelayPort))
			{
				cloud.Start();
				WithOptions(() =>
				{
					using (EDUI.frmCloudRegistration form = new EDUI.frmCloudRegistration())
					{
						Call(form, "btnRegister_Click", null, EventArgs.Empty);
						Assert.StartsWith("Registration failed: Error:", form.lblStatus.Text);	// no cloud login given
						Assert.Equal("0", wf.GetDBOption("CloudRegistered"));

						form.txtUsername.Text = "installer";
						form.txtPassword.Text = "secret";
						Call(form, "btnRegister_Click", null, EventArgs.Empty);
						Assert.Equal("This installation is registered.", form.lblStatus.Text);
					}
					Assert.Equal("1", wf.GetDBOption("CloudRegistered"));
					Assert.Single(cloud.Registrations);
				}, "CloudRegistered", "0");
			}
		}

		[Fact]
		public void DiscoverViaCloud_FillsSerialVersionAndAccountFromThePanel()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(PanelPort))
			using (CloudStandIn cloud = new CloudStandIn(HttpPort, RelayPort))
			{
				panel.AccountNumber = "4321";
				panel.Start();
				string serial = cloud.AddPanel("127.0.0.1:" + PanelPort);
				cloud.Start();
				using (EDUI.frmAccountNew2 form = new EDUI.frmAccountNew2(wf))
				{
					Call(form, "DiscoverViaCloud", serial);
					Assert.Equal(serial, ((TextBox)Field(form, "txtSerialNumber")).Text);
					Assert.StartsWith(form.cboVersion.Text, panel.Version);
					Assert.Equal("4321", form.txtAccountNumber.Text);
				}
			}
		}

		/// <summary>
		/// The account window's Connect > Connect via cloud (call method 23 to the relay): the window is
		/// connected, and Read Page then Write Page on the Users page run on that one connection.
		/// </summary>
		[Fact]
		public void ConnectViaCloud_StaysConnectedForReadPageThenWritePage()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(PanelPort))
			using (CloudStandIn cloud = new CloudStandIn(HttpPort, RelayPort))
			{
				panel.Users[2] = new[] { "Bob", "2222" };
				panel.Start();
				string serial = cloud.AddPanel("127.0.0.1:" + PanelPort);
				cloud.Start();
				// The relay as saved under System Preferences > Cloud (the window reads the saved settings).
				EDUIConfig.EDUIConfig saved = EDUIConfig.EDUIConfig.GetSettings();
				EDUIConfig.EDUIConfigManager.EDUIConfig.SaveSettings();
				try
				{
					WithOptions(() => AccountWindowTests.InWindow(panel, 53004, (account, window) =>
					{
						IPanelAccount current = AccountWindowTests.Current(window);
						panel.AccountNumber = current.Panel.AccountNumber;
						current.SerialNumber = serial;
						current.Panel.PanelDetails2["310.2(2).2"].Value = panel.Pin;	// the dealer PIN, user 3's code
						int connections = panel.Connections;	// the cloud's own look at the panel
						Assert.Equal("Connected", AccountWindowTests.ClickConnect(window, "connectViaCloudToolStripMenuItem_Click"));

						DataGridView users = AccountWindowTests.ShowPage(window, "Users");
						AccountWindowTests.RunPage(window, "tsmReadPage_Click");
						Assert.Equal("Bob", Convert.ToString(AccountWindowTests.Cell(users, User2Name).Value));
						AccountWindowTests.Cell(users, User2Name).Value = "Carol";
						AccountWindowTests.RunPage(window, "tsmWritePage_Click");
						Assert.Equal("Carol", panel.Users[2][0]);
						Assert.Equal(connections + 1, panel.Connections);
						Assert.Equal("Carol", Convert.ToString(AccountWindowTests.Uploaded(account, User2Name)));
					}), "CloudRegistered", "1");
				}
				finally
				{
					saved.SaveSettings();
				}
			}
		}

		/// <summary>
		/// Registered behind the product-key check (the test sets that row), the Upgrade Summary lists the
		/// AdvisorOne account with the upgrade the firmware list offers, pushes it and polls it to
		/// Completed.
		/// </summary>
		[Fact]
		public void UpgradeSummary_PushesAnAvailableUpgradeToCompleted()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(PanelPort))
			using (CloudStandIn cloud = new CloudStandIn(HttpPort, RelayPort))
			{
				panel.Start();
				string serial = cloud.AddPanel("127.0.0.1:" + PanelPort);
				cloud.FirmwareList.Add(new CloudStandIn.Firmware { Package = "aio-advisor", Version = panel.Version, UpgradeVersion = "RC_001.51", Description = "test firmware" });
				cloud.Start();

				IPanelAccount account = new WF.CPanelAccount();
				account.Panel.Type.ID = 310;
				account.Panel.Type.CultureCode = "en-US";
				account.Panel.Type.Revision = "1.0";
				account.Panel.AccountNumber = "C" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();
				account.SerialNumber = serial;
				account.CreatedBy = "admin";
				account.CreationDate = DateTime.Now;
				account.Customer.ID = 0;
				Assert.True(wf.AddAccount(wf.GetPanelTemplateDefaultID(310), account) > 0);
				try
				{
					WithOptions(() =>
					{
						RegisterWithCloud();
						using (Form host = new Form())
						{
							EDUI.FirmwareUpgradeSummary summary = ShowUpgradeSummary(host);
							object row = FindUpgrades(summary, account.Panel.AccountNumber);
							Pump(() => Value(row, "Upgrade").Equals(true));
							Assert.Equal("Upgrade available: test firmware", Value(row, "Status"));
							Assert.Equal("RC_001.51", Value(row, "UpgradeVersion"));

							Call(summary, "tsbUpgrade_Click", null, EventArgs.Empty);
							Pump(() => Value(row, "UpgradeStatus").ToString() == "Completed");
							Assert.Equal("RC_001.51", Value(row, "Version"));
							Pump(() => !((Thread)Field(summary, "m_panelStatusThread")).IsAlive);	// the poller ends with the window up
							Assert.Null(cloud.Panels[serial].UpgradeTo);	// the completed upgrade is removed
						}
					}, "CloudRegistered", "1", "ProductKey", "TESTKEY");
				}
				finally
				{
					wf.DeleteAccount(account.Panel.ID);
				}
			}
		}

		/// <summary>
		/// Two AdvisorOne stand-ins with their own serial numbers on the Upgrade tab (behind the product-key
		/// check, set by the test): a row's Upgrade box clicked off and on again (under Mono its handler
		/// raised itself without end), the other row's clicked off; Upgrade completes only the ticked panel.
		/// </summary>
		[Fact]
		public void UpgradeSummary_UpgradesOnlyTheTickedPanel()
		{
			using (AdvisorOneStandIn panel1 = new AdvisorOneStandIn(PanelPort))
			using (AdvisorOneStandIn panel2 = new AdvisorOneStandIn(PanelPort + 1))
			using (CloudStandIn cloud = new CloudStandIn(HttpPort, RelayPort))
			{
				string digits = (Guid.NewGuid().GetHashCode() & 0x7FFFFFFF).ToString("D10");	// serial numbers no other account has
				panel1.SerialNumber = "111111" + digits;
				panel2.SerialNumber = "222222" + digits;
				panel1.Start();
				panel2.Start();
				string serial1 = cloud.AddPanel("127.0.0.1:" + PanelPort), serial2 = cloud.AddPanel("127.0.0.1:" + (PanelPort + 1));
				cloud.FirmwareList.Add(new CloudStandIn.Firmware { Package = "aio-advisor", Version = panel1.Version, UpgradeVersion = "RC_001.51", Description = "test firmware" });
				cloud.Start();

				string prefix = "C" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
				int[] ids = { AddAccount(prefix + "1", serial1), AddAccount(prefix + "2", serial2) };
				try
				{
					WithOptions(() =>
					{
						RegisterWithCloud();
						using (Form host = new Form { Width = 1000, Height = 600 })
						{
							EDUI.FirmwareUpgradeSummary summary = new EDUI.FirmwareUpgradeSummary { Dock = DockStyle.Fill };
							EDUI.modMain.ctlUpgradeSummary = summary;
							host.Controls.Add(summary);
							host.Show();
							Call(summary, "tsbFindAccount_Click", null, EventArgs.Empty);	// no account number: every AdvisorOne account
							DataGridView grid = (DataGridView)Field(summary, "dataGridViewPanel");
							DataGridViewRow[] listed = grid.Rows.Cast<DataGridViewRow>().Where(r => Value(r.DataBoundItem, "AccountNumber").ToString().StartsWith(prefix))
								.OrderBy(r => Value(r.DataBoundItem, "AccountNumber")).ToArray();
							Assert.Equal(new[] { serial1, serial2 }, listed.Select(r => r.Cells[6].Value));
							grid.ClearSelection();
							foreach (DataGridViewRow gridRow in listed)
								gridRow.Selected = true;
							Call(summary, "tsbFindUpgrade_Click", null, EventArgs.Empty);
							object[] rows = listed.Select(r => r.DataBoundItem).ToArray();
							Pump(() => rows.All(r => Value(r, "Upgrade").Equals(true)));
							int first = grid.Rows.Cast<DataGridViewRow>().Single(r => r.DataBoundItem == rows[0]).Index;
							int second = grid.Rows.Cast<DataGridViewRow>().Single(r => r.DataBoundItem == rows[1]).Index;

							ClickUpgradeBox(grid, first);
							ClickUpgradeBox(grid, first);
							ClickUpgradeBox(grid, second);
							Assert.Equal(true, grid.Rows[first].Cells[0].EditedFormattedValue);
							Assert.Equal(false, grid.Rows[second].Cells[0].EditedFormattedValue);

							Call(summary, "tsbUpgrade_Click", null, EventArgs.Empty);
							Pump(() => Value(rows[0], "UpgradeStatus").ToString() == "Completed");
							Pump(() => !((Thread)Field(summary, "m_panelStatusThread")).IsAlive);
							Assert.Equal("RC_001.51", Value(rows[0], "Version"));
							Assert.Equal("RC_001.50", Value(rows[1], "Version"));
							Assert.Equal("Upgrade available: test firmware", Value(rows[1], "Status"));
							Assert.Equal("RC_001.51", cloud.Panels[serial1].Version);
							Assert.Equal("RC_001.50", cloud.Panels[serial2].Version);
						}
					}, "CloudRegistered", "1", "ProductKey", "TESTKEY");
				}
				finally
				{
					foreach (int id in ids)
						wf.DeleteAccount(id);
				}
			}
		}

		/// <summary>The Upgrade tab's touch screen grid refreshed with a completed touch screen upgrade marks the row's Status cell with the completed image.</summary>
		[Fact]
		public void UpgradeSummary_CompletedTouchScreen_ShowsTheCompletedImage()
		{
			WithOptions(() =>
			{
				using (Form host = new Form())
				{
					EDUI.FirmwareUpgradeSummary summary = ShowUpgradeSummary(host);
					IList touchScreens = (IList)Field(summary, "m_touchPadGridDataSrc");
					object touchScreen = Activator.CreateInstance(touchScreens.GetType().GetGenericArguments()[0], true);
					PropertyInfo status = touchScreen.GetType().GetProperty("UpgradeStatus");
					status.SetValue(touchScreen, Enum.Parse(status.PropertyType, "Completed"));
					touchScreens.Add(touchScreen);
					Call(summary, "RefreshTouchPadDataGrid");
					DataGridViewRow row = Assert.Single(((DataGridView)Field(summary, "dataGridViewTouch")).Rows.Cast<DataGridViewRow>());
					Assert.NotNull(((MelraRio.TextAndImageCell)row.Cells[row.Cells.Count - 1]).Image);
				}
			}, "CloudRegistered", "1", "ProductKey", "TESTKEY");
		}

		/// <summary>
		/// A panel reply wrapped in a string element after an XML declaration (AdvisorSync.GetAccount
		/// keeps such a reply whole) fills the row's version, online state and upgrade like a bare one.
		/// </summary>
		[Fact]
		public void UpgradeSummary_PanelReplyWrappedInString_ShowsVersionAndUpgrade()
		{
			WithOptions(() =>
			{
				using (Form host = new Form())
				{
					EDUI.FirmwareUpgradeSummary summary = ShowUpgradeSummary(host);
					object row = AddPanelRow(summary, "1234");
					XmlDocument reply = new XmlDocument(), firmware = new XmlDocument();
					reply.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><string><panel><serial>1234</serial><status>Online</status>"
						+ "<version_info><CurrentVersions><Package><Name>aio-advisor</Name><Version>RC_001.50</Version></Package></CurrentVersions></version_info></panel></string>");
					firmware.LoadXml("<FirmwareList><Firmware><Name>aio-advisor-RC_001.51</Name><Package>aio-advisor</Package><Version>RC_001.50</Version>"
						+ "<UpgradeVersion>RC_001.51</UpgradeVersion><Description>test firmware</Description></Firmware></FirmwareList>");
					((IDictionary)Field(summary, "m_PanelXmlInfo"))["1234"] = reply;
					summary.GetType().GetField("m_firmwareList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(summary, firmware);
					Call(summary, "GetPanelStatusCompleted");
					Assert.Equal("RC_001.50", Value(row, "Version"));
					Assert.Equal("Online", Value(row, "Online"));
					Assert.Equal("RC_001.51", Value(row, "UpgradeVersion"));
					Assert.Equal("Upgrade available: test firmware", Value(row, "Status"));
				}
			}, "CloudRegistered", "1", "ProductKey", "TESTKEY");
		}

		/// <summary>Find Upgrade stays disabled while its fetch runs (a second fetch cleared and refilled the same caches) and is enabled again at its end.</summary>
		[Fact]
		public void UpgradeSummary_FindUpgrade_IsDisabledUntilItsFetchEnds()
		{
			WithOptions(() =>
			{
				using (Form host = new Form())
				{
					EDUI.FirmwareUpgradeSummary summary = ShowUpgradeSummary(host);
					ToolStripItem findUpgrade = (ToolStripItem)Field(summary, "tsbFindUpgrade");
					Assert.True(findUpgrade.Enabled);
					Call(summary, "tsbFindUpgrade_Click", null, EventArgs.Empty);
					Assert.False(findUpgrade.Enabled);
					Pump(() => findUpgrade.Enabled);
					Assert.False(((System.ComponentModel.BackgroundWorker)Field(summary, "bgWorker")).IsBusy);
				}
			}, "CloudRegistered", "1", "ProductKey", "TESTKEY");
		}

		/// <summary>
		/// A pushed touch screen upgrade is still polled after the window thread rebuilt the list of
		/// ticked touch screens (as Upgrade clicked again does first) while the poller was inside its
		/// round over that list (the poller threw on the changed list and stopped).
		/// </summary>
		[Fact]
		public void UpgradeSummary_TouchScreenPoller_KeepsPollingWhenTheListIsRebuilt()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(PanelPort))
			using (CloudStandIn cloud = new CloudStandIn(HttpPort, RelayPort))
			{
				panel.Start();
				string serial = cloud.AddPanel("127.0.0.1:" + PanelPort);
				CloudStandIn.TouchScreen screen = new CloudStandIn.TouchScreen { Mac = "00:11:22:33:44:55", Version = "CPX_001.10" };
				cloud.Panels[serial].TouchScreens.Add(screen);
				cloud.FirmwareList.Add(new CloudStandIn.Firmware { Package = "cpx-advisor", Version = "CPX_001.10", UpgradeVersion = "CPX_001.11", Description = "touch firmware" });
				cloud.Start();
				string accountNumber = "C" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();
				int id = AddAccount(accountNumber, serial);
				try
				{
					WithOptions(() =>
					{
						RegisterWithCloud();
						using (Form host = new Form())
						{
							EDUI.FirmwareUpgradeSummary summary = ShowUpgradeSummary(host);
							object row = FindUpgrades(summary, accountNumber);
							IList touchScreens = (IList)Value(row, "Children");
							Pump(() => touchScreens.Count == 1 && Value(touchScreens[0], "Upgrade").Equals(true));
							object touch = touchScreens[0];

							Call(summary, "tsbUpgrade_Click", null, EventArgs.Empty);
							Pump(() => Value(touch, "UpgradeStatus").ToString() == "InProgress");
							lock (cloud.Panels)	// the stand-in answers nothing meanwhile: the poller waits inside its round
							{
								Thread.Sleep(1500);
								Call(summary, "GetAllUpgradalbleTouchPadList");
							}
							Pump(() => "Upgrade to CPX_001.11 completed".Equals(Value(touch, "Status")));	// the next round's answer
							summary.GetType().GetField("IsFormClosing", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(summary, true);
							Pump(() => !((Thread)Field(summary, "m_panelStatusThread")).IsAlive);	// the poller ends
						}
					}, "CloudRegistered", "1", "ProductKey", "TESTKEY");
				}
				finally
				{
					wf.DeleteAccount(id);
				}
			}
		}

		/// <summary>
		/// A ticked touch screen at 1-10 with 2-0 offered stays ticked when its Upgrade box is clicked
		/// (the digits were read as one number, 110 against 20, and the box was unticked and locked).
		/// </summary>
		[Fact]
		public void UpgradeSummary_TouchScreenClick_KeepsAnUpgradeToALaterMajorVersion()
		{
			WithOptions(() =>
			{
				using (Form host = new Form())
				{
					EDUI.FirmwareUpgradeSummary summary = ShowUpgradeSummary(host);
					object touch = AddTouchScreen(AddPanelRow(summary, "1234"), "1-10", "2-0");
					Call(summary, "ShowTouchScreenStatus", "1234");
					Call(summary, "dataGridViewTouch_CellClick", null, new DataGridViewCellEventArgs(0, 0));
					Assert.Equal(true, Value(touch, "Upgrade"));
					Assert.False(((DataGridView)Field(summary, "dataGridViewTouch")).Rows[0].Cells[0].ReadOnly);
				}
			}, "CloudRegistered", "1", "ProductKey", "TESTKEY");
		}

		/// <summary>
		/// After Find Upgrade shows the selected second panel's touch screens, a click on its ticked
		/// Upgrade box keeps it ticked (the click was read against the first row's panel, whose touch
		/// screen has no upgrade, and unticked and locked the box).
		/// </summary>
		[Fact]
		public void UpgradeSummary_TouchScreenClick_AfterFindUpgrade_ActsOnTheShownPanel()
		{
			WithOptions(() =>
			{
				using (Form host = new Form())
				{
					EDUI.FirmwareUpgradeSummary summary = ShowUpgradeSummary(host);
					AddTouchScreen(AddPanelRow(summary, "1111"), "1-10", "");
					object touch = AddTouchScreen(AddPanelRow(summary, "2222"), "1-9", "1-10");
					((System.Collections.Generic.List<string>)Field(summary, "m_SelectedAccountKey")).Add("2222");
					Call(summary, "RunWorkerCompleted", null, null);	// the end of Find Upgrade
					Call(summary, "dataGridViewTouch_CellClick", null, new DataGridViewCellEventArgs(0, 0));
					Assert.Equal(true, Value(touch, "Upgrade"));
					Assert.False(((DataGridView)Field(summary, "dataGridViewTouch")).Rows[0].Cells[0].ReadOnly);
				}
			}, "CloudRegistered", "1", "ProductKey", "TESTKEY");
		}

		/// <summary>
		/// A pushed panel upgrade is still polled to Completed, and removed from the cloud, after an
		/// account search while the poller was inside its round over the panel rows (the search cleared
		/// and refilled the list the poller was reading; it threw and stopped polling).
		/// </summary>
		[Fact]
		public void UpgradeSummary_PanelPoller_KeepsPollingAfterAnAccountSearch()
		{
			using (AdvisorOneStandIn panel = new AdvisorOneStandIn(PanelPort))
			using (CloudStandIn cloud = new CloudStandIn(HttpPort, RelayPort))
			{
				panel.Start();
				string serial = cloud.AddPanel("127.0.0.1:" + PanelPort);
				cloud.FirmwareList.Add(new CloudStandIn.Firmware { Package = "aio-advisor", Version = panel.Version, UpgradeVersion = "RC_001.51", Description = "test firmware" });
				cloud.Start();
				string accountNumber = "C" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();
				int id = AddAccount(accountNumber, serial);
				try
				{
					WithOptions(() =>
					{
						RegisterWithCloud();
						using (Form host = new Form())
						{
							EDUI.FirmwareUpgradeSummary summary = ShowUpgradeSummary(host);
							object row = FindUpgrades(summary, accountNumber);
							Pump(() => Value(row, "Upgrade").Equals(true));

							Call(summary, "tsbUpgrade_Click", null, EventArgs.Empty);
							lock (cloud.Panels)	// the stand-in answers nothing meanwhile: the poller waits inside its round
							{
								Thread.Sleep(1500);
								Call(summary, "tsbFindAccount_Click", null, EventArgs.Empty);
							}
							Pump(() => Value(row, "UpgradeStatus").ToString() == "Completed");	// the next round's answer
							Assert.Null(cloud.Panels[serial].UpgradeTo);
							Pump(() => !((Thread)Field(summary, "m_panelStatusThread")).IsAlive);
						}
					}, "CloudRegistered", "1", "ProductKey", "TESTKEY");
				}
				finally
				{
					wf.DeleteAccount(id);
				}
			}
		}

		/// <summary>Finds the account on the upgrade summary, selects its one row and presses Find Upgrade; returns the row.</summary>
		private static object FindUpgrades(EDUI.FirmwareUpgradeSummary summary, string accountNumber)
		{
			summary.tstxAccount.Text = accountNumber;
			Call(summary, "tsbFindAccount_Click", null, EventArgs.Empty);
			object row = Assert.Single(((IList)Field(summary, "m_panelUpgradeGridDataSrc")).Cast<object>());
			((DataGridView)Field(summary, "dataGridViewPanel")).Rows[0].Selected = true;
			Call(summary, "tsbFindUpgrade_Click", null, EventArgs.Empty);
			return row;
		}

		/// <summary>Adds a panel row with the serial number to the upgrade summary's panel list.</summary>
		private static object AddPanelRow(EDUI.FirmwareUpgradeSummary summary, string serial)
		{
			IList rows = (IList)Field(summary, "m_panelUpgradeGridDataSrc");
			object row = Activator.CreateInstance(rows.GetType().GetGenericArguments()[0], true);
			row.GetType().GetProperty("SerialNumber").SetValue(row, serial);
			rows.Add(row);
			return row;
		}

		/// <summary>Adds a ticked touch screen at the version, with the upgrade version offered, to the panel row.</summary>
		private static object AddTouchScreen(object row, string version, string upgradeVersion)
		{
			IList children = (IList)Value(row, "Children");
			object touch = Activator.CreateInstance(children.GetType().GetGenericArguments()[0], true);
			touch.GetType().GetProperty("SerialNumber").SetValue(touch, Value(row, "SerialNumber"));
			touch.GetType().GetProperty("Version").SetValue(touch, version);
			touch.GetType().GetProperty("UpgradeVersion").SetValue(touch, upgradeVersion);
			touch.GetType().GetProperty("Upgrade").SetValue(touch, true);
			children.Add(touch);
			return touch;
		}

		private int AddAccount(string accountNumber, string serial)
		{
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = 310;
			account.Panel.Type.CultureCode = "en-US";
			account.Panel.Type.Revision = "1.0";
			account.Panel.AccountNumber = accountNumber;
			account.SerialNumber = serial;
			account.CreatedBy = "admin";
			account.CreationDate = DateTime.Now;
			account.Customer.ID = 0;
			Assert.True(wf.AddAccount(wf.GetPanelTemplateDefaultID(310), account) > 0);
			return account.Panel.ID;
		}

		/// <summary>A left click on the row's Upgrade box, as the grid gets it from the window system.</summary>
		private static void ClickUpgradeBox(DataGridView grid, int row)
		{
			grid.FirstDisplayedScrollingRowIndex = row;	// scrolled into view among the other accounts
			Application.DoEvents();
			Rectangle cell = grid.GetCellDisplayRectangle(0, row, false);
			MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
			foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
				typeof(DataGridView).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { click });
			Application.DoEvents();
		}

		private static object Value(object row, string property)
		{
			return row.GetType().GetProperty(property).GetValue(row);
		}

		private static void Pump(Func<bool> done)
		{
			for (DateTime end = DateTime.Now.AddSeconds(60); !done(); Thread.Sleep(50))
			{
				Assert.True(DateTime.Now < end, "timed out");
				Application.DoEvents();
			}
		}
	}
}
