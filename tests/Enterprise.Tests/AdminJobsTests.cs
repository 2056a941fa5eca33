using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using Microsoft.Win32;
using Xunit;
using WF = __UIWorkFlow;

namespace Enterprise.Tests
{
	/// <summary>
	/// EDUI's administration jobs through the classes its windows call: the workflow
	/// (001) against the MariaDB stand-in, WinAuth's SecurityExtender, the help manager, the
	/// client settings. Needs db/start-db.sh to have run; sets the registry values the README sets.
	/// </summary>
	[Collection("Registry")]
	public class AdminJobsTests
	{
		private const int NX8 = 125;			// old panel model
		private const int AdvisorOne = 310;	// new panel model (PDO2)

		private readonly WF.__UIWorkFlow wf;

		public AdminJobsTests()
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
			for (DirectoryInfo dir = new FileInfo(typeof(AdminJobsTests).Assembly.Location).Directory; dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "PanelDefinitions");
				if (Directory.Exists(path))
					return path;
			}
			throw new DirectoryNotFoundException("PanelDefinitions");
		}

		private static string NewName()
		{
			return "T" + Guid.NewGuid().ToString("N").Substring(0, 10);
		}

		private IUserGroup AddGroup(params string[] rightIDs)
		{
			IUserGroup group = new WF.CUserGroup();
			group.Name = NewName();
			group.Description = "admin test";
			foreach (string id in rightIDs)
				group.Rights.Add(wf.UserRights[id]);
			Assert.True(wf.AddUserGroup(group) > 0);
			return group;
		}

		private IOperator AddOperator(string password, params IUserGroup[] groups)
		{
			IOperator op = new WF.COperator();
			op.OperatorName = "Test operator";
			op.UserName = NewName();
			op.Password = password;
			op.Active = true;
			op.Description = "admin test";
			foreach (IUserGroup group in groups)
				op.UserGroups.Add(group);
			Assert.True(wf.AddOperator(op) > 0);
			return wf.Operators.Single(o => o.UserName == op.UserName);
		}

		[Fact]
		public void Operator_AddEditDelete_RightsEnableControlsThroughSecurityExtender()
		{
			IUserGroup accounts = AddGroup("4");
			IOperator op = AddOperator("pw1", accounts);
			try
			{
				op.Description = "edited";
				op.Password = "pw2";
				Assert.True(wf.ChangeOperator(op));
				Assert.Equal("edited", wf.Operators.Single(o => o.ID == op.ID).Description);

				IOperator login;
				Assert.False(wf.GetLoginOperator(op.UserName, "pw1", out login));
				Assert.True(wf.GetLoginOperator(op.UserName, "pw2", out login));
				Button accountButton = new Button { Enabled = false };
				Button systemButton = new Button { Enabled = false };
				WinAuth.SecurityExtender extender = new WinAuth.SecurityExtender();
				extender.SetHasSecurityProperty(accountButton, "True");
				extender.SetPropertyVal(accountButton, new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "account"));
				extender.SetHasSecurityProperty(systemButton, "True");
				extender.SetPropertyVal(systemButton, new WinAuth.CSecurityObject(true, false, false, false, false, false, false, false, false, "system"));
				extender.DetermineSecurityEnabledState(login.UserRights);
				Assert.True(accountButton.Enabled);
				Assert.False(systemButton.Enabled);
			}
			finally
			{
				Assert.True(wf.GetLoginOperator("admin", "admin", out IOperator admin));
			}

			Assert.True(wf.DeleteOperator(op.ID));
			Assert.DoesNotContain(wf.Operators, o => o.ID == op.ID);
			Assert.False(wf.GetLoginOperator(op.UserName, "pw2", out IOperator gone));
			Assert.True(wf.GetLoginOperator("admin", "admin", out gone));
			Assert.True(wf.DeleteUserGroup(accounts.ID));
		}

		/// <summary>New operator (ctlOperator) with a group: AddOperator returns, and leaves on the operator, the operator's own ID.</summary>
		[Fact]
		public void AddOperator_WithGroup_ReturnsTheOperatorsID()
		{
			IUserGroup group = AddGroup("4");
			IOperator op = new WF.COperator();
			op.OperatorName = "Test operator";
			op.UserName = NewName();
			op.Password = "pw";
			op.Active = true;
			op.UserGroups.Add(group);
			int id = wf.AddOperator(op);
			IOperator stored = wf.Operators.Single(o => o.UserName == op.UserName);
			Assert.True(wf.DeleteOperator(stored.ID));
			Assert.True(wf.DeleteUserGroup(group.ID));
			Assert.Equal(stored.ID, id);
			Assert.Equal(stored.ID, op.ID);
		}

		[Fact]
		public void UserGroup_PropertiesAndMembers()
		{
			IUserGroup group = AddGroup("4", "5");
			IUserGroup other = AddGroup("41");
			IOperator op = AddOperator("pw", other);

			// properties: name and rights (frmGroupProperties), saved by ChangeUserGroup
			group.Name = NewName();
			group.Rights = new WF.CUserRights();
			group.Rights.Add(wf.UserRights["6"]);
			Assert.True(wf.ChangeUserGroup(group));
			IUserGroup stored = wf.UserGroups.Single(g => g.ID == group.ID);
			Assert.Equal(group.Name, stored.Name);
			Assert.Equal(new[] { 6 }, stored.Rights.Cast<IUserRight>().Select(r => r.ID).ToArray());

			// members (frmGroupMembers): the operator joins, then leaves
			op.UserGroups.Add(stored);
			Assert.True(wf.ChangeOperator(op));
			Assert.True(wf.Operators.Single(o => o.ID == op.ID).UserGroups.Contains(group.ID.ToString()));
			op = wf.Operators.Single(o => o.ID == op.ID);
			op.UserGroups.Remove(group.ID.ToString());
			Assert.True(wf.ChangeOperator(op));
			Assert.False(wf.Operators.Single(o => o.ID == op.ID).UserGroups.Contains(group.ID.ToString()));

			Assert.True(wf.DeleteOperator(op.ID));
			Assert.True(wf.DeleteUserGroup(group.ID));
			Assert.True(wf.DeleteUserGroup(other.ID));
			Assert.DoesNotContain(wf.UserGroups, g => g.ID == group.ID);
		}

		[Fact]
		public void Preferences_HistorySpanDbOptionCleanOldHistories()
		{
			IPreferences prefs = wf.Preferences;
			int span = prefs.HistorySpan;
			string option = wf.GetDBOption("C4QuickSupervisionUpdate");
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = NX8;
			account.Panel.Type.CultureCode = "en-US";
			account.Panel.Type.Revision = "1.0";
			account.Panel.AccountNumber = NewName();
			account.CreatedBy = "admin";
			account.CreationDate = DateTime.Now;
			account.Customer.ID = 0;
			int panelID = wf.AddAccount(wf.GetPanelTemplateDefaultID(NX8), account);
			try
			{
				IJob job = new WF.CJob();
				job.Panel = account.Panel;
				job.PanelSecurity = new WF.CPanelSecurity();
				job.HowToCallID = HowToCall.Download;
				job.TypeID = 1;
				job.Status = wf.JobStatuses[((int)JOBSTATUS.CREATED).ToString()];
				job.StartTime = DateTime.Now;
				job.StopTime = DateTime.Now.AddDays(1);
				job.Owner = "admin";
				job.Details = new WF.CJobDetails();
				job.ID = wf.AddJob(job);
				job.Status = wf.JobStatuses[((int)JOBSTATUS.COMPLETED).ToString()];
				Assert.True(wf.ChangeJobStatus(job));

				// a span of 30 days keeps the job finished now (and reports none deleted); a span of 0 cleans it
				prefs.HistorySpan = 30;
				Assert.True(wf.ChangePreferences(prefs) > 0);
				wf.CleanOldJobHistories();
				Assert.Equal(0, wf.CleanOldJobHistories());
				IJobHistories histories = new WF.CJobHistories();
				wf.GetJobHistories(panelID, histories);
				Assert.Single(histories);

				prefs.HistorySpan = 0;
				Assert.True(wf.ChangePreferences(prefs) > 0);
				Assert.True(wf.LoadPreferences());
				Assert.Equal(0, wf.Preferences.HistorySpan);
				System.Threading.Thread.Sleep(1100);
				Assert.True(wf.CleanOldJobHistories() > 0);
				histories = new WF.CJobHistories();
				wf.GetJobHistories(panelID, histories);
				Assert.Empty(histories);

				Assert.True(wf.SetDBOption("C4QuickSupervisionUpdate", "true"));
				Assert.Equal("true", wf.GetDBOption("C4QuickSupervisionUpdate"));
			}
			finally
			{
				wf.Preferences.HistorySpan = span;
				wf.ChangePreferences(wf.Preferences);
				wf.SetDBOption("C4QuickSupervisionUpdate", option ?? "false");
				wf.DeleteAccount(panelID);
			}
		}

		/// <summary>Loads a template's panel as the template editors do (LoadAccount).</summary>
		private IPanelAccount LoadTemplate(IPanelTemplate template)
		{
			IPanelAccount account = new WF.CPanelAccount();
			if (wf.IsPDO2(template.PanelTypeID))
				account.Panel.PanelDetails2 = wf.CreatePanelDetails2(template.PanelTypeID.ToString());
			else
				account.Panel.PanelDetails = wf.CreatePanelDetails(template.PanelTypeID.ToString());
			account.Panel.Type.ID = template.PanelTypeID;
			account.Panel.ID = template.PanelID;
			Assert.True(wf.GetPanelTemplate(account.Panel));
			return account;
		}

		[Theory]
		[InlineData(NX8, "125.1.2", true)]
		[InlineData(AdvisorOne, "310.1.2", 45)]
		public void PanelTemplate_NewEditValuesDelete_DefaultStays(int panelTypeID, string property, object value)
		{
			IPanelTemplate template = new WF.CPanelTemplate();
			template.PanelTypeID = panelTypeID;
			template.Name = NewName();
			template.Description = "admin test";
			int id = ((IWFPanelTemplate)wf).AddPanelTemplate(template);
			Assert.True(id > 0);
			wf.RefreshPanelTemplates();
			template = wf.PanelTemplates[id.ToString()];
			Assert.False(template.IsDefault);
			Assert.True(wf.GetDefaultPanelTemplate(panelTypeID).IsDefault);

			IPanelAccount account = LoadTemplate(template);
			if (wf.IsPDO2(panelTypeID))
				account.Panel.PanelDetails2[property].Value = value;
			else
				((PanelDefinition.IDeviceInstance)account.Panel.PanelDetails)[property].Value = value;
			template.Description = "edited";
			Assert.True(wf.ChangePanelTemplate(account, template));
			wf.ReleasePanelDetails(account.Panel);

			wf.RefreshPanelTemplates();
			Assert.Equal("edited", wf.PanelTemplates[id.ToString()].Description);
			account = LoadTemplate(template);
			if (wf.IsPDO2(panelTypeID))
				Assert.Equal(value, account.Panel.PanelDetails2[property].Value);
			else
				Assert.Equal(value, ((PanelDefinition.IDeviceInstance)account.Panel.PanelDetails)[property].Value);
			wf.ReleasePanelDetails(account.Panel);

			Assert.True(wf.DeletePanelTemplate(template.PanelID));
			wf.RefreshPanelTemplates();
			Assert.False(wf.PanelTemplates.Contains(id.ToString()));
			Assert.True(wf.GetDefaultPanelTemplate(panelTypeID).IsDefault);
		}

		[Fact]
		public void PanelTemplateEditor2_TemplateGridOutlivesTheTreeReload()
		{
			// frmPanelTemplateEditor2 hosts its name/description grid in the tree editor, which
			// reloads its tree for each template selected; the host's grid must stay usable.
			using (Form host = new Form())
			using (DataGridView info = new DataGridView())
			{
				PDOUI2.TreeView_DeviceEditor editor = new PDOUI2.TreeView_DeviceEditor();
				host.Controls.Add(editor);
				host.Show();
				editor.Control1 = info;
				editor.Control1Name = "Template";
				editor.SelectFirstNode();
				Assert.Same(info, editor.SelectedControl);
				editor.DeviceDetails = null;
				Assert.False(info.IsDisposed);
			}
		}

		[Fact]
		public void JobTemplateEditor_ActionSheetGetsItsUploadDownloadColumns()
		{
			// JobEdit/JobEdit2 lay out their action sheet with caption check box columns.
			using (DataGridView sheet = new DataGridView())
			{
				new JDOUI.JDOUI.JDOSheetManager().JobSheet_Initialize(sheet);
				Assert.Equal(new[] { "Upload", "Download" }, sheet.Columns.Cast<DataGridViewColumn>().Select(c => ((MelraRio.DataGridViewCaptionCheckBoxColumn)c).Caption).ToArray());
			}
		}

		[Theory]
		[InlineData(NX8, "125.1.1.1", "125.1.1.2")]
		[InlineData(AdvisorOne, "310.1.2", "310.1.3")]
		public void JobTemplate_EditActions(int panelTypeID, string first, string second)
		{
			bool pdo2 = wf.IsPDO2(panelTypeID);
			IJobTemplate template = new WF.CJobTemplate();
			template.Name = NewName();
			template.Description = "admin test";
			template.PanelTypeID = panelTypeID;
			template.Details = new WF.CJobDetails();
			template.Details.Add(new WF.CJobDetail(0, first, PROPERTYACTION.GET));
			int id = wf.AddJobTemplate(template);
			Assert.True(id > 0);

			IJobTemplate read = new WF.CJobTemplate();
			read.ID = id;
			read.JobID = wf.GetJobTemplates(panelTypeID).Single(t => t.ID == id).JobID;
			read.PanelTypeID = panelTypeID;
			wf.GetJobTemplate(read, pdo2);
			read.Details = new WF.CJobDetails();
			read.Details.Add(new WF.CJobDetail(0, second, PROPERTYACTION.SET));
			Assert.True(wf.ChangeJobTemplate(read));

			IJobTemplate changed = new WF.CJobTemplate();
			changed.ID = id;
			changed.JobID = read.JobID;
			changed.PanelTypeID = panelTypeID;
			wf.GetJobTemplate(changed, pdo2);
			IJobDetail detail = Assert.Single(changed.Details);
			Assert.Equal(second, detail.PropertyID);
			Assert.Equal(PROPERTYACTION.SET, detail.PropertyAction);
			Assert.True(wf.DeleteJobTemplate(id));
		}

		[Fact]
		public void LiteVersion_NoLicenceIsStoredOrMade()
		{
			// About's caption and the gated menus follow IsLiteVersion; frmRegistration refuses a
			// licence that LicenseHelper does not pass, so nothing reaches the database.
			Assert.True(wf.IsLiteVersion);
			Assert.Null(wf.ServerE3TransServer.GetDatabaseLicense(wf.DBConnect));
		}

		[Fact]
		public void Registration_RequestCarriesNoKeyAndIsRefusedAsALicence()
		{
			using (EDUI.frmRegistration registration = new EDUI.frmRegistration())
			{
				string text = registration.Controls.Find("txtRegistrationInfo", true)[0].Text;
				string[] lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				byte[] request = Convert.FromBase64String(string.Concat(lines.Skip(1).Take(lines.Length - 2)));
				CommonTools.EDSLicense license = CommonObjects.SerializationHelper.Deserialize<CommonTools.EDSLicense>(new MemoryStream(request));
				Assert.Equal(Environment.MachineName, license.MachineName);
				Assert.True(license.PerComputer);

				// The request itself, offered back as a licence file, fails the checks.
				CommonTools.EDSLicenseContainer container = null;
				try
				{
					container = CommonTools.EDSLicenseContainer.FromStream(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(text)));
				}
				catch (Exception)
				{
				}
				Assert.Null(container);
			}
		}

		[Fact]
		public void HelpManager_MissingHelpFileIsReported()
		{
			EDUIHelp.HelpManager help = new EDUIHelp.HelpManager();
			string folder = Path.Combine(Path.GetDirectoryName(typeof(EDUIHelp.HelpManager).Assembly.Location), "Help");
			string file = Path.Combine(folder, "E3Help.chm");
			Assert.False(File.Exists(file));
			FileNotFoundException missing = Assert.Throws<FileNotFoundException>(() => help.UIFileName);
			Assert.Equal(file, missing.FileName);

			Directory.CreateDirectory(folder);
			File.WriteAllText(file, "");
			try
			{
				Assert.Equal(file, help.UIFileName);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void ModemSettings_DialogSavedToSharedSettingsAndReadBack()
		{
			// Setup > Modem Settings: the dialog edits the client's communicator setting, which
			// EDUI keeps in its shared settings file.
			EDUIConfig.EDUIConfig config = EDUIConfig.EDUIConfigManager.EDUIConfig;
			CommonObjects.DevSessionSettings previous = config.CommunicatorSetting;
			CommonObjects.CommunicatorSetting setting = new CommonObjects.CommunicatorSetting();
			setting.SessionSettings = new CommonObjects.DevSessionSettings();
			setting.SessionSettings.Port = "COM3";
			setting.SessionSettings.DirectModem = E4CSRes.ResourceStrings.LoadString("cbo_MODEM");
			setting.SessionSettings.ModemName = "Standard Modem";
			setting.SessionSettings.Preamble = 700;
			// The built-in modem list sits beside the program; without it the dialog reports an error.
			Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(CommonObjects.AllModems).Assembly.Location), "Modems.xml")));
			try
			{
				using (E4CommServer.frmCommunicationSettings frm = new E4CommServer.frmCommunicationSettings(setting, null, null, true))
				{
					frm.Show();
					Assert.Equal("Standard Modem", frm.Controls.Find("cboModem", true)[0].Text);
					((Button)frm.Controls.Find("btnOK", true)[0]).PerformClick();
					Assert.Equal(DialogResult.OK, frm.DialogResult);
					config.CommunicatorSetting = frm.CommunicatorSetting.SessionSettings;
					Assert.True(config.SaveSettings());
				}

				CommonObjects.DevSessionSettings read = EDUIConfig.EDUIConfig.GetSettings().CommunicatorSetting;
				Assert.Equal("DeviceLib.DevModemSession", read.DeviceType);
				Assert.Equal("COM3", read.Port);
				Assert.Equal("Standard Modem", read.ModemName);
				Assert.Equal(700, read.Preamble);
			}
			finally
			{
				config.CommunicatorSetting = previous;
				config.SaveSettings();
			}
		}
	}
}
