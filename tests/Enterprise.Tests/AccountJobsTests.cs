using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BridaFen.Enterprise.Downloader.Server;
using EDUIWorkflowInterfaces;
using Microsoft.Win32;
using Xunit;
using WF = __UIWorkFlow;

namespace Enterprise.Tests
{
	/// <summary>
	/// The account jobs of the desktop client through its own classes (013) and the
	/// workflow (001) as its forms call it, against the MariaDB stand-in: needs db/start-db.sh to
	/// have run. Adding, reading, deleting and searching accounts and folder basics are in
	/// WorkflowTests.
	/// </summary>
	[Collection("Registry")]
	public class AccountJobsTests : IDisposable
	{
		private const int NX8 = 125;			// old panel model
		private const int AdvisorOne = 310;	// new panel model (PDO2)

		private readonly WF.__UIWorkFlow wf;
		private readonly List<Action> cleanup = new List<Action>();	// rows AddAccount made beside the account

		public AccountJobsTests()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\BRIVIREN Enterprise"))
			{
				key.SetValue("DBProvider", "MariaDB");
				key.SetValue("SQLAuthentication", 0, RegistryValueKind.DWord);
				key.SetValue("Panels", DefinitionFolder());
			}
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
				new InstallerTests();		// starts a private Xvfb for WinForms
			wf = WF.__UIWorkFlow.Instance;
			wf.DBConnect = "localhost";
			IOperator op;
			Assert.True(wf.GetLoginOperator("admin", "admin", out op));
		}

		private static string DefinitionFolder()
		{
			for (DirectoryInfo dir = new FileInfo(typeof(AccountJobsTests).Assembly.Location).Directory; dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "PanelDefinitions");
				if (Directory.Exists(path))
					return path;
			}
			throw new DirectoryNotFoundException("PanelDefinitions");
		}

		private static string NewName()
		{
			return "A" + Guid.NewGuid().ToString("N").Substring(0, 10);
		}

		/// <summary>
		/// An account as the new-account form saves it: a new customer (ID -1), a new folder and
		/// extension, the downloader code and fresh panel details.
		/// </summary>
		private IPanelAccount AddAccount(int panelTypeID, int templateID = 0, string number = null, string serial = null, string extensionName = null)
		{
			IAccountFolder folder = new WF.CAccountFolder();
			folder.Name = NewName();
			Assert.True(wf.AddAccountFolder(folder) > 0);
			IAccountExtension extension = new WF.CAccountExtension();
			extension.Extension = extensionName ?? NewName();
			extension.PanelExtensionValue = "77";
			Assert.True(wf.AddAccountExtension(extension) > 0);

			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = panelTypeID;
			account.Panel.Type.CultureCode = "en-US";
			account.Panel.Type.Revision = "1.0";
			account.Panel.AccountNumber = number ?? NewName();
			account.Panel.AccountExtension = wf.AccountExtensions[extension.ID.ToString()];
			account.Folder = wf.Folders[folder.ID.ToString()];
			account.CreatedBy = "admin";
			account.CreationDate = DateTime.Now;
			account.PanelPhone = "5551234";
			account.DownloaderCode = "12345678";
			account.SerialNumber = serial;
			account.Customer.LastName = NewName();
			account.Customer.FirstName = "Ann";
			if (panelTypeID == AdvisorOne)
				account.Panel.PanelDetails2 = wf.CreatePanelDetails2(panelTypeID.ToString());
			else
				account.Panel.PanelDetails = wf.CreatePanelDetails(panelTypeID.ToString());
			Assert.True(wf.AddAccount(templateID > 0 ? templateID : wf.GetPanelTemplateDefaultID(panelTypeID), account) > 0);
			Release(account);
			int customerID = Convert.ToInt32(Find(account.Panel.AccountNumber).Customer.ID);
			cleanup.Add(() => wf.DeleteCustomer(customerID));
			cleanup.Add(() => wf.DeleteAccountFolder(folder.ID));
			cleanup.Add(() => wf.DeleteAccountExtension(extension.ID));
			return account;
		}

		public void Dispose()
		{
			foreach (Action delete in cleanup)
				delete();
		}

		private void Release(IPanelAccount account)
		{
			if (account.Panel.PanelDetails != null)
				wf.ReleasePanelDetails(account.Panel);
			account.Panel.PanelDetails = null;
			account.Panel.PanelDetails2 = null;
		}

		/// <summary>The account as the account summary lists it.</summary>
		private IPanelAccount Find(string accountNumber)
		{
			return Listed(accountNumber).SingleOrDefault();
		}

		/// <summary>
		/// The value that the account window, opened on the account as the account summary lists it,
		/// shows for the property on the named tab.
		/// </summary>
		private string ShownValue(IPanelAccount account, string tab, string property)
		{
			IPanelAccounts accounts = Listed(account.Panel.AccountNumber);	// the account summary's list
			string shown;
			using (EDUI.frmAccountEdit form = new EDUI.frmAccountEdit(wf, accounts.Single(), accounts, false))
			{
				form.Show();
				Application.DoEvents();
				PDOUI.Controls.TabControl_PDODeviceEditor tabs = form.m_ctlPanelEdit.m_PanelTabs;
				tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == tab);
				shown = Convert.ToString(AccountWindowTests.SpreadCell(tabs.SpreadManager, property).Value);
			}
			Release(accounts.Single());
			return shown;
		}

		/// <summary>The account summary's list of a search by account number.</summary>
		private IPanelAccounts Listed(string accountNumber)
		{
			ISearchCriteria criteria = new WF.CSearchCriteria();
			criteria.SearchIDs = ((int)ACCOUNT_FIELD.ACCOUNT_NUMBER).ToString();
			criteria.LookFor = accountNumber;
			IPanelAccounts accounts;
			wf.SearchAccounts(out accounts, criteria);
			return accounts;
		}

		/// <summary>The account with its panel values, as the edit forms open it.</summary>
		private IPanelAccount Open(string accountNumber)
		{
			IPanelAccount account = Find(accountNumber);
			if (wf.IsPDO2(account.Panel))
				account.Panel.PanelDetails2 = wf.CreatePanelDetails2(account.Panel.Type.ID.ToString());
			else
				account.Panel.PanelDetails = wf.CreatePanelDetails(account.Panel.Type.ID.ToString());
			Assert.True(wf.GetAccount(account));
			return account;
		}

		private static object Value(IPanelAccount account, string propertyID)
		{
			return account.Panel.PanelDetails != null ? account.Panel.PanelDetails[propertyID].Value : account.Panel.PanelDetails2[propertyID].Value;
		}

		private static void SetValue(IPanelAccount account, string propertyID, object value)
		{
			if (account.Panel.PanelDetails != null)
				account.Panel.PanelDetails[propertyID].Value = value;
			else
				account.Panel.PanelDetails2[propertyID].Value = value;
		}

		// An entry delay in each shipped definition
		private static string EntryDelay(int panelTypeID)
		{
			return panelTypeID == NX8 ? "125.1.1.1" : "310.1.2";
		}

		private static object DelayValue(int panelTypeID, int value)
		{
			return panelTypeID == NX8 ? (object)(byte)value : value;
		}

		[Theory]
		[InlineData(NX8)]
		[InlineData(AdvisorOne)]
		public void NewAccount_KeepsCustomerFolderExtensionAndCodes(int panelTypeID)
		{
			IPanelAccount account = AddAccount(panelTypeID);

			IPanelAccount listed = Find(account.Panel.AccountNumber);
			Assert.Equal(account.Customer.LastName, listed.Customer.LastName);
			Assert.Equal(account.Folder.Name, listed.Folder.Name);
			Assert.Equal("77", listed.AccountExtension.PanelExtensionValue);
			IPanelAccount opened = Open(account.Panel.AccountNumber);
			Release(opened);
			Assert.Equal("12345678", opened.DownloaderCode);
			wf.DeleteAccount(account.Panel.ID);
		}

		[Theory]
		[InlineData(NX8)]
		[InlineData(AdvisorOne)]
		public void EditPanelValue_SavesAndReadsBack(int panelTypeID)
		{
			IPanelAccount account = AddAccount(panelTypeID);
			IPanelAccount opened = Open(account.Panel.AccountNumber);
			SetValue(opened, EntryDelay(panelTypeID), DelayValue(panelTypeID, 42));
			Assert.True(wf.ChangeAccount(opened));
			Release(opened);

			opened = Open(account.Panel.AccountNumber);
			Assert.Equal(42, Convert.ToInt32(Value(opened, EntryDelay(panelTypeID))));
			Release(opened);
			wf.DeleteAccount(account.Panel.ID);
		}

		[Fact]
		public void MoveAccountToFolder_FromTheSummary()
		{
			IPanelAccount account = AddAccount(NX8);
			IAccountFolder folder = new WF.CAccountFolder();
			folder.Name = NewName();
			wf.AddAccountFolder(folder);

			IPanelAccount listed = Find(account.Panel.AccountNumber);
			listed.Folder = wf.Folders[folder.ID.ToString()];
			Assert.True(wf.ChangeAccount(listed));
			Assert.Equal(folder.Name, Find(account.Panel.AccountNumber).Folder.Name);
			wf.DeleteAccount(account.Panel.ID);
			wf.DeleteAccountFolder(folder.ID);
		}

		/// <summary>Folder Summary > Delete of a folder that holds an account, Yes: "Could not delete the folder", and folder and account stay.</summary>
		[Fact]
		public void FolderSummary_DeleteOfAFolderThatHoldsAnAccount_KeepsIt()
		{
			IPanelAccount account = AddAccount(NX8);
			string shown = null;
			Timer user = new Timer { Interval = 100 };
			user.Tick += (sender, e) =>
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
				{
					shown = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
					box.DialogResult = DialogResult.Yes;	// Yes to the question; the error box then closes as with OK
				}
			};
			using (Form form = new Form())
			using (EDUI.FolderSummaryctl summary = new EDUI.FolderSummaryctl(wf))
			{
				form.Controls.Add(summary);
				form.Show();
				summary.dgvFolderSummary.Rows.Cast<DataGridViewRow>().Single(r => (int)r.Tag == account.Folder.ID).Selected = true;
				user.Start();
				Invoke(summary, "tsbDelete_Click", null, EventArgs.Empty);
				user.Stop();
			}
			Assert.Equal("Could not delete the folder '" + account.Folder.Name + "' ", shown);
			Assert.NotNull(wf.Folders[account.Folder.ID.ToString()]);
			Assert.Equal(account.Folder.Name, Find(account.Panel.AccountNumber).Folder.Name);
			wf.DeleteAccount(account.Panel.ID);
		}

		[Fact]
		public void SearchWindow_DefaultAccountFieldIsAccountNumber()
		{
			// frmSearch2 selects the 9th field of search type 1 (Account) as its default
			ISearchTypeField field = ((IEnumerable<ISearchTypeField>)wf.SearchTypeFields).Where(f => f.TypeID == 1).ElementAt(8);
			Assert.Equal((int)ACCOUNT_FIELD.ACCOUNT_NUMBER, field.FieldID);
		}

		/// <summary>
		/// Account Summary > Search, Account number (the window's default field): a part of a number lists
		/// the accounts whose number contains it, under the summary's "containing" label, and no other.
		/// Account extension: only the accounts of that extension, none of an extension whose name contains it.
		/// </summary>
		[Fact]
		public void SearchByPartOfAccountNumber_ListsTheAccountsThatContainIt()
		{
			string part = NewName().Substring(1, 8), extension = "E" + part;
			IPanelAccount near = AddAccount(NX8, number: part.Substring(1) + "z", extensionName: extension + "1");	// all but the part's first character
			IPanelAccount[] hits = { AddAccount(NX8, number: "1" + part, extensionName: extension), AddAccount(NX8, number: part + "2"), AddAccount(AdvisorOne, number: "3" + part + "3") };
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			Assert.True(wf.GetLoginOperator("admin", "admin", out EDUI.modMain.gbl_Operator));
			EDUI.modMain.gbl_AcctSearchCriteria = null;
			EDUI.modMain.gbl_MainTabControl = null;
			Action<EDUI.frmSearch2> fill = search => search.pnlSearchValue1.Controls[0].Text = part;
			Timer user = new Timer { Interval = 100 };
			user.Tick += (sender, e) =>
			{
				EDUI.frmSearch2 search = Application.OpenForms.OfType<EDUI.frmSearch2>().FirstOrDefault();
				if (search == null)
					return;
				user.Stop();
				fill(search);
				search.btnOK.PerformClick();
			};
			using (EDUI.frmMain main = EDUI.modMain.fMainForm = new EDUI.frmMain())
			{
				main.Show();
				main.mnuViewAccountSummary_Click(null, EventArgs.Empty);
				user.Start();
				EDUI.modMain.ctlAccountSum.tsbSearch.PerformClick();
				Assert.Equal("3 accounts (Search Criteria: Account Number containing " + part + ")", EDUI.modMain.ctlAccountSum.lblFilterInfo.Text);
				Assert.Equal(hits.Select(a => a.Panel.AccountNumber).OrderBy(n => n),
					EDUI.modMain.ctlAccountSum.lvAccountSummary.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["AcctNum"].Value).OrderBy(n => n));

				fill = search => { search.cboSearchField1.SelectedIndex = 1; search.pnlSearchValue1.Controls[0].Text = extension; };
				user.Start();
				EDUI.modMain.ctlAccountSum.tsbSearch.PerformClick();
				Assert.Equal("1 accounts (Search Criteria: Account Extension containing " + extension + ")", EDUI.modMain.ctlAccountSum.lblFilterInfo.Text);
				Assert.Equal(hits[0].Panel.AccountNumber, (string)Assert.Single(EDUI.modMain.ctlAccountSum.lvAccountSummary.Rows.Cast<DataGridViewRow>()).Cells["AcctNum"].Value);
			}
			EDUI.modMain.gbl_MainTabControl = null;
			foreach (IPanelAccount account in hits.Concat(new[] { near }))
				wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>Account Summary: the empty Find Account box shows at its designed width (under Mono the tool strip sized it to its text, 0).</summary>
		[Fact]
		public void AccountSummary_EmptyFindBoxHasItsDesignedWidth()
		{
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			Assert.True(wf.GetLoginOperator("admin", "admin", out EDUI.modMain.gbl_Operator));
			EDUI.modMain.gbl_MainTabControl = null;
			using (EDUI.frmMain main = EDUI.modMain.fMainForm = new EDUI.frmMain())
			{
				main.Show();
				main.mnuViewAccountSummary_Click(null, EventArgs.Empty);
				Application.DoEvents();
				ToolStripTextBox find = EDUI.modMain.ctlAccountSum.tstxAccount;
				Assert.Equal("", find.Text);
				Assert.Equal(new[] { 121, 121 }, new[] { find.Bounds.Width, find.TextBox.Width });
			}
			EDUI.modMain.gbl_MainTabControl = null;
		}

		[Fact]
		public void AccountExtension_FindByMappingValueAndChange()
		{
			IAccountExtension extension = new WF.CAccountExtension();
			extension.Extension = NewName();
			extension.PanelExtensionValue = NewName();
			wf.AddAccountExtension(extension);

			ISearchCriteria criteria = new WF.CSearchCriteria();
			criteria.SearchIDs = "37,";		// the extension window's find box: mapping value contains
			criteria.LookFor = extension.PanelExtensionValue.Substring(2) + ",";
			IAccountExtensions found;
			wf.SearchExtensions(out found, criteria);
			Assert.Equal(extension.ID, Assert.Single(found).ID);

			extension.Description = "changed";
			Assert.True(wf.ChangeAccountExtension(extension));
			Assert.Equal("changed", wf.AccountExtensions[extension.ID.ToString()].Description);
			wf.DeleteAccountExtension(extension.ID);
		}

		[Theory]
		[InlineData(NX8)]
		[InlineData(AdvisorOne)]
		public void Differences_ListUploadedValueAndTakeIt(int panelTypeID)
		{
			IPanelAccount account = AddAccount(panelTypeID);
			string delay = EntryDelay(panelTypeID);
			IPanelAccount opened = Open(account.Panel.AccountNumber);
			// A value the panel reported (an upload job stores it on the uploaded side)
			if (panelTypeID == NX8)
				wf.ServerE3TransServer.ChangePanel(wf.DBConnect, PanelOptionType.SetProperties, account.Panel.ID,
					new[] { new ChangePanelProperty(delay, PanelDataType.Uploaded, DelayValue(panelTypeID, 7)) });
			else
				wf.UpdatePanelProperties(opened, new List<ChangePanelProperty> { new ChangePanelProperty(delay, PanelDataType.Uploaded, 7) });
			Release(opened);

			opened = Open(account.Panel.AccountNumber);
			IPanelDifferences differences = new WF.CPanelDifferences();
			differences.PanelID = account.Panel.ID;
			if (panelTypeID == NX8)
				Assert.True(wf.GetPanelDifferences(opened.Panel, differences));
			else
				Assert.True(wf.GetPanelDifferences2(opened.Panel, differences));
			WF.CPanelDifference difference = Assert.Single(differences.Cast<WF.CPanelDifference>(), d => d.ID == delay);	// (an old-model account's downloader code is saved, not uploaded: one too)
			Assert.Equal(delay, difference.ID);
			Assert.Equal(7, Convert.ToInt32(difference.UploadValue));

			// Differences form: the old model writes the marked values, the new one saves the account
			difference.Marked = true;
			if (panelTypeID == NX8)
				Assert.True(wf.UpdatePanelDifferences(differences));
			else
			{
				SetValue(opened, delay, difference.UploadValue);
				Assert.True(wf.ChangeAccount(opened));
			}
			Release(opened);
			opened = Open(account.Panel.AccountNumber);
			Assert.Equal(7, Convert.ToInt32(Value(opened, delay)));
			Release(opened);
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>Differences (old model): the Saved and Panel boxes of a yes/no row are ticked where the value is Yes (under Mono they stayed unticked).</summary>
		[Fact]
		public void Differences_TicksTheSavedYesOfAYesNoRow()
		{
			const string chime = "125.1.2";
			IPanelAccount account = AddAccount(NX8);
			IPanelAccount opened = Open(account.Panel.AccountNumber);
			SetValue(opened, chime, true);
			Assert.True(wf.ChangeAccount(opened));
			Release(opened);
			wf.ServerE3TransServer.ChangePanel(wf.DBConnect, PanelOptionType.SetProperties, account.Panel.ID,
				new[] { new ChangePanelProperty(chime, PanelDataType.Uploaded, false) });

			// As the account summary's Differences opens it on the listed account
			using (EDUI.Differences form = new EDUI.Differences(wf, Find(account.Panel.AccountNumber)))
			{
				form.Show();
				DataGridViewRow row = form.dgvDifferences.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Tag == chime);
				object[] ticked = { row.Cells[1].FormattedValue, row.Cells[2].FormattedValue };
				form.Close();		// as the user closes it: the form releases the details it loaded
				Assert.Equal(new object[] { true, false }, ticked);
			}
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>Answers the archive/restore question (frmArchiveMessage) with Yes once it shows.</summary>
		private static void AnswerYes(bool deleteAccounts)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += (sender, e) =>
			{
				Form question = Application.OpenForms.OfType<EDUI.frmArchiveMessage>().FirstOrDefault();
				if (question == null)
					return;
				timer.Stop();
				((CheckBox)question.Controls["chkDelete"]).Checked = deleteAccounts;
				((Button)question.Controls["btnYes"]).PerformClick();
			};
			timer.Start();
		}

		private static void Invoke(object target, string method, params object[] args)
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}

		private static void SetField(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		private IPanelAccount AddAccountWithDelay(int panelTypeID, int value)
		{
			IPanelAccount account = AddAccount(panelTypeID);
			IPanelAccount opened = Open(account.Panel.AccountNumber);
			SetValue(opened, EntryDelay(panelTypeID), DelayValue(panelTypeID, value));
			Assert.True(wf.ChangeAccount(opened));
			Release(opened);
			return account;
		}

		[Theory]
		[InlineData(NX8)]
		[InlineData(AdvisorOne)]
		public void ExportThenImport_GivesTheSameAccount(int panelTypeID)
		{
			IPanelAccount account = AddAccountWithDelay(panelTypeID, 42);
			string file = Path.Combine(Path.GetTempPath(), account.Panel.AccountNumber + ".xml");
			Assert.True(wf.ExportAccountToXml(Find(account.Panel.AccountNumber), file));
			Assert.True(wf.DeleteAccount(account.Panel.ID));

			new EDUI.AccountImportExport(wf).ImportAccountFromXML(file);
			File.Delete(file);
			IPanelAccount imported = Find(account.Panel.AccountNumber);
			Assert.NotEqual(account.Panel.ID, imported.Panel.ID);
			Assert.Equal(account.Customer.LastName, imported.Customer.LastName);
			Assert.Equal(account.Folder.Name, imported.Folder.Name);
			Assert.Equal(account.AccountExtension.Extension, imported.AccountExtension.Extension);
			imported = Open(account.Panel.AccountNumber);
			object delay = Value(imported, EntryDelay(panelTypeID));
			Release(imported);
			Assert.Equal(42, Convert.ToInt32(delay));
			Assert.Equal("12345678", imported.DownloaderCode);
			wf.DeleteAccount(imported.Panel.ID);
		}

		[Theory]
		[InlineData(NX8)]
		[InlineData(AdvisorOne)]
		public void ArchiveListRestore_KeepsTheAccount(int panelTypeID)
		{
			IPanelAccount account = AddAccountWithDelay(panelTypeID, 42);
			IPanelAccounts selected = new WF.CPanelAccounts();
			selected.Add(Find(account.Panel.AccountNumber));
			AnswerYes(true);
			Assert.True(new EDUI.AccountImportExport(wf).ArchiveAccounts(selected));
			Assert.Null(Find(account.Panel.AccountNumber));

			ISearchCriteria criteria = new WF.CSearchCriteria();
			criteria.SearchIDs = ((int)ACCOUNT_FIELD.ACCOUNT_NUMBER).ToString();
			criteria.LookFor = account.Panel.AccountNumber;
			IArchivedPanelAccounts archived;
			wf.SearchArchivedAccounts(out archived, criteria);
			Assert.Equal(account.Customer.LastName, Assert.Single(archived).Customer.LastName);

			AnswerYes(true);
			new EDUI.AccountImportExport(wf).RestoreArchivedAccounts(archived);
			IPanelAccount restored = Open(account.Panel.AccountNumber);
			object delay = Value(restored, EntryDelay(panelTypeID));
			Release(restored);
			Assert.Equal(42, Convert.ToInt32(delay));
			Assert.Equal(account.Folder.Name, Find(account.Panel.AccountNumber).Folder.Name);
			wf.SearchArchivedAccounts(out archived, criteria);
			Assert.Empty(archived);
			wf.DeleteAccount(restored.Panel.ID);
		}

		[Fact]
		public void CompareTwoAccounts_ListsTheDifferingValue()
		{
			IPanelAccount first = AddAccountWithDelay(NX8, 42);
			IPanelAccount second = AddAccount(NX8);
			using (EDUI.frmCompare form = new EDUI.frmCompare(wf, Find(first.Panel.AccountNumber), Find(second.Panel.AccountNumber)))
			{
				DataGridView grid = (DataGridView)form.Controls.Find("dgvDiffCompare", true).Single();
				DataGridViewRow row = Assert.Single(grid.Rows.Cast<DataGridViewRow>());
				Assert.Equal("42", Convert.ToString(row.Cells[1].Value));
				Assert.Equal("30", Convert.ToString(row.Cells[2].Value));
			}
			wf.DeleteAccount(first.Panel.ID);
			wf.DeleteAccount(second.Panel.ID);
		}

		/// <summary>
		/// Cancel in the new-model account window empties the details, then closing empties the
		/// tree while its first node (the account info) is selected.
		/// </summary>
		[Fact]
		public void CancelEdit_EmptiesTheTreeOfClearedDetails()
		{
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.PanelDetails2 = wf.CreatePanelDetails2(AdvisorOne.ToString());
			using (Form form = new Form())
			{
				PDOUI2.TreeView_DeviceEditor editor = new PDOUI2.TreeView_DeviceEditor();
				form.Controls.Add(editor);
				form.Show();
				editor.Control1 = new Panel();
				editor.Control1Name = "Account Info";
				editor.DeviceDetails = account.Panel.PanelDetails2;
				editor.SelectFirstNode();
				account.Panel.ClearDetails();
				editor.DeviceDetails = null;
			}
		}

		[Theory]
		[InlineData(NX8)]
		[InlineData(AdvisorOne)]
		public void PrintAccount_WritesTheValuesAsHtml(int panelTypeID)
		{
			IPanelAccount account = AddAccountWithDelay(panelTypeID, 42);
			string file = Path.Combine(Path.GetTempPath(), account.Panel.AccountNumber + ".htm");
			IPanelAccount listed = Find(account.Panel.AccountNumber);
			using (Form form = panelTypeID == NX8 ? (Form)new EDUI.frmPrintAccount(wf, listed) : new EDUI.frmPrintAccount2(wf, listed))
			{
				form.Show();
				Invoke(form, "btnSelectAll_Click", null, EventArgs.Empty);
				// The form's save-to-file destination (its archive button) without the file dialog;
				// the print destination opens the page in the desktop's browser.
				SetField(form, "m_bArchivePropsOnly", true);
				SetField(form, "m_strArchivePath", file);
				Invoke(form, "btnPrint_Click", null, EventArgs.Empty);
				form.Close();
			}
			string html = File.ReadAllText(file);
			Assert.Contains(account.Panel.AccountNumber, html);
			Assert.Contains("42", html);
			File.Delete(file);
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>The archive destination with no item ticked still writes the account's page.</summary>
		[Theory]
		[InlineData(NX8)]
		[InlineData(AdvisorOne)]
		public void ArchiveAccount_NothingTicked_WritesTheFile(int panelTypeID)
		{
			IPanelAccount account = AddAccount(panelTypeID);
			string file = Path.Combine(Path.GetTempPath(), account.Panel.AccountNumber + ".htm");
			IPanelAccount listed = Find(account.Panel.AccountNumber);
			string shown;
			using (Form form = panelTypeID == NX8 ? (Form)new EDUI.frmPrintAccount(wf, listed) : new EDUI.frmPrintAccount2(wf, listed))
			{
				form.Show();
				SetField(form, "m_bArchivePropsOnly", true);
				SetField(form, "m_strArchivePath", file);
				shown = AccountWindowTests.BoxShownBy(() => Invoke(form, "btnPrint_Click", null, EventArgs.Empty));
				form.Close();
			}
			Assert.Null(shown);
			Assert.Contains(account.Panel.AccountNumber, File.ReadAllText(file));
			File.Delete(file);
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>A print sheet's item is read and replaced by its name; the order and a repeated name stay.</summary>
		[Fact]
		public void PrintItems_ByName_ReadsAndReplacesTheItem()
		{
			EDUI.PrintObject sheet = new EDUI.PrintObject();
			sheet.PrintItems.Add(new EDUI.PrintItem("Code", "1234"));
			sheet.PrintItems.Add(new EDUI.PrintItem("Name", "Front door"));
			sheet.PrintItems.Add(new EDUI.PrintItem("Code", "5678"));
			Assert.Equal("Front door", sheet.PrintItems["Name"].Value);
			sheet.PrintItems["Name"] = new EDUI.PrintItem("Name", "Back door");
			Assert.Equal(3, sheet.PrintItems.Count);
			Assert.Equal(new[] { "1234", "Back door", "5678" }, Enumerable.Range(0, 3).Select(i => sheet.PrintItems[i].Value));
		}

		[Fact]
		public void NewAccountFromTemplate_TakesTheTemplatesSavedValues()
		{
			IPanelTemplate template = new WF.CPanelTemplate();
			template.PanelTypeID = NX8;
			template.Name = NewName();
			template.Description = "";
			int id = ((IWFPanelTemplate)wf).AddPanelTemplate(template);
			wf.RefreshPanelTemplates();
			template = wf.PanelTemplates[id.ToString()];
			IPanelAccount templatePanel = new WF.CPanelAccount();
			templatePanel.Panel.PanelDetails = wf.CreatePanelDetails(NX8.ToString());
			templatePanel.Panel.Type.ID = NX8;
			templatePanel.Panel.ID = template.PanelID;
			Assert.True(wf.GetPanelTemplate(templatePanel.Panel));
			SetValue(templatePanel, EntryDelay(NX8), (byte)42);
			Assert.True(wf.ChangePanelTemplate(templatePanel, template));
			Release(templatePanel);

			IPanelAccount account = AddAccount(NX8, id);
			IPanelAccount opened = Open(account.Panel.AccountNumber);
			object delay = Value(opened, EntryDelay(NX8));
			Release(opened);
			Assert.Equal(42, Convert.ToInt32(delay));
			wf.DeleteAccount(account.Panel.ID);
			wf.DeletePanelTemplate(template.PanelID);
		}

		/// <summary>OK in the customer dialog keeps the customer class and user-defined value, which it does not show.</summary>
		[Fact]
		public void EditCustomer_OK_KeepsTheClassAndUserDefinedValue()
		{
			IPanelAccount account = AddAccount(NX8);
			ICustomer customer = Find(account.Panel.AccountNumber).Customer;
			customer.CustomerClass = "Gold";
			customer.UserDefined = "Key holder";
			Assert.True(wf.ChangeCustomer(customer));
			customer = Find(account.Panel.AccountNumber).Customer;
			IPanelAccountWorkflow workflow = wf;
			using (EDUI.frmEditCustomer form = new EDUI.frmEditCustomer(ref customer, ref workflow))
				Invoke(form, "btnOK_Click", null, EventArgs.Empty);
			Assert.True(wf.ChangeCustomer(customer));
			customer = Find(account.Panel.AccountNumber).Customer;
			Assert.Equal(new[] { "Gold", "Key holder" }, new[] { customer.CustomerClass, customer.UserDefined });
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>The account info tab of the new-model account window: a 24-character encryption key is kept in the panel's values.</summary>
		[Fact]
		public void AdvisorOneAccountInfo_EncryptionKeyIsSavedWithTheAccount()
		{
			IPanelAccount account = AddAccount(AdvisorOne);
			IPanelAccount opened = Open(account.Panel.AccountNumber);
			using (Form form = new Form())
			{
				EDUI.AccountInfoControl2 info = new EDUI.AccountInfoControl2(opened);
				form.Controls.Add(info);
				form.Show();
				TextBox key = (TextBox)info.Controls.Find("txtEncryptionKey", true).Single();
				key.Text = "0123456789ABCDEF01234567";
				Invoke(info, "Delegate_CellValidating", key, new System.ComponentModel.CancelEventArgs());
			}
			Assert.True(wf.ChangeAccount(opened));
			Release(opened);
			opened = Open(account.Panel.AccountNumber);
			Release(opened);
			Assert.Equal("0123456789ABCDEF01234567", opened.EncryptionKey);
			wf.DeleteAccount(account.Panel.ID);
		}

		[Fact]
		public void FirmwareUpgrade_ListsTheAdvisorOneAccount()
		{
			IPanelAccount account = AddAccount(AdvisorOne);
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			// The tab first says that this installation is not registered with the cloud; OK goes on.
			Timer ok = new Timer { Interval = 100 };
			ok.Tick += (sender, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList()) box.Close(); };
			ok.Start();
			using (EDUI.FirmwareUpgradeSummary summary = EDUI.modMain.ctlUpgradeSummary = new EDUI.FirmwareUpgradeSummary())
			{
				ok.Stop();
				ISearchCriteria criteria = new WF.CSearchCriteria();
				criteria.SearchIDs = ((int)ACCOUNT_FIELD.ACCOUNT_NUMBER).ToString();
				criteria.LookFor = account.Panel.AccountNumber;
				criteria.MaxRecords = 100;
				summary.SearchCriteria = criteria;
				summary.RefreshAccounts();
				System.Collections.IList listed = (System.Collections.IList)summary.GetType().GetField("m_panelUpgradeGridDataSrc", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(summary);
				Assert.Equal(1, listed.Count);
			}
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>Leaving a customer box of the new account window while the last name is empty flags the customer button and keeps the text.</summary>
		[Fact]
		public void NewAccountWindow_CustomerBoxWithoutLastName_FlagsTheCustomerButton()
		{
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			using (EDUI.frmAccountNew2 form = new EDUI.frmAccountNew2(wf))
			{
				form.Show();
				TextBox first = (TextBox)form.Controls.Find("txtFirstname", true).Single();
				first.Text = "Ann";
				Invoke(form, "txtFirstname_Validating", first, new System.ComponentModel.CancelEventArgs());
				ErrorProvider flag = (ErrorProvider)form.GetType().GetField("ErrorProvider1", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
				Assert.NotEmpty(flag.GetError(form.Controls.Find("btnSelectCustomer", true).Single()));
				Assert.Equal("Ann", first.Text);
			}
		}

		/// <summary>
		/// The Concord 4 account window's Codes tab shows the downloader code (alias DownloaderCode,
		/// 70.20200.20035); Apply saves the code typed there as the account's, which its jobs log on with.
		/// </summary>
		[Fact]
		public void ConcordCodesTab_ShowsAndSavesTheDownloaderCode()
		{
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = 70;
			account.Panel.Type.CultureCode = "en-US";
			account.Panel.Type.Revision = "1.0";
			account.Panel.AccountNumber = NewName();
			account.CreatedBy = "admin";
			account.CreationDate = DateTime.Now;
			account.Customer.ID = 0;
			Assert.True(wf.AddAccount(wf.GetPanelTemplateDefaultID(70), account) > 0);
			IPanelAccounts accounts = Listed(account.Panel.AccountNumber);	// the account summary's list
			using (EDUI.frmAccountEdit form = new EDUI.frmAccountEdit(wf, accounts.Single(), accounts, false))
			{
				form.Show();
				Application.DoEvents();
				PDOUI.Controls.TabControl_PDODeviceEditor tabs = form.m_ctlPanelEdit.m_PanelTabs;
				tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "Codes");
				DataGridViewCell cell = AccountWindowTests.SpreadCell(tabs.SpreadManager, "70.20200.20035");
				Assert.True(cell.OwningRow.Visible);
				cell.Value = "87654321";
				Invoke(form.m_ctlPanelEdit, "cmdApply_Click", null, EventArgs.Empty);
			}
			Release(accounts.Single());
			IPanelAccount opened = Open(account.Panel.AccountNumber);
			Release(opened);
			Assert.Equal("87654321", opened.DownloaderCode);
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>
		/// An NX-8 or Concord 4 account that New Account adds with a downloader code (the workflow's AddAccount)
		/// holds it in its DownloaderCode alias property: the account window's Codes tab shows it.
		/// </summary>
		[Theory]
		[InlineData(NX8, "125.5")]
		[InlineData(70, "70.20200.20035")]
		public void NewAccountWithDownloaderCode_CodesTabShowsIt(int panelTypeID, string codeProperty)
		{
			IPanelAccount account = AddAccount(panelTypeID);	// downloader code 12345678
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			string shown = ShownValue(account, "Codes", codeProperty);
			wf.DeleteAccount(account.Panel.ID);
			Assert.Equal("12345678", shown);
		}

		/// <summary>
		/// A Concord 4 account with an account extension opens in its account window (its extension
		/// property by the type's AccountExtension alias, 70.20048(0).20049): the tabs show, the Central
		/// station tab shows the extension's value, and Apply saves the value typed there.
		/// </summary>
		[Fact]
		public void ConcordAccountWithExtension_OpensWithItsTabsAndApplySavesTheExtensionValue()
		{
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			IAccountExtension extension = new WF.CAccountExtension();
			extension.Extension = NewName();
			extension.PanelExtensionValue = "5550100";
			Assert.True(wf.AddAccountExtension(extension) > 0);
			cleanup.Add(() => wf.DeleteAccountExtension(extension.ID));
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = 70;
			account.Panel.Type.CultureCode = "en-US";
			account.Panel.Type.Revision = "1.0";
			account.Panel.AccountNumber = NewName();
			account.Panel.AccountExtension = wf.AccountExtensions[extension.ID.ToString()];
			account.CreatedBy = "admin";
			account.CreationDate = DateTime.Now;
			account.Customer.ID = 0;
			Assert.True(wf.AddAccount(wf.GetPanelTemplateDefaultID(70), account) > 0);
			IPanelAccount edit = Open(account.Panel.AccountNumber);	// the extension's value as a job reads it from the panel
			SetValue(edit, "70.20048(0).20049", "5550100");
			Assert.True(wf.ChangeAccount(edit));
			Release(edit);
			IPanelAccounts accounts = Listed(account.Panel.AccountNumber);	// the account summary's list
			using (EDUI.frmAccountEdit form = new EDUI.frmAccountEdit(wf, accounts.Single(), accounts, false))
			{
				form.Show();
				Application.DoEvents();
				PDOUI.Controls.TabControl_PDODeviceEditor tabs = form.m_ctlPanelEdit.m_PanelTabs;
				Assert.Equal(new[] { "Account Information", "Timers", "Codes", "Central station", "Reporting" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
				tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == "Central station");
				DataGridViewCell cell = AccountWindowTests.SpreadCell(tabs.SpreadManager, "70.20048(0).20049");
				Assert.Equal("5550100", Convert.ToString(cell.Value));
				cell.Value = "95550100";
				Invoke(form.m_ctlPanelEdit, "cmdApply_Click", null, EventArgs.Empty);
			}
			Release(accounts.Single());
			IPanelAccount opened = Open(account.Panel.AccountNumber);
			object saved = Value(opened, "70.20048(0).20049");
			Release(opened);
			Assert.Equal(extension.ID, opened.AccountExtension.ID);
			Assert.Equal("95550100", saved);
			wf.DeleteAccount(account.Panel.ID);
		}

		/// <summary>
		/// New Account from a Concord 4 template with SIA false alarm reduction ticked (70.20200.20041), then
		/// Edit: the account window opens without a box, and its Reporting tab shows the unidentified closings
		/// (70.20204.20122) that the validation raised to 1.
		/// </summary>
		[Fact]
		public void ConcordAccountWithSIAFalseAlarmReduction_OpensWithoutABoxAndUnidentifiedClosingsOne()
		{
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			IPanelTemplate template = new WF.CPanelTemplate();
			template.PanelTypeID = 70;
			template.Name = NewName();
			template.Description = "";
			int id = ((IWFPanelTemplate)wf).AddPanelTemplate(template);
			wf.RefreshPanelTemplates();
			template = wf.PanelTemplates[id.ToString()];
			IPanelAccount templatePanel = new WF.CPanelAccount();
			templatePanel.Panel.PanelDetails = wf.CreatePanelDetails("70");
			templatePanel.Panel.Type.ID = 70;
			templatePanel.Panel.ID = template.PanelID;
			Assert.True(wf.GetPanelTemplate(templatePanel.Panel));
			SetValue(templatePanel, "70.20200.20041", true);	// the template's Codes tab
			Assert.True(wf.ChangePanelTemplate(templatePanel, template));
			Release(templatePanel);
			IPanelAccount account = AddAccount(70, id);
			cleanup.Add(() => wf.DeletePanelTemplate(template.PanelID));
			string closings = null;
			string shown = AccountWindowTests.BoxShownBy(() => closings = ShownValue(account, "Reporting", "70.20204.20122"));
			wf.DeleteAccount(account.Panel.ID);
			Assert.Null(shown);
			Assert.Equal("1", closings);
		}

		/// <summary>
		/// Change Panel Type (Manage Accounts, AccountSumMod.LoadPanelType) of the summary's NX-8 account
		/// to Concord 4, OK and the box's OK: the account of the new type keeps the downloader code and
		/// the account summary shows it with its type's version.
		/// </summary>
		[Fact]
		public void ChangePanelType_KeepsTheDownloaderCode()
		{
			IPanelAccount account = AddAccount(NX8);
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			Assert.True(wf.GetLoginOperator("admin", "admin", out EDUI.modMain.gbl_Operator));
			EDUI.modMain.gbl_AcctSearchCriteria = new WF.CSearchCriteria { SearchIDs = ((int)ACCOUNT_FIELD.ACCOUNT_NUMBER).ToString(), LookFor = account.Panel.AccountNumber };
			EDUI.modMain.gbl_MainTabControl = null;
			string revision;
			Timer user = new Timer { Interval = 100 };
			user.Tick += (sender, e) =>
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
					box.BeginInvoke((Action)box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick);
				EDUI.frmChangePanelType dialog = Application.OpenForms.OfType<EDUI.frmChangePanelType>().FirstOrDefault();
				if (dialog != null && dialog.cboPanelTypes.SelectedIndex < 0)
				{
					dialog.cboPanelTypes.SelectedIndex = 0;		// Concord 4
					dialog.BeginInvoke((Action)dialog.btnOK.PerformClick);
				}
			};
			using (EDUI.frmMain main = EDUI.modMain.fMainForm = new EDUI.frmMain())
			{
				main.Show();
				main.mnuViewAccountSummary_Click(null, EventArgs.Empty);
				EDUI.modMain.ctlAccountSum.lvAccountSummary.Rows[0].Selected = true;
				user.Start();
				EDUI.AccountSumMod.LoadPanelType();
				user.Stop();
				revision = (string)EDUI.modMain.ctlAccountSum.lvAccountSummary.Rows[0].Cells["PanelRev"].Value;
			}
			EDUI.modMain.gbl_MainTabControl = null;
			wf.ReleasePanelDetails(wf.CreatePanelDetails(NX8.ToString()));	// the dialog gave back the details it read the account with
			IPanelAccount changed = Open(account.Panel.AccountNumber);
			Release(changed);
			wf.DeleteAccount(changed.Panel.ID);
			Assert.Equal(new object[] { 70, "12345678", wf.PanelTypes["70"].Revision }, new object[] { changed.Panel.Type.ID, changed.DownloaderCode, revision });
		}

		/// <summary>New Account's Version box lists and shows the chosen type's revision (its definition's).</summary>
		[Fact]
		public void NewAccountWindow_VersionListsTheTypesRevision()
		{
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			using (EDUI.frmAccountNew2 form = new EDUI.frmAccountNew2(wf))
			{
				form.Show();
				ComboBox types = (ComboBox)form.Controls.Find("cboPanelTypes", true).Single();
				ComboBox version = (ComboBox)form.Controls.Find("cboVersion", true).Single();
				types.SelectedItem = types.Items.Cast<object>().Single(d => d is PanelDefinition.IPanelDefinition && ((PanelDefinition.IPanelDefinition)d).BaseObjectID == NX8);
				Assert.Equal("1.0", version.Text);
				types.SelectedItem = types.Items.Cast<object>().Single(d => d is PanelDefinition2.CDeviceDefinition && ((PanelDefinition2.CDeviceDefinition)d).BaseObjectID == AdvisorOne);
				Assert.Equal(new[] { "RC_001.50" }, version.Items.Cast<string>());
				Assert.Equal("RC_001.50", version.Text);
			}
		}

		/// <summary>New Account's OK with a serial number that another AdvisorOne account holds says so and adds no account.</summary>
		[Fact]
		public void NewAccountWindow_TakenSerialNumber_ShowsItExistsAndAddsNothing()
		{
			string serial = new Random().Next(100000000, 999999999) + "1234567", number = NewName(), shown = null;
			IPanelAccount holder = AddAccount(AdvisorOne, serial: serial);
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			EDUI.modMain.gbl_ActiveLogin_UserName = "admin";	// as the login sets it
			Timer ok = new Timer { Interval = 100 };
			ok.Tick += (sender, e) =>
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
				{
					shown = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
					box.Close();
				}
			};
			ok.Start();
			using (EDUI.frmAccountNew2 form = new EDUI.frmAccountNew2(wf))
			{
				form.Show();
				ComboBox types = (ComboBox)form.Controls.Find("cboPanelTypes", true).Single();
				types.SelectedItem = types.Items.Cast<object>().Single(d => d is PanelDefinition2.CDeviceDefinition && ((PanelDefinition2.CDeviceDefinition)d).BaseObjectID == AdvisorOne);
				form.Controls.Find("txtAccountNumber", true).Single().Text = number;
				form.Controls.Find("txtSerialNumber", true).Single().Text = serial;
				Invoke(form, "btnOK_Click", null, EventArgs.Empty);
			}
			ok.Stop();
			Assert.Equal(string.Format("A AdvisorOne account with serial number {0} already exists.", serial), shown);
			Assert.Null(Find(number));
			wf.DeleteAccount(holder.Panel.ID);
		}

		/// <summary>The account creator (Lite-gated in the window): two accounts from the type's default template.</summary>
		[Theory]
		[InlineData(NX8)]
		[InlineData(70)]		// Concord 4
		[InlineData(AdvisorOne)]
		public void AccountCreator_CreatesTheNumberedAccounts(int panelTypeID)
		{
			int start = new Random().Next(100000, 899999);
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			using (EDUI.AccountSheet sheet = new EDUI.AccountSheet(wf))
			{
				sheet.Show();
				ComboBox types = (ComboBox)sheet.Controls.Find("cboPanelTypes", true).Single();
				types.SelectedItem = types.Items.Cast<object>().Single(d => (d is PanelDefinition2.CDeviceDefinition ? ((PanelDefinition2.CDeviceDefinition)d).BaseObjectID : ((PanelDefinition.IPanelDefinition)d).BaseObjectID) == panelTypeID);
				ComboBox templates = (ComboBox)sheet.Controls.Find("cmbPanelTemplates", true).Single();
				templates.SelectedItem = templates.Items.Cast<IPanelTemplate>().Single(t => t.IsDefault);
				sheet.Controls.Find("txtStartAccountNumber", true).Single().Text = start.ToString();
				((NumericUpDown)sheet.Controls.Find("txtAccountCount", true).Single()).Value = 2;
				Invoke(sheet, "btnCreate_Click", null, EventArgs.Empty);
			}
			foreach (int number in new[] { start, start + 1 })
			{
				IPanelAccount created = Find(number.ToString());
				Assert.Equal(panelTypeID, created.Panel.Type.ID);
				Assert.Equal(wf.PanelTypes[panelTypeID.ToString()].Revision, created.Panel.Type.Revision);	// the Version box as the type fills it
				wf.DeleteAccount(created.Panel.ID);
			}
		}

		/// <summary>The account creator with an AdvisorOne start number longer than its account number property allows (16) says so and adds no account.</summary>
		[Fact]
		public void AccountCreator_AdvisorOneNumberTooLong_AddsNoAccount()
		{
			string start = new Random().Next(10000000, 99999999) + "000000000", shown;
			EDUI.modMain.LoadWorkflow("localhost", "en-US");
			using (EDUI.AccountSheet sheet = new EDUI.AccountSheet(wf))
			{
				sheet.Show();
				ComboBox types = (ComboBox)sheet.Controls.Find("cboPanelTypes", true).Single();
				types.SelectedItem = types.Items.Cast<object>().Single(d => d is PanelDefinition2.CDeviceDefinition && ((PanelDefinition2.CDeviceDefinition)d).BaseObjectID == AdvisorOne);
				ComboBox templates = (ComboBox)sheet.Controls.Find("cmbPanelTemplates", true).Single();
				templates.SelectedItem = templates.Items.Cast<IPanelTemplate>().Single(t => t.IsDefault);
				sheet.Controls.Find("txtStartAccountNumber", true).Single().Text = start;
				((NumericUpDown)sheet.Controls.Find("txtAccountCount", true).Single()).Value = 1;
				shown = AccountWindowTests.BoxShownBy(() => Invoke(sheet, "btnCreate_Click", null, EventArgs.Empty));
			}
			Assert.Equal(string.Format("The account number {0} must be 16 characters long.", start), shown);
			Assert.Null(Find(start));
		}
	}
}
