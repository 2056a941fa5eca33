using System;
using System.Data;
using System.Linq;
using BridaFen.Enterprise.Downloader.Server;
using Microsoft.Win32;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// E3TransServer against the MariaDB stand-in: needs db/start-db.sh to have run. The registry
	/// values that pick MariaDB and the local logon are set here as the README sets them.
	/// </summary>
	public class DatabaseTests
	{
		private const string Server = "localhost";

		public DatabaseTests()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\BRIVIREN Enterprise"))
			{
				key.SetValue("DBProvider", "MariaDB");
				key.SetValue("SQLAuthentication", 0, RegistryValueKind.DWord);
			}
		}

		private static string NewAccount()
		{
			return "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
		}

		/// <summary>Adds an account the way AddAccount does (old panel model) and returns its ID.</summary>
		private static int AddPanel(E3TransServer server, string account)
		{
			PanelOperation op = new PanelOperation(PanelOptionType.PanelOldPDO);
			foreach (object value in new object[] { 5, account, 0, "en-US", "2.1", 0, 0, 0, 0, "admin",
				DateTime.Now, "5551234", "test", "1234", "5678", "SN" + account, "", 0 })
			{
				op.AddParameter(value);
			}
			return server.AddNewPanel(Server, new[] { op });
		}

		[Fact]
		public void AddedPanelReadsBack()
		{
			E3TransServer server = new E3TransServer();
			string account = NewAccount();

			int panelId = AddPanel(server, account);

			Assert.True(panelId > 0);
			DataRow row = server.GetPanelWithDataType(Server, panelId, PanelDataType.Saved).Tables[0].Rows[0];
			Assert.Equal(panelId, Convert.ToInt32(row[0]));
			Assert.Equal(5, Convert.ToInt32(row[1]));
			Assert.Equal(account, row[2]);
			Assert.Equal("2.1", row[4]);
			// The same account number, type and extension cannot be added twice.
			Assert.Equal(-1, AddPanel(server, account));
		}

		[Fact]
		public void ChangedPropertyReadsBack()
		{
			E3TransServer server = new E3TransServer();
			int panelId = AddPanel(server, NewAccount());

			int changed = server.ChangePanel(Server, PanelOptionType.SetProperties, panelId, new[] {
				new ChangePanelProperty("Panel.Zone(1).Name", PanelDataType.Saved, "Front door"),
				new ChangePanelProperty("Panel.Zone(1).Number", PanelDataType.Uploaded, 7) });

			Assert.True(changed > 0);
			DataSet ds = server.GetPanelWithDataType(Server, panelId, PanelDataType.Saved);
			DataRow name = ds.Tables[1 + 4].Rows.Cast<DataRow>().Single(r => (string)r[1] == "Panel.Zone(1).Name");
			Assert.Equal("Front door", name[2]);
			DataRow number = ds.Tables[1 + 3].Rows.Cast<DataRow>().Single(r => (string)r[1] == "Panel.Zone(1).Number");
			Assert.True(number[2] is DBNull);
			Assert.Equal(7, Convert.ToInt32(number["UploadedValue"]));
		}

		[Fact]
		public void AddedJobIsScheduled()
		{
			TransServer server = new TransServer();
			int panelId = AddPanel(server, NewAccount());
			string owner = NewAccount();
			JobOperation job = new JobOperation(JobOptionType.Add);
			foreach (object value in new object[] { panelId, 1, 1, false, false, false, DateTime.Now, "JOBSVR", "",
				DateTime.Now.AddMinutes(-1), DateTime.Now.AddDays(1), "5551234", 1, DBNull.Value, DBNull.Value,
				owner, DBNull.Value, DBNull.Value, false, false, 0, 0, false })
			{
				job.AddParameter(value);
			}
			JobOperation detail = new JobOperation(JobOptionType.AddDetail);
			detail.AddParameter("Panel.Zone(1).Name");
			detail.AddParameter(2);
			detail.AddParameter(false);
			detail.AddParameter("");
			int templateId = 0;

			int jobId = server.JobAdd(Server, new[] { job, detail }, ref templateId);

			Assert.True(jobId > 0);
			DataTable jobs = server.GetScheduledJobs(Server, "JOBSVR", owner, 1).Tables[0];
			Assert.Equal(new[] { jobId }, jobs.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["JobID"])));
			Assert.Empty(server.GetScheduledJobs(Server, "JOBSVR", "nobody", 1).Tables[0].Rows);
		}

		[Fact]
		public void BadServerNameFails()
		{
			E3TransServer server = new E3TransServer();

			// UpdateRevision reports a database failure as -1; the other calls throw.
			Assert.Equal(-1, server.UpdateRevision("no-such-server.invalid", 1, "1.0"));
			Assert.ThrowsAny<Exception>(() => server.GetPanelWithDataType("no-such-server.invalid", 1, PanelDataType.Saved));
		}
	}
}
