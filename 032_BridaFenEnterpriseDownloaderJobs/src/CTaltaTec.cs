/*
 * Drives a download job against a BRIVIREN-family alarm panel over a device session and a protocol
 * link. OnPanelConnection handles calls the panel starts: for P2000-style links it first checks
 * identity through OnTCPConnection, then starts a session and queues a snapshot job. DoJob runs
 * jobs the server starts: it sizes memory transfers, starts the session, applies version-specific
 * patches, parses job data, and then runs the OEM code, date/time and memory optimisation steps in
 * order. Zone, partition and system status objects are created lazily and shared by the rest of
 * the partial class.
 */
using System;
using System.Data;
using System.Collections.Specialized;

using Microsoft.Win32;

using DeviceLib;

using RemotingJobServer;
using CommonObjects;
using CommonTools;
using CommonTools.Collections;
using DeviceMap;
using DeviceMap.Loader;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Jobs.JobParser;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.MemoryTools;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Panels.ElvaZa;
using BridaFen.Enterprise.Downloader.Procedures;

using BridaFen.Enterprise.Downloader.Communications.DL_Protocol;
using System.IO;
using System.Text;

namespace BridaFen.Enterprise.Downloader.Jobs.TaltaTec
{
    public partial class  CTaltaTec : CJobProcessor
	{
		#region Constants
        protected const int NO_OEMCODE					= 0;
        /// <summary>
        /// OEM code selectors: 0 means no OEM code and 1 means the default one.
        /// </summary>
        protected const int DEFAULT_OEMCODE				= 1;

		// Panel Status property names
		protected const string	PROPNAME_ARMDISARMSTATUS					= "ArmDisarmStatus";
        protected const string PROPID_MAIN_ARMDISARMSTATUS = "50000.100006";
        /// <summary>
        /// Holds a {0} placeholder, so it must go through string.Format with a partition index
        /// before use.
        /// </summary>
        protected const string PROPID_PART_ARMDISARMSTATUS = "50010({0}).50001";

		//Latest panel Date and Time           
		protected const string PROPNAME_STAT_DATETIME = "LastStatusDateTime";
		//Panel Status Bits
		protected const string PROPNAME_CONTROLSTAT_LOWBATT	= "ControlPanelLowBatt";
		protected const string PROPNAME_CONTROLSTAT_BOXTAMPER = "ControlPanelBoxTamper";
		protected const string PROPNAME_CONTROLSTAT_SIREN1FAULT = "ControlPanelSirenFault";
		protected const string PROPNAME_CONTROLSTAT_PHONETROUBLE = "ControlPanelPhoneTrouble";
		protected const string PROPNAME_CONTROLSTAT_LINESEIZURE = "ControlPanelLineSeizure";
		protected const string PROPNAME_CONTROLSTAT_DOWNLOADSESSION = "ControlPanelDownloadSession";
		protected const string PROPNAME_CONTROLSTAT_LISTENINACTIVE = "ControlPanelListeninactive";
		protected const string PROPNAME_CONTROLSTAT_FAILTOCOMM = "ControlPanelFailToComm";
		protected const string PROPNAME_CONTROLSTAT_LOSSOFTIME = "ControlPanelLossOfTime";
		protected const string PROPNAME_CONTROLSTAT_ACFAIL	= "ControlPanelACFail";
		protected const string PROPNAME_CONTROLSTAT_PROGRAMMODE = "ControlPanelProgramMode";
		protected const string PROPNAME_CONTROLSTAT_SIRENON = "ControlPanelSirenOn";
		protected const string PROPNAME_CONTROLSTAT_FIRESIRENON = "ControlPanelFiresirenon";
		protected const string PROPNAME_CONTROLSTAT_WALKTEST = "ControlPanelWalkTest";
		protected const string PROPNAME_CONTROLSTAT_RFINTERFERENCE = "ControlPanelRFInterference";
		protected const string PROPNAME_CONTROLSTAT_SIREN2FAIL = "ControlPanelSiren2Fail";
		protected const string PROPNAME_CONTROLSTAT_COVEROPEN = "ControlPanelCoverOpen";
		protected const string PROPNAME_ARMDISARMCMD				= "ArmDisarmCommand";
		protected const string PROPNAME_ZONEBYPASSCMD				= "Bypass";

		/// <summary>
		/// Command codes and status codes below use separate numberings, so the same state has
		/// different values. For example, arm away is 2 as a command and 4 as a status. Never
		/// compare a status against a command constant.
		/// </summary>
		protected const byte ARMDISARM_NONE							=	0;
		protected const byte ARMDISARMCMD_DISARM					=	1;
		protected const byte ARMDISARMCMD_ARMAWAY					=	2;
		protected const byte ARMDISARMCMD_ARMSTAY					=	3;
		protected const byte ARMDISARMCMD_ARMMOTIONSONLY			=	4;
		protected const byte ARMDISARMCMD_DISARMEDINALARM			=	5;
        protected const byte ARMDISARMSTATUS_DISARM =   1;
        protected const byte ARMDISARMSTATUS_ARMSTAY =      2;
        protected const byte ARMDISARMSTATUS_ARMMOTIONSONLY =      3;
        protected const byte ARMDISARMSTATUS_ARMAWAY = 4;

		protected const byte NXEXTENDEDCMD_ARMWITHNOPIN				= 189;
		protected const byte NXEXTENDEDCMD_BYPASSWITHNOPIN			= 191;

		/// <summary>
		/// Read requests and their responses are paired by name: 37 is answered by 5, 36 by 4, 39
		/// by 7, 38 by 6 and 40 by 8.
		/// </summary>
		protected const byte NXEXTENDEDCMD_ZONESNAPSHOTREAD			= 37;
		protected const byte NXEXTENDEDCMD_ZONESTATUSREAD			= 36;
		protected const byte NXEXTENDEDCMD_PARTITIONSNAPSHOTREAD	= 39;
		protected const byte NXEXTENDEDCMD_PARTITIONSTATUSREAD		= 38;	
		protected const byte NXEXTENDEDCMD_SYSTEMSTATUSREAD			= 40;
		protected const byte NXEXTENDEDCMD_ZONESNAPSHOTREADRESPONSE	= 5;
		protected const byte NXEXTENDEDCMD_ZONESTATUSREADRESPONSE	= 4;
		protected const byte NXEXTENDEDCMD_PARTSNAPSHOTREADRESPONSE	= 7;
		protected const byte NXEXTENDEDCMD_PARTSTATUSREADRESPONSE	= 6;
		protected const byte NXEXTENDEDCMD_SYSTEMSTATUSREADRESPONSE	= 8;

		protected const string PROPNAME_ZONESTAT_NOTRESTORED	= "ZoneNotRestored";
		protected const string PROPNAME_ZONESTAT_BYPASSED		= "ZoneBypassed";
		protected const string PROPNAME_ZONESTAT_TAMPER			= "ZoneTamper";
		protected const string PROPNAME_ZONESTAT_LOWBATT		= "ZoneLowBattery";
		protected const string PROPNAME_ZONESTAT_LOST			= "ZoneLost";
		protected const string PROPNAME_ZONESTAT_INALARM		= "ZoneFaultedAlarm";	

		protected const string PROPNAME_PARTSTAT_FIRETROUBLE	= "PartFireTrouble";
		protected const string PROPNAME_PARTSTAT_FIRE			= "PartFire";
		protected const string PROPNAME_PARTSTAT_KEYPADSOUND	= "PartKeypadSounder";
		protected const string PROPNAME_PARTSTAT_ARMED			= "PartArmed";
		protected const string PROPNAME_PARTSTAT_INSTANT		= "PartInstant";
		protected const string PROPNAME_PARTSTAT_ALARM			= "PartAlarm";
		protected const string PROPNAME_PARTSTAT_AUDALARM		= "PartAudibleAlarm";
		protected const string PROPNAME_PARTSTAT_ENTRYGUARD		= "PartEntryGuard";
		protected const string PROPNAME_PARTSTAT_CHIME			= "PartChime";
		protected const string PROPNAME_PARTSTAT_ENTRYDELAY		= "PartEntryDelay";
		protected const string PROPNAME_PARTSTAT_EXITDELAY		= "PartExitDelay";
		protected const string PROPNAME_PARTSTAT_RECENTCLOSE	= "PartRecentClose";
		protected const string PROPNAME_PARTSTAT_EXITERROR		= "PartExitError";
		protected const string PROPNAME_PARTSTAT_LASTUSER		= "PartLastUser";
		protected const string PROPNAME_PARTSTAT_READY			= "PartReady";	

		/// <summary>
		/// "None" is 2, not 0, because 0 already means unbypass.
		/// </summary>
		protected const byte ZONEBYPASS_NONE					= 2;
		protected const byte ZONEBYPASS_BYPASS					= 1;
		protected const byte ZONEBYPASS_UNBYPASS				= 0;

		#endregion Constants

		#region Member Variables

		/// <summary>
		/// Created with the instance and never replaced, so the BRIVIRENPanelInfo getter never
		/// returns null.
		/// </summary>
		protected CITIPanelInfo	m_BRIVIRENPanelInfo = new CITIPanelInfo();
		private bool				m_OEMCodeInPanelExists = false;
		private bool				m_OEMCodeInPanelRetrieved = false;

		/// <summary>
		/// The new modifier hides the inherited member of the same name, so base-class code keeps
		/// using its own field and not this one. All three are filled lazily by the status
		/// properties below.
		/// </summary>
		new BRIVIREN_ZoneStatusList				m_ZoneStatusList = null;
		new BRIVIREN_PartitionStatusList			m_PartStatusList = null;
		new BRIVIREN_SystemStatusInfo				m_SystemStatusInfo = null;
		/// <summary>
		/// Read by RunC4SmokeTroublePatch to pick byte patterns by panel major and minor version.
		/// </summary>
		protected AcctResponseStruct m_AccountInfo;

        /// <summary>
        /// A value of zero or less means unset; the MaxMemoryTransfer property then substitutes 32.
        /// </summary>
        private int m_MaxMemoryTransfer = 0;
		#endregion Member Variables

		#region Constructors

		public CTaltaTec(IDevSession pDevSession, IProtocol pProtocol, IJobProcessorCallbacks callbacks, DeviceMap.Loader.CDeviceMapLoader DeviceMapLoader) 
			: base(pDevSession, pProtocol, callbacks, DeviceMapLoader)
		{
			// Every panel of this job type uses a BRIVIREN-specific resolver, replacing whatever
			// the base constructor installed.
			m_PanelTypeResolver = new BRIVIREN_PanelTypeResolver();

            this.m_OEMCodeInPanelExists	= false;
            this.m_OEMCodeInPanelRetrieved = false;
            // Makes the comm manager wait for a synchronising message before exchanges.
            m_PanelCommManager.WaitForSyncMessage = true;
		}
			// Supported Protocols
		public static StringCollection SupportedProtocolIDs
		{
			get 
			{
				// Builds a fresh collection on every call, with the DL protocol as the only entry.
				StringCollection sSupportedProtocols = new StringCollection();
				sSupportedProtocols.Add(CDL_Protocol.sID);
				return sSupportedProtocols;
			}
		}
		#endregion Constructors

		#region Protected Members

		/// <summary>
			/// Indicates if the OEM code is exists in the panel
			/// </summary>
		protected bool	OEMCodeInPanelExists
		{
			get
			{
				return this.m_OEMCodeInPanelExists;
			}
			set
			{
				this.m_OEMCodeInPanelExists = value;
			}
		}

		protected bool	OEMCodeInPanelRetrieved
		{
			get
			{
				return this.m_OEMCodeInPanelRetrieved;
			}
			set
			{
				this.m_OEMCodeInPanelRetrieved = value;
			}
		}
		protected CITIPanelInfo BRIVIRENPanelInfo
		{
			get 
			{
				return m_BRIVIRENPanelInfo;
			}
		}
		protected BRIVIREN_ZoneStatusList ZoneStatusList
		{
			get
			{
				if (m_ZoneStatusList == null)
				{
					m_ZoneStatusList = new BRIVIREN_ZoneStatusList();
					// The list is sized only once, on first access, with entries numbered 0 to
					// ZoneCount-1. ZoneCount must already be known then, and later changes to it
					// will not resize the list.
					for (int iZone=0; iZone < BRIVIRENPanelInfo.ZoneCount; iZone++)
						m_ZoneStatusList.Add(new CITI_ZoneStatusInfo(iZone));
				}
				return m_ZoneStatusList;
			}
		}

		protected BRIVIREN_PartitionStatusList PartitionStatusList
		{
			get
			{
				if (m_PartStatusList == null)
				{
					m_PartStatusList = new BRIVIREN_PartitionStatusList();
					// Always holds a single partition, index 0.
					m_PartStatusList.Add(new CITI_PartitionStatusInfo(0));
				}
				return m_PartStatusList;
			}
		}

		protected BRIVIREN_SystemStatusInfo SystemStatusInfo
		{
			get 
			{
				if (m_SystemStatusInfo == null)
				{
					m_SystemStatusInfo = new BRIVIREN_SystemStatusInfo();
				}
				return m_SystemStatusInfo;
			}
		}

        protected int MaxMemoryTransfer
        {
            get
            {
                // Both getter and setter map zero or negative to 32. For example, setting 0 or -5
                // gives 32, and setting 64 keeps 64.
                if (m_MaxMemoryTransfer <= 0)
                    m_MaxMemoryTransfer = 32;

                return m_MaxMemoryTransfer;                    
            }
            set
            {
                if (value <= 0)
                    m_MaxMemoryTransfer = 32;
                else
                    m_MaxMemoryTransfer = value;
            }
        }

		protected int ErrorForGoodByeCode( int goodbyeCode )
		{
			// Maps a panel goodbye callback code to a session error number. An already-online
			// panel gives 24, and every other code falls through to 39.
			switch( (CITIProc_GoodbyeFromPanel.GOODBYECALLBACKCODES)goodbyeCode )
			{
				case CITIProc_GoodbyeFromPanel.GOODBYECALLBACKCODES.CALLBACKCODE_ALREADYONLINE:
					return 24;
				default:
					return 39; // COMM_DENIED;
			}
		}

		protected int ErrorForHunhReasonCode( int reasonCode )
		{
			// Maps a panel rejection reason to a session error number. Unlisted reasons share the
			// default branch with NA and UNSPECIFIED and give 55. A panel that is no longer
			// enrolled gives 0.
			switch( (CITIProc_Hunh.REASONCODES)reasonCode )
			{
				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_DEADPHONELINE:
					return 53;

				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_OTHERPHONELINEINUSE:
					return 54;

				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_DNISBLOCKED:
					return 60;

				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_INSTALLERSUBSCRIBERIDBLOCKED:
					return 51;

				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_SUBSCRIBERIDNOMATCH:
					return 56;

				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_AUTHENTICATIONFAILED:
					return 59;

				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_SERIALNUMFAILED:
					return 57;

				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_IPACTIVATIONCODENOMATCH:
					return 58;

				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_CONTROLPANELNOTENROLLED:
					return 223;

				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_CONTROLPANELNOLONGERENROLLED:
					return 0;

				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_ACTION_NOT_SUPPORTED_BY_CONTROL_PANEL:
					return 220;

				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_ACTION_NOT_SUPPORTED_BY_HANDSET:
					return 221;

				default:  
				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_CI_NA:
				case CITIProc_Hunh.REASONCODES.CI_REASONCODE_CI_UNSPECIFIED:
					return 55;
				
			}
		}
		#endregion Protected Members

		#region Public Members

		#region Public Properties

	    /// <summary>
        /// Indicates whether the panel is a LED, P2000 or Concord 4th Gen panel connection type
        /// </summary>
        public CONNECTION_TYPE ConnectionType
        {
	        get
	        {
                // A null session or any unlisted device type gives UNASSIGNED. Both the
                // embedded-concentrator TCP type and the direct IP type map to P2000.
                if (m_DevSession != null)
                {
                    if (m_DevSession.DeviceType == DeviceLib.DEV_TYPE.DEVTYPE_TAPISERIAL)
                    {
                        return CONNECTION_TYPE.BRIVIREN_CONTYPE_LED;
                    }
                    else if (m_DevSession.DeviceType == DeviceLib.DEV_TYPE.DEVTYPE_BRIVIREN_TCP_CONC)
                    {
                        return CONNECTION_TYPE.BRIVIREN_CONTYPE_CONCENTRATOR;
                    }
                    else if (m_DevSession.DeviceType == DeviceLib.DEV_TYPE.DEVTYPE_BRIVIREN_TCP_EMBEDDED_CONC)
                    {
                        return CONNECTION_TYPE.BRIVIREN_CONTYPE_P2000;
                    }
                    else if (m_DevSession.DeviceType == DeviceLib.DEV_TYPE.DEVTYPE_DIRECT_IP)
                    {
                        return CONNECTION_TYPE.BRIVIREN_CONTYPE_P2000;
                    }
                }

		        return CONNECTION_TYPE.BRIVIREN_CONTYPE_UNASSIGNED;
	        }
        }

		#endregion Public Properties

		#region Public Methods

		public override COMMRESULT OnPanelConnection()
		{
            // Clears both keys before anything is sent, so a new call never reuses a key from an
            // earlier session.
            SecurityKey = null;
            PanelCommManager.SecureKey = null;
            System.Diagnostics.Trace.WriteLine(string.Format("CTaltaTec  OnPanelConnection"));

            LogManager.Write(LogLevel.Always, string.Format("CTaltaTec.OnPanelConnection(): BRIVIREN panel call initiated"));

            // Stays COMM_FAILED when an exception is thrown before StartSession returns, and that
            // value is then returned.
            int commResult = (int)COMMRESULT.COMM_FAILED;

			// Subscriber initiated call... need to authenticate panel.
			try
			{
                // Only P2000 links get the identity handshake. On failure OnTCPConnection has
                // already aborted and closed the connection, so only the result is recorded here.
                if (ConnectionType == CONNECTION_TYPE.BRIVIREN_CONTYPE_P2000)
                {
                    if (!OnTCPConnection())
                    {
                        PanelSession.Results.SessionResult = (COMMRESULT)commResult;
                        LogManager.Write(LogLevel.Always, string.Format("CTaltaTec.OnPanelConnection(): Panel identity not validated"));
                        return (COMMRESULT)commResult;
                    }
                }
                IPanelJob job = null;
				// No job object exists yet for a call the panel starts, so the session starts with
				// null.
				commResult = StartSession(job);

				if (commResult == (int)COMMRESULT.COMM_OK)
				{
                    JOBTYPE	jobType = JOBTYPE.JOB_GETPANELSNAPSHOT;
                    OnPanelCallin(PanelSession.Results.PanelID, jobType);
				}
				else
				{  // Started Session failed
                    
                    PanelSession.Results.SessionResult = (COMMRESULT)commResult;
                    System.Diagnostics.Trace.WriteLine(string.Format("CTaltaTec  OnPanelConnection StartSession Failed"));
					
					//In case the Connex CardFeature returned failed, but the Account Response succeeded	
 					if (PanelAccountResolved)
                    {
                        JOBTYPE jobType = JOBTYPE.JOB_GETPANELSNAPSHOT;
                        OnPanelCallin(PanelSession.Results.PanelID, jobType);
                    }
 					else
 						return (COMMRESULT)commResult;
				}
			}
			catch (Exception ex)
			{
				LogManager.Write(LogLevel.Exception, "CTaltaTec.OnPanelConnection(): " + ex.ToString());
			}

			LogManager.Write(LogLevel.Always, string.Format("CTaltaTec.OnPanelConnection(): Start Session result: {0}", (COMMRESULT)commResult));

			return (COMMRESULT)commResult;
		}

        protected bool OnTCPConnection()
        {
            string panelMac = null;
            string encryptKey =null;
            CByteArray data = new CByteArray();
            int bytesWritten = 0;
            int timeout = 10000;
            // Sends the identity request as plain ASCII with a 10-second write timeout.
            data.AddRange(Encoding.ASCII.GetBytes("<IdentityRequest />"));
            this.m_DevSession.Write(timeout, data.InternalByteArray, 0, data.Count, ref bytesWritten);
            LogManager.Write(LogLevel.Always, string.Format("Write <IdentityRequest />" ));
            MemoryStream ms = ReadDevSession();
            LogManager.Write(LogLevel.Always, string.Format("Read <IdentityResponse />"));
            identityresponse response = null;
            System.Diagnostics.Trace.WriteLine(Encoding.UTF8.GetString(ms.ToArray()));
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            try
            {
                // Any deserialisation failure becomes null, so malformed and empty replies are
                // handled the same way.
                response = SerializationHelper.Deserialize<identityresponse>(ms);
            }
            catch (Exception)
            {
                response = null;
            }
            
            if (response == null)
            {
                data.Clear();
                (new CNakCommand()).CreateMsg(new CITIProc_AccountRequest(), data);
                this.m_DevSession.Write(timeout, data.InternalByteArray, 0, data.Count, ref bytesWritten);
                this.AbortJob();
                this.OnConnectionTerminated();
                return false;
            }
            else
            {
                data.Clear();

                (new CAckCommand()).CreateMsg(new CITIProc_AccountRequest(), data);
                this.m_DevSession.Write(timeout, data.InternalByteArray, 0, data.Count, ref bytesWritten);  

                // Takes the first property named "mac". If there is none, panelMac stays null and
                // null is passed to the key callback.
                foreach (param parameter in response.properties)
                {
                    if (parameter.name == "mac")
                    {
                        panelMac = parameter.value;
                        break;
                    }
                }
                LogManager.Write(LogLevel.Always, string.Format("Mac {0} ", panelMac));                
                // Asks the host for the encryption key stored for this MAC. The key comes back
                // through the ref argument.
                m_Callbacks.GetEncryptionKey.Invoke(0, panelMac, ref encryptKey);
                ms = ReadDevSession();
                if (ms != null && ms.Length > 0)
                {
                    // Turns the next message into uppercase hex without separators. For example,
                    // bytes 0x0A 0xFF become "0AFF". Identity passes when this text contains the
                    // stored key, compared without regard to case.
                    string recieved = System.BitConverter.ToString(ms.ToArray()).Replace("-", "");
                    if (!string.IsNullOrEmpty(recieved) && !string.IsNullOrEmpty(encryptKey) && recieved.ToLower().Contains(encryptKey.ToLower()))
                    {
                        LogManager.Write(LogLevel.Always, string.Format("Validated identity"));
                        return true;
                    }
                }

            }
            LogManager.Write(LogLevel.Always, string.Format("Failed to Validate the data with DB"));
            this.AbortJob();
            this.OnConnectionTerminated();
            return false;
        }

        private MemoryStream ReadDevSession()
        {
            // Reads in 1024-byte chunks until a read returns less than a full buffer or 10 seconds
            // have passed since the first read. For example, a 2500-byte reply gives reads of
            // 1024, 1024 and 452, then stops. A reply of exactly 1024 bytes causes one more read.
            int timeout = 10000;
            int length = 0;
            byte[] readBuffer;
            int bytesRead = 0;
            MemoryStream stream = new MemoryStream();
            DateTime start = DateTime.Now;
            DateTime end;
            do
            {
                readBuffer = new byte[1024];
                length = this.m_DevSession.Read(timeout, readBuffer, 0, readBuffer.Length, ref bytesRead);
                if (length > 0)
                {
                    stream.Write(readBuffer, 0, length);
                }
                end = start.AddMilliseconds(timeout);
            }
            while (((end).CompareTo(DateTime.Now) >= 0) && length == readBuffer.Length);
            // Rewinds to position 0 so callers can deserialise or copy from the start.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

		public override void DoJob( IPanelJob job, RemotingJobServer.JobData jobData)
		{
            try
			{
				int commResult = (int)COMMRESULT.COMM_FAILED;
				// The base job setup runs first; everything below relies on the session state it
				// prepares.
				base.DoJob(job, jobData);

				LogManager.Write(LogLevel.Always, string.Format("CTaltaTec.DoJob(): Starting Job- Panel Type {0} {1} Acct Num: {2} Acct Ext: {3}",
					job.SessionInfo.Settings.PanelID.Type.Name, 
					job.SessionInfo.Settings.PanelID.Type.Revision, 
					job.SessionInfo.Settings.PanelID.AccountNumber,
					job.SessionInfo.Settings.PanelID.AccountExtension
					));

                if (PanelCommManager != null)
                {
                    // Uses a 7-second ping timeout while the job runs. It drops to 4 at the end
                    // only when the session stays online.
                    PanelCommManager.PingTimeout = 7;
                }

                // Chunk size comes from the device map definition, and a non-positive value
                // becomes 32 through the setter. Panel type "50" on a direct IP P2000 link is
                // forced to 90.
                MaxMemoryTransfer = job.ControlPanelDataMap.DeviceMapDefinition.ChunkSize;
                if ((ConnectionType == CONNECTION_TYPE.BRIVIREN_CONTYPE_P2000) && (CommunicationType == DeviceLib.DEV_TYPE.DEVTYPE_DIRECT_IP) && job.SessionInfo.Settings.PanelID.Type.ID == "50")
                {
                    MaxMemoryTransfer = 90;
                }

				int reconnectAttempts = job.SessionInfo.Settings.AutoReconnectAttempts;

				commResult = StartSession(job);
                // Patches run only after both the account is resolved and login succeeded, because
                // they read and write panel memory.
                if (PanelAccountResolved == true && LoggedIntoPanel == true)
                {
                    if (PanelSession.Results.PanelID.Type.ID == "50" && job.SessionInfo.Results.PanelID.Type.Revision == "1.5")
                    {
                        //Run XTi Patch check
                        RunXTiResetPatchService();
                    }

                    if ( PanelSession.Results.PanelID.Type.ID == "70")
                    {
                        //Run C4 patch check
                        try
                        {
                            // The patch runs only when the database option is the text "true" in
                            // any case. A failure here is logged and the job carries on.
                            if (string.Equals(OnGetDBOption("C4QuickSupervisionUpdate"), "true", StringComparison.CurrentCultureIgnoreCase))
                            {
                                RunC4SmokeTroublePatch();
                            }
                        }
                        catch (Exception ex)
                        {
                            CommonObjects.LogManager.Write(CommonObjects.LogLevel.Exception, "FAILED to run Concord4 Quick Supervision Update.  Error: " + ex.Message);
                        }
                    }
                }

                int parsedCommResult;
                // Runs even if StartSession failed. A non-OK parse result replaces the session
                // result, while an OK parse keeps the earlier failure.
                parsedCommResult= ParseJobData(job, jobData);
                if (parsedCommResult != (int)COMMRESULT.COMM_OK)
                {
                    commResult = parsedCommResult;
                }

				if (commResult == (int)COMMRESULT.COMM_OK)
				{
					// The OEM code step must succeed before date/time and memory optimisation run.
					commResult = SetClearOEMCode(job);
					if (commResult == (int)COMMRESULT.COMM_OK)
					{
						commResult = SetCurrentPanelDateTime(job);					
						commResult = OptimizeMemory(job);
					}
					// A failed restore of optimised memory still lets the session stay online and
					// is recorded as its result.
					if (( commResult == (int)COMMRESULT.COMM_OK ) || ( commResult == (int)COMMRESULT.COMM_RESTORE_OPTIMIZED_MEMORY_FAILED ))
					{
						StayOnLine = job.SessionInfo.Settings.StayOnline;
						// SessionResult is written only while it is still COMM_INCOMPLETE, so the
						// first definite result recorded in the session wins.
						if (PanelSession.Results.SessionResult == COMMRESULT.COMM_INCOMPLETE)
						{
							PanelSession.Results.SessionResult = (COMMRESULT)commResult;
						}
					}
				}
               
				if (commResult != (int)COMMRESULT.COMM_OK)
				{
					job.Status = JOBSTATUS.JOB_ERROR;
					if (PanelSession.Results.SessionResult == COMMRESULT.COMM_INCOMPLETE)
					{
						PanelSession.Results.SessionResult = (COMMRESULT)commResult;
					}
				} 

                if (StayOnLine == true && PanelCommManager != null)
                {
                    PanelCommManager.PingTimeout = 4;                    
                }
                else
                {
                    StayOnLine = false;
                }
			}
			catch(Exception ex)
			{
				// Clears the started flag before aborting, so the job is no longer treated as
				// running.
				m_bJobStarted = false;
				
                LogManager.Write(LogLevel.Exception, "FAILED to process job in DoJob().  Error: " + ex.ToString());
                System.Diagnostics.Trace.WriteLine(ex.ToString());
				this.AbortJob();
			}
			
		}


		#endregion Public Methods

		#endregion Public Members
		private void RunC4SmokeTroublePatch()
		{
			string seekPattern = "";
			string replacePattern = "";
			CByteArray seekCB = new CByteArray();
			CByteArray replaceCB = new CByteArray();

			IMemoryBlockAction mb;
			IMemoryAddress seekAddress = null;
			IMemoryAddress replaceAddress = null;

			try
			{
				// Chooses seek and replace byte patterns by major and minor panel version. Any
				// version pair not listed returns without touching memory.
				switch (m_AccountInfo.PanelVersion)
				{
					case 0x40:		//64
						switch (m_AccountInfo.PanelMinorVersion)
						{
							case 1:
								seekPattern = "[EA][4C][0E][00][0D]";
								replacePattern = "[C4][20][76][10][FF][90][0A][E1][09][E3][FC][EC][4C][0E]";
								break;
							case 3:
								seekPattern = "[1C][4D][0E][00][0D]";
								replacePattern = "[C4][20][76][10][FF][90][0A][E1][09][E3][FC][1E][4D][0E]";
								break;
							default:
								return;
						}
						break;
					case 0x41:	//65
						if (m_AccountInfo.PanelMinorVersion == 16)
						{
							seekPattern = "[40][4D][0E][00][0D]";
							replacePattern = "[C4][20][76][10][FF][90][0A][E1][09][E3][FC][42][4D][0E]";
						}
						else
							return;
						break;
					case 0x42:	//66
						if (m_AccountInfo.PanelMinorVersion == 32)
						{
							seekPattern = "[52][4D][0E][00][0D]";
							replacePattern = "[C4][20][76][10][FF][90][0A][E1][09][E3][FC][54][4D][0E]";
						}
						else
							return;
						break;
					case 0x43:	//67
						if (m_AccountInfo.PanelMinorVersion == 48)
						{
							seekPattern = "[67][4D][0E][00][0D]";
							replacePattern = "[C4][20][76][10][FF][90][0A][E3][09][E5][FC][69][4D][0E]";
						}
						else
							return;
						break;
					case 0x44:	//68
						if (m_AccountInfo.PanelMinorVersion == 64)
						{
							seekPattern = "[6F][4D][0E][00][0D]";
							replacePattern = "[C4][20][76][10][FF][90][0A][E3][09][E5][FC][71][4D][0E]";
						}
						else
							return;
						break;
					case 0x46:	//70
					case 0x47:	//71
						if (m_AccountInfo.PanelMinorVersion == 96 || m_AccountInfo.PanelMinorVersion == 112)
						{
							seekPattern = "[70][4D][0E][00][0D]";
							replacePattern = "[C4][20][76][10][FF][90][0A][E3][09][E5][FC][72][4D][0E]";
						}
						else
							return;
						break;
					case 0x48:	//72
						if (m_AccountInfo.PanelMinorVersion == 128)
						{
							seekPattern = "[E4][4D][0E][00][0D]";
							replacePattern = "[C4][20][76][10][FF][90][0A][E3][09][E5][FC][E6][4D][0E]";
						}
						else
							return;
						break;
					default:
						return;
				}

				// Both blocks are in memory space 0x10. The replace block starts 112 bytes after
				// the seek block (46224 - 46112).
				seekAddress = new CMemoryAddress(0x10, 46112);
				replaceAddress = new CMemoryAddress(0x10, 46224);

				seekCB.Parse(seekPattern);

				UpdateJobProgress(0, seekCB.Count);

				// Reads 40 bits worth of the seek area. That matches the write lengths below,
				// because a 5-byte seek pattern times 8 gives 40.
				mb = new CMemoryBlockAction(seekAddress, 40, "EEPROM", MemoryAction.MA_READ_BYTES);
				this.ReadMemory(mb);

				// Returns without writing anything when the bytes read compare equal to the seek
				// pattern.
				if (mb.Equals(seekCB))
				{
					return;
				}

				// Writes the seek pattern with byte 2 set to 0xFF first, then writes the replace
				// block, then writes the original seek pattern back. Each write failure is logged,
				// but the next step still runs.
				seekCB[2] = 0xFF;

				replaceCB.Parse(replacePattern);

				mb = new CMemoryBlockAction(seekAddress, seekCB.Count * 8, "EEPROM", MemoryAction.MA_WRITE_BYTES);
				mb.SetRange(0, seekCB);
				this.TransferMemoryLargeBlock(mb);

				if (mb.ActionResult != 0)
				{
					LogManager.Write(LogLevel.Exception, "CTaltaTec_RunC4SmokeTroublePatch; Failed to execute TransferMemoryLargeBlock");
					System.Diagnostics.Trace.WriteLine("------------CTaltaTec_RunC4SmokeTroublePatch; Failed to execute TransferMemoryLargeBlock 1");
				}

				mb = new CMemoryBlockAction(replaceAddress, replaceCB.Count * 8, "EEPROM", MemoryAction.MA_WRITE_BYTES);
				mb.SetRange(0, replaceCB);
				this.TransferMemoryLargeBlock(mb);

				if (mb.ActionResult != 0)
				{
					LogManager.Write(LogLevel.Exception, "CTaltaTec_RunC4SmokeTroublePatch; Failed to execute TransferMemoryLargeBlock");
					System.Diagnostics.Trace.WriteLine("------------CTaltaTec_RunC4SmokeTroublePatch; Failed to execute TransferMemoryLargeBlock 2");
				}

				// Parsing again restores the byte that was changed to 0xFF above, so the final
				// write puts back the unmodified seek pattern.
				seekCB.Parse(seekPattern);
				mb = new CMemoryBlockAction(seekAddress, seekCB.Count * 8, "EEPROM", MemoryAction.MA_WRITE_BYTES);
				mb.SetRange(0, seekCB);
				this.TransferMemoryLargeBlock(mb);

				if (mb.ActionResult != 0)
				{
					LogManager.Write(LogLevel.Exception, "CTaltaTec_RunC4SmokeTroublePatch; Failed to execute TransferMemoryLargeBlock");
					System.Diagnostics.Trace.WriteLine("------------CTaltaTec_RunC4SmokeTroublePatch; Failed to execute TransferMemoryLargeBlock 3");
				}
			}
			catch (Exception ex)
			{
				LogManager.Write(LogLevel.Exception, "CTaltaTec_RunC4SmokeTroublePatch; Failed to Update panel");
				System.Diagnostics.Trace.WriteLine("Error in CTaltaTec_RunC4SmokeTroublePatch: " + ex.Message);
			}
		}
	}
}
