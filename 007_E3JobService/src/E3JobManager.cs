using System;
using System.Data;
using System.IO;
using System.ServiceModel;
using System.Threading;
using Microsoft.Win32;
using BridaFen.Enterprise.Downloader.Server;
using E3JobService;
using ProcessMessaging;
using RemotingJobServer;

namespace E3Job
{
	/// <summary>
	/// The job server. It fetches the scheduled jobs of the call-out databases into g_JobQueue for
	/// the job owners of the logged-on comm servers, offers each waiting job to an idle comm server
	/// (NewJob), hands it out on GetJob and saves completed jobs through the panel's loader. Comm
	/// servers reach it over WCF (058's IJobServer, net.tcp, path RemoteJobServer); the manager
	/// window (006) gets its state and sends job commands over two ProcessMessaging channels.
	/// </summary>
	public class E3JobManager
	{
		private const string REGKEY = @"Software\TorriTec\EDJobServer";
		private const int FETCH_SECONDS = 10;
		private const int ONACTIVE_SECONDS = 60;

		public static JobQueue g_JobQueue = new JobQueue();
		public static CommList g_CommList = new CommList();
		public static UserList g_UserList = new UserList();
		public static StayOnlineQueue g_StayOnlineQueue = new StayOnlineQueue();
		public static PanelList g_PanelList = new PanelList();
		public static DBList g_DBList = new DBList();
		public static CompletedJobQueue g_CompletedJobQueue = new CompletedJobQueue();
		public static UIMessage g_JobServerUIMessage = new UIMessage();

		public static string m_szJobSvrName = Environment.MachineName;
		/// <summary>Seconds a notified comm server has to fetch its job.</summary>
		public static int m_lCallbackTimeout = 120;
		/// <summary>Set to fetch scheduled jobs at once instead of at the next interval.</summary>
		public static ManualResetEvent m_evtFetchJob = new ManualResetEvent(false);

		private static int m_lPort = 8855;
		private static int m_lReportInterval = 20;
		private static ServiceHost m_host;
		private static MemoryMappedFileChannel m_msgChannel;
		private static MemoryMappedFileChannel m_cmdChannel;
		private static ManualResetEvent m_evtStop = new ManualResetEvent(false);
		private static Thread m_managerThread;
		private static Thread m_commandThread;
		private static object m_uiLock = new object();

		private E3JobManager()
		{ }

		public static void StartManager()
		{
			m_evtStop.Reset();
			RegistryKey key = Registry.LocalMachine.OpenSubKey(REGKEY);
			if (key != null)
			{
				m_lPort = Convert.ToInt32(key.GetValue("Port", 8855));
				m_lReportInterval = Math.Max(1, Convert.ToInt32(key.GetValue("Interval", 20)));
				if (Convert.ToInt32(key.GetValue("EnableLog", 0)) != 0)
					LogManager.Add(new FileLogTarget(Path.GetDirectoryName(typeof(E3JobManager).Assembly.Location), "E3JobServer", LogLevel.Info));
				key.Close();
			}
			LogManager.Write(LogLevel.Info, ">E3JobManager.StartManager<");

			g_PanelList.Load();
			g_DBList.Load();
			for (int c = 0; c < g_DBList.Count; c++)
			{
				try
				{
					new E3Load.GlobalLoad().RegisterJobServer(g_DBList[c].DBName, m_szJobSvrName, System.Net.Dns.GetHostName(), "E3JobServer");
				}
				catch (Exception e)
				{
					LogManager.Write(LogLevel.Error, "RegisterJobServer " + g_DBList[c].DBName + ": " + e.Message);
				}
			}

			m_msgChannel = new MemoryMappedFileChannel("JobServerUIChannel");
			m_cmdChannel = new MemoryMappedFileChannel("JobServerUICommandChannel");

			JobServer jobServer = new JobServer();
			jobServer.OnCommLogon += new OnCommLogonDelegate(OnCommLogon);
			jobServer.OnCommLogoff += new OnCommLogoffDelegate(OnCommLogoff);
			jobServer.OnGetJob += new OnGetJobDelegate(OnGetJob);
			jobServer.OnCompletedJob += new OnCompletedJobDelegate(OnCompletedJob);
			jobServer.OnJobStatusReport += new OnJobStatusReportDelegate(OnJobStatusReport);
			jobServer.OnCallinJob += new OnCallinJobDelegate(OnCallinJob);
			jobServer.OnGetSecurityKeys += new OnGetSecurityKeysDelegate(OnGetSecurityKeys);
			jobServer.OnGetEncryptionKey += new OnGetEncryptionKeyDelegate(OnGetEncryptionKey);
			jobServer.OnGetDBOption += new OnGetDBOptionDelegate(OnGetDBOption);

			// The comm servers' binding (E4CommServer's Communicator): transport security, reliable session.
			NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport, true);
			binding.MaxReceivedMessageSize = 2147483647;
			if (binding.ReliableSession != null)		// Mono's binding has no reliable session
				binding.ReliableSession.InactivityTimeout = new TimeSpan(0, 30, 0);
			binding.ReceiveTimeout = new TimeSpan(0, 30, 0);
			binding.SendTimeout = new TimeSpan(0, 3, 0);
			m_host = new ServiceHost(jobServer, new Uri(string.Format("net.tcp://localhost:{0}/", m_lPort)));
			m_host.AddServiceEndpoint(typeof(IJobServer), binding, "RemoteJobServer");
			RunOnOwnThread(new ThreadStart(m_host.Open));

			m_managerThread = new Thread(new ThreadStart(ManagerThreadProc));
			m_managerThread.Name = "E3JobManager";
			m_managerThread.Start();
			m_commandThread = new Thread(new ThreadStart(CommandThreadProc));
			m_commandThread.Name = "E3JobManagerUICommands";
			m_commandThread.Start();

			SendUIMessage();
			LogManager.Write(LogLevel.Info, "<E3JobManager.StartManager> [Port=" + m_lPort + "]");
		}

		public static void StopManager()
		{
			LogManager.Write(LogLevel.Info, ">E3JobManager.StopManager<");
			m_evtStop.Set();
			if (m_managerThread != null)
				m_managerThread.Join();
			if (m_commandThread != null)
				m_commandThread.Join();
			try
			{
				if (m_host != null)
					RunOnOwnThread(new ThreadStart(m_host.Close));
			}
			catch (Exception)
			{
				m_host.Abort();
			}
			m_host = null;

			g_CommList.RemoveAllEDComm();
			for (int c = 0; c < g_DBList.Count; c++)
			{
				try
				{
					new E3Load.GlobalLoad().UnregisterJobServer(g_DBList[c].DBName, m_szJobSvrName, 0);
				}
				catch (Exception e)
				{
					LogManager.Write(LogLevel.Error, "UnregisterJobServer " + g_DBList[c].DBName + ": " + e.Message);
				}
			}
			LogManager.Write(LogLevel.Info, "<E3JobManager.StopManager>");
			LogManager.Clear();
		}

		/// <summary>
		/// Moves a file of maxSize bytes or more to "name_Backup.ext", replacing an older backup.
		/// </summary>
		public static void EnsureFileSize(string path, long maxSize)
		{
			FileLogTarget.EnsureFileSize(path, maxSize);
		}

		/// <summary>Sends the current state to the manager window.</summary>
		public static void SendUIMessage()
		{
			lock (m_uiLock)
			{
				if (m_msgChannel != null)
					m_msgChannel.Send(g_JobServerUIMessage, TimeSpan.FromSeconds(1));
			}
		}

		public static void RegisterCommServer(string sCommName, int lCommTypeID, string userlist)
		{
			try
			{
				g_DBList.RegisterCommServer(sCommName, lCommTypeID, userlist);
			}
			catch (Exception e)
			{
				LogManager.Write(LogLevel.Error, "E3JobManager.RegisterCommServer: " + e.Message);
			}
		}

		public static void UnregisterCommServer(string sCommName)
		{
			try
			{
				g_DBList.UnregisterCommServer(sCommName);
			}
			catch (Exception e)
			{
				LogManager.Write(LogLevel.Error, "E3JobManager.UnregisterCommServer: " + e.Message);
			}
		}

		/// <summary>Adds the jobs due for this job owner and comm type in one database to the queue.</summary>
		public static void GetScheduledJobs(string sDBName, string sUserName, int lCommTypeID)
		{
			try
			{
				DataSet ds = null;
				new E3Load.GlobalLoad().GetScheduledJobs(sDBName, m_szJobSvrName, sUserName, lCommTypeID, ref ds);
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
					g_JobQueue.AddJobs(sDBName, ds);
			}
			catch (Exception e)
			{
				LogManager.Write(LogLevel.Error, "E3JobManager.GetScheduledJobs: " + e.Message);
			}
		}

		/// <summary>
		/// Offers an idle comm server the first waiting job of one of its job owners: the job goes
		/// to status 10 (notifying) and the comm server to Notified until it calls GetJob.
		/// </summary>
		public static void NOTIFY_ProcessNonSOLJob(string scUserName, int lCommTypeID, string scDBName, int lPanelTypeID, int lJobID, ref CommInfo pComm, ref int iCommNotifiyCount)
		{
			if (pComm.uCommStatus != (uint)COMMSTATUS.Waiting || pComm.bCommDown || pComm.pCommSink == null)
				return;
			if (!g_JobQueue.ShouldNotifyCommportOfJob(scUserName, lCommTypeID, ref scDBName, ref lPanelTypeID, ref lJobID))
				return;

			LogManager.Write(LogLevel.Info, string.Format(">E3JobManager.NOTIFY_ProcessNonSOLJob< [Cookie={0}, JobID={1}]", pComm.dwCookie, lJobID));
			try
			{
				g_CommList.COMM_UpdateStatus(pComm, COMMSTATUS.Notified);
				g_JobQueue.UpdateJobStatus(scDBName, lPanelTypeID, lJobID, (int)JOBSTATUS.icJOBSTATUS_NOTIFYING, 0);
				pComm.pJobPointer = g_JobQueue.GetJob(scDBName, lPanelTypeID, lJobID);
				pComm.pJobPointer.dwCommCookie = pComm.dwCookie;
				pComm.pCommSink.NewJob();
				iCommNotifiyCount = iCommNotifiyCount + 1;
			}
			catch (Exception e)
			{
				LogManager.Write(LogLevel.Error, "E3JobManager.NOTIFY_ProcessNonSOLJob NewJob() [FAILED!] : " + e.ToString());
				pComm.bCommDown = true;
				g_JobQueue.UpdateJobStatus(scDBName, lPanelTypeID, lJobID, JobStatus.Waiting, 0);
			}
		}

		/// <summary>
		/// Writes a job's status and progress to its database; empty times leave the job's times as they are.
		/// </summary>
		public static void UpdateJobStatusInDB(string sDBName, int lPanelTypeID, int lJobID, int lJobStatusID, int lJobProgress, string sStartTime, string sStopTime)
		{
			try
			{
				object varJob = new object[] { new object[] { lJobID, lJobStatusID, lJobProgress,
					sStartTime.Length > 0 ? (object)Convert.ToDateTime(sStartTime) : DBNull.Value,
					sStopTime.Length > 0 ? (object)Convert.ToDateTime(sStopTime) : DBNull.Value } };
				CreateLoad(lPanelTypeID).ChangeJobStatus(sDBName, ref varJob);
			}
			catch (Exception e)
			{
				LogManager.Write(LogLevel.Error, "E3JobManager.UpdateJobStatusInDB: " + e.Message);
			}
		}

		/// <summary>
		/// Opens or closes the host on a thread of its own: Mono's ServiceHost leaves an ambient
		/// transaction scope on the thread that opens it, and database calls there would join it.
		/// </summary>
		private static void RunOnOwnThread(ThreadStart action)
		{
			Exception error = null;
			Thread thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
			thread.Start();
			thread.Join();
			if (error != null)
				throw error;
		}

		private static E3Load.IPanelLoad CreateLoad(int lPanelTypeID)
		{
			return (E3Load.IPanelLoad)Activator.CreateInstance(Type.GetType(g_PanelList.GetLoadTypeName(lPanelTypeID), true));
		}

		/// <summary>The call-in database of the options, else the first call-out database.</summary>
		private static string GetCallinDB()
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(REGKEY + @"\Callin");
			string sDBName = (key != null) ? Convert.ToString(key.GetValue("DBServerName", "")) : "";
			if (sDBName.Length == 0 && g_DBList.Count > 0)
				sDBName = g_DBList[0].DBName;
			return sDBName;
		}

		/// <summary>The ID of a job type or folder saved by name in the options; 0 when not found.</summary>
		private static int GetParameterID(string sDBName, ParamType type, string sName)
		{
			DataSet ds = new TransServer().GetParameters(sDBName, type, new object[0]);
			if (sName.Length > 0 && ds != null && ds.Tables.Count > 0)
			{
				foreach (DataRow row in ds.Tables[0].Rows)
				{
					if (Convert.ToString(row[1]) == sName)
						return Convert.ToInt32(row[0]);
				}
			}
			return 0;
		}

		#region Threads
		private static void ManagerThreadProc()
		{
			DateTime tNextFetch = DateTime.MinValue;
			DateTime tNextActive = DateTime.Now.AddSeconds(ONACTIVE_SECONDS);
			while (!m_evtStop.WaitOne(1000))
			{
				try
				{
					SaveCompletedJobs();
					if (m_evtFetchJob.WaitOne(0) || DateTime.Now >= tNextFetch)
					{
						m_evtFetchJob.Reset();
						tNextFetch = DateTime.Now.AddSeconds(FETCH_SECONDS);
						g_DBList.GetScheduledJobs();
					}
					g_CommList.CheckForExpiredTimeouts();
					g_JobQueue.ResetUnclaimedJobs();
					if (g_StayOnlineQueue.Count > 0)
						g_StayOnlineQueue.RemoveExpiredJobs();
					if (g_JobQueue.WaitingJobCount > 0)
						g_CommList.Notify();
					if (DateTime.Now >= tNextActive)
					{
						tNextActive = DateTime.Now.AddSeconds(ONACTIVE_SECONDS);
						for (uint dwCookie = g_CommList.FindFirstEDComm(); dwCookie != 0; dwCookie = g_CommList.FindNextEDComm(dwCookie))
							g_CommList.SendOnActive(dwCookie);
					}
					SendUIMessage();
				}
				catch (Exception e)
				{
					LogManager.Write(LogLevel.Error, "E3JobManager.ManagerThreadProc: " + e.ToString());
				}
			}
		}

		/// <summary>
		/// Saves the completed jobs through their loaders, writes their final status (the STATUS
		/// setting) and frees their comm servers.
		/// </summary>
		private static void SaveCompletedJobs()
		{
			while (g_CompletedJobQueue.Count > 0)
			{
				CompletedJob pDone = g_CompletedJobQueue[0];
				try
				{
					object[] settings = pDone.cmpJobData.Settings;
					string sDBName = Convert.ToString(settings[0]);
					int lPanelTypeID = Convert.ToInt32(settings[1]);
					int lJobID = Convert.ToInt32(settings[17]);

					g_CompletedJobQueue.SaveCompletedJob(lPanelTypeID, 0);
					g_CompletedJobQueue.CreateSubModuleJob(sDBName);
					// A failure comes with its result packed in ((status << 8) | result, JobSettings.SetJobStatus);
					// the job keeps the status, which its readers look up and filter by.
					int lStatus = Convert.ToInt32(settings[(int)JOBVALUES.STATUS]);
					UpdateJobStatusInDB(sDBName, lPanelTypeID, lJobID, lStatus > 0xFF ? lStatus >> 8 : lStatus, 100, "", "");

					JobInfo pJob = pDone.jobInfo;
					if (pJob != null)
					{
						g_CommList.UpdateActiveJobCount(pJob.dwCommCookie, -1);
						CommInfo pComm = g_CommList.EDCommExists(pJob.dwCommCookie) ? g_CommList.GetEDComm(pJob.dwCommCookie) : null;
						if (pDone.m_bStayOnline && pComm != null && g_StayOnlineQueue.AddJob(pJob))
							g_StayOnlineQueue.CheckForNewSolJob(sDBName, pJob.sJobOwner, pComm.lCommTypeID);
					}
					g_JobQueue.RemoveJob(sDBName, lPanelTypeID, lJobID);
				}
				finally
				{
					g_CompletedJobQueue.RemoveJobAt(0);
				}
			}
		}

		private static void CommandThreadProc()
		{
			while (!m_evtStop.WaitOne(0))
			{
				UICommand cmd = null;
				try
				{
					cmd = m_cmdChannel.Receive(TimeSpan.FromSeconds(1)) as UICommand;
					if (cmd != null)
						ExecUICommand(cmd);
				}
				catch (Exception e)
				{
					LogManager.Write(LogLevel.Error, "E3JobManager.CommandThreadProc: " + e.Message);
				}
			}
		}

		/// <summary>
		/// Cancel, pause or resume a job from the manager window. A job a comm server is working on
		/// is aborted there and leaves the queue when the comm server completes it.
		/// </summary>
		public static void ExecUICommand(UICommand cmd)
		{
			LogManager.Write(LogLevel.Info, string.Format(">E3JobManager.ExecUICommand< [Command={0}, JobID={1}]", cmd.CommandType, cmd.JobID));
			int lPanelTypeID = Convert.ToInt32(cmd.PanelType);
			JobInfo pJob = g_JobQueue.GetJob(cmd.DBName, lPanelTypeID, cmd.JobID);
			int lProgress = (pJob != null) ? pJob.lJobProgress : 0;
			switch ((UICOMMAND)cmd.CommandType)
			{
				case UICOMMAND.UICOMMAND_JOBCANCEL:
					if (pJob != null && pJob.lJobStatusID == (int)JOBSTATUS.icJOBSTATUS_PROCESSING)
						g_CommList.SendAbortJob(pJob.dwCommCookie, cmd.DBName, lPanelTypeID, cmd.JobID);
					else
						g_JobQueue.RemoveJob(cmd.DBName, lPanelTypeID, cmd.JobID);
					UpdateJobStatusInDB(cmd.DBName, lPanelTypeID, cmd.JobID, (int)JOBSTATUS.icJOBSTATUS_CANCEL, lProgress, "", "");
					break;
				case UICOMMAND.UICOMMAND_JOBPAUSE:
					g_JobQueue.UpdateJobStatus(cmd.DBName, lPanelTypeID, cmd.JobID, (int)JOBSTATUS.icJOBSTATUS_PAUSE, lProgress);
					UpdateJobStatusInDB(cmd.DBName, lPanelTypeID, cmd.JobID, (int)JOBSTATUS.icJOBSTATUS_PAUSE, lProgress, "", "");
					break;
				case UICOMMAND.UICOMMAND_JOBRESUME:
					g_JobQueue.UpdateJobStatus(cmd.DBName, lPanelTypeID, cmd.JobID, JobStatus.Waiting, lProgress);
					UpdateJobStatusInDB(cmd.DBName, lPanelTypeID, cmd.JobID, JobStatus.Waiting, lProgress, "", "");
					break;
			}
		}
		#endregion

		#region IJobServer handlers
		private static void OnCommLogon(ref ICommServer pCommSink, string scEDCommID, int lCommTypeID, ref string[] pvUserList, ref uint dwCookie)
		{
			LogManager.Write(LogLevel.Info, string.Format(">E3JobManager.OnCommLogon< [Comm={0}, CommType={1}]", scEDCommID, lCommTypeID));
			g_CommList.AddEDComm(ref pCommSink, scEDCommID, lCommTypeID, ref pvUserList, ref dwCookie);
			m_evtFetchJob.Set();
		}

		private static void OnCommLogoff(uint dwCookie)
		{
			LogManager.Write(LogLevel.Info, string.Format(">E3JobManager.OnCommLogoff< [Cookie={0}]", dwCookie));
			string sDBName = "";
			int lPanelTypeID = 0;
			int lJobID = 0;
			g_CommList.RemoveEDComm(dwCookie, true);
			if (g_JobQueue.GetCommserversCurrentJob(dwCookie, ref sDBName, ref lPanelTypeID, ref lJobID))
			{
				g_JobQueue.RemoveJob(sDBName, lPanelTypeID, lJobID);
				UpdateJobStatusInDB(sDBName, lPanelTypeID, lJobID, JobStatus.Waiting, 0, "", "");
			}
		}

		/// <summary>Formats the job the comm server was notified of; no job, or one that does not format, leaves the outputs empty.</summary>
		private static void OnGetJob(uint dwCookie, out string psDBName, out int plPanelTypeID, out int plJobID, ref JobData pvData)
		{
			psDBName = "";
			plPanelTypeID = 0;
			plJobID = 0;
			CommInfo pComm = g_CommList.EDCommExists(dwCookie) ? g_CommList.GetEDComm(dwCookie) : null;
			JobInfo pJob = (pComm != null) ? pComm.pJobPointer : null;
			if (pJob == null || pJob.lJobPKID == 0)
			{
				LogManager.Write(LogLevel.Error, string.Format("<E3JobManager.OnGetJob> [Cookie={0}, NO JOB]", dwCookie));
				return;
			}

			if (pvData == null)
				pvData = new JobData();
			try
			{
				CreateLoad(pJob.lPanelTypeID).FormatJob(pJob.sDBName, pJob.lPanelPKID, pJob.lJobPKID, new object[] { pJob.lPanelTypeID, "", "" }, 0, ref pvData);
				if (pvData.Settings == null || pvData.Settings.Length == 0)
					throw new Exception("Job " + pJob.lJobPKID + " not found in " + pJob.sDBName);
			}
			catch (Exception e)
			{
				LogManager.Write(LogLevel.Error, "E3JobManager.OnGetJob FormatJob: " + e.ToString());
				pvData = new JobData();
				g_JobQueue.RemoveJob(pJob.sDBName, pJob.lPanelTypeID, pJob.lJobPKID);
				UpdateJobStatusInDB(pJob.sDBName, pJob.lPanelTypeID, pJob.lJobPKID, (int)JOBSTATUS.icJOBSTATUS_FAILED, 0, "", "");
				g_CommList.COMM_UpdateStatus(pComm, COMMSTATUS.Waiting);
				return;
			}
			// The completed job names its database in Settings[0] (CompletedJobQueue, the loaders).
			pvData.Settings[0] = pJob.sDBName;
			psDBName = pJob.sDBName;
			plPanelTypeID = pJob.lPanelTypeID;
			plJobID = pJob.lJobPKID;
			pJob.dwCommCookie = dwCookie;
			pJob.sCommServer = pComm.sEDCommID;
			pComm.pJobPointer = new JobInfo();
			g_JobQueue.UpdateJobStatus(psDBName, plPanelTypeID, plJobID, (int)JOBSTATUS.icJOBSTATUS_PROCESSING, 0);
			g_CommList.UpdateActiveJobCount(dwCookie, 1);
		}

		private static void OnCompletedJob(JobData pvData)
		{
			g_CompletedJobQueue.AddJob(ref pvData);
		}

		/// <summary>
		/// Keeps the queue's status and progress; the database gets a new status at once and the
		/// progress each time it passes another step of the report interval (percent). A job no
		/// longer queued (its completed job came, CompletedJobQueue.AddJob) keeps its status: a
		/// progress report the comm server sent from its thread pool may come after it.
		/// </summary>
		private static void OnJobStatusReport(string sDBName, int lPanelTypeID, int lJobID, int lJobStatusID, int lJobProgress)
		{
			JobInfo pJob = g_JobQueue.GetJob(sDBName, lPanelTypeID, lJobID);
			if (pJob == null)
				return;
			bool bWrite = pJob.lJobStatusID != lJobStatusID
				|| pJob.lJobProgress / m_lReportInterval != lJobProgress / m_lReportInterval;
			g_JobQueue.UpdateJobStatus(sDBName, lPanelTypeID, lJobID, lJobStatusID, lJobProgress);
			if (bWrite)
				UpdateJobStatusInDB(sDBName, lPanelTypeID, lJobID, lJobStatusID, lJobProgress, "", "");
		}

		/// <summary>
		/// A panel called in: its job comes from the call-in database with the options' folder,
		/// job types and new-account template, and is queued as the comm server's current job.
		/// </summary>
		private static void OnCallinJob(uint dwCookie, int lPanelTypeID, string sPanelAccount, string sExtFieldValue, string serialNumber, out string psDBName, out int plJobID, ref JobData pvData)
		{
			psDBName = GetCallinDB();
			RegistryKey key = Registry.LocalMachine.CreateSubKey(REGKEY + @"\Callin");
			int lFolderID = GetParameterID(psDBName, ParamType.tsFolderName, Convert.ToString(key.GetValue("Folder", "")));
			int lJobTypeNew = GetParameterID(psDBName, ParamType.tsJobType, Convert.ToString(key.GetValue("JobTypeNew", "")));
			int lJobTypeExist = GetParameterID(psDBName, ParamType.tsJobType, Convert.ToString(key.GetValue("JobTypeExist", "")));
			int lTemplateID = Convert.ToString(key.GetValue("NewAcctPnlTemplate", "")).ToLower() == "custom" ? 2 : 1;
			key.Close();

			if (pvData == null)
				pvData = new JobData();
			CreateLoad(lPanelTypeID).GetCallinJob(psDBName, sPanelAccount, sExtFieldValue, lFolderID, lJobTypeNew, lJobTypeExist, lTemplateID,
				"", serialNumber, out plJobID, new object[] { lPanelTypeID, "", "" }, ref pvData);

			CommInfo pComm = g_CommList.EDCommExists(dwCookie) ? g_CommList.GetEDComm(dwCookie) : null;
			if (plJobID > 0)
				pvData.Settings[0] = psDBName;
			if (plJobID > 0 && pComm != null)
			{
				JobInfo pJob = new JobInfo { sDBName = psDBName, lPanelTypeID = lPanelTypeID, lJobPKID = plJobID,
					lPanelPKID = Convert.ToInt32(pvData.Settings[12]), lJobStatusID = (int)JOBSTATUS.icJOBSTATUS_PROCESSING,
					sPanelAccount = sPanelAccount ?? "", sAccountExt = sExtFieldValue ?? "", dwCommCookie = dwCookie, sCommServer = pComm.sEDCommID };
				g_JobQueue.AddJob(pJob);
				g_CommList.UpdateActiveJobCount(dwCookie, 1);
			}
		}

		/// <summary>
		/// A call-in's access codes: the account's, else (a panel without a code, e.g. one the database does not know yet)
		/// its panel type's default code of the options (DefaultKeys: panel type name, code).
		/// </summary>
		private static void OnGetSecurityKeys(int lPanelTypeID, string sPanelAccount, string serialNumber, ref string[] pvKeys)
		{
			string sDBName = GetCallinDB();
			CreateLoad(lPanelTypeID).GetSecurityKeys(sDBName, sPanelAccount, serialNumber, new object[] { lPanelTypeID, "", "" }, ref pvKeys);
			if (pvKeys != null && Array.Exists(pvKeys, k => !string.IsNullOrEmpty(k)))
				return;
			RegistryKey key = Registry.LocalMachine.OpenSubKey(REGKEY + @"\DefaultKeys");
			if (key == null)
				return;
			DataSet ds = new TransServer().GetParameters(sDBName, ParamType.PanelType, new object[0]);
			if (ds != null && ds.Tables.Count > 0)
			{
				foreach (DataRow row in ds.Tables[0].Rows)
				{
					string sCode = Convert.ToInt32(row[0]) == lPanelTypeID ? Convert.ToString(key.GetValue(Convert.ToString(row[1]), "")) : "";
					if (sCode.Length > 0)
						pvKeys = new string[] { sCode };
				}
			}
			key.Close();
		}

		private static void OnGetEncryptionKey(int panelTypeID, string serialNumber, ref string encryptionKey)
		{
			DataSet ds = new E3TransServer().GetEncryptionKey(GetCallinDB(), panelTypeID, serialNumber);
			if (E3Load.E3Load.IsValidDataSet(ds))
				encryptionKey = Convert.ToString(ds.Tables[0].Rows[0][0]);
		}

		private static void OnGetDBOption(string strKey, ref string RetValue)
		{
			DataSet ds = new E3TransServer().ExecuteDataset(GetCallinDB(), "SELECT Value from tblDBOptions WHERE [Key] = @key", new string[] { "key" }, strKey);
			if (E3Load.E3Load.IsValidDataSet(ds))
				RetValue = Convert.ToString(ds.Tables[0].Rows[0][0]);
		}
		#endregion
	}
}
