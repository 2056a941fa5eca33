/*
 * Adapts the base Communicator to a job server that is reached through public events. The
 * overridden hooks for security keys, database options, encryption keys, call-in data, status
 * reports and completed jobs each pass their request to one of those events. Connect builds a
 * one-detail inquiry job from the session settings and may first send an HTTP GET toward the
 * dialed address. It then runs HandleEvCallout on the calling thread and returns the success flag
 * that SendCompletedJob records while IsConnecting is true. DoJob stores a new job and signals
 * m_evCallout, and GetJobData returns the stored job to the base.
 */
using System;
using System.Diagnostics;

using DeviceMap.Loader;
using BridaFen.Enterprise.Downloader.Panels;

using RemotingJobServer;

using DeviceLib;

namespace E4CommServer
{
	[CLSCompliant(false)]
	public class EDUICommunicator : Communicator
	{
		/// <summary>
		/// Job returned by GetJobData; it is null until Connect or DoJob stores one, and each of
		/// them replaces it.
		/// </summary>
		private JobData m_jobData;
		private BridaFen.Enterprise.Downloader.Jobs.Processor.CJobProcessorCallbacks	jobProcessorCallbacks							= new BridaFen.Enterprise.Downloader.Jobs.Processor.CJobProcessorCallbacks();
		private BridaFen.Enterprise.Downloader.Jobs.IJobSettings m_jobSettings;
		private String m_accountPropID;
		public EDUICommunicator(CDeviceMapLoader deviceMapLoader, string communicatorGuid) : base(deviceMapLoader, communicatorGuid)
		{
		}

		//Provide events for the job server
		public event OnJobStatusReportDelegate JobStatusReport;
		public event OnCompletedJobDelegate CompletedJob;
		public event OnGetSecurityKeysDelegate GetSecurityKeys;
		public event OnCallinJobDelegate CallinJob;
		public event OnGetDBOptionDelegate GetDBOptionData;
		public event OnGetEncryptionKeyDelegate GetEncryptionKeyData;
		public event OnSetPanelTime_FailedDelegate SetPanelTimeFailed;

		/// <summary>
		/// Logs the job under the "r" tag before returning it, including when it is still null.
		/// </summary>
		protected override JobData GetJobData()
		{
			LogData("r", m_jobData);
			return m_jobData;
		}

		public void DumpObject(JobData o)
		{
			LogData("t", o);
		}

		protected override bool BindToJobServer(CommonObjects.CommunicatorSetting setting)
		{
			// No binding step is performed; the method reports success for every setting.
			return true;
		}

		protected override void GetDownloaderAccessCodes(IPanelID panelID, ref string[] codes)
		{
			// Keys are requested only when the panel type has an ID; otherwise codes keeps its
			// incoming value. A non-numeric ID makes int.Parse throw, and that exception is caught
			// and logged below. So does an event with no subscriber.
			if(((IDeviceTypeInfo)panelID.Type).ID != null)
			{
				try
				{
					GetSecurityKeys(int.Parse(((IDeviceTypeInfo)panelID.Type).ID), panelID.AccountNumber, panelID.SerialNumber, ref codes);
				}
				catch(Exception e)
				{
					CommonObjects.LogManager.Write(CommonObjects.LogLevel.SEVERE, "Error calling JobServer.GetSecurityKeys(): " + e.ToString());
				}
			}
		}

		protected override void GetDBOption(string Key, ref string retVal)
		{
			try
			{
				// With no subscriber the event invocation throws NullReferenceException, which is
				// caught and logged, so retVal keeps whatever value the caller passed in.
				GetDBOptionData(Key, ref retVal);
			}
			catch(Exception e)
			{
				CommonObjects.LogManager.Write(CommonObjects.LogLevel.SEVERE, "Callback error in EDUICommunicator.GetDBOption: " + e.ToString());
			}
		}

		protected override void GetEncryptionKey(int panelTypeId, string serialNumber, ref string encryptionKey)
		{
			try
			{
				GetEncryptionKeyData(panelTypeId, serialNumber, ref encryptionKey);
			}
			catch(Exception e)
			{
				CommonObjects.LogManager.Write(CommonObjects.LogLevel.SEVERE, "Callback error calling EDUICommunicator.GetEncryptionKey(): " + e.ToString());
			}
		}


		protected override void GetCallinJobData(IPanelID PanelID, ref JobData pvData)
		{
			// The handler fills the base's m_sDBName and m_lJobID, and the two-argument
			// SendJobStatusReport later reports against them. This call has no try block, so any
			// exception, including one from a missing subscriber, reaches the caller.
			CallinJob(base.m_dwCookie, base.m_lPanelTypeID, PanelID.AccountNumber, PanelID.AccountExtension, PanelID.SerialNumber, 
						out base.m_sDBName, out base.m_lJobID, ref pvData);
		}
		
		protected override void SendJobStatusReport(JOBSTATUS status, int progress)
		{
			if( JobStatusReport != null)
			{
				// Reports against the database name, panel type and job ID left by the last
				// call-in.
				JobStatusReport(base.m_sDBName, base.m_lPanelTypeID, base.m_lJobID, (int)status, progress);
			}
		}
		protected override void SendJobStatusReport(string dbName, int panelTypeID, int jobID, JOBSTATUS status, int progress)
		{
			if( JobStatusReport != null)
			{
				JobStatusReport(dbName, panelTypeID, jobID, (int)status, progress);
			}
		}

		 protected override void SendCompletedJob(JobData pvData)
		{
			// The connection outcome is decided only while Connect is running; at other times the
			// job is just passed to CompletedJob.
			if (IsConnecting)
			{
				System.Array settings = pvData.Settings;
				// int.MinValue matches none of the compared statuses, so with null settings the
				// decision falls through to the session-state check.
				int statusValue = int.MinValue;
				//for GUI
				if (settings != null)
				{
					// Settings is indexed by the numeric value of JOBSETTING_STATUS, and the
					// element is cast to int.
					statusValue = (int)settings.GetValue((int)BridaFen.Enterprise.Downloader.Jobs.JOBSETTING_ID.JOBSETTING_STATUS);
				}

				if (statusValue == (int) BridaFen.Enterprise.Downloader.Jobs.JOB_STATUS.JOB_STATUS_HANDSHAKE_CONNECTED)
				{
					m_ConnectSuccess = true;
				}
				else if (statusValue == (int) BridaFen.Enterprise.Downloader.Jobs.JOB_STATUS.JOB_STATUS_GE_CONNECTED)
				{
					m_ConnectSuccess = true;
				}
				
				else if(statusValue == (int) BridaFen.Enterprise.Downloader.Jobs.JOB_STATUS.JOB_STATUS_HANDSHAKE_CONNECTION_ENDED)
				{
					m_ConnectSuccess = false;
				}
				else if (m_pIDevSession != null)
				{
					if (m_pIDevSession.State == CONN_STATE.CONN_STATE_CONNECTED)
					{
						m_ConnectSuccess = true;
					}
				}
			}
			// Raised whether or not a connect is in progress; it throws if nothing has subscribed.
			CompletedJob(pvData);			
		}

		protected override void SetCurrentCommState()
		{
			// Port closed gives PORT_CLOSED. An open port with no session gives UNKNOWN.
			// Connected, connecting, disconnecting or aborting gives IN_USE, OPEN gives READY and
			// CLOSED gives PORT_CLOSED.
			if(base.PortOpen)
			{
				if(m_pIDevSession!=null) 
				{
					if(m_pIDevSession.State==CONN_STATE.CONN_STATE_CONNECTED	||	
						m_pIDevSession.State==CONN_STATE.CONN_STATE_CONNECTING	||
						m_pIDevSession.State==CONN_STATE.CONN_STATE_DISCONNECTING||
						m_pIDevSession.State==CONN_STATE.CONN_STATE_ABORTING )
					{
						base.m_CommInfo.State = COMMUNICATOR_STATE.IN_USE;
					}
					else if (m_pIDevSession.State==CONN_STATE.CONN_STATE_OPEN)
					{
						base.m_CommInfo.State = COMMUNICATOR_STATE.READY;
					}
					else if(m_pIDevSession.State==CONN_STATE.CONN_STATE_CLOSED)
					{
						base.m_CommInfo.State = COMMUNICATOR_STATE.PORT_CLOSED;
					}
					else
					{
						base.m_CommInfo.State = COMMUNICATOR_STATE.UNKNOWN;	
					}
				}
				else
				{			
					base.m_CommInfo.State = COMMUNICATOR_STATE.UNKNOWN;
				}
			}
			else
			{
				base.m_CommInfo.State = COMMUNICATOR_STATE.PORT_CLOSED;
			}
			base.m_CommInfo.PortOpen = base.PortOpen;
		}
		
		public bool Connect(BridaFen.Enterprise.Downloader.Panels.Session.IPanelSessionSettings settings, string accountPropertyID)
		{
			// These flags must be set before HandleEvCallout, because SendCompletedJob reads
			// IsConnecting and writes m_ConnectSuccess during the callout.
			m_bIsConnecting = true;
			m_ConnectSuccess = false;
			AbortSet = false;
			try
			{
				this.m_accountPropID = accountPropertyID;
				m_jobSettings = new BridaFen.Enterprise.Downloader.Jobs.JobSettings(settings);

				// Replaces the product-server setting with the configured job server before the
				// raw settings are copied into the job.
				m_jobSettings[BridaFen.Enterprise.Downloader.Jobs.JOBSETTING_ID.JOBSETTING_PRODUCT_SERVER].Value = m_CommSetting.JobServer;

				BridaFen.Enterprise.Downloader.Jobs.CDeviceJobProperties properties = new BridaFen.Enterprise.Downloader.Jobs.CDeviceJobProperties();

				m_jobData = new JobData();
				m_jobData.Settings = m_jobSettings.RawData;
				// The job carries one INQUIRY detail keyed by the account property ID, with no
				// value.
				m_jobData.Details = new RemotingJobServer.JobDetail[1];
				m_jobData.Details[0] = new RemotingJobServer.JobDetail();
				m_jobData.Details[0].id = accountPropertyID;
				m_jobData.Details[0].action = (int)BridaFen.Enterprise.Downloader.Jobs.JOBDETAIL_ACTION.JOBDETAIL_ACTION_INQUIRY;
				m_jobData.Details[0].value = null;

				if(settings.HowToCallID == (int)BridaFen.Enterprise.Downloader.Panels.Session.HOW_TO_CALL.SESSION_SERIAL_INTERNET)
				{
					System.Net.IWebProxy proxy = System.Net.WebRequest.GetSystemWebProxy();
					
					System.Uri uri = new System.Uri(String.Format("{0}://{1}", 
						System.Uri.UriSchemeHttp, settings.PhoneNumber));

					if(proxy != null && !proxy.IsBypassed(uri))
						SendWebRequestToBypassProxy(uri.AbsoluteUri);
				}
					
				// Runs the callout synchronously; completed jobs raised during it decide
				// m_ConnectSuccess.
				HandleEvCallout();
			}
			finally
			{
				// Runs even when the callout throws, so the connecting flag is cleared and the
				// communicator state is refreshed before the exception propagates.
				m_bIsConnecting = false;

				SetCurrentCommState();
			}
			return m_ConnectSuccess;
		}

		protected void SendWebRequestToBypassProxy(string server)
		{
			try
			{
				// A server string without "://" gets the http scheme prepended.
				System.Net.HttpWebRequest http = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(
					server.Contains("://") ? new System.Uri(server) : new System.Uri(String.Format("{0}://{1}", System.Uri.UriSchemeHttp, server)));
										
				http.Method = "GET";
				
				if(http.Proxy != null)
					http.Proxy.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
				
				Trace.WriteLine(String.Format("Sending HttpWebRequest to bypass proxy [{0}]...",
					http.RequestUri.ToString()));
				
				System.Net.HttpWebResponse response = null;
				
				try
				{
					response = http.GetResponse() as System.Net.HttpWebResponse;
				}
				catch(System.Net.WebException ex)
				{
					Trace.WriteLine(ex.Message);
								
					// An HTTP error status still carries a response, so its body is read and
					// traced like a normal reply.
					if(ex.Response != null)
						response = ex.Response as System.Net.HttpWebResponse;
				}
				
				if(response != null)
				{
					using(response)
					{
						System.IO.MemoryStream msResponsePage = new System.IO.MemoryStream();
						
						// The body is buffered and traced as UTF-8; any failure is only traced and
						// never rethrown.
						response.GetResponseStream().CopyTo(msResponsePage);
						
						Trace.WriteLine("SendWebRequest(): Response-->");
						Trace.WriteLine(System.Text.Encoding.UTF8.GetString(msResponsePage.ToArray()));
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}

		public void HandleConnection()
		{
			// PORT_OPEN is set before the base connection thread starts; SetCurrentCommState may
			// overwrite it later.
			if(base.PortOpen)
				m_CommInfo.State = COMMUNICATOR_STATE.PORT_OPEN;
			base.HandleNewConnectionThread();
		}

		private bool m_bIsConnecting;
		public bool IsConnecting
		{
			get
			{
				return m_bIsConnecting;
			}
			set
			{
				m_bIsConnecting = value;
			}
		}
		private bool m_ConnectSuccess;	// for determining connected or disconnected status

		public bool IsConnected
		{
			get
			{
				// Reflects the live session state rather than m_ConnectSuccess.
				if(m_pIDevSession!=null)
				{
					if(m_pIDevSession.State==CONN_STATE.CONN_STATE_CONNECTED)
						return true;
				}
				return false;
			}
		}

		public void Disconnect()
		{
			m_bIsConnecting = false;

			// The type test already fails on null; only the CNX job processor gets
			// SetProgramToken(true) before hang-up.
			if(this.m_JobProcessor != null
				&& this.m_JobProcessor is BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor.CNX_JobProcessor)
			{
				(this.m_JobProcessor as BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor.CNX_JobProcessor).SetProgramToken(true);
			}

			HangUp();
			
			// Refreshes the communicator state after HangUp so it reflects the closed or idle
			// session.
			SetCurrentCommState();
		}

		public void DoJob(JobData safearray)
		{
			AbortSet = false;
			State = COMMUNICATOR_STATE.PENDING_JOB;

			// The job is stored before m_evCallout is set, so anything reacting to the signal
			// reads the new job through GetJobData.
			m_jobData = safearray;
			m_evCallout.Set();
		}
	}
}
