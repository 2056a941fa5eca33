using System;
using System.Data;
using System.IO;
using System.Linq;
using BridaFen.Enterprise.Downloader.Server;
using GotDotNet.ApplicationBlocks.Data;
using Microsoft.Win32;
using Upgrade2E3;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// Upgrade2E3 converts the sample BRIVIREN 2.2 installation (db/source22-sample.sql) into E3 on
	/// the MariaDB stand-in: needs db/start-db.sh to have run.
	/// </summary>
	public class UpgradeTests
	{
		private const string Server = "localhost";

		public UpgradeTests()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\BRIVIREN Enterprise"))
			{
				key.SetValue("DBProvider", "MariaDB");
				key.SetValue("SQLAuthentication", 0, RegistryValueKind.DWord);
			}
		}

		private static string SampleScript()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "db", "source22-sample.sql");
				if (File.Exists(path))
					return File.ReadAllText(path);
			}
			throw new FileNotFoundException("db/source22-sample.sql");
		}

		[Fact]
		public void SampleDatabaseConvertsIntoE3Rows()
		{
			E3TransServer e3 = new E3TransServer();
			// The sample's panels and operator from an earlier run go first, so this run adds them.
			foreach (DataRow r in e3.ExecuteDataset(Server, "SELECT PanelID FROM tblPanels WHERE Account IN ('22001', '22002')").Tables[0].Rows)
				e3.ExecuteDataset(Server, "EXEC E3_DeletePanel " + r[0]);
			e3.ExecuteDataset(Server, "DELETE FROM tblOperators WHERE UserName = 'sample22'");
			new MariaDb().ExecuteNonQuery("Integrated Security=SSPI;Data Source=" + Server, CommandType.Text, SampleScript());

			__UIWorkFlow.__UIWorkFlow.Instance.DBConnect = Server;
			ErrorHandler errors = new ErrorHandler();
			errors.Reset();
			ITISQLConverter converter = new ITISQLConverter(Server, "ITIED22", Server, "ITIED");
			converter.ITIEDTmpsourceDatabase = "ITIED22";
			converter.ConvertAllAccountFolders(errors);
			converter.ConvertAllAccountExt(errors);
			converter.ConvertAllCustomers(errors);
			converter.ConvertAllOperators();
			converter.SourceDatabase = converter.BRIVIRENDatabase = "BRIVIRENSimonIII";
			converter.PanelTypeID = 90;
			converter.PanelTemplateID = PANEL_TEMPLATE_ID.E3_Simon3V3_TemplateID;
			converter.ConvertAccounts(errors);

			Assert.Equal(0, errors.LogCounter);
			DataRow[] panels = e3.ExecuteDataset(Server, "SELECT P.PanelID, P.PanelTypeID, P.Revision, C.LastName, F.Name, X.Extension "
				+ "FROM tblPanels P JOIN tblPanelAccountInfo A ON A.PKID = P.AccountInfoID LEFT JOIN tblCustomers C ON C.PKID = A.CustomerID "
				+ "LEFT JOIN tblFolders F ON F.PKID = A.FolderID LEFT JOIN ITIED.tblAccountExtension X ON X.PKID = P.AccountExtID "
				+ "WHERE P.Account IN ('22001', '22002') ORDER BY P.Account").Tables[0].Rows.Cast<DataRow>().ToArray();
			Assert.Equal(2, panels.Length);
			Assert.Equal(new object[] { 90, "3.6", "Sample", "North", "R1" }, panels[0].ItemArray.Skip(1));
			// No extension: the account keeps extension 0, the empty standard one.
			Assert.Equal(new object[] { 90, "3.4", DBNull.Value, "South", "" }, panels[1].ItemArray.Skip(1));
			// Codes from the security row; the extension value is the extension's, else the panel's primary phone.
			string ids = panels[0][0] + ", " + panels[1][0];
			DataTable values = e3.ExecuteDataset(Server, "SELECT PanelID, PropStringID, SavedValue FROM tblPanelPropString WHERE PanelID IN (" + ids
				+ ") UNION ALL SELECT PanelID, PropStringID, SavedValue FROM tblPanelPropUByte WHERE PanelID IN (" + ids + ") ORDER BY PanelID, PropStringID").Tables[0];
			Assert.Equal(new[] { "90.AccountExtension=5550100", "90.DealerCode=1234", "90.DownloaderCode=5678", "90.RingHangRing=255",
				"90.AccountExtension=5550302", "90.DealerCode=4321", "90.DownloaderCode=8765", "90.RingHangRing=255" },
				values.Rows.Cast<DataRow>().Select(r => r[1] + "=" + r[2]));
			Assert.Single(e3.ExecuteDataset(Server, "SELECT PKID FROM tblOperators WHERE UserName = 'sample22'").Tables[0].Rows);
		}

		[Fact]
		public void OperatorInTwoGroupsKeepsBothGroups()
		{
			E3TransServer e3 = new E3TransServer();
			e3.ExecuteDataset(Server, "DELETE FROM tblOperators WHERE UserName = 'sample22'");
			new MariaDb().ExecuteNonQuery("Integrated Security=SSPI;Data Source=" + Server, CommandType.Text, SampleScript()
				+ " INSERT INTO ITIED22.TBLOPERATORGROUP VALUES (1, 2); INSERT INTO ITIED22.TBLGROUPRIGHT VALUES (2, 3);");
			__UIWorkFlow.__UIWorkFlow.Instance.DBConnect = Server;
			ITISQLConverter converter = new ITISQLConverter(Server, "ITIED22", Server, "ITIED");
			converter.ITIEDTmpsourceDatabase = "ITIED22";
			converter.ConvertAllOperators();

			string groups = "SELECT G.UserGroupID FROM tblOperatorGroups G JOIN tblOperators O ON O.PKID = G.OperatorID WHERE O.UserName = 'sample22' ORDER BY G.UserGroupID";
			try
			{
				// The operator is in groups 1 and 2 of the source, and keeps both.
				Assert.Equal(new object[] { 1, 2 }, e3.ExecuteDataset(Server, groups).Tables[0].Rows.Cast<DataRow>().Select(r => r[0]));
			}
			finally
			{
				e3.ExecuteDataset(Server, "DELETE G FROM tblOperatorGroups G JOIN tblOperators O ON O.PKID = G.OperatorID WHERE O.UserName = 'sample22'");
				e3.ExecuteDataset(Server, "DELETE FROM tblOperators WHERE UserName = 'sample22'");
			}
		}
	}
}
