using System;
using System.IO;
using System.Linq;
using EDUIWorkflowInterfaces;
using Microsoft.Win32;
using Xunit;
using WF = __UIWorkFlow;

namespace Enterprise.Tests
{
	/// <summary>
	/// The workflow layer (001) through __UIWorkFlow.Instance against the MariaDB stand-in: needs
	/// db/start-db.sh to have run. Sets the registry values the README sets (database provider,
	/// logon, panel definition folder) and logs in as the administrator.
	/// </summary>
	[Collection("Registry")]
	public class WorkflowTests
	{
		private const int NX8 = 125;			// old panel model
		private const int AdvisorOne = 310;	// new panel model (PDO2)

		private readonly WF.__UIWorkFlow wf;

		public WorkflowTests()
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
			for (DirectoryInfo dir = new FileInfo(typeof(WorkflowTests).Assembly.Location).Directory; dir != null; dir = dir.Parent)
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

		private IPanelAccount NewAccount(int panelTypeID)
		{
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.Type.ID = panelTypeID;
			account.Panel.Type.CultureCode = "en-US";
			account.Panel.Type.Revision = "1.0";
			account.Panel.AccountNumber = NewName();
			account.CreatedBy = "admin";
			account.CreationDate = DateTime.Now;
			account.PanelPhone = "5551234";
			account.Comment = "workflow test";
			account.Customer.ID = 0;	// no customer, as the new-account form sends it
			return account;
		}

		private int AddAccount(IPanelAccount account)
		{
			int id = wf.AddAccount(wf.GetPanelTemplateDefaultID(account.Panel.Type.ID), account);
			Assert.True(id > 0);
			return id;
		}

		/// <summary>Reads an account; the caller releases its panel details.</summary>
		private IPanelAccount ReadAccount(int panelID, int panelTypeID)
		{
			IPanelAccount account = new WF.CPanelAccount();
			account.Panel.ID = panelID;
			account.Panel.Type.ID = panelTypeID;
			Assert.True(wf.GetAccount(account));
			return account;
		}

		private IPanelAccounts Search(string accountNumber)
		{
			ISearchCriteria criteria = new WF.CSearchCriteria();
			criteria.SearchIDs = ((int)ACCOUNT_FIELD.ACCOUNT_NUMBER).ToString();
			criteria.LookFor = accountNumber;
			IPanelAccounts accounts;
			wf.SearchAccounts(out accounts, criteria);
			return accounts;
		}

		[Fact]
		public void OperatorLogin_RefusesWrongPassword_LoadsRights()
		{
			IOperator op;
			Assert.False(wf.GetLoginOperator("admin", "wrong", out op));
			Assert.Null(op);

			Assert.True(wf.GetLoginOperator("admin", "admin", out op));
			Assert.Equal("admin", op.UserName);
			Assert.True(op.UserRights.Contains("1"));
			Assert.True(op.UserGroups.Contains("1"));
		}

		[Theory]
		[InlineData(NX8)]
		[InlineData(AdvisorOne)]
		public void Account_AddGetChangeDelete(int panelTypeID)
		{
			IPanelAccount account = NewAccount(panelTypeID);
			int id = AddAccount(account);

			IPanelAccount read = ReadAccount(id, panelTypeID);
			Assert.Equal(account.Panel.AccountNumber, read.Panel.AccountNumber);
			Assert.Equal("5551234", read.PanelPhone);
			Assert.Equal(panelTypeID == AdvisorOne, wf.IsPDO2(read.Panel));

			read.PanelPhone = "5559876";
			Assert.True(wf.ChangeAccount(read));
			wf.ReleasePanelDetails(read.Panel);
			read = ReadAccount(id, panelTypeID);
			Assert.Equal("5559876", read.PanelPhone);
			wf.ReleasePanelDetails(read.Panel);

			Assert.True(wf.DeleteAccount(id));
			Assert.Empty(Search(account.Panel.AccountNumber));
		}

		[Fact]
		public void SearchAccounts_FindsByAccountNumber()
		{
			IPanelAccount account = NewAccount(NX8);
			int id = AddAccount(account);

			IPanelAccount found = Assert.Single(Search(account.Panel.AccountNumber));
			Assert.Equal(id, found.Panel.ID);
			Assert.Equal(NX8, found.Panel.Type.ID);
			Assert.Equal("5551234", found.PanelPhone);
			Assert.Empty(Search(NewName()));
			wf.DeleteAccount(id);
		}

		[Fact]
		public void Customer_AddChangeAttachDelete()
		{
			ICustomer customer = new WF.CCustomer();
			customer.LastName = NewName();
			customer.FirstName = "Ann";
			customer.City = "Springfield";
			int id = wf.AddCustomer(customer);
			Assert.True(id > 0);
			Assert.True(wf.Customers.Contains(id.ToString()));

			customer.City = "Shelbyville";
			Assert.True(wf.ChangeCustomer(customer));
			ISearchCriteria criteria = new WF.CSearchCriteria();
			criteria.SearchIDs = "8";
			criteria.LookFor = customer.LastName;
			ICustomers found;
			wf.SearchCustomers(out found, criteria);
			Assert.Equal("Shelbyville", Assert.Single(found).City);

			int panelID = AddAccount(NewAccount(NX8));
			Assert.True(wf.AttachCustomer(panelID, id));
			IPanelAccount account = ReadAccount(panelID, NX8);
			wf.ReleasePanelDetails(account.Panel);
			Assert.Equal(id, account.Customer.ID);
			Assert.True(wf.DetachCustomer(panelID));
			wf.DeleteAccount(panelID);

			Assert.True(wf.DeleteCustomer(id));
			Assert.False(wf.Customers.Contains(id.ToString()));
		}

		[Fact]
		public void Folder_AddRenameDelete()
		{
			IAccountFolder folder = new WF.CAccountFolder();
			folder.Name = NewName();
			folder.Description = "workflow test";
			int id = wf.AddAccountFolder(folder);
			Assert.True(id > 0);
			Assert.True(wf.Folders.Contains(id.ToString()));

			folder.Name = NewName();
			Assert.True(wf.ChangeAccountFolder(folder));
			Assert.Equal(folder.Name, wf.Folders.Single(f => f.ID == id).Name);

			Assert.True(wf.DeleteAccountFolder(id));
			Assert.False(wf.Folders.Contains(id.ToString()));
		}

		[Fact]
		public void AccountExtension_AddSearchDelete()
		{
			IAccountExtension extension = new WF.CAccountExtension();
			extension.Extension = NewName();
			extension.PanelExtensionValue = "5550199";
			extension.Description = "workflow test";
			int id = wf.AddAccountExtension(extension);
			Assert.True(id > 0);
			Assert.True(wf.AccountExtensions.Contains(id.ToString()));

			ISearchCriteria criteria = new WF.CSearchCriteria();
			criteria.SearchIDs = ((int)ACCOUNT_FIELD.EXTENSION).ToString();
			criteria.LookFor = extension.Extension;
			IAccountExtensions found;
			wf.SearchExtensions(out found, criteria);
			Assert.Equal("5550199", Assert.Single(found).PanelExtensionValue);

			Assert.True(wf.DeleteAccountExtension(id));
			Assert.False(wf.AccountExtensions.Contains(id.ToString()));
		}

		[Fact]
		public void PanelTemplate_AddFromAccountReadDelete()
		{
			IPanelAccount account = NewAccount(NX8);
			int panelID = AddAccount(account);
			IPanelTemplate template = new WF.CPanelTemplate();
			template.Name = NewName();
			template.Description = "workflow test";
			template.PanelTypeID = NX8;
			template.PanelID = panelID;
			template.IsCustom = true;

			int id = wf.AddNewPanelTemplate(template);
			Assert.True(id > 0);
			IPanelTemplate stored = wf.PanelTemplates.Single(t => t.ID == id);
			Assert.Equal(template.Name, stored.Name);
			Assert.NotEqual(panelID, stored.PanelID);
			Assert.False(stored.IsDefault);

			IPanel panel = new WF.CPanel(null);
			panel.ID = stored.PanelID;
			panel.Type.ID = NX8;
			panel.PanelDetails = wf.CreatePanelDetails(NX8.ToString());
			Assert.True(wf.GetPanelTemplate(panel));
			wf.ReleasePanelDetails(panel);
			Assert.Equal(template.Name, panel.AccountNumber);

			Assert.True(wf.DeletePanelTemplate(stored.PanelID));
			wf.RefreshPanelTemplates();
			Assert.DoesNotContain(wf.PanelTemplates, t => t.ID == id);
			wf.DeleteAccount(panelID);
		}

		[Fact]
		public void JobTemplate_AddReadDelete()
		{
			IJobTemplate template = new WF.CJobTemplate();
			template.Name = NewName();
			template.Description = "workflow test";
			template.PanelTypeID = NX8;
			template.Details = new WF.CJobDetails();
			template.Details.Add(new WF.CJobDetail(0, "125.1.1.1", PROPERTYACTION.GET));

			int id = wf.AddJobTemplate(template);
			Assert.True(id > 0);
			IJobTemplate stored = wf.GetJobTemplates(NX8).Single(t => t.ID == id);
			Assert.Equal(template.Name, stored.Name);

			IJobTemplate read = new WF.CJobTemplate();
			read.ID = id;
			read.JobID = stored.JobID;
			Assert.True(wf.GetJobTemplate(read));
			Assert.Equal("125.1.1.1", Assert.Single(read.Details).PropertyID);
			Assert.Equal(PROPERTYACTION.GET, read.Details[0].PropertyAction);

			Assert.True(wf.DeleteJobTemplate(id));
			Assert.DoesNotContain(wf.GetJobTemplates(NX8), t => t.ID == id);
		}

		private IJob NewJob(IPanelAccount account)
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
			job.PanelPhone = "5551234";
			job.Details = new WF.CJobDetails();
			job.Details.Add(new WF.CJobDetail(0, "125.1.1.1", PROPERTYACTION.GET));
			return job;
		}

		[Fact]
		public void Job_AddReadBack()
		{
			IPanelAccount account = NewAccount(NX8);
			int panelID = AddAccount(account);
			int id = wf.AddJob(NewJob(account));
			Assert.True(id > 0);

			IJob read = new WF.CJob();
			read.ID = id;
			Assert.True(wf.GetJob(read));
			wf.ReleasePanelDetails(read.Panel);
			Assert.Equal(panelID, read.Panel.ID);
			Assert.Equal(HowToCall.Download, read.HowToCallID);
			Assert.Equal("admin", read.Owner);
			Assert.Equal((int)JOBSTATUS.CREATED, read.Status.ID);
			Assert.Equal("125.1.1.1", Assert.Single(read.Details).PropertyID);
			wf.DeleteAccount(panelID);
		}

		[Fact]
		public void JobHistory_ListsFinishedJobs()
		{
			IPanelAccount account = NewAccount(NX8);
			int panelID = AddAccount(account);
			IJob job = NewJob(account);
			job.ID = wf.AddJob(job);
			IJobHistories histories = new WF.CJobHistories();
			wf.GetJobHistories(panelID, histories);
			Assert.Empty(histories);

			job.Status = wf.JobStatuses[((int)JOBSTATUS.COMPLETED).ToString()];
			Assert.True(wf.ChangeJobStatus(job));
			wf.GetJobHistories(panelID, histories);
			IJobHistory history = Assert.Single(histories);
			Assert.Equal(job.ID, history.PKID);
			Assert.Equal((int)JOBSTATUS.COMPLETED, history.StatusID);

			Assert.True(wf.DeleteJobHistory(job.ID));
			histories = new WF.CJobHistories();
			wf.GetJobHistories(panelID, histories);
			Assert.Empty(histories);
			wf.DeleteAccount(panelID);
		}
	}
}
