using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using CommonObjects;
using DeviceMap.Loader;
using E4CommServer;
using NXPanel;
using RemotingJobServer;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The comm server (010) against the stand-in NX-8 panel (stubs/NXPanel), logged on over WCF
	/// to a job server in this process that hands out one NX job and records what comes back.
	/// </summary>
	public class CommServerTests : IDisposable
	{
		private const string Account = "125.1000.1020";

		private readonly NXPanelStandIn m_Panel = new NXPanelStandIn(0);
		private readonly JobServer m_JobServer = new JobServer();
		private readonly ServiceHost m_Host;
		private readonly int m_JobServerPort = FreePort();
		private readonly List<JobData> m_Completed = new List<JobData>();
		private readonly ManualResetEvent m_CompletedEvent = new ManualResetEvent(false);
		private readonly ManualResetEvent m_LoggedOn = new ManualResetEvent(false);
		private ICommServer m_Sink;
		private int m_CallinJobs;

		public CommServerTests()
		{
			m_Panel.Start();
			m_JobServer.OnCommLogon += (ref ICommServer sink, string id, int type, ref string[] users, ref uint cookie) =>
			{
				m_Sink = sink;
				cookie = 1;
				m_LoggedOn.Set();
			};
			m_JobServer.OnCommLogoff += cookie => { };
			m_JobServer.OnGetJob += (uint cookie, out string db, out int panelType, out int jobId, ref JobData data) =>
			{
				db = "localhost"; panelType = 125; jobId = 1;
				data = NXJob("127.0.0.1:" + m_Panel.Port);
			};
			m_JobServer.OnCallinJob += (uint cookie, int panelType, string account, string ext, string serial, out string db, out int jobId, ref JobData data) =>
			{
				db = "localhost"; jobId = 2;
				Interlocked.Increment(ref m_CallinJobs);
				data = NXJob("");
			};
			m_JobServer.OnCompletedJob += data =>
			{
				lock (m_Completed)
					m_Completed.Add(data);
				m_CompletedEvent.Set();
			};
			m_JobServer.OnJobStatusReport += (db, panelType, jobId, status, progress) => { };
			// A call-in's downloader code comes from the job server.
			m_JobServer.OnGetSecurityKeys += (int panelType, string account, string serial, ref string[] keys) => keys = new[] { "12345678" };
			m_JobServer.OnGetEncryptionKey += (int panelType, string serial, ref string key) => { };
			m_JobServer.OnGetDBOption += (string key, ref string value) => { };
			m_Host = new ServiceHost(m_JobServer, new Uri("net.tcp://localhost:" + m_JobServerPort + "/"));
			m_Host.AddServiceEndpoint(typeof(IJobServer), new NetTcpBinding(SecurityMode.Transport, true), "RemoteJobServer");
			// Mono's net.tcp leaves a transaction scope on the thread that opens or closes a host; keep it off the test thread.
			OnOwnThread(m_Host.Open);
		}

		private static void OnOwnThread(ThreadStart action)
		{
			Thread thread = new Thread(action);
			thread.Start();
			thread.Join();
		}

		public void Dispose()
		{
			OnOwnThread(m_Host.Close);
			m_Panel.Dispose();
		}

		internal static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>An upload of the account number of the stand-in's NX-8, as the job server sends it.</summary>
		private static JobData NXJob(string phone)
		{
			CPanelSessionSettings settings = new CPanelSessionSettings();
			settings.PanelID.Type = new CPanelTypeInfo("125", "1.07", null);
			settings.PanelID.AccountNumber = "1234";
			settings.PanelAccessCode = "12345678";
			settings.PhoneNumber = phone;
			settings.SupportedOEMCodes = new int[] { 0 };
			return new JobData(new JobSettings(settings).RawData,
				new[] { new JobDetail(Account, PROPERTYACTION.GET, null) });
		}

		/// <summary>The jobs reported, once the comm server has had time to send any late report.</summary>
		private JobData[] CompletedJobs()
		{
			Assert.True(m_CompletedEvent.WaitOne(60000));
			Thread.Sleep(2000);
			lock (m_Completed)
				return m_Completed.ToArray();
		}

		private static object Value(JobData data, string id)
		{
			foreach (JobDetail detail in data.Details)
				if (detail.id == id)
					return detail.value;
			return null;
		}

		[Fact]
		public void CalloutJobRunsOnThePanelAndIsReportedOnce()
		{
			CommunicatorSetting setting = new CommunicatorSetting();
			setting.Guid = Guid.NewGuid().ToString().ToUpper();
			setting.DevSessionType = "DeviceLib.DevTCPSession";
			setting.JobServer = "localhost";
			setting.JobServerPort = m_JobServerPort;
			setting.AllowCallout = true;
			setting.SessionSettings = new DevSessionSettings();
			setting.SessionSettings.PortStateIsOpen = true;
			using (Communicator communicator = new Communicator(new CDeviceMapLoader(), setting.Guid))
			{
				communicator.Initialize(@"Software\BRIVIREN Enterprise\E4CommServer", setting);
				Assert.True(m_LoggedOn.WaitOne(30000));

				m_Sink.NewJob();

				JobData[] completed = CompletedJobs();
				Assert.Single(completed);
				Assert.Equal((int)JOBSTATUS.COMPLETED, Convert.ToInt32(completed[0].Settings[(int)JOBVALUES.STATUS]));
				Assert.Equal("1234", Value(completed[0], Account));
			}
		}

		[Fact]
		public void CallinOnTheTcpListenerRunsAsCallinJob()
		{
			string file = CommServerSettings.SettingsFile;
			string saved = File.Exists(file) ? File.ReadAllText(file) : null;
			CommServerSettings settings = new CommServerSettings();
			settings.TcpListeners = new TcpListenerSettings();
			settings.TcpListeners.PortNumber = FreePort().ToString();
			settings.TcpListeners.JobServerName = "localhost";
			settings.TcpListeners.JobServerPort = m_JobServerPort;
			CommServerSettings.SaveSettings(settings);
			global::E4CommServer.E4CommServer server = new global::E4CommServer.E4CommServer();
			try
			{
				server.Init(@"Software\BRIVIREN Enterprise\E4CommServer");
				// The listener starts on a pool thread.
				int port = Convert.ToInt32(settings.TcpListeners.PortNumber);
				for (int i = 0; i < 100 && !Array.Exists(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners(), e => e.Port == port); i++)
					Thread.Sleep(100);

				m_Panel.CallIn(port);

				JobData[] completed = CompletedJobs();
				Assert.Equal(1, m_CallinJobs);
				Assert.Single(completed);
				Assert.Equal((int)JOBSTATUS.COMPLETED, Convert.ToInt32(completed[0].Settings[(int)JOBVALUES.STATUS]));
				Assert.Equal("1234", Value(completed[0], Account));
			}
			finally
			{
				server.Shutdown();
				if (saved != null)
					File.WriteAllText(file, saved);
				else
					File.Delete(file);
			}
		}
	}
}
