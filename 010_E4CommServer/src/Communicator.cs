using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Communications.RemoteCommunications;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.Panels.Session;
using DeviceLib;
using CommonObjects;
using DeviceMap.Loader;
using RemotingJobServer;
using System.IO;


namespace E4CommServer
{
	/// <summary>
	/// Communicator instances exist for each communication port (IP Port or COM port with Modem).
	/// Each port is dedicated for callout (remote Job Server monitoring) or callin (local modem
	/// accepting unsolicited panel calls). To facilitate simultaneous callin AND callout activities 
	/// for a communication port, separate Communicator objects can be created for the same port. 
	/// 
	/// The Communicator uses an IDevSession derived device to perform the actual communications and
	/// identifies panel types and the protocol being used. Once the protocol is identified, the
	/// Communicator creates an IJobProcessor object. The IJobProcessor handles local protocol specific
	/// responsibilities concerning job processing and local panel database manipulation. 
	/// Callins are supported and allow panels to initiate contact with an integration. Callins are
	/// processed in the same manner with regard to protocol identification and processing. Callout 
	/// communication adds the additional task of communicating with a the Job Server which monitors 
	/// the database for callout jobs (jobs initiated from the front end or requested by other programs).
	/// 
	/// The job processors (IJobProcessor derived classes) are responible for handling all specifics
	/// of communicating with the panel for all commands including by not limited to hangup, identify,
	/// calling out to panels, downloaded panel data, updating schedule times and more. The only tasks
	/// that the Communicator performs directly are hanging up the connection (since all connections
	/// may not be able to be hung up through the IDevSession abstraction) and the communication
	/// for callin and callout jobs with the database. 
	/// </summary>
	public class Communicator : ICommunicator, IDisposable
	{
		#region Member Variables

		/// <summary>
		/// Number of dial attempts per callout. HandleEvCallout treats values below 1 as 1.
		/// </summary>
		int m_nRedialAttempts = 1;
		DateTime m_SessionStartTime = DateTime.Now;

		// Communicator thread control events
		private ManualResetEvent m_evtNewJob			= new ManualResetEvent(false);
		protected ManualResetEvent m_evStop				= new ManualResetEvent(false);
		protected ManualResetEvent m_evNewConnection	= new ManualResetEvent(false);
		protected ManualResetEvent m_evCallout			= new ManualResetEvent(false);
		
		private RemotingJobServer.ICommServer m_pCommSink = null;
		private ManualResetEvent m_evtOnActiveCalledByJobServer = new ManualResetEvent(false);
		private ManualResetEvent m_evtStopOnActive = new ManualResetEvent(false);
		private InstanceContext m_context = null;

		// The JobServer communicator object used to communicate to the remote JobServer type object.
		private RemotingJobServer.IJobServer m_pIJobServer = null;

		// This is the instance used to handle onActive events for both callin and callout.
		[CLSCompliant(false)]
		protected uint m_dwCookie = 0;

		protected CommonObjects.CommunicatorSetting m_CommSetting;

		// Set to true when aborting a job as well as jobs that have failed prior to starting job.
		protected bool m_AbortSet = false;

		protected BridaFen.Enterprise.Downloader.Panels.Session.COMMRESULT m_Result = BridaFen.Enterprise.Downloader.Panels.Session.COMMRESULT.UNKNOWN_ERROR;

		[CLSCompliant(false)]
		protected Recognizer m_Recognizer = null;

		// The Job Processor handles device specific job parsing and communication. Each device
		// type and protocol has its own job processor instance and is reponsible for all of the
		// different device specific task that communicator normally has no reason to know about.
		protected BridaFen.Enterprise.Downloader.Jobs.Processor.CJobProcessor m_JobProcessor = null;

		// The device session provides the communication object for a selected port and communication connection.
		protected DeviceLib.IDevSession m_pIDevSession = null;
		private byte[] m_SecureKey = null;

		// Main processing thread
		protected Thread m_Thread = null;

		// Handle callin connection in its own thread.
		private Thread m_CallinThread = null;

		// Check if Calls Job server OnActive() functions for connection confirmation 
		private Thread m_JobSeverConnectedThread = null;

		protected CommunicatorInfo m_CommInfo = new CommunicatorInfo("", DEV_TYPE.DEV_TYPE_UNKNOWN, 0, 0,"","");

		/// <summary>
		/// Job ID and panel type of the current job, set by GetJob or CallinJob and reused in
		/// status reports.
		/// </summary>
		protected int m_lJobID = 0;
		protected int m_lPanelTypeID = 0;
		protected DeviceMap.Loader.CDeviceMapLoader m_DeviceMapLoader = null;

		[CLSCompliant(false)]
		protected BridaFen.Enterprise.Downloader.Jobs.IJobParser m_JobParser = null;

		protected Guid m_CommunicatorGuid = System.Guid.Empty;
		bool m_bResetDevSession = false;

		protected bool m_bAllowCallout = true;
		protected bool m_bAllowCallin  = true;
		#endregion Member Variables

		public event OnCommunicatorInfoChangedDelegate OnCommunicatorInfoChanged;

		public byte[] SecureKey
		{
			get{ return m_SecureKey; }
			set{ m_SecureKey = value; }
		}

		protected COMMUNICATOR_STATE State
		{
			get{
				lock( this ){ // must sync with other pending job asyn calls from host processes.
					return m_CommInfo.State;
				}
			}
			set{
				lock( this ){ // must sync with other pending job asyn calls from host processes.
					m_CommInfo.State = value;
				}
			}
		}

		[CLSCompliant(false)]
		protected RemotingJobServer.IJobServer JobServer
		{ 
			get{ return m_pIJobServer; }
			set{ m_pIJobServer = value; }
		}
		
		/// <summary>
		/// Object used by remote JobServer to send communicator messages
		/// </summary>
		protected RemotingJobServer.ICommServer CommSink
		{
			get{ return m_pCommSink; }
		}

		public DEV_TYPE DeviceType
		{
			get { return m_CommInfo.DeviceType; }
		}

		protected bool AbortSet
		{
			get{return m_AbortSet;}
			set{ m_AbortSet = value; }
		}

		protected BridaFen.Enterprise.Downloader.Panels.Session.COMMRESULT Result
		{
			get{return m_Result;}
			set{ m_Result = value; }
		}

		public int AutoRedial
		{
			get{ return m_nRedialAttempts; }
			set{ m_nRedialAttempts = value; }
		}

		#region Constructor/Destructor

		public Communicator(DeviceMap.Loader.CDeviceMapLoader deviceMapLoader, string communicatorGuid)
		{
			m_DeviceMapLoader = deviceMapLoader;
			// Null, empty or Guid.Empty text gets a fresh GUID. Any other text must parse as a
			// GUID, or the constructor throws FormatException.
			if (communicatorGuid == null || communicatorGuid == "" || communicatorGuid == System.Guid.Empty.ToString())
			{
				m_CommunicatorGuid = new Guid(System.Guid.NewGuid().ToString());
			}
			else
			{
				m_CommunicatorGuid = new Guid(communicatorGuid);
			}
		}

		~Communicator()
		{
			Dispose(false);
		}

		bool disposed = false;
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing) 
		{
			if (!disposed)
			{
				if (disposing) 
				{
					// Dispose managed resources.
					/// Make sure the thread is done before destroying the job processor.
					if (m_evStop != null)
					{
						m_evStop.Set();
					}
					if (m_Thread != null)
					{
						m_Thread.Join();
					}

					if (m_JobProcessor != null)
					{
						AbortJob();
						DestroyJobProcessor();
					}

					if (m_pIDevSession != null)
					{
						// Session events are unhooked before Destroy so no handler runs against a
						// communicator being disposed.
						m_pIDevSession.SessionStateChanged -= new DeviceLib.SessionStateChangedEventHandler(m_pIDevSession_SessionStateChanged);
						m_pIDevSession.NewConnection -= new DeviceLib.NewConnectionEventHandler(m_pIDevSession_NewConnection);
						m_pIDevSession.ConnectionTerminated -= new DeviceLib.ConnectionTerminatedEventHandler(m_pIDevSession_ConnectionTerminated);

						m_pIDevSession.Destroy();
						m_pIDevSession = null;
					}
				
					///Log off of Job Server.
					try
					{
						if (JobServer != null)
						{
							// A logon that never completed is cut off by aborting the duplex
							// context before the logoff call.
							if( m_CommInfo.LoggedIn == false && m_CommInfo.State == COMMUNICATOR_STATE.LOGGING_ON )
							{
								m_context.Abort();
							}
							Trace.WriteLine(string.Format("Communicator.Dispose() Logging off JobServer...[{0}]", System.DateTime.Now.ToLongTimeString()));
							lock (m_oJobServerCall)
								JobServer.EDCommLogoff(m_dwCookie);
							Trace.WriteLine(string.Format("Communicator.Dispose() DONE Logging off JobServer...[{0}]", System.DateTime.Now.ToLongTimeString()));
						}
					}
					catch (System.Exception e)
					{
                        Trace.WriteLine("Communicator.Dispose : Exception occured logging off JobServer: " + e.ToString());
						CommonObjects.LogManager.Write( LogLevel.LOGERROR, "Communicator.Dispose : Exception occured logging off JobServer: " + e.ToString() );
					}
					// The watchdog is stopped after logoff and joined before the events it waits
					// on are closed below.
					m_evtStopOnActive.Set();
					if (m_JobSeverConnectedThread != null && m_JobSeverConnectedThread.IsAlive)
					{
						m_JobSeverConnectedThread.Join();
					}

					// close remaining events last
					m_evCallout.Close();
					m_evNewConnection.Close();
					m_evStop.Close();
					m_evtNewJob.Close();
					m_evtStopOnActive.Close();
					m_evtOnActiveCalledByJobServer.Close();
				}
			}
			// This is set on both the Dispose and finalizer paths, so a later Dispose does
			// nothing; the finalizer path releases nothing itself.
			disposed = true;         
		}
 
		#endregion Constructor/Desctructor

		public string GetLastError()
		{
			if (m_pIDevSession != null)
			{
				return m_pIDevSession.GetLastError();
			}
			return "";
		}

		public bool Initialize( string sSetSource, CommonObjects.CommunicatorSetting setting, params object[] devSessionArgs)
		{
			m_CommSetting = setting;
			string sDevSessionType = setting.DevSessionType;

			///Make sure we get correct assembly loaded using the fully qualified type name.
			if (0 > sDevSessionType.IndexOf(","))
			{
				// A type name without a comma gets the DeviceLib assembly appended so Type.GetType
				// searches it; "Ns.Session" becomes "Ns.Session,DeviceLib". A name that already
				// contains a comma is treated as assembly-qualified.
				sDevSessionType += ",DeviceLib";
			}

			Type   kDevSessionType = Type.GetType(sDevSessionType);

			// The previous session is unhooked before Destroy so its late events cannot reach this
			// communicator.
			if (m_pIDevSession != null)
			{
				m_pIDevSession.SessionStateChanged -= new DeviceLib.SessionStateChangedEventHandler(m_pIDevSession_SessionStateChanged);
				m_pIDevSession.NewConnection -= new DeviceLib.NewConnectionEventHandler(m_pIDevSession_NewConnection);
				m_pIDevSession.ConnectionTerminated -= new DeviceLib.ConnectionTerminatedEventHandler(m_pIDevSession_ConnectionTerminated);

				m_pIDevSession.Destroy();
			}

			if (kDevSessionType == null)
			{
				string sMessage = string.Format("Error, invalid DevSessionType [{0}]", setting.DevSessionType);
				Trace.WriteLine(sMessage); 
				CommonObjects.LogManager.Write( LogLevel.LOGERROR, sMessage );
				return false;
			}
    
			m_pIDevSession = (DeviceLib.IDevSession) System.Activator.CreateInstance(kDevSessionType, (object[]) devSessionArgs);
			m_pIDevSession.SessionStateChanged += new DeviceLib.SessionStateChangedEventHandler(m_pIDevSession_SessionStateChanged);
			m_pIDevSession.NewConnection += new DeviceLib.NewConnectionEventHandler(m_pIDevSession_NewConnection);
			m_pIDevSession.ConnectionTerminated += new DeviceLib.ConnectionTerminatedEventHandler(m_pIDevSession_ConnectionTerminated);

			if (m_pIDevSession.DefineSettings(setting.SessionSettings) == false)
			{
				LogManager.Write( LogLevel.LOGERROR, m_pIDevSession.GetLastError());
			}

			m_CommInfo = new CommunicatorInfo (Name,
				m_pIDevSession.DeviceType, 
				0, //ReceiverID, unknown at this point.
				m_pIDevSession.SessionID, 
				m_CommSetting.JobServer,
				m_CommunicatorGuid.ToString().ToUpper());

			// initial state
			State = COMMUNICATOR_STATE.PORT_CLOSED;
			m_CommInfo.PortOpen = PortOpen;
			if (m_CommInfo.PortOpen)
				State = COMMUNICATOR_STATE.PORT_OPEN;

			FireCommunicatorInfoChanged();

			m_bAllowCallout = setting.AllowCallout;
			m_bAllowCallin  = setting.AllowCallin;

			// The port state set above is what lets the PortOpen setter act; it only proceeds from
			// READY, PORT_CLOSED or PORT_OPEN.
			if (m_CommSetting.SessionSettings.PortStateIsOpen == true)
			{
				PortOpen = true;
			}

			m_Recognizer = new Recognizer();
			if (m_Recognizer.Initialize(sSetSource) == false)
			{
				Trace.WriteLine("Recognizer.Initialize() failed.  No recognized protocols loaded!");
				CommonObjects.LogManager.Write( LogLevel.LOGERROR, "Recognizer failed to initialize.  No recognized protocols loaded!" );
				State = COMMUNICATOR_STATE.UNKNOWN;
				FireCommunicatorInfoChanged();
			}

			// A failed recognizer still returns true, with the state left at UNKNOWN.
			return true;
		}

		protected virtual void SetCurrentCommState()
		{
			// must set the port open before checking that Session is fully initialised
			// Do not report as Ready to User Interface setup app until successfully logged on to job server.
			if (PortOpen && m_CommInfo.LoggedIn == true)
			{
				if (m_pIDevSession != null)
				{
                    if (m_pIDevSession.State == CONN_STATE.CONNECTED || m_pIDevSession.State == CONN_STATE.WAITING ||
                        m_pIDevSession.State == CONN_STATE.DIALING || m_pIDevSession.State == CONN_STATE.RINGING)
                    {
                        m_CommInfo.State = COMMUNICATOR_STATE.IN_USE;
                    }
                    else if (m_pIDevSession.State == CONN_STATE.READY)
                    {
                        m_CommInfo.State = COMMUNICATOR_STATE.READY;
                    }
                    else if (m_pIDevSession.State == CONN_STATE.CLOSED)
                    {
                        m_CommInfo.State = COMMUNICATOR_STATE.PORT_CLOSED;
                    }
                    else
                    {
                        m_CommInfo.State = COMMUNICATOR_STATE.UNKNOWN;
                    }
                }
                else
                {
                    m_CommInfo.State = COMMUNICATOR_STATE.UNKNOWN;
                }
			}

			else if (PortOpen)
			{
				m_CommInfo.State = COMMUNICATOR_STATE.PORT_OPEN;
			}

			else
			{
				m_CommInfo.State = COMMUNICATOR_STATE.PORT_CLOSED;
			}

			m_CommInfo.PortOpen = PortOpen;
		}
		#region Class Properties
		// =============================================
		// *
		// * Class Properties
		// * 
		// =============================================

		public string Name
		{
			get
			{
				string sName = null;
				sName += CommonObjects.MachineName.GetMachineName();
				if (m_pIDevSession != null)
				{
					// DeviceType names lose their first four characters, so DEV_TYPE_COM becomes
					// TYPE_COM. With machine name HOST and session 3, the name is
					// "HOST(TYPE_COM:3)"; the "{0}" is filled with the session ID below.
					if (m_pIDevSession.DeviceType == DeviceLib.DEV_TYPE.DEV_TYPE_UNKNOWN)
						sName += "({0})";
					else
						sName += "(" + m_pIDevSession.DeviceType.ToString().Substring(4) + ":{0})";
				}
				else
				{
					sName += "(#)";
				}

				return string.Format (sName, (m_pIDevSession != null ? m_pIDevSession.SessionID.ToString() : "") );
			}
		}

		public string Guid
		{
			get
			{
				return m_CommunicatorGuid.ToString().ToUpper();
			}
		}

		public CommunicatorInfo CommunicatorInfo
		{
			get
			{
				return m_CommInfo;
			}
		}

		public BridaFen.Enterprise.Downloader.Communications.CONNECTION_TYPE ConnectionType
		{
			get
			{
				if (m_pIDevSession != null)
				{
					switch (m_pIDevSession.DeviceType)
					{
						case DeviceLib.DEV_TYPE.DEV_TYPE_COM:
							return BridaFen.Enterprise.Downloader.Communications.CONNECTION_TYPE.COM_PORT;

						case DeviceLib.DEV_TYPE.DEV_TYPE_IP:
							return BridaFen.Enterprise.Downloader.Communications.CONNECTION_TYPE.IP;

						case DeviceLib.DEV_TYPE.DEV_TYPE_USB:
							return BridaFen.Enterprise.Downloader.Communications.CONNECTION_TYPE.USB;
					}
				}
				return BridaFen.Enterprise.Downloader.Communications.CONNECTION_TYPE.UNKNOWN;
			}
		}

		public bool AllowCallin
		{
			get{ return m_bAllowCallin; }
			set{ m_bAllowCallin = value; }
		}

		public bool AllowCallout
		{
			get{ return m_bAllowCallout; }
			set{ m_bAllowCallout = value; }
		}

		public bool PortOpen
		{
			get
			{
				if (m_pIDevSession != null && m_pIDevSession.IsPortOpen && m_pIDevSession.State != CONN_STATE.CLOSED
					&& m_pIDevSession.State != CONN_STATE.ERROR_STATE)
					return true;
				
				return false;
			}
			set
			{
				LogManager.Write(LogLevel.INFORMATION, string.Format("Communicator.PortOpen(): Current State : {0}", m_CommInfo.State.ToString()));

				/// Must first be ready, closed, or open
				if (m_CommInfo.State == COMMUNICATOR_STATE.READY || m_CommInfo.State == COMMUNICATOR_STATE.PORT_CLOSED || m_CommInfo.State == COMMUNICATOR_STATE.PORT_OPEN)
				{
					if (value == true)
					{
						try
						{
							m_CommInfo.ErrorInfo = "";
							m_CommInfo.JobProcessingStrDesc = "INITIALIZING";
							FireCommunicatorInfoChanged();

							// Open, initialise, then log on, in this order: LogOnToJobServer only
							// binds while PortOpen reports true. Failures are logged, not
							// rethrown, and ErrorInfo then carries the session's last error.
							m_pIDevSession.OpenPort();
							m_pIDevSession.Init(0);
							SetCurrentCommState();
							FireCommunicatorInfoChanged();
							LogOnToJobServer();
						}
						catch (System.Exception e)
						{
							Trace.WriteLine("Error in Communicator.Initialize() calling DevSession.Init(): " + e.Message);
							LogManager.Write( LogLevel.LOGFATALERROR, "Error in Communicator.Initialize() calling DevSession.Init(): " + e.ToString());
						}
						m_CommInfo.JobProcessingStrDesc = "";
						if (m_pIDevSession != null)
						{
							m_CommInfo.ErrorInfo = m_pIDevSession.GetLastError();
						}
					}
					else
					{
						m_CommInfo.ErrorInfo = "";
						// Logoff runs while the port is still open. LogOffJobServer also stops the
						// main communicator thread.
						LogOffJobServer();
						m_pIDevSession.ClosePort();
					}

					m_CommInfo.PortOpen = PortOpen;
					SetCurrentCommState();
					FireCommunicatorInfoChanged();
				}
				else
				{
					// Requests made in any other state, such as IN_USE during a call, are ignored
					// apart from this trace.
					Trace.WriteLine("Cannot Open port while state is:"+m_CommInfo.State.ToString());
				}
			}
		}

		/// <summary>
		/// re-open the IP port
		/// </summary>
		private void ResetDevSession()
		{
			//*** if we're already resetting the session, quit out
			if (m_bResetDevSession == true)
				return;

			m_bResetDevSession = true;
		
			try
			{
				//*** retry 5 times
				for (int i = 0; i < 5; i++) 
				{
					try 
					{
						m_pIDevSession.ClosePort();
						System.Threading.Thread.Sleep(250);
					
						m_pIDevSession.Init(0);
					}
					catch (System.Exception e) 
					{
						Trace.WriteLine("Communicator.ResetDevSession() Error: " + e.ToString());
						LogManager.Write( LogLevel.LOGFATALERROR, "Communicator.ResetDevSession() Error: " + e.ToString());
						//*** slam the connection and sleep for 5 seconds before retry
						m_pIDevSession.Disconnect();
						System.Threading.Thread.Sleep(5000);
					
						continue;
					}
					m_CommInfo.PortOpen = PortOpen;

					if (m_CommInfo.PortOpen == true)
						break;
				}
				m_CommInfo.PortOpen = PortOpen;
				if (m_CommInfo.PortOpen == false)
				{
					//*** couldn't open it, kill it
					State = COMMUNICATOR_STATE.LOGGING_OFF;
					LogOffJobServer();
					FireCommunicatorInfoChanged();
				}
                SetCurrentCommState();
			}
			finally
			{
				//*** done
				m_bResetDevSession = false;
			}
		}
		#endregion Class Properties

		#region Public Methods
		// ************************************************
		// *
		// * METHODS
		// *
		// *
		// ************************************************
		public int HangUp()
		{
			// The processor hangs up first. The session is then disconnected only from CONNECTED,
			// WAITING, DIALING or READY; RINGING and CLOSED are left alone. The method always
			// returns 0.
			if (JobProcessorAvailable)
			{
				m_JobProcessor.HangUp();	// job processor knows more about hangup procedures
			}
			if (m_pIDevSession != null)
			{
				if (m_pIDevSession.State == CONN_STATE.CONNECTED || m_pIDevSession.State == CONN_STATE.WAITING ||  
					m_pIDevSession.State == CONN_STATE.DIALING || m_pIDevSession.State == CONN_STATE.READY)
				{
					m_pIDevSession.Disconnect();	// Terminate processor to stop operation and events then hang up.
				}
			}
			SetCurrentCommState();
			LogManager.Write(LogLevel.INFORMATION, string.Format("Communicator.Hangup(): State : {0}", m_CommInfo.State.ToString()));
			Trace.WriteLine("Communicator::Hangup: Current CommState" + m_CommInfo.State.ToString());
			return 0;
		}

		public bool DoVerification
		{
			get{ return false; }
			set
			{
			}
		}

		/// <summary>
		///		Stops Processing a job. The Default Integration assumes a communication with a panel.
		///		All other integrations must override this function with an appropriate action.
		/// </summary>
		public int AbortJob()
		{
			// AbortSet stays true until a new job or a new connection clears it. The callout and
			// call-in paths check it between steps.
			m_AbortSet = true;
			LogManager.Write( LogLevel.INFORMATION, string.Format("Communicator.AbortJob()") );
			if (JobProcessorAvailable)
			{
				m_JobProcessor.AbortJob();
			}
			else
			{
				HangUp();
			}
			SetCurrentCommState();
			FireCommunicatorInfoChanged();		
			return 0;
		}

		public void DoJob( BridaFen.Enterprise.Downloader.Jobs.IPanelJob job, RemotingJobServer.JobData jobData )
		{
			try
			{
				if (JobProcessorAvailable)
				{
					m_JobProcessor.DoJob(job, jobData);
				}
			}
			catch (System.Exception e)
			{
				LogManager.Write( LogLevel.LOGERROR, "FAILED to process job in Communicator.DoJob().  Error: " + e.ToString());
				Trace.WriteLine( e.ToString() );
				AbortJob();
			}
			// DoJobFinished still runs after a job that threw and was aborted above, as long as
			// the processor exists.
			if (JobProcessorAvailable)
			{
				m_JobProcessor.DoJobFinished(job);
			}
		}
		#endregion Publick Methods

		#region Master Job Communication
		/// <summary>
		///		Handle abort job signals from remote Job Server
		/// </summary>
		private void CommSink_OnAbortJob( string sDBName, int lPanelTypeID, int lJobID )
		{
			AbortJob();
			FireCommunicatorInfoChanged();
		}

		private void CommSink_OnActive()
		{
			m_evtOnActiveCalledByJobServer.Set();
		}

		/// <summary>
		/// handle a new job signal from remote Job Server
		/// </summary>
		private void CommSink_OnNewJob()
		{
			// Cleared so an abort from an earlier job does not cancel this one.
			AbortSet = false;
			
			// A new job also counts as job server activity for the watchdog.
			m_evtOnActiveCalledByJobServer.Set();
			// Protect against sending job to busy communicator.
			if (CanAcceptJob())
			{
				State = COMMUNICATOR_STATE.PENDING_JOB;
				FireCommunicatorInfoChanged();	
				m_evCallout.Set();
			}
		}

		/// <summary>
		/// determine if this communicator can accept jobs
		/// </summary>
		/// <returns>true if we can accept, false if not</returns>
		private bool CanAcceptJob()
		{
			bool bAccepted = false;
		
			if (AllowCallout == true)
			{
				if (JobProcessorAvailable)
				{
					if (m_pIDevSession != null)
					{
						// With a processor present, only an idle session or a connected one kept
						// on line by the processor can take the job, so a callout can reuse a
						// stay-online connection. Without a processor, the communicator itself
						// must be READY.
						if (m_pIDevSession.State == CONN_STATE.READY || (m_pIDevSession.State == CONN_STATE.CONNECTED && m_JobProcessor.StayOnLine == true))
						{
							bAccepted = true;
						}
					}
					return bAccepted;
				}
				else if (State == COMMUNICATOR_STATE.READY)
				{
					bAccepted = true;
				}
			}

			if (bAccepted == false)
			{
				LogManager.Write(LogLevel.INFORMATION, "Communicator.CanAcceptJob() returned FALSE.  Current state: " + State.ToString());
				return false;
			}
			return bAccepted;
		}

		protected virtual bool BindToJobServer(CommunicatorSetting setting)
		{
			if (m_pCommSink != null)
			{
				// Handlers are removed from the old sink before it is replaced, so a previous sink
				// can no longer call into this communicator.
				m_pCommSink.OnAbortJob -= new RemotingJobServer.OnAbortJobDelegate(CommSink_OnAbortJob);
				m_pCommSink.OnActive -= new RemotingJobServer.OnActiveDelegate(CommSink_OnActive);
				m_pCommSink.OnNewJob -= new RemotingJobServer.OnNewJobDelegate(CommSink_OnNewJob);
				m_pCommSink = null;
			}
			
			// create new remote comm sink, each communicator object will listen for events from the remote job server.
			m_pCommSink = new RemotingJobServer.CommServer();
			m_pCommSink.OnAbortJob += new RemotingJobServer.OnAbortJobDelegate(CommSink_OnAbortJob);
			m_pCommSink.OnActive += new RemotingJobServer.OnActiveDelegate(CommSink_OnActive);
			m_pCommSink.OnNewJob += new RemotingJobServer.OnNewJobDelegate(CommSink_OnNewJob);

			int nJobServerPort = setting.JobServerPort;
			string sServerIP = setting.JobServer;
			lock (m_oLock)
			{}

			if (sServerIP.Length == 0)
			{
				sServerIP = "localhost";
			}

			try
			{
				m_context = new InstanceContext(m_pCommSink);
				// Transport security with reliable sessions enabled. MaxReceivedMessageSize is
				// int.MaxValue (2147483647), so job data is not rejected for size. The reliable
				// session and receives idle out after 30 minutes; sends time out after 3.
				NetTcpBinding tcpBindingJobAndUpload = new NetTcpBinding(SecurityMode.Transport, true);
				tcpBindingJobAndUpload.MaxReceivedMessageSize = 2147483647;
				if (tcpBindingJobAndUpload.ReliableSession != null)	// Mono's binding has no reliable session
					tcpBindingJobAndUpload.ReliableSession.InactivityTimeout = new System.TimeSpan(0, 30, 0);
				tcpBindingJobAndUpload.ReceiveTimeout = new System.TimeSpan(0, 30, 0); ;
				tcpBindingJobAndUpload.SendTimeout = new System.TimeSpan(0, 3, 0); ;
				
				DuplexChannelFactory<RemotingJobServer.IJobServer> pJobServerFactory = 
					new DuplexChannelFactory<RemotingJobServer.IJobServer>(
					m_context,
					tcpBindingJobAndUpload,
					string.Format ("net.tcp://{0}:{1}/RemoteJobServer", sServerIP, nJobServerPort));
				m_pIJobServer = pJobServerFactory.CreateChannel(m_context);
				// Mono's net.tcp channel leaves a transaction scope on the thread that opens it, which
				// later database calls on that thread would join: open it on a thread of its own.
				Thread opener = new Thread(() => ((ICommunicationObject)m_pIJobServer).Open());
				opener.Start();
				opener.Join();

				string[] userStringArray = null;

				if (setting != null && setting.SessionSettings != null && setting.SessionSettings.Users != null && setting.SessionSettings.Users.Length > 0)
				{
					userStringArray = setting.SessionSettings.Users;
				}

				int portType = (int)m_pIDevSession.DeviceType;
				// A port type of -1 is sent when callout is disabled; otherwise the session's
				// numeric DEV_TYPE is sent.
				if (!this.AllowCallout)
					portType = -1;
				// The server fills m_dwCookie. The cookie identifies this communicator in later
				// GetJob, CallinJob and logoff calls.
				lock (m_oJobServerCall)
					JobServer.EDCommLogon(this.Name, portType, ref userStringArray, ref m_dwCookie );
				m_CommInfo.LoggedIn = true;

				if (m_JobSeverConnectedThread != null && m_JobSeverConnectedThread.IsAlive)
				{
					m_evtStopOnActive.Set();
					m_JobSeverConnectedThread.Join();
				}
				// Start thread to check if communicator is not logged onto Job Server.
				m_evtStopOnActive.Reset();
				m_JobSeverConnectedThread = new Thread(new ThreadStart(this.CheckIfJobServerConnectedThread));
				m_JobSeverConnectedThread.Name = Name + "_JobServerConnected";
				m_JobSeverConnectedThread.IsBackground = true;
				m_JobSeverConnectedThread.Start();
				// The logon counts as activity: the watchdog sees index 0, clears it, and starts a
				// fresh ten-minute window.
				m_evtOnActiveCalledByJobServer.Set();
			}
			catch(System.Exception e)
			{
				LogManager.Write( LogLevel.LOGERROR, "Exception occured connecting to JobServer: " + e.ToString());
				m_CommInfo.LoggedIn = false;
				JobServer = null;
			}			
			return JobServer != null;
		}

		public void LogOnToJobServer()
		{
			LogManager.Write( LogLevel.INFORMATION, 
				string.Format("Communicator.LogOnToJobServer() currently logged: {0}, current state: {1}",
					m_CommInfo.LoggedIn.ToString(),
					m_CommInfo.State.ToString()));

			if (m_CommInfo.LoggedIn == false && PortOpen == true)
			{
				State = COMMUNICATOR_STATE.LOGGING_ON;
				FireCommunicatorInfoChanged();
				if (BindToJobServer( m_CommSetting ))
				{
					// Let channel know that logon successful
					FireOnChannelChange(CHANNEL_STATE.CH_INITIALISED);

					//Create and start communication thread.
					if (m_Thread != null && m_Thread.IsAlive)
					{
						m_evStop.Set();
						m_Thread.Join();
					}
					// The stop event is cleared only after any previous thread has been joined. A
					// stop event still set would make the new thread exit on its first wait.
					m_evStop.Reset();
					m_Thread = new Thread(new ThreadStart(this.CommunicatorThreadProc));
					m_Thread.Name = string.Format("CommunicatorThread({0})", Name);
					m_Thread.Start();
					State = COMMUNICATOR_STATE.READY;
					FireCommunicatorInfoChanged();
				}
				else
				{
					LogManager.Write( LogLevel.LOGERROR, "Communicator.Initialize() failed to BindToJobServer()");
					FireOnChannelChange(CHANNEL_STATE.CH_LOGONFAILED);

					SetCurrentCommState();
					FireCommunicatorInfoChanged();
				}
			}
		}
		

		public virtual void LogOffJobServer()
		{
			LogManager.Write( LogLevel.INFORMATION, string.Format("Communicator.LogOffJobServer()") );

			// The enum's zero value, the default before any state is assigned, is accepted too.
			// From IN_USE, PENDING_JOB or LOGGING_ON nothing happens apart from the error log.
			if (m_CommInfo.State == COMMUNICATOR_STATE.READY || m_CommInfo.State == COMMUNICATOR_STATE.PORT_OPEN
				|| m_CommInfo.State == COMMUNICATOR_STATE.PORT_CLOSED || m_CommInfo.State == COMMUNICATOR_STATE.LOGGING_OFF || m_CommInfo.State == COMMUNICATOR_STATE.UNKNOWN)
			{
				if (m_pIJobServer != null && m_CommInfo.LoggedIn == true)
				{
					m_CommInfo.ErrorInfo = "";
					m_CommInfo.State = COMMUNICATOR_STATE.LOGGING_OFF;
					FireCommunicatorInfoChanged();
					//Update remote job server with log off
					try
					{
						// The keep-alive is cleared before logoff so an earlier OnActive is not
						// counted toward the next logon.
						m_evtOnActiveCalledByJobServer.Reset();
						lock (m_oJobServerCall)
							JobServer.EDCommLogoff(m_dwCookie);
					}
					catch (System.Exception e)
					{
						LogManager.Write( LogLevel.LOGERROR, "Exception occured logging off JobServer: " + e.ToString());
					}
					m_CommInfo.LoggedIn = false;
				}
				else
				{
					m_CommInfo.LoggedIn = false;
				}

				// This is set even when not logged in, so every accepted logoff also ends the main
				// communicator thread.
				m_evStop.Set();

				SetCurrentCommState();
			}
			else
			{
				LogManager.Write( LogLevel.LOGERROR, string.Format("Communicator.LogOffJobServer() [FAILED - Incorrect communicator state: {0}]", State.ToString()));
			}
			FireCommunicatorInfoChanged();	
		}



		/// <summary>
		///		Communicator thread.
		/// </summary>
		protected void CommunicatorThreadProc()
		{
			bool bExit = false;
			WaitHandle[] vecWaitHandle = new WaitHandle[3];

			vecWaitHandle[0] = m_evStop;
			vecWaitHandle[1] = m_evNewConnection;
			vecWaitHandle[2] = m_evCallout;
				
			do
			{
				try
				{
					int index = WaitHandle.WaitAny(vecWaitHandle);
					/// WAIT_TIMEOUT == 258
					if (index == 258)
					{
						bExit = true;
					}
					// Indices of 128 and above are folded back onto the handle index, following
					// the Win32 WAIT_ABANDONED_0 offset.
					if (index >= 128)
					{
						index -= 128;
					}
					switch (index)
					{
						case 0:	// shutting down
							bExit = true;
							Trace.WriteLine(string.Format ("CommunicatorThreadProc::m_evStop : {0}", DateTime.Now.ToString("hh:mm:ss.fff")));
							break;
						case 1:	// new connection
							Trace.WriteLine(string.Format ("CommunicatorThreadProc::m_evNewConnection : {0}", DateTime.Now.ToString("hh:mm:ss.fff")));
							m_evNewConnection.Reset();
							// Each call-in and each callout runs on its own thread, so this loop
							// keeps answering stop, connection and callout signals while a job
							// runs.
							m_CallinThread = new Thread(new ThreadStart( HandleNewConnectionThread ));
							m_CallinThread.Name = Name + "_HandleNewConnection";
							m_CallinThread.Start();
							break;
						case 2: // work to do on Job Server
							Trace.WriteLine(string.Format ("CommunicatorThreadProc::m_evCallout : {0}", DateTime.Now.ToString("hh:mm:ss.fff")));
							// These events are manual-reset and must be cleared before the handler
							// thread starts; otherwise WaitAny returns the same index again at
							// once. A signal arriving while a handler runs sets the event again
							// and starts another handler.
							m_evCallout.Reset();
							Thread parsingThread = new Thread( new ThreadStart(HandleEvCallout));
							parsingThread.Name = Name + "_HandleEvCallout" + new Random().Next(100).ToString();
							parsingThread.Start();
							break;
						case 258:
							Trace.WriteLine("CommunicatorThreadProc::WaitTimeout");
							bExit = true;
							break;
						default:
							Trace.WriteLine("CommunicatorThreadProc::unknown");
							bExit = true;
							break;
					}
				}
				catch (System.Exception e)
				{
					LogManager.Write( LogLevel.LOGFATALERROR, "CommunicatorThreadProc() : Unhandled exception: " + e.ToString());
                    Trace.WriteLine("CommunicatorThreadProc()  Unhandled exception: " + e.ToString());
				}
			} while (!bExit);
			Trace.WriteLine(string.Format ("CommunicatorThreadProc:: exiting : {0}", DateTime.Now.ToString("hh:mm:ss.fff")));
		}
		
		/// <summary>
		/// Monitor thread used to determine if JobServer connection is valid
		/// </summary>
		protected void CheckIfJobServerConnectedThread()
		{
			WaitHandle[] vecWaitHandle = new WaitHandle[2];
			vecWaitHandle[0] = m_evtOnActiveCalledByJobServer;
			vecWaitHandle[1] = m_evtStopOnActive;

            while (true)
            {
                // Waits at most 600000 ms, i.e. ten minutes, for an OnActive or OnNewJob
                // keep-alive (index 0) or a stop request (index 1). WaitHandle.WaitTimeout is 258
                // and is kept out of the 128 adjustment below; otherwise it would become 130 and
                // the timeout would never be seen.
                int index = WaitHandle.WaitAny(vecWaitHandle, 600000, false);
                if (index >= 128 && index != 258)
                {
                    index -= 128;
                }

                if (index == 1)
                {
                    return;
                }
                if (index == 0)
                {
                    // The keep-alive event is manual-reset, so it is cleared here. Without this,
                    // WaitAny would return index 0 at once on every pass and the ten-minute window
                    // would never restart.
                    m_evtOnActiveCalledByJobServer.Reset();
                }
                else if (index == 258)
                {
                    break;
                }
            }

            // Nothing has been done on comm server on connection either down or stale
            Trace.WriteLine(string.Format("Communicator CheckIfJobServerConnectedThread() JobServer connection timed out."));
            LogManager.Write(LogLevel.LOGERROR, "JobServer connection timed out.");
            m_evtOnActiveCalledByJobServer.Reset();
            // Reached only after ten minutes with no job server activity. Logging off also sets
            // m_evStop, so the main communicator thread ends as well. This thread does not log
            // back on.
            LogOffJobServer();
		}

		void FireOnChannelChange( CHANNEL_STATE cs)
		{
		}

		protected void FireCommunicatorInfoChanged()
		{
			if (OnCommunicatorInfoChanged != null)
			{
				OnCommunicatorInfoChanged();
			}
		}

		public bool IsFree
		{
			get
			{
				return (State == COMMUNICATOR_STATE.READY || State == COMMUNICATOR_STATE.PORT_OPEN);
            }
		}

		protected void OnSessionStateChangeHandler(int commDevMgrID, int sessionID, DeviceLib.CONN_STATE state)
		{
			Trace.WriteLine(string.Format("Communicator::OnSessionStateChangeHandler : {0} : {1}",state.ToString(), DateTime.Now.ToString("hh:mm:ss.fff")));
		}

		/// <summary>
		/// Called when a new panel connection occurs and the required event handler is fired.
		/// </summary>
		internal void HandleNewConnectionThread()
		{
			try
			{
				Trace.WriteLine(string.Format("Communicator.HandleNewConnectionThread START {0}", System.DateTime.Now.ToString("hh:mm:ss.fff")));
				if (IsFree == false || this.AllowCallin == false)
				{
					LogManager.Write(LogLevel.INFORMATION, string.Format("Communicator.HandleNewConnectionThread(): Communicator is not free: [State={0}]", this.State));
					if (m_pIDevSession != null && m_pIDevSession.State != CONN_STATE.READY)
					{
						m_pIDevSession.Disconnect();
					}
					m_CommInfo.JobProcessingStrDesc = "";
					SetCurrentCommState();
					FireCommunicatorInfoChanged();
					DestroyJobProcessor();
					return;
				}

				// A call-in has no job ID until the job server assigns one in CallinJob.
				m_lJobID = 0;
				State = COMMUNICATOR_STATE.IN_USE;
				m_CommInfo.JobProcessingStrDesc = "ANSWER";
				FireCommunicatorInfoChanged();	
				m_pIDevSession.Accept();

				// if callin not allowed force a disconnect and return before identifying
				if (this.AllowCallin == false)
				{
					if (this.AllowCallin == false)
					{
						LogManager.Write(LogLevel.INFORMATION, string.Format("Communicator.HandleNewConnectionThread(): Commport does not allow panel initiated (callin) jobs."));
					}
					if (m_pIDevSession != null && m_pIDevSession.State != CONN_STATE.READY)
					{
						m_pIDevSession.Disconnect();
					}
					m_CommInfo.JobProcessingStrDesc = "";
					SetCurrentCommState();
					FireCommunicatorInfoChanged();
					return;
				}				

				if (m_pIDevSession == null || m_pIDevSession.State != CONN_STATE.CONNECTED)
				{
					HangUp();	
					m_CommInfo.JobProcessingStrDesc = "";
					SetCurrentCommState();
					FireCommunicatorInfoChanged();
					return;
				}

				State = COMMUNICATOR_STATE.IN_USE;
				m_CommInfo.JobProcessingStrDesc = "VERIFICATION";
				FireCommunicatorInfoChanged();
	
				LogManager.Write(LogLevel.INFORMATION, string.Format("Communicator.HandleNewConnectionThread(){0}: Panel initiated contact need to identify.", System.DateTime.Now.ToString("hh:mm:ss.fff")));
				FireOnChannelChange(CHANNEL_STATE.CH_RECOGNISING);

				//determine what protocol is used for this conversation and return the IProtocol interface object
				m_Recognizer.UseOldEncryption = false;
				// UseOldEncryption is cleared first so a value left from an earlier call is not
				// read further down.
				m_Recognizer.SecurityKey = m_SecureKey;
				if (m_Recognizer.Recognize(m_pIDevSession))
				{
					FireOnChannelChange(CHANNEL_STATE.CH_PROCESSING_INCOMING);

					if (CreateJobProcessor( m_pIDevSession, m_Recognizer.RecognizedProtocol ) == true)
					{
						if (m_Recognizer.RecognizedProtocol.Name == "BRIVIREN Downloader Protocol" ||
							m_Recognizer.RecognizedProtocol.Name == "NX Direct Connect Protocol")
						{
							// Only the integration downloader has
							// a secure mode and might need access to 
							// the key.
							if(m_pIDevSession.DeviceType == DeviceLib.DEV_TYPE.DEV_TYPE_COM)
							{
								// The key and encryption mode are handed over only for COM
								// sessions using these two protocols.
								m_JobProcessor.SecurityKey = m_SecureKey;
								if (m_Recognizer.UseOldEncryption == true)
								{
									m_JobProcessor.UseOldEncryption = true;
								}
							}
						}
					
						COMMRESULT commResult = m_JobProcessor.OnPanelConnection();
						if (commResult != COMMRESULT.SUCCESSFUL)
						{
							LogManager.Write( LogLevel.LOGERROR, 
								string.Format("Communicator.HandleNewConnectionThread(): Callin Failed in processor and terminated. Result {0}", commResult ));

							// On failure the call is torn down only while the panel account is
							// unresolved. Once the account is resolved, the processor stays in
							// place.
							if (JobProcessorAvailable && m_JobProcessor.PanelAccountResolved == false)
							{
								HangUp();
								SetCurrentCommState();
								FireCommunicatorInfoChanged();
								DestroyJobProcessor();
							}
						}
					}
					else	// Could not intialize protocol
					{
						LogManager.Write( LogLevel.LOGERROR, string.Format("Communicator.HandleNewConnectionThread(): Callin Failed to create a processor") );
						HangUp();
						SetCurrentCommState();
						FireCommunicatorInfoChanged();
					}
				}
				else	// failed to identify protocol.
				{
					LogManager.Write( LogLevel.LOGERROR, string.Format("Communicator.HandleNewConnectionThread(): Callin Failed did not recognize protocol") );
					Trace.WriteLine(string.Format("Protocol not Recognized."));
					HangUp();
					SetCurrentCommState();
					FireCommunicatorInfoChanged();
				}
			}
			catch (System.Exception e)
			{
				LogManager.Write( LogLevel.LOGERROR, "Communicator.HandleNewConnection(): ERROR: " + e.Message);
				HangUp();
				SetCurrentCommState();
				FireCommunicatorInfoChanged();
			}
			Trace.WriteLine(string.Format("Communicator.HandleNewConnectionThread END {0}", System.DateTime.Now.ToString("hh:mm:ss.fff")));
		}

		protected virtual bool CreateJobProcessor(DeviceLib.IDevSession devSession, BridaFen.Enterprise.Downloader.Communications.IProtocol protocol)
		{
			IJobProcessorFactory factory = new CJobProcessorFactory();
			BridaFen.Enterprise.Downloader.Jobs.Processor.IJobProcessorCallbacks callbacks  = new BridaFen.Enterprise.Downloader.Jobs.Processor.CJobProcessorCallbacks();
			callbacks.GetDownloaderAccessCodes     = new GetDownloaderAccessCodesDelegate(GetDownloaderAccessCodes);
			callbacks.GetEncryptionKey             = new GetEncryptionKeyDelegate(GetEncryptionKey);
			callbacks.GetDBOption				   = new GetDBOptionDelegate(GetDBOption);
			// The factory result is cast directly, so any other IJobProcessor type throws
			// InvalidCastException here. The callbacks above route the processor's requests for
			// access codes, keys and options to the job server.
			m_JobProcessor = (BridaFen.Enterprise.Downloader.Jobs.Processor.CJobProcessor) factory.CreateInstance(devSession, protocol, callbacks, m_DeviceMapLoader);
			m_JobProcessor.PanelAccountResolvedEvent += new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelAccountResolvedEventHandler(m_JobProcessor_PanelAccountResolvedEvent);
			m_JobProcessor.PanelCallinEvent += new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelCallinEventHandler(m_JobProcessor_PanelCallinEvent);
			m_JobProcessor.PanelResolvedEvent += new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelResolvedEventHandler(m_JobProcessor_PanelResolvedEvent);
			m_JobProcessor.PanelRevisionResolvedEvent += new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelRevisionResolvedEventHandler(m_JobProcessor_PanelRevisionResolvedEvent);
			m_JobProcessor.PanelTypeResolvedEvent += new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelTypeResolvedEventHandler(m_JobProcessor_PanelTypeResolvedEvent);
			m_JobProcessor.PanelSessionStartedEvent += new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelSessionStartedEventHandler(m_JobProcessor_PanelSessionStartedEvent);
			m_JobProcessor.PanelSessionTerminatedEvent += new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelSessionTerminatedEventHandler(m_JobProcessor_PanelSessionTerminatedEvent);
			m_JobProcessor.PanelJobCompletedEvent += new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelJobCompletedEventHandler(m_JobProcessor_PanelJobCompletedEvent);
			m_JobProcessor.JobProgressChangedEvent += new BridaFen.Enterprise.Downloader.Jobs.Processor.JobProgressChangedEventHandler(m_JobProcessor_JobProgressChangedEvent);
			m_JobProcessor.StayOnlineTimedOut += new BridaFen.Enterprise.Downloader.Jobs.Processor.StayOnlineTimedOutEventHandler(m_JobProcessor_StayOnlineTimedOut);
			m_JobProcessor.SetPanelTimeFailed += new BridaFen.Enterprise.Downloader.Jobs.Processor.OnSetPanelTimeEventHandler(m_JobProcessor_OnSetPanelTimeFailed);
			return m_JobProcessor != null;
		}

		/// <summary>
		/// Callback method intialized for job processor. This is for reading db options.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		protected virtual void GetDBOption( string key, ref string value)
		{
			try
			{
				// The value is left unchanged when no job server is bound. If the call throws, it
				// is set to an empty string.
				if (JobServer != null)
				{
					lock (m_oJobServerCall)
						value = JobServer.GetDBOption( key);
				}
			}
			catch (Exception e)
			{
				LogManager.Write( LogLevel.LOGERROR, "Error getting DBOption: " + e.Message);
				value = "";
			}
		}

		#endregion Master Job Communication

		#region Job Processor Methods
		/// <summary>
		/// Synchronised access to the job processor status.
		/// 
		/// </summary>
		protected bool JobProcessorAvailable
		{
			get 
			{
				if (m_bDestroyingJobProcessor == true || m_JobProcessor == null)
					return false;
				return true;
			}
		}

		protected bool m_bDestroyingJobProcessor = false;
		private readonly object m_DestroyJobProcessorLock = new object();
		protected virtual void DestroyJobProcessor()
		{
			// The completion handler (on the processor's thread) and HandleEvCallout can both get here;
			// the lock lets one dispose the processor and the other find it gone.
			lock (m_DestroyJobProcessorLock)
			{
				// While this runs, JobProcessorAvailable reports false, so handlers raised during
				// teardown skip the processor. Handlers are unhooked before Dispose.
				m_bDestroyingJobProcessor = true;

				if (m_JobProcessor != null)
				{
					m_JobProcessor.PanelAccountResolvedEvent -= new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelAccountResolvedEventHandler(m_JobProcessor_PanelAccountResolvedEvent);
					m_JobProcessor.PanelCallinEvent -= new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelCallinEventHandler(m_JobProcessor_PanelCallinEvent);
					m_JobProcessor.PanelResolvedEvent -= new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelResolvedEventHandler(m_JobProcessor_PanelResolvedEvent);
					m_JobProcessor.PanelRevisionResolvedEvent -= new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelRevisionResolvedEventHandler(m_JobProcessor_PanelRevisionResolvedEvent);
					m_JobProcessor.PanelTypeResolvedEvent -= new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelTypeResolvedEventHandler(m_JobProcessor_PanelTypeResolvedEvent);
					m_JobProcessor.PanelSessionStartedEvent -= new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelSessionStartedEventHandler(m_JobProcessor_PanelSessionStartedEvent);
					m_JobProcessor.PanelSessionTerminatedEvent -= new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelSessionTerminatedEventHandler(m_JobProcessor_PanelSessionTerminatedEvent);
					m_JobProcessor.PanelJobCompletedEvent -= new BridaFen.Enterprise.Downloader.Jobs.Processor.PanelJobCompletedEventHandler(m_JobProcessor_PanelJobCompletedEvent);
					m_JobProcessor.JobProgressChangedEvent -= new BridaFen.Enterprise.Downloader.Jobs.Processor.JobProgressChangedEventHandler(m_JobProcessor_JobProgressChangedEvent);
					m_JobProcessor.StayOnlineTimedOut -= new BridaFen.Enterprise.Downloader.Jobs.Processor.StayOnlineTimedOutEventHandler(m_JobProcessor_StayOnlineTimedOut);
					m_JobProcessor.Dispose();
				}
				m_JobProcessor = null;
				m_bDestroyingJobProcessor = false;
			}
		}

		#endregion Job Processor Methods

		#region Package jobs
		object m_PackageJobData = null;
		public bool AcceptPackageJob(string filename)
		{
			try
			{
				XmlParser xmlParser = new XmlParser();
				m_PackageJobData = xmlParser.ParseXmlToSafeArray( filename);
				// The callout runs synchronously on the caller's thread. The package data is
				// cleared in finally even if it throws, and exceptions reach the caller.
				HandleEvCallout();
				m_PackageJobData = null;
				return true;
			}
			finally
			{
				m_PackageJobData = null;
			}
		}
		#endregion

		/// <summary>
		/// Update status of JobServer storage
		/// </summary>
		/// <param name="status"></param>
		protected virtual void SendJobStatusReport(RemotingJobServer.JOBSTATUS status, int progress)
		{
			try
			{
				// Uses the database name, panel type and job ID from the last GetJob or CallinJob.
				if (JobServer != null)
				{
					lock (m_oJobServerCall)
						JobServer.JobStatusReport( m_sDBName, m_lPanelTypeID, m_lJobID, (int) status, progress);
				}
			}
			catch(Exception e)
			{
				LogManager.Write( LogLevel.LOGERROR, "SendJobStatusReport() :" + e.Message );
			}
		}

		/// <summary>
		/// Send a job status report to Job server.
		/// </summary>
		/// <param name="status"></param>
		protected virtual void SendJobStatusReport(string dbName, int panelTypeID, int jobID, RemotingJobServer.JOBSTATUS status, int progress)
		{
			try
			{
				if (JobServer != null)
				{
					lock (m_oJobServerCall)
						JobServer.JobStatusReport( dbName, panelTypeID, jobID, (int) status, progress);
				}
			}
			catch(Exception e)
			{
				LogManager.Write( LogLevel.LOGERROR, "SendJobStatusReport(..) :" + e.Message );
			}
		}

		protected string m_sDBName = "";
		// Set when the completed job has been sent, so HandleEvCallout sends it only once.
		protected bool m_bJobReported = false;
		/// <summary>
		///		Get a job from the SQL Server. The function will parse the data into an IPanelJob object
		///		which will then be passed into DoJob along with the pData or Variant with panel job
		///		settings.
		/// </summary>
		/// <returns>BridaFen.Enterprise.Downloader.Jobs.IPanelJob</returns>
		protected virtual RemotingJobServer.JobData GetJobData()
		{
            RemotingJobServer.JobData jobData = new RemotingJobServer.JobData();
			try
			{
				// Get the job.
				Trace.WriteLine("Communicator.GetJobData() calling JobServer.GetJob(...)");
				// The server fills the database name, panel type and job ID. Later status reports
				// without explicit IDs reuse these fields.
				lock (m_oJobServerCall)
					JobServer.GetJob(m_dwCookie, out m_sDBName, out m_lPanelTypeID, out m_lJobID, ref jobData);
				LogData("r", jobData);	
				return jobData;
			}
			catch(Exception e)
			{
                Trace.WriteLine(e.ToString());
				LogManager.Write( LogLevel.LOGERROR, "Error calling JobServer.GetJob() :" + e.Message );
			}
			// Null tells HandleEvCallout that no job could be fetched.
			return null;
		}


		protected void HandleEvCallout()
		{ 
			// The job is skipped when the port is closed or the state is still the enum's zero
			// value. In that case nothing is reported to the job server.
			if (State != COMMUNICATOR_STATE.PORT_CLOSED && State != COMMUNICATOR_STATE.UNKNOWN)
			{
				Trace.WriteLine(string.Format("Communicator  HandleEvCallout() Accepted Job"));
				LogManager.Write( LogLevel.INFORMATION, string.Format("Communicator.HandleEvCallout(): Accepted Job.") );
				State = COMMUNICATOR_STATE.PENDING_JOB;
				FireCommunicatorInfoChanged();
				m_bJobReported = false;

				RemotingJobServer.JobData jobData = GetJobData();

				if (jobData != null)
				{
					// Settings must be a variant array for the job to be parsed. Otherwise a
					// failed status is reported using the IDs from GetJob.
					if (VariantTools.VariantIsVariantArray(jobData.Settings) == true)
					{
						//Parse the panel job
						IPanelJob currentJob = ParseJobFromDatabase(jobData);
						
						// The dial loop always runs at least once. An AutoRedial of 0 or less
						// gives one attempt; 3 gives up to three. Only the "not connected" path
						// without an abort or a no-redial result goes round again. Every other
						// outcome breaks out.
						int nRetryAttempts = this.m_nRedialAttempts;
						if (nRetryAttempts <= 0)
						{
							nRetryAttempts = 1;
						}

						ERROR_RESULTS erResult = (ERROR_RESULTS)Result;
						// A job that could not be parsed (null) is not dialled; it is reported below.
						while (nRetryAttempts > 0 && currentJob != null)
						{
							nRetryAttempts--;
							m_CommInfo.Phone = currentJob.SessionInfo.Settings.PhoneNumber;
							if (VariantTools.VariantIsBlankString(currentJob.SessionInfo.Settings.PanelID.AccountExtension))
							{
								m_CommInfo.AccountID = currentJob.SessionInfo.Settings.PanelID.AccountNumber;
							}
							else
							{
								m_CommInfo.AccountID = currentJob.SessionInfo.Settings.PanelID.AccountExtension 
									+ "-" + currentJob.SessionInfo.Settings.PanelID.AccountNumber;
							}
							FireCommunicatorInfoChanged();

							if (AbortSet == false && currentJob != null)
							{
								State = COMMUNICATOR_STATE.PENDING_JOB;
								FireCommunicatorInfoChanged();
								// A dial is only issued from READY. In any other session state
								// this pass dials nothing, and erResult keeps the value from the
								// previous pass (or the initial Result cast) for the failure
								// report.
								if (m_pIDevSession.State == CONN_STATE.READY)
								{
									// The connect string is four comma-separated fields in this
									// fixed order: the ring-hang-ring setting, the device map's
									// originate/answer mode for the panel type, the direct-connect
									// baud rate, then the modem baud rate.
									string sHangupCommands = currentJob.SessionInfo.Settings.RingHangRing.ToString();
									sHangupCommands += "," + m_DeviceMapLoader.DeviceMapDefinitions[currentJob.SessionInfo.Settings.PanelID.Type.ID].OriginateAnswerMode.ToString();
									sHangupCommands += "," + currentJob.SessionInfo.Settings.PanelID.Type.DirectConnectBaudRate;
									sHangupCommands += "," + currentJob.SessionInfo.Settings.PanelID.Type.ModemBaudRate;
									erResult = m_pIDevSession.Connect (currentJob.SessionInfo.Settings.PhoneNumber, sHangupCommands);
								}
							}

							if (m_pIDevSession.State == CONN_STATE.CONNECTED)
							{
								if( AbortSet)
								{
									currentJob.SessionInfo.Results.SessionResult = COMMRESULT.USERABORT;
									currentJob.Status = JOBSTATUS.FAILED;
									break;
								}
								else
								{
									if (JobProcessorAvailable == false)
									{
										if (m_Recognizer.Recognize(currentJob.SessionInfo, m_pIDevSession))
										{
											if (CreateJobProcessor( m_pIDevSession, m_Recognizer.RecognizedProtocol ) == true)
											{
												if (AbortSet)
												{
													currentJob.SessionInfo.Results.SessionResult = COMMRESULT.USERABORT;
													currentJob.Status = JOBSTATUS.FAILED;
													break;
												}
												else if (JobProcessorAvailable)
												{
													State = COMMUNICATOR_STATE.IN_USE;
													m_CommInfo.JobProcessingStrDesc = "VERIFICATION";
													FireCommunicatorInfoChanged();
													if (JobProcessorAvailable)
													{
														DoJob( currentJob, jobData);
													}
												}
												else
												{
													m_CommInfo.JobProcessingStrDesc = "";
													currentJob.SessionInfo.Results.SessionResult = COMMRESULT.PROTOCOL_DIFFERENT;
													currentJob.Status = JOBSTATUS.FAILED;
													break;  // break out of while to end the thread.
												}
											}
											else
											{
												LogManager.Write( LogLevel.LOGERROR, string.Format("Communicator.HandleEvCallout(): Failed to create a job processor.") );
												currentJob.SessionInfo.Results.SessionResult = COMMRESULT.UNEXPECTED_RESPONSE;
												currentJob.Status = JOBSTATUS.FAILED;
												break;
											}
										}
										else	// failed to recognize protocol.
										{
											LogManager.Write( LogLevel.LOGERROR, string.Format("Communicator.HandleEvCallout(): Protocol not installed.") );
											currentJob.SessionInfo.Results.SessionResult = COMMRESULT.PROTOCOL_DIFFERENT;
										}
										currentJob.Status = JOBSTATUS.FAILED;
										break;
									}
									else
									{
										m_JobProcessor.PanelSession.Results.SessionResult = COMMRESULT.USERCALLEDOUT;
										currentJob.SessionInfo.Results.SessionResult = COMMRESULT.USERCALLEDOUT;
										State = COMMUNICATOR_STATE.IN_USE;
										m_CommInfo.JobProcessingStrDesc = "VERIFICATION";
										FireCommunicatorInfoChanged();

										DoJob( currentJob, jobData);
										break;  // break out of while to end the thread.
									}
								}
							}
							else	// Panel not connected
							{
								if (AbortSet)
								{
									currentJob.SessionInfo.Results.SessionResult = COMMRESULT.USERABORT;
									currentJob.Status = JOBSTATUS.FAILED;
									break;
								}
								// Convert no answer code to note enough dial tone error code, 
								// because this is only configured if a retry is desired.
								else if (erResult == ERROR_RESULTS.ERROR_NOT_PANEL_CONNECTION 
									// This lets us handle same telephone number retries
									|| (erResult == ERROR_RESULTS.ERROR_NO_ANSWER && currentJob.SessionInfo.Settings.RingHangRing == 99))
								{
									// Either condition ends the job as NO_ANSWER with
									// FAIL_NO_REDIAL and leaves the loop, so the remaining
									// attempts are not spent on this number.
									currentJob.SessionInfo.Results.SessionResult = COMMRESULT.NO_ANSWER;
									currentJob.Status = JOBSTATUS.FAIL_NO_REDIAL;
									break;
								}

								// ERROR_RESULTS is mapped onto COMMRESULT by number through a
								// byte, so only the low eight bits survive; a code of 0x105 would
								// arrive as 0x05. Codes must lie between 0 and 255 to map one to
								// one.
								currentJob.SessionInfo.Results.SessionResult = (COMMRESULT) ((byte) erResult);
								LogManager.Write( LogLevel.LOGERROR, string.Format("Communicator.HandleEvCallout(): Did not get panel connection. Error : {0}",currentJob.SessionInfo.Results.SessionResult));
								HangUp();
								SetCurrentCommState();
								FireCommunicatorInfoChanged();
								currentJob.Status = JOBSTATUS.FAILED;
							}
						}

						// Send job status based on state of job or processor for terminal cases;
						// a job the processor ran was reported when it completed.
						if (m_JobProcessor != null && !m_bJobReported)
						{
							// With a processor, the completion handler converts the job through
							// it. Without one, a parser-based job is rebuilt below so the handler
							// can convert it through m_JobParser instead.
							m_JobProcessor_PanelJobCompletedEvent( currentJob);
						}
						else if (!m_bJobReported)
						{
							COMMRESULT sessionResult = (COMMRESULT) ((byte) erResult);
							RemotingJobServer.JOBSTATUS status = RemotingJobServer.JOBSTATUS.FAILED;
							if (currentJob != null)
							{
								sessionResult = currentJob.SessionInfo.Results.SessionResult;
								status = currentJob.Status;
							}

							// The rebuilt job replaces currentJob, so status and result are copied
							// out above and written back. If rebuilding returns null, the handler
							// receives null.
							currentJob = ParseFailedBeforeConnectedJobFromDatabase(jobData);

							if (currentJob != null)
							{
								currentJob.Status = status;
								currentJob.SessionInfo.Results.SessionResult = sessionResult;
							}
							LogManager.Write( LogLevel.LOGERROR, 
								string.Format("Communicator.HandleEvCallout(): Processor not created. Error : {0}, Status : {1} ",sessionResult, status) );
							m_JobProcessor_PanelJobCompletedEvent(currentJob);
						}
						// This runs after the completion report. The completion handler may
						// already have destroyed the processor, and DestroyJobProcessor accepts a
						// null processor. A processor that stays online keeps its session for the
						// next job.
						if (!JobProcessorAvailable || !m_JobProcessor.StayOnLine)
							DestroyJobProcessor();
					}
					else
					{
						LogManager.Write( LogLevel.LOGERROR, 
							string.Format("Communicator.HandleEvCallout(): Job failure, job settings is not an array.") );
						//Send status back to Job Server
						SendJobStatusReport(RemotingJobServer.JOBSTATUS.FAILED, 0);
						m_JobProcessor_PanelJobCompletedEvent( null);
					}
				}
				else
				{
					LogManager.Write( LogLevel.LOGERROR, 
						string.Format("Communicator.HandleEvCallout(): Job failure, it is not an array.") );
					//Send status back to Job Server
					SendJobStatusReport(RemotingJobServer.JOBSTATUS.FAILED, 0);
					m_JobProcessor_PanelJobCompletedEvent( null);
				}
			}
		}


		#region Job Processor Communication Event Handlers

		/// <summary>
		/// Event to get keys for callout job
		/// </summary>
		/// <param name="panelID"></param>
		/// <param name="codes"></param>
		protected virtual void GetDownloaderAccessCodes( BridaFen.Enterprise.Downloader.Panels.IPanelID panelID, ref string[] codes)
		{
			Trace.WriteLine("Communicator.GetDownloaderAccessCodes()");
			// The codes are left unchanged if the panel type ID is null, no job server is bound,
			// or the call throws.
			if ( panelID.Type.ID != null )
			{
				try
				{
					if (JobServer != null)
					{
						lock (m_oJobServerCall)
							JobServer.GetSecurityKeys(Convert.ToInt32(panelID.Type.ID), panelID.AccountNumber, panelID.SerialNumber, ref codes);
					}
				}
				catch(Exception e)
				{
					LogManager.Write( LogLevel.LOGFATALERROR, "Error calling JobServer.GetSecurityKeys(): " + e.ToString() );
				}
			}
		}

		protected virtual void GetEncryptionKey(int panelTypeId, string serialNumber, ref string encryptionKey)
		{
			Trace.WriteLine("Communicator.GetEncryptionKey()");
			try
			{
				if (JobServer != null)
				{
					lock (m_oJobServerCall)
						JobServer.GetEncryptionKey( panelTypeId, serialNumber, ref encryptionKey);
				}
			}
			catch(Exception e)
			{
				LogManager.Write( LogLevel.LOGFATALERROR, "Error calling JobServer.GetEncryptionKeys(): " + e.ToString() );
			}
		}
		
		/// <summary>
		//		Implements Job Processor callback interface
		/// </summary>
		/// <param name="sAccountNumber"></param>
		/// <param name="sAccountExtension"></param>
		protected void m_JobProcessor_PanelAccountResolvedEvent(string sAccountNumber, string sAccountExtension)
		{
		}

		/// <summary>
		/// Job processors callback to get job data.
		/// </summary>
		/// <param name="pvData"></param>
		protected virtual void GetCallinJobData(BridaFen.Enterprise.Downloader.Panels.IPanelID PanelID, ref RemotingJobServer.JobData pvData)
		{
			try
			{
				if (JobServer != null)
				{
					lock (m_oJobServerCall)
						JobServer.CallinJob(m_dwCookie, m_lPanelTypeID, PanelID.AccountNumber, PanelID.AccountExtension, PanelID.SerialNumber, out m_sDBName, out m_lJobID, ref pvData);
				}
				else
				{
					LogManager.Write( LogLevel.LOGERROR, "Communicator.GetCallinJobData() JobServer null, unable to get Job info" );
				}
			}
			catch(Exception e)
			{
				LogManager.Write( LogLevel.LOGERROR, e.ToString() );
				pvData = null;
			}
		}
		/// <summary>
		///		Implements Job Processor callback interface
		/// </summary>
		/// <param name="PanelID"></param>
		/// <param name="JobType"></param>
		protected void m_JobProcessor_PanelCallinEvent(BridaFen.Enterprise.Downloader.Panels.IPanelID PanelID, RemotingJobServer.JOBTYPE JobType)
		{
			Trace.WriteLine(string.Format("Communicator  m_JobProcessor_PanelCallinEvent()"));
			int nJobType = (int) JobType;
			RemotingJobServer.JobData jobData = new JobData();
			// Settings is seeded with the job type and panel revision, then passed by ref to the
			// job server through CallinJob.
			jobData.Settings = new Object[]{ nJobType, PanelID.Type.Revision};

			// This is set before the lookup because GetCallinJobData sends m_lPanelTypeID to the
			// server.
			m_lPanelTypeID = System.Convert.ToInt32(PanelID.Type.ID);

			GetCallinJobData( PanelID, ref jobData);

			LogManager.Write( LogLevel.INFORMATION, 
				string.Format("Communicator.m_JobProcessor_PanelCallinEvent(): Callin identified and info being sent to database. Acct Num: {0} Acct Ext: {1} Panel Type and version: {2} {3} JobID: {4}",
				PanelID.AccountNumber,
				PanelID.AccountExtension,
				PanelID.Type.Name,
				PanelID.Type.Revision,
				m_lJobID.ToString() ));

			LogData( "r", jobData);

			if (jobData == null || VariantTools.VariantIsSerializableError(jobData) == true || jobData.Settings == null || jobData.Details == null)
			{
				LogManager.Write( LogLevel.LOGERROR, string.Format("Communicator.m_JobProcessor_PanelCallinEvent(): Data sent back from database is not an array.") );
				// A failed status can only be reported when the server returned both a job ID and
				// a database name.
				if (m_lJobID != 0 && !string.IsNullOrEmpty(m_sDBName))
				{
					SendJobStatusReport(m_sDBName, Convert.ToInt32(PanelID.Type.ID), m_lJobID, RemotingJobServer.JOBSTATUS.FAILED, 0);
				}
				HangUp();
				if (JobProcessorAvailable)
				{
					DestroyJobProcessor();
				}
				SetCurrentCommState();
				FireCommunicatorInfoChanged();
				// After bad call-in data, logging off and on again gives this communicator a new
				// job server logon, and the logon restarts the main thread.
				LogOffJobServer();
				LogOnToJobServer();
				return;
			}

			LogData( "r", jobData);
			IPanelJob job = ParseJobFromDatabase(jobData);
			if (job != null)
			{
				if (AbortSet == false)
				{
					m_CommInfo.Phone = job.SessionInfo.Settings.PhoneNumber;
					if (VariantTools.VariantIsBlankString(job.SessionInfo.Settings.PanelID.AccountExtension))
					{
						m_CommInfo.AccountID = job.SessionInfo.Settings.PanelID.AccountNumber;
					}
					else
					{
						m_CommInfo.AccountID = job.SessionInfo.Settings.PanelID.AccountExtension + "-" + job.SessionInfo.Settings.PanelID.AccountNumber;
					}
					m_CommInfo.JobProcessingStrDesc = "PROCESSING";
					FireCommunicatorInfoChanged();
			
					SendJobStatusReport(m_sDBName, Convert.ToInt32(PanelID.Type.ID), m_lJobID, RemotingJobServer.JOBSTATUS.INPROCESS, 0);
					if (JobProcessorAvailable)
					{
						DoJob( job, jobData);
					}
					else
					{
						LogManager.Write( LogLevel.LOGERROR, "Communicator.m_JobProcessor_PanelCallin():   JobProcessor not available");
						SendJobStatusReport(m_sDBName, Convert.ToInt32(PanelID.Type.ID), m_lJobID, RemotingJobServer.JOBSTATUS.FAILED, 0);
						HangUp();
						SetCurrentCommState();
						FireCommunicatorInfoChanged();
					}
				}
				else
				{
					// An abort before the job starts ends it as OPERATOR_SETTING_USED with FAILED,
					// and the line is hung up.
					job.SessionInfo.Results.SessionResult = COMMRESULT.OPERATOR_SETTING_USED;
					job.Status = JOBSTATUS.FAILED;
					HangUp();
					SetCurrentCommState();
					FireCommunicatorInfoChanged();
				}
			}
			else
			{
				LogManager.Write( LogLevel.LOGERROR, string.Format("Communicator.m_JobProcessor_PanelCallinEvent(): Data sent back from database is invalid.") );
				SendJobStatusReport(m_sDBName, Convert.ToInt32(PanelID.Type.ID), m_lJobID, RemotingJobServer.JOBSTATUS.FAILED, 0);
				HangUp();
				SetCurrentCommState();
				FireCommunicatorInfoChanged();
			}
		}

		/// <summary>
		///		Implements Job Processor callback interface
		/// </summary>
		/// <param name="panelID"></param>
		protected void m_JobProcessor_PanelResolvedEvent(BridaFen.Enterprise.Downloader.Panels.IPanelID panelID)
		{
		}

		/// <summary>
		/// Implements Job Processor callback interface
		/// </summary>
		/// <param name="sPanelRevision"></param>
		protected void m_JobProcessor_PanelRevisionResolvedEvent(string sPanelRevision)
		{
		}

		/// <summary>
		/// Implements Job Processor callback interface
		/// </summary>
		/// <param name="panelType"></param>
		protected void m_JobProcessor_PanelTypeResolvedEvent(BridaFen.Enterprise.Downloader.Panels.IPanelTypeInfo panelType)
		{
		}

		/// <summary>
		/// Implements Job Processor callback interface
		/// </summary>
		/// <param name="session"></param>
		protected void m_JobProcessor_PanelSessionStartedEvent(BridaFen.Enterprise.Downloader.Panels.Session.IPanelSession session)
		{
			m_SessionStartTime = DateTime.Now;
			m_CommInfo.JobProcessingStrDesc = "PROCESSING";
		}

		/// <summary>
		/// Implements Job Processor callback interface
		/// </summary>
		/// <param name="session"></param>
		bool m_bTerminating = false;
		protected void m_JobProcessor_PanelSessionTerminatedEvent(BridaFen.Enterprise.Downloader.Panels.Session.IPanelSession session)
		{
			Trace.WriteLine(string.Format("Communicator  m_JobProcessor_PanelSessionTerminatedEvent()"));
			// This guards against the handler being re-entered while it disconnects below.
			if (m_bTerminating == true)
				return;
			m_bTerminating = true;
			
			try
			{
				LogManager.Write( LogLevel.INFORMATION, "Communicator.m_JobProcessor_PanelSessionTerminatedEvent()");

				// if the last job done and connection terminated, destroy 
				if (m_JobProcessor.IsJobStarted == false)
				{
					// A processor whose job has started is kept so the job can finish and report.
					// It is torn down when the job completes.
					DestroyJobProcessor();
				}
				// do not allow abort call to hang up, the job processor needs to finish
				if (m_pIDevSession != null)
				{
					m_pIDevSession.Disconnect();
				}

				m_CommInfo.PercentComplete = 0;
				m_CommInfo.TimeLeft = 0;
				FireCommunicatorInfoChanged();
			}
			finally
			{
				m_bTerminating = false;
			}
		}

		/// <summary>
		/// Job Processor completed
		/// </summary>
		/// <param name="job"></param>
		protected virtual void m_JobProcessor_PanelJobCompletedEvent(BridaFen.Enterprise.Downloader.Jobs.IPanelJob job)
		{
			Trace.WriteLine(string.Format("Communicator  m_JobProcessor_PanelJobCompletedEvent()"));
			m_bJobReported = true;

			// The state is held at IN_USE while results are converted and sent. HangUp and
			// SetCurrentCommState below recompute the actual state.
			State = COMMUNICATOR_STATE.IN_USE;

			RemotingJobServer.JobData pvData = null;

			if (JobProcessorAvailable)
			{
				// Conversion must happen before the hang-up branch below. DestroyJobProcessor
				// clears m_JobProcessor, after which JobProcessorAvailable is false.
				pvData = m_JobProcessor.ConvertPanelValuesToDatabaseValues(job);
			}

			if (JobProcessorAvailable && m_JobProcessor.StayOnLine == true)
			{
				LogManager.Write( LogLevel.INFORMATION, string.Format("Communicator.m_JobProcessor_PanelJobCompletedEvent(): Staying connected") );
				m_JobProcessor.StayOnlineAfterJob();
			}
			else
			{
				LogManager.Write( LogLevel.INFORMATION, string.Format("Communicator.m_JobProcessor_PanelJobCompletedEvent(): Hanging Up") );
				HangUp(); // for non-callin or when stay online is false, hang up, destroy job processor.
				SetCurrentCommState();
				DestroyJobProcessor();
			}


			// Without a processor, the parser left by ParseFailedBeforeConnectedJobFromDatabase
			// does the conversion. Both parse methods clear m_JobParser first, so a parser from an
			// earlier job is never reused.
			if (pvData == null && m_JobParser != null)
			{
				pvData = m_JobParser.ConvertPanelValuesToDatabaseValues(job);
			}

			int nFatalApplicationError = 5;

			if (job != null)
			{
				if (IsFatalModemError( job.SessionInfo.Results.SessionResult))
				{
					// LogOffJobServer only proceeds from READY, PORT_OPEN, PORT_CLOSED,
					// LOGGING_OFF or the enum's zero value. This handler set IN_USE above, so the
					// state is switched first. A fatal modem result logs off even when the job
					// itself succeeded.
					State = COMMUNICATOR_STATE.LOGGING_OFF;
					LogOffJobServer();
				}
			}

			// When the job is null but data was converted, the STATUS slot is set to 5, the value
			// this method names a fatal application error.
			if (job == null && pvData != null)
			{
				pvData.Settings[(int)JOBVALUES.STATUS] = nFatalApplicationError;
			}
			
			//Update remote job server with completed job.
			try
			{
				LogData("w", pvData);
				if (pvData != null)
				{
					SendCompletedJob( pvData);
				}
				else
				{
					Trace.WriteLine("Communicator.m_JobProcessor_PanelJobCompleted()  pvData  is NULL");
					// With no data to send, the communicator logs off and on again to get a fresh
					// job server logon. LOGGING_OFF is set first for the same state rule as above.
					this.State = COMMUNICATOR_STATE.LOGGING_OFF;
					this.LogOffJobServer();
					this.LogOnToJobServer();
				}
			}
			catch(System.Exception e)
			{
                LogManager.Write(LogLevel.LOGFATALERROR, "Error calling JobServer.CompletedJob: " + e.ToString());
			}

			pvData = null;

			m_CommInfo.PercentComplete = 0;
			m_CommInfo.TimeLeft = 0;
			m_CommInfo.AccountID = "";
			m_CommInfo.Phone = "";
			m_CommInfo.JobProcessingStrDesc = "";
			FireCommunicatorInfoChanged();

		}

		protected virtual void PanelJobCompletedHangUpAsync()
		{
			HangUp(); // for non-callin or when stay online is false, hang up, destroy job processor.
			SetCurrentCommState();
			DestroyJobProcessor();
		}

		protected virtual void SendCompletedJob(RemotingJobServer.JobData pvData)
		{
			lock (m_oJobServerCall)
				JobServer.CompletedJob(pvData);
		}

		/// <summary>
		/// Implements Job Processor callback interface
		/// </summary>
		/// <param name="nPercentComplete"></param>
		/// <param name="nTimeInSecondsRemaining"></param>
		protected void m_JobProcessor_JobProgressChangedEvent(int nPercentComplete, int nTimeInSecondsRemaining)
		{
			m_CommInfo.PercentComplete = nPercentComplete;
			m_CommInfo.TimeLeft = nTimeInSecondsRemaining;
			if (JobProcessorAvailable)
			{
				m_CommInfo.Sent = m_JobProcessor.TrueCommStatistics.BytesSent;
				m_CommInfo.Received = m_JobProcessor.TrueCommStatistics.BytesReceived;
			}
			// Progress is throttled to one UI notification and one job server report per 1.5
			// seconds. Example: after an update at 12.0 s, events at 12.4 s and 13.2 s only
			// refresh the counters above, and the event at 13.6 s fires. The counters are stored
			// before this check so the next report carries the latest values.
			if (m_LastUpdate.AddSeconds(1.5).CompareTo(System.DateTime.Now) > 0)
			{
				return;
			}
			FireCommunicatorInfoChanged();
		
			// The report runs on the thread pool, so a slow remote call does not hold up the
			// thread raising this event. The array holds percent first, then seconds left;
			// JobServerStatusReport reads only the first element.
			System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(JobServerStatusReport), new object[] {nPercentComplete, nTimeInSecondsRemaining});

			m_LastUpdate = System.DateTime.Now;

		}

		private DateTime m_LastUpdate = System.DateTime.Now;

		private void m_JobProcessor_StayOnlineTimedOut()
		{
			HangUp();
			// Same rule as for session termination: a processor with a started job is kept.
			if (JobProcessorAvailable && m_JobProcessor.IsJobStarted == false)
			{
				DestroyJobProcessor();
			}

			m_CommInfo.PercentComplete = 0;
			m_CommInfo.TimeLeft = 0;
			FireCommunicatorInfoChanged();
		}


		/// <summary>
		/// Implements Job Processor callback interface
		/// </summary>
		/// <param name="retValue"></param>
		public void m_JobProcessor_OnSetPanelTimeFailed(ref string retValue)
		{
			// MessageBox.Show is modal and blocks the thread that raised the event until the
			// dialog is closed.
			System.Windows.Forms.MessageBox.Show(retValue);
		}
		#endregion Job Processor Communication Event Handlers

		#region IDevSession Communication Events Handlers

		/// <summary>
		/// IDevSession callback method processed state changes.
		/// </summary>
		/// <param name="nDevMgrID"></param>
		/// <param name="nSessionID"></param>		
		/// <param name="cs"></param>
		private void m_pIDevSession_SessionStateChanged(int nDevMgrID, int nSessionID, CONN_STATE cs)
		{
			Trace.WriteLine(string.Format("Communicator.OnSessionStateChange : Communicator.State={0} : DevSession.State={1} : {2}", 
				this.State.ToString(), 
				m_pIDevSession.State.ToString(),
				DateTime.Now.ToString("hh:mm:ss.fff")));
			
			if (m_pIDevSession != null)
			{
				/// if the wrong com port is chosen and no number found, port open fails and the device session puts
				/// itself in error state.  SessionStateChanged is fired so we can update the state of the communicator
				/// instance to unknown so we can notify the setup program to update its counters.
				if (State == COMMUNICATOR_STATE.READY  || State == COMMUNICATOR_STATE.PORT_OPEN )
				{
					if (m_pIDevSession.State == CONN_STATE.ERROR_STATE)
					{
						SetCurrentCommState();
						if (m_CommInfo.LoggedIn == true)
						{
							LogOffJobServer();
						}
						m_CommInfo.ErrorInfo = m_pIDevSession.GetLastError();
						FireCommunicatorInfoChanged();
					}
				}
			}
		}

		/// <summary>
		/// event handler to take appropriate action on new connections. DevSession raises the new
		/// connection event so we know action needs to be taken even if we aren't actively processing.
		/// </summary>
		private void m_pIDevSession_NewConnection()
		{
			AbortSet = false;
			Trace.WriteLine(string.Format("Communicator.OnNewConnection : {0}", DateTime.Now.ToString("hh:mm:ss.fff")));
				if (m_Thread != null && m_Thread.IsAlive)
				{
					// While the main thread runs, the connection is handed to it through the
					// event. Otherwise a handler thread is started directly, but only if no
					// earlier call-in handler is still alive; a second connection event during a
					// call is dropped.
					m_evNewConnection.Set();
				}
				else if (m_CallinThread == null || m_CallinThread.IsAlive == false)
				{ 
					m_CallinThread = new Thread(new ThreadStart( HandleNewConnectionThread ));
					m_CallinThread.Name = Name + "_HandleNewConnectionThread";
					m_CallinThread.Start();
				}
		}

		/// <summary>
		/// event handler to handle connection termination. 
		/// </summary>
		private void m_pIDevSession_ConnectionTerminated()
		{
			Trace.WriteLine(string.Format("Communicator.OnConnectionTerminated : {0}",DateTime.Now.ToString("hh:mm:ss.fff")));
			if (JobProcessorAvailable)
			{
				m_JobProcessor.OnConnectionTerminated();
			}
			SetCurrentCommState();
			FireCommunicatorInfoChanged();
		}
		#endregion IDevSession Callback Event Handlers

		#region Log file methods
		protected void LogData(string fileSuffix, RemotingJobServer.JobData data)
		{
			Microsoft.Win32.RegistryKey key = Registry64Bit.LocalMachine.OpenSubKey(@"Software\BRIVIREN Enterprise\E4CommServer");
			// Job data is dumped only when the EnableLog registry value is 1. File names follow
			// "yyyyMMdd_HHmmss_<Name>_<suffix>.xml", with ':' replaced by '_' because the
			// communicator name contains one, as in "(TYPE_COM:3)".
			if (key != null && Convert.ToInt32(key.GetValue("EnableLog", 0)) == 1)
			{
				string sFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
				sFilePath = System.IO.Path.Combine(sFilePath, @"BRIVIREN Enterprise\E4CommServer\JobInformation");
				string sFileName = System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + this.Name + "_" + fileSuffix 
					+ ".xml";
				sFileName = sFileName.Replace(":", "_");

				if( System.IO.Directory.Exists(sFilePath) == false )
				{
					System.IO.Directory.CreateDirectory(sFilePath);
				}
				XmlDump.DumpObject(System.IO.Path.Combine(sFilePath, sFileName), data);
			}
		}
		#endregion Log file methods


		private bool IsFatalModemError(COMMRESULT commResult)
		{
			bool bResult = false;
			// certain errors even when the job is succesful should cause communicator to stop
			if (commResult == COMMRESULT.NOT_SUPPORTED 
				|| commResult == COMMRESULT.FAILING_ACTIVATING_MODEM 
				|| commResult == COMMRESULT.FAILING_GETTING_READY 
				|| commResult == COMMRESULT.FAILED_TO_DIAL
				|| commResult == COMMRESULT.FAILED_TO_ANSWER)
			{
				bResult = true;
			}
			return bResult;
		}

		protected virtual void JobServerStatusReport(object data)
		{
			// This runs on a thread pool thread. Exceptions are swallowed because an unhandled one
			// there would end the process.
			try
			{
				int progress = 0;
				if (data != null && data is Array && ((Array)data).Length > 0)
				{
					progress = Convert.ToInt32(((Array)data).GetValue(0));
				}
				SendJobStatusReport(RemotingJobServer.JOBSTATUS.INPROCESS, progress);
			}
			catch (Exception)
			{
			}
		}

		protected BridaFen.Enterprise.Downloader.Jobs.IPanelJob ParseFailedBeforeConnectedJobFromDatabase(RemotingJobServer.JobData jobData)
		{
			// Cleared first so a parser from an earlier job is never used for this one. Returns
			// null when settings are not an array, no parser is found, or parsing throws; the last
			// two cases also report FAILED and abort.
			m_JobParser = null;
			BridaFen.Enterprise.Downloader.Jobs.PanelJob pJob = null;
			try
			{
				if (jobData != null && VariantTools.VariantIsVariantArray(jobData.Settings) == true)
				{
					m_JobParser = BridaFen.Enterprise.Downloader.Jobs.JobParser.JobParserFactory.CreateJobParser( jobData );
				
					if (m_JobParser != null)
					{
						m_JobParser.UpdateJobSettings( pJob, jobData);
						m_JobParser.ConvertDatabaseValuesToProperties(jobData);
						pJob = new PanelJob( m_JobParser.JobSettings, m_JobParser.DeviceJobProperties, m_DeviceMapLoader.DeviceMapDefinitions);
					}
					else
					{
						SendJobStatusReport(RemotingJobServer.JOBSTATUS.FAILED, 0);
						LogManager.Write(LogLevel.LOGERROR, "FAILED to get a JobParser to parse job data.");
						AbortJob();
						return null;
					}
				}
			}
			catch (System.Exception e)
			{
				SendJobStatusReport(RemotingJobServer.JOBSTATUS.FAILED, 0);
				LogManager.Write(LogLevel.LOGFATALERROR, "FAILED to parse job data.  Error: " + e.ToString());
				Trace.WriteLine( e.ToString() );
				AbortJob();
				return null;
			}
			return pJob;
		}

		protected BridaFen.Enterprise.Downloader.Jobs.IPanelJob ParseJobFromDatabase(RemotingJobServer.JobData jobData)
		{
			// Clearing the parser here means the completion handler's fallback conversion only has
			// a parser after ParseFailedBeforeConnectedJobFromDatabase. Null data or non-array
			// settings return null without any report.
			m_JobParser = null;
			BridaFen.Enterprise.Downloader.Jobs.PanelJob pJob = null;
			
			try
			{
				if (jobData != null && VariantTools.VariantIsVariantArray(jobData.Settings) == true)
				{
					IJobSettings pJobSettings = new JobSettings();
					pJobSettings.RawData = jobData.Settings;
					pJob = new PanelJob( pJobSettings, m_DeviceMapLoader.DeviceMapDefinitions);
				}
			}
			catch (System.Exception e)
			{
				SendJobStatusReport(RemotingJobServer.JOBSTATUS.FAILED, 0);
				LogManager.Write(LogLevel.LOGERROR, "FAILED to parse job data.  Error: " + e.ToString());
				Trace.WriteLine( e.ToString() );
				AbortJob();
				return null;
			}
			return pJob;
		}

		private static object m_oLock = new object(); // used inside bindToJobServer - called from x thread
		// Mono's duplex channel does not match replies to concurrent calls (a progress report from the thread
		// pool could take the reply of a CallinJob): the calls to the job server go one at a time.
		private readonly object m_oJobServerCall = new object();
	}
}
