using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using System.Security.Cryptography;

using CommonObjects;

using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using RemotingJobServer;

using BridaFen.Enterprise.Downloader.DeviceData;
using DeviceLib;
using DeviceMap;
using DeviceMap.Loader;
using BridaFen.Enterprise.Downloader.Communications;
using CommonTools;
using CommonTools.Collections;

using Ace;
using Ace.CA;
using NAceDrivers;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Communications.ATS_Protocol;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{

	/// <summary>
	/// Summary description for CA_JobProcessor.
	/// </summary>
	/// 
	public class CA_JobProcessor : CJobProcessor
	{
		protected Ace.CA.CAPanel panel = null;
		protected Ace.CA.ICADeviceDiscovery m_discovery = null;

		protected string m_panelId = null;
		protected bool isPanelOpen = false;
		protected DevSessionCommunicationChannel channel = null;
		protected Ace.CA.CAFaultException m_lastCAException = null;

		private object criticalSection = new object();	// To sync panel open/close

		private bool IsReadOnlyJob;		// true when read all procedures, no write, open panel&login during job

		private List<Dictionary<string, object>> EventLogCache = null;	//cache up panel event log to quickly read all event properties, not set if not used
		private SendDBObjConfig SendDBObjConfig = new SendDBObjConfig();

		private Dictionary<ObjClass, bool[]> DbObjList = new Dictionary<ObjClass, bool[]>();  //ObjClass -> DbObjList
		private Dictionary<ObjClass, Dictionary<int, bool[]>> cosObjFlags = new Dictionary<ObjClass, Dictionary<int, bool[]>>();	//COS message ObjClass->(index->bool[])

		//Default timeout
		private int TIMEOUT = 12000;


		/// <summary>
		/// The panel type resolver is swapped for the CA one, so ResolvePanelType fills the
		/// PanelValues keys that this resolver reads.
		/// </summary>
		public CA_JobProcessor(
			DeviceLib.IDevSession pDevSession, 
			BridaFen.Enterprise.Downloader.Communications.IProtocol pProtocol,
			IJobProcessorCallbacks callbacks,
			CDeviceMapLoader deviceMapLoader)
			: base(pDevSession, pProtocol, callbacks, deviceMapLoader)
		{
			this.m_PanelTypeResolver = new CA_PanelTypeResolver();
		}

		/// <summary>
		/// A new collection is built on every read, so a caller that changes it does not change
		/// what other callers see.
		/// </summary>
		public static StringCollection SupportedProtocolIDs
		{
			get
			{
				return new StringCollection() { CCA_Protocol.sID };
			}
		}

		~CA_JobProcessor()
		{
			Dispose(false);
		}

		/// <summary>
		/// The panel and channel are disposed only when called from Dispose(); the base then stops
		/// its comm manager and marks the object disposed. The disposed flag makes repeat calls do
		/// nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing && panel != null)
				{
					panel.Dispose();
				}
				if (disposing && channel != null)
				{
					channel.Dispose();
				}

				channel = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Discovery model strings map to the driver's device type. Any model not listed maps to
		/// None, and the panel is still built with it.
		/// </summary>
		private Ace.CA.CADeviceType GetDeviceType(string model)
		{
			switch (model)
			{
				case "CC5":
					return Ace.CA.CADeviceType.MCM;
				case "AIO":
				case "AIOUS":
					return Ace.CA.CADeviceType.AIO;
				default:
					return Ace.CA.CADeviceType.None;
			}
		}

		#region	CommandControl functions

		// Open connection
		protected COMMRESULT OpenPanel()
		{
			Trace.WriteLine("CA_JobProcessor.OpenPanel()");

			{
				lock (criticalSection)
				{
					if (!isPanelOpen)
					{
						// The channel is kept between calls and is rebuilt only after a failed
						// discovery or a session teardown has set it to null.
						if (channel == null && m_DevSession != null)
						{
							channel = new DevSessionCommunicationChannel(m_DevSession);
						}

						// The id is cleared before discovery, so a failed open never leaves the
						// previous panel's id behind.
						m_panelId = null;

						//default
						int TIMEOUT = this.TIMEOUT;
						int discoveryRetries = 8;

						// Cellular IP links are slow. They get a 60 s discovery timeout and no
						// retries instead of 12 s with 8 retries.
						if (this.CommunicationType == DEV_TYPE.IPA)
						{
							if (this.PanelSession.Settings.HowToCallID % 10 == 3)	//GPRS/Cellular
							{
								TIMEOUT = 60000;
								discoveryRetries = 0;
							}
						}

						DateTime discoveryStart = DateTime.Now;

						//discover the panel
						try
						{
							// A timeout reports DIAL_INCOMPLETE and any other error reports
							// DIAL_WONT_CONNECT. Both paths drop the channel so that the next
							// attempt starts on a fresh one.
							m_discovery = CAPanel.EndDiscover(
								CAPanel.BeginDiscover(channel, TIMEOUT, discoveryRetries, null, null));
						}
						catch (System.TimeoutException)
						{
							//Clean up
							if (channel != null)
							{
								channel.Dispose();
							}
							channel = null;
							Trace.WriteLine("CA_JobProcessor.OpenPanel():  Discover - TimeoutException " + DateTime.Now.ToString("hh:mm:ss.fff"));
							return COMMRESULT.DIAL_INCOMPLETE;
						}
						catch (Exception ex)
						{
							//Clean up
							if (channel != null)
							{
								channel.Dispose();
							}
							channel = null;
							Trace.WriteLine(ex.ToString());
							return COMMRESULT.DIAL_WONT_CONNECT;
						}
						TimeSpan discoverTime = DateTime.Now.Subtract(discoveryStart);

						panel = new CAPanel(GetDeviceType(m_discovery.Model));

						panel.SerialNumber = m_discovery.SerialNumber;

						// Do not care about odd parts
						if (m_discovery.GetVersion().CompareTo(new System.Version("1.43")) < 0)
						{
							StringBuilder allDigits = new StringBuilder();
							for (int i = 0; i < 12; i++)
							{
								if (i < m_discovery.SerialNumber.Length)
								{
									string digitString = m_discovery.SerialNumber.Substring(i, 1);
									int hexDigit;

									if (int.TryParse(digitString, NumberStyles.HexNumber, null, out hexDigit))
									{
										allDigits.Append(digitString);
									}
									else
									{
										allDigits.Append("0");
									}
								}
								else
								{
									allDigits.Append("0");
								}
							}

							panel.LongSerialNumber = Int64.Parse(allDigits.ToString(), NumberStyles.HexNumber);
						}

						Trace.WriteLine(string.Format("==========> CA_JobProcessor.OpenPanel(): Discovery elapsed time: {0}", discoverTime.TotalSeconds));

						// The timeout for later messages scales with the measured discovery time
						// and is never below 12 s. For example, a 200 ms discovery gives
						// 200*2500/91, about 5494 ms, which is raised to 12000. A 1000 ms
						// discovery gives about 27472 ms.
						TIMEOUT = EstimateTimeout((int)discoverTime.TotalMilliseconds);
						TIMEOUT = Math.Max(12000, TIMEOUT);

						Trace.WriteLine(string.Format("==========> CA_JobProcessor.OpenPanel(): Timeout for slow connections: {0}", TIMEOUT));

						// The new timeout is stored in both places, so Send() and the
						// SendDBObjConfig helpers wait equally long.
						this.TIMEOUT = TIMEOUT;
						this.SendDBObjConfig.TIMEOUT = TIMEOUT;

						// Discover the panel Id

						try
						{
							// The short sleep will keep us from going into a lockup condition on the current
							// version of NetAce.DLL. The lockup is due to lack of allowing the previous
							// thread to graceful shut down
							Thread.Sleep(1);

							// The discovered device name is the panel id unless the firmware is
							// 1.21 or later, when a separate id query replaces it. The version
							// string is read from the text after its first '_'.
							m_panelId = m_discovery.DeviceName;

							Version version = new Version(m_discovery.Version.Substring(m_discovery.Version.IndexOf("_") + 1));
							if (version.CompareTo(new Version(1, 21)) >= 0)
							{
								m_panelId = CAPanel.EndDiscoverId(
										CAPanel.BeginDiscoverId(
											channel, TIMEOUT, discoveryRetries, null, null));
							}
						}
						catch (Exception e)
						{
							Trace.WriteLine(e.ToString());
							return COMMRESULT.DIAL_WONT_CONNECT;
						}

						// The message driver is chosen by firmware version. No driver means that
						// version is not supported, and the open stops before the panel is opened.
						// isPanelOpen stays false in that case.
						IMessageDriver driver = NAceDrivers.Drivers.LoadDriver("ca.aious.nmp.drv", m_discovery.Version);
						if (driver == null)
						{
							PanelSession.Results.WrongVerificationVal = "Unsupported version: " + m_discovery.Version;

							return COMMRESULT.INVALID_PANEL_TYPE;
						}

						// The factory is kept on the processor as well as registered with the
						// panel, because every message built here comes from it.
						EventMessageFactory = driver.CreateFactory();
						panel.EventMessageFactories.Add(EventMessageFactory);

						Trace.WriteLine("CA_JobProcessor.OpenPanel()  panel.Open() ....");
						panel.Open(channel, false);

						// isPanelOpen is set only after panel.Open returns. Any exception thrown
						// before this point leaves the panel marked closed.
						isPanelOpen = true;
					}
				}

				if (isPanelOpen)
				{
					return COMMRESULT.SUCCESS;
				}
				else
				{
					return COMMRESULT.ERROR;
				}

			}
		}

		/// <summary>
		/// Using the discovery time to estimate the extended timeout.
		/// Full speed estimated timeout is 2500 milliseconds
		/// </summary>
		/// <param name="discoveryTimeout"></param>
		/// <returns></returns>
		private int EstimateTimeout(int discoveryTimeout)
		{
			double estimatedMaxTimeout = 2500D;		//the maximum tuned timeout for being able to make a complete discovery query
			double discoveryMax		= 91D;			//the maximum known time it takes to get a discovery response

			double reductionFactor = estimatedMaxTimeout / discoveryMax;

			return Math.Max(discoveryTimeout, (int)(discoveryTimeout * reductionFactor));			
		}


		private Ace.IMessageFactory EventMessageFactory { get; set; }

		#region	Command and Control (ATS7850)
		/// <summary>
		/// Order matters here: open or cloud-connect, resolve and log in, parse the job, then set
		/// time and dealer lock. After that come all READ procedures, then, if there are writes, a
		/// re-login and all non-READ procedures. Logout always runs at the end.
		/// </summary>
		public override void DoJob(IPanelJob job, JobData jobData)
		{
			base.DoJob(job, jobData);

			try
			{
				//There is no "action" set(read, delete, write) for CA events, so:
				//if this's readonly job which means procedure->action == 1(read) for all procedures
				//  then don't try to logout and log in the panel for EDS Downloader Access or Dealer Code
				//Run into read-write action for remaining procedures
				IsReadOnlyJob = false;

				// The job is read-only when every detail has action 1. An empty detail list also
				// counts as read-only.
				if (jobData.Details.Count(item => item.action != 1) == 0)
				{
					IsReadOnlyJob = true;
				}

				COMMRESULT result = COMMRESULT.ERROR;

				// COS flags are cached per job. Clearing the cache here makes the first flag
				// request of each job query the panel again.
				cosObjFlags.Clear();	//force read all Flags each time start a new job

				// A cellular IP panel that is not yet open must first be woken through the cloud
				// relay. Only after the relay answers SUCCESS is the panel opened.
				if (!isPanelOpen && CommunicationType == DEV_TYPE.IPA && job.SessionInfo.Settings.HowToCallID % 10 == 3)	//GPRS or Cellular
				{
					result = ConnectViaCloud(job.SessionInfo.Settings.PanelID.SerialNumber);
					if (result == COMMRESULT.SUCCESS)
					{
						result = OpenPanel();
					}
				}
				else
				{
					result = OpenPanel();
				}

				// A failed connection aborts the job before any login. The finally block still
				// calls LogoutPanel, which does nothing while isPanelOpen is false.
				if (result != COMMRESULT.SUCCESS)
				{
					job.Status = JOBSTATUS.FAILED;
					AbortJob();
					return;
				}

				//Resolve Panel access code and Login
				result = ResolvePanelAccount();
				// The session result is recorded and reported before the login outcome is checked,
				// so listeners also see failed logins.
				PanelSession.Results.SessionResult = result;
				OnPanelSessionStarted(PanelSession);

				//parse jobData into job.ControlPanelDataMap
				ParseJobData(job, jobData);

				m_StartTime = DateTime.Now;

				// Time, dealer lock and all transfers run only after a successful login. On any
				// other result the job ends after parsing.
				if (result == COMMRESULT.SUCCESS)
				{
					//Set Panel Time
					if (!m_AbortJob && !SetPanelTime(job))
					{
						OnSetPanelTimeFailed("Failed to set Panel Time");
					}

					SetDealerLock(job);

					//I. Handle write & read procedures
					this.m_CurrentDeviceDataMap = job.ControlPanelDataMap;
					UpdateJobProgress(0, m_CurrentDeviceDataMap.ProcedureMappedProperties.Count);

					// The first pass runs only READ procedures. A procedure whose ActionResult is
					// already set, for example by a sibling transfer, is skipped, but it still
					// advances the progress.
					foreach (IProcedureDeviceProperty proc in m_CurrentDeviceDataMap.ProcedureMappedProperties)
					{
						if (m_AbortJob)
						{
							break;
						}

						//IMPORTANT: always assume that procedures in propertymap are set READ or WRITE
						//call procedures that are "READ" only
						if (proc.Action == PROPERTYACTION.READ)
						{
							if (proc.ActionResult == ACTIONRESULT.NONE)
							{
								CallTransferProcedure(proc);
							}
							UpdateJobProgress(1, 0);
						}
					}

					//II. Handle write procedures, login and call write procedures
					if (!IsReadOnlyJob && !m_AbortJob)
					{
						//re-login with downloader/installer access when the panel is not armed
						if (!IsPanelArmed())
						{
							LogoutPanel();

							//login with downloader/installer
							result = LogIntoPanel(true);
						}

						// If the re-login fails, no write procedure runs at all.
						if (result == COMMRESULT.SUCCESS)
						{
							foreach (IProcedureDeviceProperty proc in m_CurrentDeviceDataMap.ProcedureMappedProperties)
							{
								if (m_AbortJob)
								{
									break;
								}

								//call procedures that are "Not READ"
								if (proc.Action != PROPERTYACTION.READ)
								{
									if (proc.ActionResult == ACTIONRESULT.NONE)
									{
										CallTransferProcedure(proc);
									}
									UpdateJobProgress(1, 0);
								}
							}
						}
					}

					//update stay online based on job settings..
					StayOnLine = job.SessionInfo.Settings.StayOnline;

					//Emulate evaluate and validate properties steps...
					UpdateJobProgress(50, 100);
					// The pause only paces the simulated progress steps. No panel traffic happens
					// here.
					System.Threading.Thread.Sleep(250);
					UpdateJobProgress(50, 0);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			finally
			{
				LogoutPanel();
			}
		}

		/// <summary>
		/// Sends the relay's panel-locate request and waits up to 60 s for a ping reply. Only the
		/// OK, COME_ONLINE_FOR_MOBILE, COME_ONLINE_FOR_EDS and AIO_ONLINE responses count as
		/// online.
		/// </summary>
		protected COMMRESULT ConnectViaCloud(string cloudOptions)
		{
			HexEncoding hexStringToBytes = new HexEncoding();

			//Get upload authentication from db downloaderoptions
			string code = this.OnGetDBOption("CloudAuthCode");

			//Use default auth code if not found in db
			if (String.IsNullOrEmpty(code))
			{
				code = "CLOUD_AUTH_CODE";
			}

			string cloud_options = cloudOptions; 
			// The serial number is right-padded with '0' to 16 hex characters, which gives 8 bytes
			// in the packet.
			cloud_options = cloud_options.PadRight(16, '0');

			//MemoryStream if allows writing extra bytes 
			MemoryStream dsOutput = new MemoryStream();

			//Call APIC - Panel Locate - HEADER & Length are created in OnTransmit method
			dsOutput.Write(hexStringToBytes.GetBytes("AFAF"));
			dsOutput.Write(BigEndian.GetBytes((Int16)0));			//these fields are set in OnTransmit method
			dsOutput.Write(BigEndian.GetBytes((Int16)5));			//we can set the correct length here
			dsOutput.Write(hexStringToBytes.GetBytes(cloud_options));
			// The auth code is preceded by a one-byte length and sent as ASCII, so codes longer
			// than 255 characters do not fit the length byte.
			dsOutput.WriteByte((byte)code.Length);
			dsOutput.Write(System.Text.Encoding.ASCII.GetBytes(code));

			//Calculate crc for APIC - checking from length to the cloud authentication
			dsOutput.Seek(2, SeekOrigin.Begin);
			dsOutput.Write(BigEndian.GetBytes((Int16)(dsOutput.Length + 2)));
			dsOutput.Seek(0, SeekOrigin.End);

			Crc16.Calculate(dsOutput.ToArray());

			dsOutput.Write(BigEndian.GetBytes((Int16)0));

			byte[] apic_packet = dsOutput.ToArray();

			// The trace leaves off the last code.Length+2 bytes, so the auth code and the trailing
			// field never appear in the log.
			Trace.WriteLine("CA_JobProcessor.ConnectViaCloud()  Sending connect message: " + HexEncoding.HEX.GetString(apic_packet, 0, apic_packet.Length - code.Length - 2));
			
			int dummy = 0;
			m_DevSession.Write(60000, apic_packet, 0, apic_packet.Length, ref dummy);

            DateTime now = DateTime.Now;
			PingMessage ping = PingMessage.WaitForMessage(this.m_DevSession, 60000, 5);
            Trace.WriteLine(string.Format("Elapsed time: {0}",DateTime.Now.Subtract(now)));
			if (ping == null)
			{
				Trace.WriteLine("CA_JobProcessor.ConnectViaCloud():  WaitForMessage returned no response...   NOT_ONLINE");
				return COMMRESULT.NOT_ONLINE;
			}

			// A reply whose command is not 2 is treated as an error, not as offline.
			if (ping.Command != 2)
			{
				Trace.WriteLine("CA_JobProcessor.ConnectViaCloud():  WaitForMessage returned invalid response: " + ping.Response.ToString());
				return COMMRESULT.ERROR;
			}

			Trace.WriteLine("CA_JobProcessor.ConnectViaCloud()  Ping Response: " + ping.Response.ToString());
			switch (ping.Response)
			{
				case PING_RESPONSE.OK:
				case PING_RESPONSE.COME_ONLINE_FOR_MOBILE:
				case PING_RESPONSE.COME_ONLINE_FOR_EDS:
				case PING_RESPONSE.AIO_ONLINE:
					return COMMRESULT.SUCCESS;

				case PING_RESPONSE.COME_ONLINE_FOR_ADMIN:
				default:
					return COMMRESULT.NOT_ONLINE;
			}
		}

		/// <summary>
		/// Dispatches on the procedure name. Any name not listed goes to the generic DB-object
		/// transfer, so new object procedures work without a case here.
		/// </summary>
		protected override bool CallTransferProcedure(IProcedureDeviceProperty prop)
		{
			switch (prop.ProcName)
			{
				//Event log
				case "ReadEventLog":
					return ReadEventLog(prop);

				case "TransferOutputs":
					return TransferOutputs(prop);	//Write all separately

				case "SystemOptions":
					return TransferSysParams(prop);

				//Zones, Special, Keyfobs & Pads
				case "TransferSecuredDevices":
					return TransferSecuredDevices(prop);

				case "TransferDataLinks":
					return TransferDataLinks(prop);	//interface

				case "TransferCentralStations":
					return TransferCentralStations(prop);	//monitoring stations

				case "TransferWirelessDevices":
					return TransferWirelessDevices(prop);

				case "TransferSensors":
					return TransferSensors(prop);	//zone

				case "TransferUsers":
					return TransferUsers(prop);

				case "TransferCondFilters":
					return TransferCondFilters(prop);

				case "TransferConnections":
					return TransferConnections(prop);

				case "TransferPartitions":
					return TransferPartitions(prop);

				case "TransferSystemFlags":
					return TransferSystemFlags(prop);

				case "TransferPartitionFlags":
					return TransferPartitionFlags(prop);

				case "TransferSensorFlags":
					return TransferSensorFlags(prop);	//Zone flags

				case "TransferWrldFlags":
					return TransferWrldFlags(prop);	//Wireless device flags

				case "TransferSecDevFlags":
					return TransferSecDevFlags(prop);

				case "TransferCsFlags":
					return TransferCsFlags(prop);	//Monitoring Station flags

				case "TransferAuthorityFlags":
					return TransferAuthorityFlags(prop);

				case "TransferUserFlags":
					return TransferUserFlags(prop);

				case "TransferConnFlags":
					return TransferConnFlags(prop);

				case "TransferInterfaceFlags":
					return TransferInterfaceFlags(prop);

				case "TransferOutputFlags":
					return TransferOutputFlags(prop);

				case "TransferFilterFlags":
					return TransferFilterFlags(prop);

				case "ChangeEncryptionKey":
					return ChangeEncryptionKey(prop);

				default:
					return TransferProcedureGeneric(prop);
			}
		}

		/// <summary>
		/// Removes everything up to the first '_' and parses the rest as a Version. A string
		/// without '_' is parsed whole.
		/// </summary>
		protected Version GetVersion(string ver)
		{
			ver = ver.Substring(ver.IndexOf("_") + 1);
			return new Version(ver);
		}

		// Pack record to opposite format
		protected void SetEventProperties(Ace.IMessage record, int index)
		{
			Dictionary<string, object> properties = new Dictionary<string, object>();

			properties.Add("EventId", NAceExtensions.GetProperty(record, "EventId", (int)0));
			properties.Add("LogCategory", NAceExtensions.GetProperty(record, "LogCategory", (byte)0));

			// Firmware 1.16 and later report eight partition booleans. Older firmware reports a
			// single 0-based partition number instead.
			if (GetVersion(m_discovery.Version).CompareTo(new Version("1.16")) >= 0)
			{
				properties.Add("Partitions.PartList_1", NAceExtensions.GetProperty(record, "Partitions[1]", false));
				properties.Add("Partitions.PartList_2", NAceExtensions.GetProperty(record, "Partitions[2]", false));
				properties.Add("Partitions.PartList_3", NAceExtensions.GetProperty(record, "Partitions[3]", false));
				properties.Add("Partitions.PartList_4", NAceExtensions.GetProperty(record, "Partitions[4]", false));
				properties.Add("Partitions.PartList_5", NAceExtensions.GetProperty(record, "Partitions[5]", false));
				properties.Add("Partitions.PartList_6", NAceExtensions.GetProperty(record, "Partitions[6]", false));
				properties.Add("Partitions.PartList_7", NAceExtensions.GetProperty(record, "Partitions[7]", false));
				properties.Add("Partitions.PartList_8", NAceExtensions.GetProperty(record, "Partitions[8]", false));
			}
			else
			{
				//NOTE: After Partition of eventlog behavior change 
				// the device data is no longer 1-based indexed....
				properties.Add("Partition", NAceExtensions.GetProperty(record, "Partition", (int)0));	//0-based index
			}

			properties.Add("TimeStamp", NAceExtensions.GetProperty(record, "TimeStamp", 0L));
			properties.Add("UniqId", NAceExtensions.GetProperty(record, "UniqId", (Int64)0L));

			properties.Add("PartitionName", NAceExtensions.GetProperty(record, "PartitionName", ""));
			properties.Add("SrcName", NAceExtensions.GetProperty(record, "SrcName", ""));

			// The same two locals are reused for RefId. If RefId holds none of the known object
			// names, the SrcId values are stored again for it.
			byte mu_objId = 0;
			int mu_index = 0;
			GetObjId(NAceExtensions.GetMessage(record, "SrcId"), ref mu_objId, ref mu_index);
			properties.Add("SrcId.ObjId", mu_objId);	//object source
			properties.Add("SrcId.Index", mu_index);	//index value is 0 based

			properties.Add("RefName", NAceExtensions.GetProperty(record, "RefName", ""));

			GetObjId(NAceExtensions.GetMessage(record, "RefId"), ref mu_objId, ref mu_index);
			properties.Add("RefId.ObjId", mu_objId);	//object reference
			properties.Add("RefId.Index", mu_index);	//index value is 0 based

			properties.Add("UsrName", NAceExtensions.GetProperty(record, "UsrName", ""));
			properties.Add("UsrId", NAceExtensions.GetProperty(record, "UsrId", 0));

			properties.Add("CameraTriggered", NAceExtensions.GetProperty(record, "CameraTriggered", 0));
			properties.Add("CameraFileId", NAceExtensions.GetProperty(record, "CameraFileId", (Int64)0));

			EventLogCache.Add(properties);
		}
		/// <summary>
		/// Returns the first object name found in the id message, together with its numeric class
		/// and its 0-based index. If none is found, objId and index are left unchanged.
		/// </summary>
		protected void GetObjId(Ace.IMessage record, ref byte objId, ref int index)
		{
			// Collect ObjId & Index value
			string[] objNames = new string[] {
				"SN", "PART", "WRLD", "BC", "USER", "OUT", "CFLT", "UG", "SYS", "SES", "CS", "EV", "DL", "CONN", "AUDIO", "SECDEV", "HA", "ZW", "ZB", "DEVS" 
			};

			// Each number pairs with the name at the same position in objNames, so both arrays must be
			// edited together.
			byte[] objClasses = new byte[] {
				1, 2, 3, 4, 6, 7, 8, 9, 10, 14, 15, 16, 17, 21, 33, 34, 36, 37, 38, 100
			};

			for (int i = 0; i < objNames.Length; i++)
			{
				object indexValue = NAceExtensions.GetProperty(record, objNames[i]);
				if (indexValue != null)
				{
					objId = objClasses[i];
					index = Convert.ToInt32(indexValue);	//index is 0-based
					return;
				}
			}
		}

		/// <summary>
		/// Since our device data map for event logs is not 1 based,
		/// We need to make sure the index property(s) index 
		/// is always 0 based.
		/// </summary>
		/// <param name="propID"></param>
		/// <returns></returns>
		private int ReturnIndex(string propID)
		{
			string slicedIndex = "";
			int startPos, endPos, returnedInt = 0;
			//Matches are in the form of : ".60(n)"

			startPos = propID.IndexOf(".60(");
			startPos += 4; //Adjust for the position of the starting paren

			endPos = propID.IndexOf(")", startPos) - startPos;

			if (endPos > 0)
			{
				slicedIndex = propID.Substring(startPos, endPos);
			}

			if (slicedIndex.Length < 1)
			{
				return 0;
			}

			if (Int32.TryParse(slicedIndex, out returnedInt))
			{
				return returnedInt;
			}

			return 0;
		}

		/// <summary>
		/// Reads all event properties from panel for event log viewer.
		/// Always read all log to cache, then get on any request.
		/// Testing shows CA panels stores event id from 0(oldest) to < 1000(all log has 1000 events max) then restart at 0.
		/// Event id starts with 0 every time panel starts.
		/// NetACE Event Log didn't verify if event id is not 0-based or unique during intialization period after panel restarted.
		/// Event parse code(NetAce.dll) always read 64 events max each time.
		/// </summary>
		/// <param name="prop"></param>
		/// <returns></returns>
		protected bool ReadEventLog(IProcedureDeviceProperty prop)
		{
			IMessage open = null;
			IMessage close = null;
			IMessage response = null;
			IMessage read = null;

			if (EventLogCache == null)
			{
				EventLogCache = new List<Dictionary<string, object>>();	//init the cache

				Version strver = GetVersion(m_discovery.Version);

				int eventLogNumber = 20;
				int maxEventLog = 1000;

				// Progress is counted as 20 units per event across 1000 events, and each read adds
				// 20.
				UpdateJobProgress(0, maxEventLog * eventLogNumber);

				// Firmware 1.50 and later needs the filtered open with categories 0 through 5 all
				// set, so that every category is returned.
				if (strver.CompareTo(new Version("1.50")) >= 0)
				{
					open = EventMessageFactory.CreateMessage("logOpenWithFilter");

					// Request all categories
					for (int i = 0; i < 6; i++)
					{
						open.SetProperty("FilterList", i, true);
					}
				}
				else
				{
					open = EventMessageFactory.CreateMessage("logOpen");
				}

				response = Send(open);

				read = EventMessageFactory.CreateMessage("logRead");
				read.SetProperty("LogReadDir", 0, "NEWEST");

				try
				{
					response = Send(read);

					SetEventProperties(response, 0);

					UpdateJobProgress(eventLogNumber, 0);

					// After the first null response, no more reads are sent. The loop then only
					// advances progress up to 1000, so the log is always closed after a fixed
					// number of steps.
					bool bretrieved = false; //set to true if no record comes from panel

					for (int i = 1; i < maxEventLog; i++)	// 0 based index here
					{
						//read the next event record
						if (!bretrieved)
						{
							read = EventMessageFactory.CreateMessage("logRead");
							read.SetProperty("LogReadDir", 0, "OLDER");

							response = Send(read);
						}

						UpdateJobProgress(eventLogNumber, 0);

						if (response == null)
						{
							bretrieved = true;
						}

						//for panel reports 'E_NMP_RANGE_CHECK' before reading 1000 events
						//if response is null, the router "can't get eventlog -> record" 
						//or parse fails returning "can't get record->properties"
						//do not break if some error, continue to read each event
						if (response != null)
						{
							SetEventProperties(response, i);
						}
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine("Error in CA_JobProcessor.ReadEventLog(): " + ex.Message);
				}

				// Close
				close = EventMessageFactory.CreateMessage("logClose");
				response = Send(close);
			}

			try
			{
				int eventindex = 0;
				eventindex = ReturnIndex(prop.ID);

				if (eventindex < EventLogCache.Count)
				{
					Dictionary<string, object> value = EventLogCache[eventindex];	//get requested event log

					//Get sibling properties in current deviceLogProperties tree only, because system parameters total 500+ properties in tree
					DmapSiblings siblings = this.m_CurrentDeviceDataMap.DeviceMapDefinition.GetSiblings(prop.ID);
					// Only siblings of the requested property are filled, which avoids walking the
					// full device map. The first cache key that a property name ends with wins.
					foreach (IProcedureDeviceProperty p in GetAllSiblingDmapProperties(siblings).Values)
					{
						foreach (var propKvp in value)
						{
							if (p.Name.EndsWith(propKvp.Key))
							{
								p.Value = CDataFormats.CastValue(propKvp.Value, p.DeviceMapProperty.Attributes, p.DeviceMapProperty.DataType, p.DeviceMapProperty.ExternalDataType);
								p.ActionResult = ACTIONRESULT.SUCCESS;
								break;
							}
						}

						// This fallback applies to old-format records that hold a single partition
						// number. A PartList_n entry becomes true only when its name ends with
						// that number.
						if ((p.ActionResult != ACTIONRESULT.SUCCESS) && p.Name.Contains(".Partitions.PartList_"))
						{
							int partition = (int)value["Partition"];

							if (p.Name.EndsWith(partition.ToString()))
							{
								p.Value = true;
							}
							else
							{
								p.Value = false;
							}

							p.ActionResult = ACTIONRESULT.SUCCESS;
						}
					}
				}
				//sometimes, user will enter a read request for an event that isn't in the
				//log set - like if the log only has 500 events.  When this happens
				//we return default values.
				else
				{
					switch (prop.ProcPropertyName)
					{
						case "EventId":
						case "LogCategory":
							prop.Value = (byte)0;
							break;
						case "Partition":
							prop.Value = 0;
							break;
						case "Partitions":
							prop.Value = false;
							break;
						case "TimeStamp":
							prop.Value = DateTools.ConvertToNullDateTime();
							break;
						case "UniqId":
							prop.Value = (long)0;
							break;
						case "PartitionName":
						case "SrcName":
						case "RefName":
						case "UsrName":
							prop.Value = "";
							break;
						case "UsrId":
						case "Index":
							prop.Value = 0;
							break;
						case "ObjId":
							prop.Value = (byte)1;
							break;
						case "CameraTriggered":
							prop.Value = (byte)0;
							break;
						case "CameraFileId":
							prop.Value = 0;
							break;
					}
				}
				prop.ActionResult = ACTIONRESULT.SUCCESS;

			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			// Always returns true. Per-property results are carried in ActionResult.
			return true;
		}

		#endregion

		#region	DBObjConfig procedures

		/// <summary>
		/// Skip refreshing dbObjList if it's not changed after calling INSERT/DELETE
		/// </summary>
		/// <param name="prop"></param>
		/// <param name="objConfig"></param>
		/// <returns></returns>
		private bool TransferDBObjConfigBase(IProcedureDeviceProperty prop, DBObjConfigGeneric objConfig)
		{
			DmapSiblings siblings = this.m_CurrentDeviceDataMap.DeviceMapDefinition.GetSiblings(prop.ID);

			objConfig.DmapProperties = GetAllSiblingDmapProperties(siblings);
			if (!objConfig.DmapProperties.ContainsKey(prop.ID))
			{
				objConfig.DmapProperties.Add(prop.ID, prop);
			}

			objConfig.CurrentDeviceDataMap = m_CurrentDeviceDataMap;

			//check if need to query from panel
			bool needProcess = true;
			if (objConfig.DBObjList != null)
			{
				// DBObjList slot 0 is not an object: object N is stored at N+1. An index past the
				// end counts as absent, just like a false slot.
				if (objConfig.DBObjList.Length <= objConfig.Index + 1 || !objConfig.DBObjList[objConfig.Index + 1])
				{
					needProcess = false;
				}
			}

			if (prop.Action == PROPERTYACTION.READ)
			{
				if (needProcess)
				{
					this.SendDBObjConfig.Select(EventMessageFactory, panel, objConfig);
				}
				else
				{
					// An absent object is reported with the same fault an actual select would
					// return, without sending one.
					objConfig.LastException = new CAFaultException(
							string.Format("The dbObjList returned a fault code (E_NMP_NO_OBJECT) for object '{0}({1})'.", objConfig.ClassName, objConfig.Index), 1073741828);
					objConfig.UpdateActionResult();
				}
			}
			else
			{
				objConfig.ParseDmapProperties(objConfig.DmapProperties);	//assign values from dmap properties first

				if (objConfig.IsDelete)	//delete config
				{
					this.SendDBObjConfig.Delete(EventMessageFactory, panel, objConfig);
				}
				else
				{
					// The panel's record first, so that the fields the job does not write keep its values.
					if (needProcess)
					{
						this.SendDBObjConfig.Select(EventMessageFactory, panel, objConfig);
					}
					this.SendDBObjConfig.Insert(EventMessageFactory, panel, objConfig);
				}

				// The cached list is updated only on a non-fault reply. Later reads in the same
				// job then see inserts as present and deletes as absent.
				if (objConfig.DBObjList != null && objConfig.Response != null && !objConfig.Response.Info.Id.Equals("fault"))
				{
					objConfig.DBObjList[objConfig.Index + 1] = !objConfig.IsDelete;
				}

				//after delete/insert
				if (objConfig.Response != null && !objConfig.Response.Info.Id.Equals("fault"))
				{
					this.SendDBObjConfig.Select(EventMessageFactory, panel, objConfig);
				}
				else if (objConfig.LastException != null && objConfig.LastException.Message.Contains("_NO_OBJECT"))
				{
					//delete zero for remote zone setting, then query return E_NMP_NO_OBJECT every time after load job file
					//call select to get some initial value for properties related to zone
					this.SendDBObjConfig.Select(EventMessageFactory, panel, objConfig);
				}
			}

			objConfig.SaveToDmapProperties(objConfig.DmapProperties);

			// Only the first failure message is kept. Later failures do not overwrite it.
			if (objConfig.ActionResult != ACTIONRESULT.SUCCESS && string.IsNullOrWhiteSpace(PanelSession.Results.WrongVerificationVal) && objConfig.LastException != null)
			{
				PanelSession.Results.WrongVerificationVal = objConfig.LastException.Message;
			}

			return objConfig.ActionResult == ACTIONRESULT.SUCCESS;
		}

		/// <summary>
		/// NOTE: the dbObjIndex must be the last index in property name: xxx(1).xxx(2).[xxx(3)].xxx
		/// NOTE: the wrong property mapping file will cause exception when parse index in TransferDBObjConfigBase()
		/// </summary>
		protected bool TransferProcedureGeneric(IProcedureDeviceProperty prop)
		{
			//get index(0 based) from array property (can pass first index outside)
			int dbObjIndex = GetIndexValue(prop.ID, -1);
			if (dbObjIndex < 0)
			{
				dbObjIndex = 0;
			}

			DBObjConfigGeneric objConfig = new DBObjConfigGeneric(dbObjIndex, prop.DeviceMapProperty.MessageDef.Name, prop.DeviceMapProperty.MessageDef.Index);

			try
			{
				// If the message index does not parse as an ObjClass, or the panel gives no list,
				// no DBObjList is set. Every operation is then sent to the panel without the
				// presence check.
				ObjClass objClass = (ObjClass)Enum.Parse(typeof(ObjClass), prop.DeviceMapProperty.MessageDef.Index);
				GetDBObjList(objClass);
				objConfig.DBObjList = DbObjList[objClass];
			}
			catch (Exception)
			{
			}

			return TransferDBObjConfigBase(prop, objConfig);
		}

		/// <summary>
		/// get sibling properties from current device map
		/// </summary>
		/// <param name="siblings"></param>
		/// <returns></returns>
		private Dictionary<string, IProcedureDeviceProperty> GetAllSiblingDmapProperties(DmapSiblings siblings)
		{
			Dictionary<string, IProcedureDeviceProperty> dmapProperties = new Dictionary<string, IProcedureDeviceProperty>();
			if (siblings != null)
			{
				foreach (string id in siblings)
				{
					IProcedureDeviceProperty prop = (IProcedureDeviceProperty)m_CurrentDeviceDataMap.Properties[id];
					if (prop != null)
					{
						dmapProperties.Add(prop.ID, prop);
					}
				}
			}

			return dmapProperties;
		}

		protected bool TransferOutputs(IProcedureDeviceProperty prop)
		{
			this.GetDBObjList(ObjClass.OUT);

			DBObjConfigOut objConfig = new DBObjConfigOut(GetIndexValue(prop.ID, -1));
			objConfig.DBObjList = DbObjList[ObjClass.OUT];

			return TransferDBObjConfigBase(prop, objConfig);
		}

		protected bool TransferDataLinks(IProcedureDeviceProperty prop)
		{
			DBObjConfigDL objConfig = new DBObjConfigDL(GetIndexValue(prop.ID, -1));

			return TransferDBObjConfigBase(prop, objConfig);
		}

		protected bool TransferSensors(IProcedureDeviceProperty prop)
		{
			this.GetDBObjList(ObjClass.SN);

			DBObjConfigSN objConfig = new DBObjConfigSN(GetIndexValue(prop.ID, -1));
			objConfig.DBObjList = DbObjList[ObjClass.SN];

			return TransferDBObjConfigBase(prop, objConfig);
		}

		protected bool TransferSecuredDevices(IProcedureDeviceProperty prop)
		{
			this.GetDBObjList(ObjClass.SECDEV);

			DBObjConfigSecDev objConfig = new DBObjConfigSecDev(GetIndexValue(prop.ID, -1));
			objConfig.DBObjList = DbObjList[ObjClass.SECDEV];

			return TransferDBObjConfigBase(prop, objConfig);
		}

		protected bool TransferUsers(IProcedureDeviceProperty prop)
		{
			this.GetDBObjList(ObjClass.USER);

			DBObjConfigUser objConfig = new DBObjConfigUser(GetIndexValue(prop.ID, -1));
			objConfig.DBObjList = DbObjList[ObjClass.USER];

			return TransferDBObjConfigBase(prop, objConfig);
		}

		protected bool TransferCondFilters(IProcedureDeviceProperty prop)
		{
			this.GetDBObjList(ObjClass.CFLT);

			DBObjConfigFilter objConfig = new DBObjConfigFilter(GetIndexValue(prop.ID, -1));
			objConfig.DBObjList = DbObjList[ObjClass.CFLT];

			return TransferDBObjConfigBase(prop, objConfig);
		}

        /// <summary>
        /// get system settings
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
		protected bool TransferSysParams(IProcedureDeviceProperty prop)
		{
			DBObjConfigSystem objConfig = new DBObjConfigSystem();

			//get account number for EDS internal display from alias mapped location
			tAlias alias = m_CurrentDeviceDataMap.DeviceMapDefinition.Aliases[PROPERTY_ALIAS.PANEL_ACCT_NUMBER];

			DmapSiblings siblings = this.m_CurrentDeviceDataMap.DeviceMapDefinition.GetSiblings(prop.ID);

			objConfig.DmapProperties = GetAllSiblingDmapProperties(siblings);
			if (!objConfig.DmapProperties.ContainsKey(prop.ID))
			{
				objConfig.DmapProperties.Add(prop.ID, prop);
			}

			objConfig.CurrentDeviceDataMap = m_CurrentDeviceDataMap;

			Hashtable propValues = new Hashtable();
			foreach (IProcedureDeviceProperty p in objConfig.DmapProperties.Values)
			{
				propValues.Add(p.ID, p.Value);
			}

			//no need to write values in UI - save all properties with panel values and default values 
			//so not to break factordialtest txt file content (eg. ProjectNetwork missing prop value issue)

			//item 4: bug fix - ignore deletion/default for NONE(PropertyAction.Read)
			if (prop.Action != PROPERTYACTION.READ)
			{
				objConfig.EnsureAllPropertiesAreSaved = true;
			}

			this.SendDBObjConfig.Select(EventMessageFactory, panel, objConfig);

			if (prop.Action != PROPERTYACTION.READ)
			{
					objConfig.ParseDmapProperties(objConfig.DmapProperties);	//assign values from dmap properties first
					objConfig.SaveToDmapProperties(objConfig.DmapProperties);	//save all parsed values to factorDialPropertyStore that is not defined in js mapping file

					foreach (object key in propValues.Keys)
					{
                        objConfig.DmapProperties[key.ToString()].Value = propValues[key];
					}

					this.SendDBObjConfig.Insert(EventMessageFactory, panel, objConfig);

					if (objConfig.ActionResult == 0)
					{
						//after insert..
						this.SendDBObjConfig.Select(EventMessageFactory, panel, objConfig);
					}
					else
					{
                        PanelSession.Results.WrongVerificationVal = (objConfig.LastException == null) ? "" : objConfig.LastException.Message;
					}
			}

			objConfig.SaveToDmapProperties(objConfig.DmapProperties);

			//update account number for EDS internal
			if (alias != null)
			{
				string id = m_CurrentDeviceDataMap.DeviceMapDefinition.ExternalProperties.FindByName(alias.Field).FullID;
				if (objConfig.DmapProperties.ContainsKey(id))
				{
					string panelAcctNumber = Convert.ToString(objConfig.DmapProperties[id].Value);
					if (PanelSession.Settings.PanelID.AccountNumber != panelAcctNumber)
					{
						PanelSession.Results.PanelID.AccountNumber = panelAcctNumber;
					}
				}
			}

			return true;
		}

		protected bool TransferCentralStations(IProcedureDeviceProperty prop)
		{
			DBObjConfigCS objConfig = new DBObjConfigCS(GetIndexValue(prop.ID, -1));

			return TransferDBObjConfigBase(prop, objConfig);
		}

		/// <summary>
		/// Asks the panel for a class's object list once per processor lifetime, retrying up to 8
		/// more times on null. If the panel still gives no list, nothing is cached, and callers
		/// that index DbObjList directly will throw.
		/// </summary>
		private void GetDBObjList(ObjClass cls)
		{
			//1. get dbObjList
			if (!DbObjList.ContainsKey(cls))
			{
				Trace.WriteLine(string.Format("Getting DBObjList from panel for ObjClass [{0}] ...", cls));

				bool[] list = NAceExtensions.GetDBObjList(panel, cls);	//returns null if the cls does not exist

                //A GetDBObjList fails sometimes during a transfer.  When
				//this happens, buried objects are missed in the transfer
				//and not recognized on the panel until a re-start.  For this
				//reason, we will retry on the query up to 8 times in sequence
				//to insure that the operation passes.
				int retryAttempts = 0;
				while (list == null && retryAttempts < 8)
				{
					retryAttempts++;
					Trace.WriteLine("ERROR:  >>>>>>>>>>>>  GetDBObjList FAILED...  Retrying... >>>>>>>>>>>>>");

					Trace.WriteLine(string.Format("Getting DBObjList from panel for ObjClass [{0}]  RETRY {1}...", cls, retryAttempts));

					list = NAceExtensions.GetDBObjList(panel, cls);	//returns null if the cls does not exist
				}

				if (list != null)
				{
					DbObjList.Add(cls, list);
				}
			}
		}

		protected bool TransferWirelessDevices(IProcedureDeviceProperty prop)
		{
			this.GetDBObjList(ObjClass.WRLD);

			DBObjConfigWrld objConfig = new DBObjConfigWrld(GetIndexValue(prop.ID, -1));
			objConfig.DBObjList = DbObjList[ObjClass.WRLD];

			return TransferDBObjConfigBase(prop, objConfig);
		}

		protected bool TransferConnections(IProcedureDeviceProperty prop)
		{
			DBObjConfigConn objConfig = new DBObjConfigConn(GetIndexValue(prop.ID, -1));

			return TransferDBObjConfigBase(prop, objConfig);
		}

		protected bool TransferPartitions(IProcedureDeviceProperty prop)
		{
			DBObjConfigPartition objConfig = new DBObjConfigPartition(GetIndexValue(prop.ID, -1));

			return TransferDBObjConfigBase(prop, objConfig);
		}

		protected bool SetDealerLock(IPanelJob job)
		{
			//Copy settings to session settings
			PanelSession.Settings.SetDealerLock = job.SessionInfo.Settings.SetDealerLock;
			PanelSession.Settings.DealerLockSetting = job.SessionInfo.Settings.DealerLockSetting;

			// A command-control handle of 0 or less means the panel refused. The lock is then not
			// set and false is returned. The handle is destroyed after use.
			if (PanelSession.Settings.SetDealerLock)
			{
				bool[] selectypes = { true, true };	//always use a dealer code
				int control = NAceExtensions.CCCreate(panel, CmdCtrlType.DEALERLOCK, selectypes);
				if (control <= 0)
				{
					return false;
				}

				Trace.WriteLine("------------------------------");
				Trace.WriteLine(string.Format("CA_JobProcessor.SetDealerLock(): Setting Dealer Lock to: {0}", PanelSession.Settings.DealerLockSetting.ToString()));
				Trace.WriteLine("------------------------------");

				NAceExtensions.SetDealerLock(panel, control, PanelSession.Settings.DealerLockSetting);
				NAceExtensions.CCDestroy(panel, control);
			}

			return true;
		}

		protected bool SetPanelTime(IPanelJob job)
		{
			PanelSession.Settings.SetCurrentTime = job.SessionInfo.Settings.SetCurrentTime;
            if (PanelSession.Settings.SetCurrentTime)
            {
			    // Uses the same handle rules as SetDealerLock. The returned result is the panel's
			    // set-time outcome.
			    int control = NAceExtensions.CCCreate(panel, CmdCtrlType.TIME_DATE_CTRL, new bool[] { true, true });
			    if (control <= 0)
			    {
				    return false;
			    }

			    Trace.WriteLine("------------------------------");
			    Trace.WriteLine("CA_JobProcessor.SetPanelTime(): Setting panel time to: " + DateTime.UtcNow.ToString("R"));
			    Trace.WriteLine("------------------------------");

			    bool results = NAceExtensions.SetPanelTime(panel, control);

			    NAceExtensions.CCDestroy(panel, control);

			    return results;
            }

			return true;
		}

		#endregion	//DBObjConfig procedures

		#region Panel COS done flags

		protected bool TransferSystemFlags(IProcedureDeviceProperty prop)
		{
			//always use 0 for system
			return TransferDiagFlags(prop, ObjClass.SYS);
		}

		protected bool TransferPartitionFlags(IProcedureDeviceProperty prop)
		{
			return TransferDiagFlags(prop, ObjClass.PART);
		}

		protected bool TransferSensorFlags(IProcedureDeviceProperty prop)
		{
			return TransferDiagFlags(prop, ObjClass.SN);
		}

		protected bool TransferWrldFlags(IProcedureDeviceProperty prop)
		{
			return TransferDiagFlags(prop, ObjClass.WRLD);
		}

		protected bool TransferSecDevFlags(IProcedureDeviceProperty prop)
		{
			return TransferDiagFlags(prop, ObjClass.SECDEV);
		}

		protected bool TransferCsFlags(IProcedureDeviceProperty prop)
		{
			return TransferDiagFlags(prop, ObjClass.CS);
		}

		protected bool TransferAuthorityFlags(IProcedureDeviceProperty prop)
		{
			return TransferDiagFlags(prop, ObjClass.UG);
		}

		protected bool TransferUserFlags(IProcedureDeviceProperty prop)
		{
			return TransferDiagFlags(prop, ObjClass.USER);
		}

		protected bool TransferConnFlags(IProcedureDeviceProperty prop)
		{
			return TransferDiagFlags(prop, ObjClass.CONN);
		}

		protected bool TransferInterfaceFlags(IProcedureDeviceProperty prop)
		{
			return TransferDiagFlags(prop, ObjClass.DL);
		}

		protected bool TransferOutputFlags(IProcedureDeviceProperty prop)
		{
			return TransferDiagFlags(prop, ObjClass.OUT);
		}

		protected bool TransferFilterFlags(IProcedureDeviceProperty prop)
		{
			return TransferDiagFlags(prop, ObjClass.CFLT);
		}

		/// <summary>
		/// The last segment of the id after '.' is the flag number. Missing objects and
		/// out-of-range flag numbers read as false. This always succeeds.
		/// </summary>
		protected bool TransferDiagFlags(IProcedureDeviceProperty prop, ObjClass ObjId)
		{
			int dbObjIndex = GetIndexValue(prop.ID, 0);	//set first index to 0
			int dataIndex = Convert.ToInt32(prop.ID.Substring(prop.ID.LastIndexOf(".") + 1));

			if (ObjId == ObjClass.SYS)	//index is always 0 for panel
			{
				dbObjIndex = 0;
			}

			bool[] flags = TransferDiagFlags(ObjId, dbObjIndex);
			if (flags != null && flags.Length > dataIndex)
			{
				prop.Value = flags[dataIndex];
			}
			else
			{
				prop.Value = false;
			}

			prop.ActionResult = 0;
			return true;
		}

		/// <summary>
		/// Returns a list of COS flags based upon the requested ObjClass
		/// and sub index (if supplied).
		/// </summary>
		/// <param name="ObjId"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		protected bool[] TransferDiagFlags(ObjClass ObjId, int index)
		{
			//NOTE: always index 0 in diagflag property name
			if (ObjId == ObjClass.SYS)
			{
				index = 0;
			}

			Dictionary<int, bool[]> flags = null;
			if (cosObjFlags.ContainsKey(ObjId))
			{
				flags = cosObjFlags[ObjId];
			}
			else
			{
				flags = new Dictionary<int, bool[]>();
			}

			//flags based on index will be cleared when job starts
			if (!flags.ContainsKey(index))
			{
				//It is important that we request the dbObjList from the panel, if we don't do this
				//we will not detect newly installed or activated equipment until after the panel was
				//restarted or a new job was run.
				GetDBObjList(ObjId);

				//Start a new COS session...
				NAceExtensions.Send(panel, NAceExtensions.CreateMessage(panel, "cosStart"));

				if (DbObjList.ContainsKey(ObjId))
				{
					UpdateJobProgress(0, DbObjList[ObjId].Length);

					// Objects run from 0 to Length-2, because DBObjList is offset by one.
					for (int i = 0; i < (DbObjList[ObjId].Length - 1); i++)
					{
						//NOTE: handle fake COS
						if (DbObjList[ObjId][i + 1])
						{
							GetCosObjectFlags(ObjId, i, ref flags);
						}
						else
						{
							flags.Add(i, new bool[0]);
						}

						UpdateJobProgress(1, 0);
					}
				}

				//Stop the COS session...
				NAceExtensions.Send(panel, NAceExtensions.CreateMessage(panel, "cosStop"));

				if (cosObjFlags.ContainsKey(ObjId))
				{
					cosObjFlags[ObjId] = flags;
				}
				else
				{
					cosObjFlags.Add(ObjId, flags);
				}
			}

			if (!flags.ContainsKey(index))
			{
				return null;
			}

			return flags[index];
		}

		/// <summary>
		/// Updates a flag array with the COS results of a cosGetObjectFlags
		/// request based upon the ObjClass and index supplied.
		/// </summary>
		/// <param name="ObjId"></param>
		/// <param name="index"></param>
		/// <param name="flags"></param>
		protected void GetCosObjectFlags(ObjClass ObjId, int index, ref Dictionary<int, bool[]> flags)
		{
			Trace.WriteLine(string.Format("Reading CosObjectFlags for '{0}' index {1}", ObjId, index));

			IMessage ObjectFlags = NAceExtensions.CreateMessage(panel, "cosGetObjectFlags");

			//index is 0-based
			ObjectFlags.SetProperty(ObjId.ToString(), 0, index + 1);

			IMessage Response = NAceExtensions.Send(panel, ObjectFlags);

			if (flags.ContainsKey(index))
			{
				flags.Remove(index);
			}

			if (Response == null)
			{
				Trace.WriteLine(string.Format("**** FAILED to get CosObjectFlags for '{0}' index {1}", ObjId, index));
				flags.Add(index, new bool[0]);
				return;
			}

			string values = Response.Info.Properties[ObjId.ToString()].Attributes["multiplicity"];
			string[] valuePairs = values.Split(
				new char[] { ':' },
				StringSplitOptions.RemoveEmptyEntries);

			int startIndex = Convert.ToInt32(valuePairs[0]);
			int endIndex = Convert.ToInt32(valuePairs[valuePairs.Length - 1]);

			flags.Add(index, new bool[endIndex + 1]);

			for (int i = 0; i <= endIndex; i++)
			{
				flags[index][i] = (bool)Response.GetProperty(ObjId.ToString(), i, null);
			}
		}


		#endregion	//Panel COS flags

		#region	Message Helpers

		/// <summary>
		/// Selects the message by action. Reads use the read message. An empty write value means
		/// delete. A write inside a container uses the container's message name.
		/// </summary>
		protected string GetMessageDefMessageId(IProcedureDeviceProperty prop, out bool isWriting, out bool hasContainer)
		{
			isWriting = false;
			hasContainer = false;

			if (prop.Action == PROPERTYACTION.READ)
			{
				return prop.DeviceMapProperty.MessageDef.Read;
			}
			else
			{
				//check value 
				if (string.IsNullOrEmpty(prop.StringValue))
				{
					return prop.DeviceMapProperty.MessageDef.Delete;
				}
				else
				{
					isWriting = true;

					hasContainer = !string.IsNullOrEmpty(prop.DeviceMapProperty.MessageDef.Container);

					if (hasContainer)
					{
						//write use name
						return prop.DeviceMapProperty.MessageDef.Name;
					}
					else
					{
						return prop.DeviceMapProperty.MessageDef.Write;
					}
				}
			}
		}

		/// <summary>
		/// Recurses into sub-messages with dotted keys. Non-static multiplicity is expanded into
		/// name(i) entries using the bounds as written. Static properties are stored once.
		/// </summary>
		protected Dictionary<string, object> GetAllSimpleProperties(Ace.IMessage message)
		{
			Dictionary<string, object> properties = new Dictionary<string, object>();	//corresponding to DataFormats.GetAllSimpleProperties

			if (message == null || message.Info == null || message.Info.Properties == null)
			{
				return null;
			}

			foreach (IPropertyInfo mi in message.Info.Properties)
			{
				object value = message.GetProperty(mi.Id, 0, null);		//use 0-based index for external properties
				if (value is Ace.IMessage)
				{
					Dictionary<string, object> subProperties = GetAllSimpleProperties(value as IMessage);
					foreach (string key in subProperties.Keys)
					{
						properties.Add(mi.Id + "." + key, subProperties[key]);
					}

					continue;
				}

				string multiplicity = mi.Attributes["multiplicity"];
				string nullable = mi.Attributes["nullable"];

				string[] valuePairs = multiplicity.Split(
					new char[] { ':' },
					StringSplitOptions.RemoveEmptyEntries);

				int startIndex = 0;
				int endIndex = 0;

				//handle multiplicity for leaf property
				if (multiplicity != "static")
				{
					//indexes are not 0 based!!! and item may not be included in file listing 
					//eg LogCategory(Static[x]:x)
					//NOTE: all of the multiplicity are 1 based in process xml file
					//	otherwise trailer code can not parse it correctly

					startIndex = Convert.ToInt32(valuePairs[0]);
					endIndex = Convert.ToInt32(valuePairs[valuePairs.Length - 1]);
					for (int i = startIndex; i <= endIndex; i++)
					{
						properties.Add(string.Format("{0}({1})", mi.Id, i), message.GetProperty(mi.Id, i, null));
					}
				}
				else
				{
					properties.Add(mi.Id, value);
				}
			}

			return properties;
		}

		//NAce setproperty does not handle multiple levelcorrectly
		protected bool SetMessageProperty(IMessage message, IProcedureDeviceProperty prop)
		{
			if (message == null || message.Info == null || message.Info.Properties == null)
			{
				return false;
			}

			//If there is only 1 property in the message with the given name
			//just update this property.
			if (message.Info.Properties.Count(item => item.Id == prop.DeviceMapProperty.ProcPropertyName) == 1)
			{
				IPropertyInfo mi = message.Info.Properties.FirstOrDefault(item => item.Id == prop.DeviceMapProperty.ProcPropertyName);

				string multiplicity = mi.Attributes["multiplicity"];
				string nullable = mi.Attributes["nullable"];

				string[] valuePairs = multiplicity.Split(
					new char[] { ':' },
					StringSplitOptions.RemoveEmptyEntries);

				int startIndex = 0;
				int endIndex = 0;
				int index = 0;

				//handle multiplicity for leaf property
				if (multiplicity != "static")
				{
					startIndex = Convert.ToInt32(valuePairs[0]);
					endIndex = Convert.ToInt32(valuePairs[valuePairs.Length - 1]);
					index = Convert.ToInt32(prop.DeviceMapProperty.ProcPropertyIndex);
				}

				//NOTE: use the current panel value to deduce the target data type, to overcome the wrong casting(DataFormats.GetInteger) e.g. TIME_ZONE	
				Object defaultValue = message.GetProperty(prop.DeviceMapProperty.ProcPropertyName, index, null);
				string type = GetDataType(defaultValue);

				object value = CDataFormats.CastValue(prop.Value, prop.DeviceMapProperty.Attributes, prop.DataType, type);
				message.SetProperty(prop.DeviceMapProperty.ProcPropertyName, index, value);

				return true;
			}

			//Otherwise search through each cild IMessage for the 
			//node that has the target property.

			foreach (IPropertyInfo mi in message.Info.Properties)
			{
				object value = message.GetProperty(mi.Id, 0, null);		//use 0-based index for external properties
				if (value is Ace.IMessage)
				{
					if (SetMessageProperty(value as IMessage, prop))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Maps a CLR value to the type names that CDataFormats.CastValue takes. All integer widths
		/// up to 32 bits map to "int". Any other type gives an "INVALID DATATYPE" string.
		/// </summary>
		protected string GetDataType(Object val)
		{
			if (val != null)
			{
				if (val is bool)
				{
					return "boolean";
				}
				else if (val is DateTime)
				{
					return "dateTime";
				}
				else if (val is float)
				{
					return "float";
				}
				else if (val is string)
				{
					return "string";
				}
				else if (val is Byte)
				{
					return "unsignedByte";
				}
				else if (val is Int32)
				{
					return "int";
				}
				else if (val is UInt32)
				{
					return "int";
				}
				else if (val is Int16)
				{
					return "int";
				}
				else if (val is UInt16)
				{
					return "int";
				}
				else if (val is DBNull)
				{
					return "null";
				}
				else if (val is Int64)
				{
					return "long";
				}
				else if (val is UInt64)
				{
					return "long";
				}
				else
				{
					return "INVALID DATATYPE : " + val.GetType().ToString();
				}
			}
			else
			{
				return "INVALID DATATYPE : (null)";
			}
		}

		/// <summary>
		/// Prop is the device property.  Get the panel value out of the IMessage, round it off
		/// to the Attributes type, and set the prop value and action result.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="prop"></param>
		/// <param name="setActionResult"></param>
		/// <param name="actionResult"></param>
		/// <returns></returns>
		protected bool GetMessageProperty(
			IMessage message,
			IProcedureDeviceProperty prop, bool setActionResult, int actionResult)
		{
			try
			{
				bool bFound = true;

				if (message != null)
				{
					IPropertyInfo mi = message.Info.Properties.FirstOrDefault(item => item.Id == prop.DeviceMapProperty.ProcPropertyName);

					//If there is only 1 item with that name it must be there
					//we do not need to search any deeper than this.
					bFound = message.Info.Properties.Count(item => item.Id == prop.DeviceMapProperty.ProcPropertyName) == 1;

					if (bFound)
					{
						string multiplicity = mi.Attributes["multiplicity"];
						string nullable = mi.Attributes["nullable"];

						string[] valuePairs = multiplicity.Split(
							new char[] { ':' },
							StringSplitOptions.RemoveEmptyEntries);

						object value = null;
						int index = 0;

						//handle multiplicity for leaf property
						if (multiplicity != "static")
						{
							index = Convert.ToInt32(prop.DeviceMapProperty.ProcPropertyIndex);
						}

						value = message.GetProperty(prop.DeviceMapProperty.ProcPropertyName, index, null);

						prop.Value = CDataFormats.CastValue(value, prop.DeviceMapProperty.Attributes, prop.DeviceMapProperty.DataType, prop.DeviceMapProperty.ExternalDataType);
					}
					else
					{
						//Search through the IMessages for the name we want...
						foreach (IPropertyInfo pi in message.Info.Properties)
						{
							object value = message.GetProperty(pi.Id, 0, null);		//use 0-based index for external properties
							if (value is IMessage)
							{
								bFound = GetMessageProperty(value as IMessage, prop, setActionResult, actionResult);
								if (bFound)
								{
									break;
								}
							}
						}
					}
				}

				// The action result is written only when asked. It is set to actionResult on a
				// find and to FAILED otherwise, including after any exception.
				if (setActionResult & bFound)
				{
					prop.ActionResult = actionResult;
				}
				else if (setActionResult && !bFound)
				{
					prop.ActionResult = ACTIONRESULT.FAILED;
				}

				return bFound;

			}
			catch (Exception)
			{
				if (setActionResult)
				{
					prop.ActionResult = ACTIONRESULT.FAILED;
				}
			}

			return false;
		}

		/// <summary>
		/// Parses the index value by searching through a string sequentially
		/// for a number between two parenthesis '(', ')'.  Pass a -1 as an index
		/// to start at the first parenthesis and search to the end of the string.
		/// To increment the number of parenthesis blocks to search before the
		/// value block, use the index parameter.  To start at the second
		/// parenthesis block use an index value of 1, to start at the third
		/// parenthesis block use an index value of 2, to start at the nth
		/// parenthesis block use an index value of n - 1.
		/// </summary>
		/// <param name="str"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		protected int GetIndexValue(string str, int index)
		{
			//slicing 
			//sometimes device id has "obj007", which is generated for struct index

			int firstOpen = str.IndexOf("(");
			if (index > 0)
			{
				return GetIndexValue(str.Substring(firstOpen + 1), index - 1);
			}
			else if (index == -1)
			{
				//need index of object in the last array
				firstOpen = str.LastIndexOf("(");
			}
			else
			{
				firstOpen = str.IndexOf("(");
			}

			if (str.IndexOf(")", firstOpen + 1) < 0)
			{
				return -1;
			}

			return int.Parse(str.Substring(firstOpen + 1, str.IndexOf(")", firstOpen + 1) - firstOpen - 1));
		}

		#endregion

		/// <summary>
		/// Used to parse response from (ATS7850's) database - invoked only when IsViewOnly return false
		/// </summary>
		/// <param name="response"></param>
		/// <param name="expectedResponseId"></param>
		/// <param name="recordId"></param>
		/// <returns></returns>
		private IMessage ValidateMessage(IMessage response, string expectedResponseId, string recordId)
		{
			if (!string.IsNullOrEmpty(expectedResponseId))
			{
				if (!response.Info.Id.Equals(expectedResponseId))
				{
					return null;
				}
			}

			IMessage subject = response.GetProperty("ObjId", 0, typeof(IMessage)) as IMessage;

			IMessage mucfg = response.GetProperty("ObjConfig", 0, typeof(IMessage)) as IMessage;
			foreach (IPropertyInfo mucfgInfo in mucfg.Info.Properties)
			{
				if (mucfgInfo.Id.Equals(recordId))
				{
					return mucfg.GetProperty(recordId, 0, typeof(IMessage)) as IMessage;
				}
			}

			return null;
		}

		#endregion	//Command and Control

		/// <summary>
		/// Inbound connection flow: open, resolve type, resolve account, log in, then report.
		/// Callin is reported even on failure, as long as the account was resolved.
		/// </summary>
		public override COMMRESULT OnPanelConnection()
		{
			OpenPanel();

			COMMRESULT result = COMMRESULT.SUCCESS;

			if (!PanelTypeResolved)
			{
				result = ResolvePanelType();
			}

			if (PanelTypeResolved)
			{
				result = ResolvePanelAccount();
			}

			if (PanelAccountResolved)
			{
				OnPanelAccountResolved(PanelSession.Results.PanelID.AccountNumber, PanelSession.Results.PanelID.AccountExtension);

				result = LogIntoPanel(false);
				if (LoggedIntoPanel)
				{
					OnPanelResolved(PanelSession.Results.PanelID);
					OnPanelSessionStarted(PanelSession);
					OnPanelCallin(PanelSession.Results.PanelID, JOBTYPE.NONE);
				}
			}

			if (result != COMMRESULT.SUCCESS)
			{
				PanelSession.Results.SessionResult = result;
				if (PanelAccountResolved)
				{
					OnPanelCallin(PanelSession.Results.PanelID, JOBTYPE.NONE);
				}
			}

			return result;
		}

		protected override void OnPanelSessionStarted(IPanelSession session)
		{
			base.OnPanelSessionStarted(session);

			// Keep-alive pings start only once a session exists. Session teardown and logout turn
			// them off again.
			if (panel != null)
			{
				panel.PingSettings = new PingSettings(10000, 5000, 8);
			}
		}

		/// <summary>
		/// Teardown order: stop pings and close, dispose the panel, disconnect the session, then
		/// dispose the channel. Each step is isolated, so one failure does not skip the rest.
		/// </summary>
		protected override void OnPanelSessionTerminated(IPanelSession session)
		{
			Trace.WriteLine("CA_JobProcessor() OnPanelSessionTerminated " + DateTime.Now.ToString("hh:mm:ss.fff"));
			Trace.WriteLine("Disposing  panel, channel objects....");

			// Disable the panel ping
			try
			{
				if (panel != null)
				{
					panel.PingSettings = PingSettings.Disabled;
					panel.Close();
				}
			}
			catch (Exception)
			{
			}

			try
			{
				if (panel != null)
				{
					panel.Dispose();
				}
			}
			catch (Exception)
			{
			}

			try
			{
				if (m_DevSession != null)
				{
					m_DevSession.Disconnect();
				}
			}
			catch (Exception)
			{
			}

			try
			{
				if (channel != null && m_discovery != null)
				{
					channel.Dispose();
				}
			}
			catch (Exception)
			{
			}

			channel = null;
			panel = null;

			// Clearing the flag lets the next OpenPanel run a full discovery again.
			isPanelOpen = false;

			base.OnPanelSessionTerminated(session);
		}

		public override void HangUp()
		{
			Trace.WriteLine("CA_JobProcessor() Hangup");

			// A wrong dealer code still counts as a valid session for termination.
			bool validSession = true;
			if (PanelSession.Results.SessionResult != COMMRESULT.SUCCESS &&
				PanelSession.Results.SessionResult != COMMRESULT.WRONG_DEALER_CODE)
			{
				validSession = false;
			}

			TerminateSession(validSession);
		}

		#region Panel Type/Account Resolution

		protected COMMRESULT ResolvePanelType()
		{
			if (!PanelTypeResolved)
			{
				OpenPanel();

				Trace.WriteLine("");
				Trace.WriteLine("CA_JobProcessor.ResolvePanelType() \r" + "------ Panel resolved ------");

				string strSerialNumber = string.Empty;

				if (m_discovery != null)
				{
					strSerialNumber = m_discovery.SerialNumber;

					// If the revision is greater than 1.43, we have the ability to decode the fake serial number
					if (m_discovery.GetVersion().CompareTo(new System.Version("1.43")) >= 0)
					{
						strSerialNumber = m_discovery.DecodeSerialNumber();
					}

					Trace.WriteLine(string.Format("Name:    {0}", m_discovery.DeviceName));
					Trace.WriteLine(string.Format("Type:    {0}", m_discovery.DeviceType));
					Trace.WriteLine(string.Format("EncMode: {0}", m_discovery.EncryptionMode));
					Trace.WriteLine(string.Format("MAC:     {0}", m_discovery.Mac));
					Trace.WriteLine(string.Format("Model:   {0}", m_discovery.Model));
					Trace.WriteLine(string.Format("SerNum:  {0}", m_discovery.SerialNumber));
					Trace.WriteLine(string.Format("Real SN: {0}", strSerialNumber));
					Trace.WriteLine(string.Format("Version: {0}", m_discovery.Version));
					Trace.WriteLine(string.Format("PanelId: {0}", m_panelId));
					Trace.WriteLine("----------------------------");

					PanelTypeResolver.PanelValues["name"] = m_panelId;
					PanelTypeResolver.PanelValues["model"] = m_discovery.Model;
					PanelTypeResolver.PanelValues["version"] = m_discovery.Version;
					PanelTypeResolver.PanelValues["serial"] = strSerialNumber;
					PanelTypeResolver.PanelValues["MAC"] = m_discovery.Mac;
					PanelTypeResolver.PanelValues["encryption"] = m_discovery.EncryptionMode;
				}

				//Skip serial number checking for IP callin, otherwise the resolution
				//will return invalid panel type when serial number does not match.
				if (!IsCallin)
				{
					if (!string.IsNullOrEmpty(PanelSession.Settings.PanelID.SerialNumber) && (PanelSession.Settings.PanelID.SerialNumber != strSerialNumber))
					{
						if (PanelSession.Settings.PanelID.SerialNumber.Contains(strSerialNumber))
						{
							Trace.WriteLine(String.Format("Partial serial number match.... {0} == {1}", PanelSession.Settings.PanelID.SerialNumber, strSerialNumber));
						}
						else
						{
							return COMMRESULT.INVALID_SERIAL_NO;
						}
					}
				}


				//Reuse this routine
				if (PanelTypeResolver.PanelTypeInfo != null)
				{
					m_PanelTypeResolved = true;
					PanelSession.Results.PanelID.Type = PanelTypeResolver.PanelTypeInfo;
					PanelSession.Results.PanelID.AccountNumber = m_panelId;
					PanelSession.Results.PanelID.SerialNumber = strSerialNumber;
					PanelSession.Results.PanelID.Type.Revision = m_discovery.Version;

					string key = "";

					if (m_discovery.EncryptionMode != EncryptionMode.None)	
					{
						Callbacks.GetEncryptionKey(Convert.ToInt32(PanelSession.Results.PanelID.Type.ID), strSerialNumber, ref key);

						// Keys shorter than 24 characters are left-padded with '0'. The
						// 24-character key is split into two 12-character halves.
						if (string.IsNullOrEmpty(key))
						{
							key = new string('0', 24);	//All-zero key if the db does not exist or fails
						}

						if (key.Length < 24)
						{
							key = key.PadLeft(24, '0');	//To fit CIENI key length
						}

						byte[] buffer = CAPanel.MakeEncryptionKey(
							new string[] {	key.Substring(0, 12),
											key.Substring(12, 12) 
										}
						);

						// Setting up encryption waits at least 20 s, whatever the connection
						// timeout.
						int timeout = Math.Max(20000, TIMEOUT);

						IAsyncResult iarEncryption = panel.BeginInitializeEncryption(m_discovery.EncryptionMode, buffer, timeout, 0, null, null);
						try
						{
							Trace.WriteLine("***************** Begin panel.EndInitializeEncryption: " + DateTime.Now.ToString());
							panel.EndInitializeEncryption(iarEncryption);
							Trace.WriteLine("***************** End panel.EndInitializeEncryption: " + DateTime.Now.ToString());
						}
						catch (Exception)
						{
							// A failed setup clears the resolved flag, so a later call goes
							// through resolution again.
							m_PanelTypeResolved = false;
							return COMMRESULT.ENCRYPTION_FAIL;
						}
					}

					OnPanelRevisionResolved(PanelSession.Results.PanelID.Type.Revision);
					OnPanelTypeResolved(PanelSession.Results.PanelID.Type);

					return COMMRESULT.SUCCESS;
				}
				else
				{
					return COMMRESULT.BAD_PANEL_TYPE;
				}
			}

			// ERROR is also returned when the type was already resolved.
			return COMMRESULT.ERROR;
		}

		/// <summary>
		/// Each random byte modulo 10 gives one decimal digit, so the key is 24 characters from 0
		/// to 9. The spread over the digits is not perfectly even.
		/// </summary>
		protected string GetRandomEncryptionKey()
		{
			string key = "";
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			byte[] randomBytes = new byte[24];
			rng.GetBytes(randomBytes);

			for (int i = 0; i < 24; i++)
			{
				key += randomBytes[i] % 10;	//NetAceDrv.dll only encrypt key in [0-9][A-F]
			}

			return key;
		}

		protected int TerminateSession(bool validSession)
		{
			int returnCode = 0;

			try
			{
				Trace.WriteLine("CA_JobProcessor.TerminateSession(): panel.Logout()... ");

				//disable ping before logout
				if (panel != null && panel.Channel != null)
				{
					panel.PingSettings = PingSettings.Disabled;
				}

				//if logged in the panel
				if (LoggedIntoPanel && panel != null && panel.Channel != null)
				{
                    panel.EndLogout(panel.BeginLogout(7000, 0, null, null));
				}
			}
			catch (Exception)
			{
			}

            //disconnect only after these actions are performed
            OnPanelSessionTerminated(PanelSession);

			return returnCode;
		}

		/// <summary>
		/// Access code (downloader/dealer) changes after discovery query 1.33,1.34,1.35,1.36,1.39 2-2008 (dealer)
		/// NOTE: Some panel log into login() response without system info message, however getSystemInfo can be send.
		/// </summary>
		/// <returns></returns>
		protected COMMRESULT ResolvePanelAccount()
		{
			COMMRESULT result = COMMRESULT.SUCCESS;

			if (!PanelTypeResolved)
			{
				result = this.ResolvePanelType();
				if (result != COMMRESULT.SUCCESS)
				{
					return result;
				}
			}

			//NOTE: before Login cause CC5 rejects message without crc
			if (!LoggedIntoPanel)
			{
				result = LogIntoPanel(false);
				if (result != COMMRESULT.SUCCESS)
				{
					return result;
				}
			}

			// SupportsSystemInfo matches on RC_001.xx tags in the revision. When the firmware
			// reports its version, that value replaces the discovery string as the revision.
			if (this.SupportsSystemInfo(PanelSession.Results.PanelID.Type.Revision))
			{
				IMessage message = Send(NAceExtensions.CreateMessage(panel, "getSystemInfo"));
				object firmwareVersion = message.GetProperty("FirmwareVersion", 0, typeof(string));
				PanelSession.Results.PanelID.Type.Revision = firmwareVersion.ToString();
			}

			// Call-in sessions take whatever account the panel has. Outgoing calls must match the
			// configured account, or the panel must report none.
			if (IsCallin)
			{
				m_PanelAccountResolved = true;
			}
			else if (!PanelAccountResolved)
			{
				PanelSession.Results.PanelID.AccountNumber = PanelTypeResolver.PanelValues["name"].ToString();

				// An empty panel name is accepted as a match. A mismatch fails with
				// INVALID_ACCOUNT_NO, and the panel's account can be returned through
				// WrongVerificationVal.
				if (String.IsNullOrEmpty(PanelSession.Results.PanelID.AccountNumber) || (PanelSession.Results.PanelID.AccountNumber == PanelSession.Settings.PanelID.AccountNumber))
				{
					m_PanelAccountResolved = true;
					OnPanelResolved(PanelSession.Results.PanelID);
				}
				else
				{
					//Return the account number found in a failed login attempt
					if (PanelSession.Settings.ReturnValidAccountNumber)
					{
						PanelSession.Results.WrongVerificationVal = PanelSession.Results.PanelID.AccountNumber;
					}

					return COMMRESULT.INVALID_ACCOUNT_NO;
				}
			}

			return COMMRESULT.SUCCESS;
		}

		/// <summary>
		/// Tries each access code in order. A denied code moves on to the next one.
		/// Already-logged-in returns SUCCESS without setting m_LoggedIntoPanel. Other faults are
		/// rethrown. Any other exception stops with DIAL_INCOMPLETE.
		/// </summary>
		protected COMMRESULT LogIntoPanel(bool needDownloadAccess)
		{
            string[] accessCodes = null;

			//NOTE: for both dealer code & download access code
			if (this.IsCallin)
			{
                Callbacks.GetDownloaderAccessCodes(PanelSession.Results.PanelID, ref accessCodes);
			}
			else
			{
				accessCodes = new string[] { PanelSession.Settings.PanelAccessCode };
			}

			//FOR GSM/IP CALL-IN, PanelSession.Results.PanelId.Type.Revision IS EMPTY

			if (!this.UsesDownloaderCode(m_discovery.Version))
			{
                if (!string.IsNullOrEmpty(PanelSession.Settings.DealerCode))
                {
                    //FOR AIO panels prior to 1.43, the Dealer Lock revert to 0 after panel reset
                    accessCodes = new string[] { PanelSession.Settings.DealerCode };
                }
			}
			else
			{
				if (!string.IsNullOrEmpty(PanelSession.Settings.PanelAccessCode))
				{
                    accessCodes = new string[] { PanelSession.Settings.PanelAccessCode };
				}
			}

            if ((accessCodes != null) && (accessCodes.Length > 0))
            {
                foreach (string accessCode in accessCodes)
                {
                    try
                    {
                        CALoginPurpose purpose = CALoginPurpose.InstallerDownloaderAccess;

                        if (!needDownloadAccess)
                        {
                            purpose = CALoginPurpose.DeviceDetection;
                        }

                        Trace.WriteLine(string.Format("CA_JobProcessor.LogIntoPanel()..."));

                        int timeout = Math.Max(20000, TIMEOUT);
                        panel.EndLogin(panel.BeginLogin(accessCode, purpose, timeout, 1, null, null));

                        // The master key is changed right after each successful login, if the
                        // option is enabled.
                        BeginChangeEncryptionKey();

                        m_LoggedIntoPanel = true;
                        return COMMRESULT.SUCCESS;
                    }
                    catch (CAFaultException caFault)
                    {
                        Trace.WriteLine("CA_JobProcessor.LogIntoPanel() Exception: " + caFault.ToString());

                        if (caFault.Code == (int)CAFaultResponses.E_NMP_AUTHORITY_DENIED)
                        {
                            continue;
                        }
                        else if (caFault.Code == (int) CAFaultResponses.E_NMP_ALREADY_LOGGED_IN)
                        {
                            return COMMRESULT.SUCCESS;
                        }
                        throw;
                    }
                    catch (Exception)
                    {
                        return COMMRESULT.DIAL_INCOMPLETE;
                    }
                }
            }

			// WRONG_ACCCODE is reached when no code was available or every code was denied.
			PanelSession.Results.SessionResult = COMMRESULT.WRONG_ACCCODE;
			return COMMRESULT.WRONG_ACCCODE;

		}

		/// <summary>
		/// All customized version has no version until 000512, so all '000501'- '000512' use default access code 000000 
		/// to allow downloader to log into panel & processing DMAP JSs related to login
		/// </summary>
		/// <param name="strRevision"></param>
		/// <returns></returns>
		private bool UsesDownloaderCode(string strRevision)
		{
			if (strRevision.Contains("RC_001.33"))
			{
				return true;
			}

			if (strRevision.Contains("RC_001.34"))
			{
				return true;
			}

			if (strRevision.Contains("RC_001.35"))
			{
				return true;
			}

			if (strRevision.Contains("RC_001.36"))
			{
				return true;
			}

			if (strRevision.Contains("RC_001.38"))
			{
				return true;
			}

			if (strRevision.Contains("RC_001.39"))
			{
				return true;
			}

			if (strRevision.Contains("RC_001.40"))
			{
				return true;
			}

			if (strRevision.Contains("RC_001.41"))
			{
				return true;
			}

			if (strRevision.Contains("RC_001.42"))
			{
				return true;
			}

			if (strRevision.Contains("RC_001.43"))
			{
				return true;
			}

			if (strRevision.Contains("RC_001.44"))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// getSystemInfo is not answered on older panel versions
		/// </summary>
		/// <param name="strRevision"></param>
		/// <returns></returns>
		private bool SupportsSystemInfo(string strRevision)
		{
			if (strRevision.Contains("RC_001.33"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.34"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.35"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.36"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.38"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.39"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.40"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.41"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.42"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.43"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.44"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.45"))
			{
				return false;
			}

			if (strRevision.Contains("RC_001.46"))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Any error is ignored, and the panel is always marked as logged out afterwards.
		/// </summary>
		protected void LogoutPanel()
		{
			try
			{
				Trace.WriteLine("CA_JobProcessor.LogoutPanel():  Sending Logout command to panel...");
				if (isPanelOpen)
				{
					//silently handling logout failed if any message issue occurs previously
					if (LoggedIntoPanel && panel != null)
					{
						panel.EndLogout(panel.BeginLogout(15000, 2, null, null));
					}
				}
			}
			catch
			{
			}

			m_LoggedIntoPanel = false;
		}

		#endregion

		protected void CheckCurrentPanelTime()
		{
			try
			{
				IMessage sessionInfo = Send(NAceExtensions.CreateMessage(panel, "getSessionInfo"));
				long panelTime = NAceExtensions.GetProperty(sessionInfo, "Time", 0);
				DateTime epoch = new DateTime(1970, 1, 1);
				long computerTime = (long)DateTime.UtcNow.Subtract(epoch).TotalSeconds;

				// Drift of more than 180 s is only traced. The panel time is not changed here.
				if (Math.Abs(computerTime - panelTime) > 180L)
				{
					Trace.WriteLine("------------------------------");
					Trace.WriteLine("CA_JobProcessor.getSessionInfo(): Panel has invalid time: " + epoch.AddSeconds(panelTime).ToString("R") + " || Computer time: " + epoch.AddSeconds(computerTime).ToString("R"));
					Trace.WriteLine(string.Format("PanelTime: {0}  ---- Computer time: {1}", panelTime, computerTime));
					Trace.WriteLine("------------------------------");
				}

				NAceExtensions.TraceProperties(sessionInfo);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// A partition counts as armed when its flag 1 is false. Partitions with an empty flag
		/// array are ignored. Any error reads as not armed.
		/// </summary>
		protected bool IsPanelArmed()
		{
			try
			{
				TransferDiagFlags(ObjClass.PART, 0);

				int flagIndex = 1;
				for (int i = 0; i < cosObjFlags[ObjClass.PART].Count; i++)
				{
					if (cosObjFlags[ObjClass.PART][i].Length > flagIndex && !cosObjFlags[ObjClass.PART][i][flagIndex])
					{
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}

			return false;
		}

		/// <summary>
		/// Reads flag 5 of the system object. If reading fails, the time is assumed to be set.
		/// </summary>
		protected bool IsTimeSet()
		{
			try
			{
				int index = 0;
				TransferDiagFlags(ObjClass.SYS, index);
				return cosObjFlags[ObjClass.SYS][index][5];
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}

			return true;
		}

		protected void BeginChangeEncryptionKey()
		{
			string key = "";

			// The key is always replaced with a new random one when the panel is encrypted and the
			// option is "true". A failure is only traced.
			if (m_discovery.EncryptionMode != EncryptionMode.None && OnGetDBOption("UpdateEncryptionCode") == "true")
			{
				if (key.Length != 24 || key == "000000000000000000000000")
				{
					key = GetRandomEncryptionKey();
					string[] keyParts = new string[] { key.Substring(0, 12), key.Substring(12, 12) };

					try
					{
						IAsyncResult ar = panel.BeginChangeMasterKey(m_discovery.EncryptionMode, keyParts, TIMEOUT, 0, null, null);
						panel.EndChangeMasterKey(ar);
					}
					catch (Exception ex)
					{
						Trace.WriteLine("Failed on BeginChangeMasterKey: CA_JobProcessor.ResolvePanelType" + ex.Message);
					}
				}
			}
		}

		protected bool ChangeEncryptionKey(IProcedureDeviceProperty prop)
		{
			try
			{
				string key = Convert.ToString(prop.Value);

				// Only a 24-character WRITE value changes the key. READ reports success without
				// doing anything, and anything else returns false.
				if (key != null && key.Length == 24 && prop.Action == PROPERTYACTION.WRITE)
				{
					string[] keyParts = new string[] { key.Substring(0, 12), key.Substring(12, 12) };

					IAsyncResult ar = panel.BeginChangeMasterKey(m_discovery.EncryptionMode, keyParts, TIMEOUT, 0, null, null);
					panel.EndChangeMasterKey(ar);

					prop.ActionResult = ACTIONRESULT.SUCCESS;
					return true;
				}

				if (prop.Action == PROPERTYACTION.READ)
				{
					prop.ActionResult = ACTIONRESULT.SUCCESS;
					return true;
				}
			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Fills the job's device maps from the job data. A missing parser or any error aborts the
		/// job.
		/// </summary>
		protected void ParseJobData(IPanelJob job, JobData jobData)
		{
			try
			{
				if (jobData != null && jobData.Details != null)
				{
					m_JobParser = JobParser.JobParserFactory.CreateJobParser(job);
					if (m_JobParser != null)
					{
						m_JobParser.PanelVersion = PanelSession.Results.PanelID.Type.Revision;
						m_JobParser.DeviceMapLoader = m_DeviceMapLoader;
						m_JobParser.UpdateJobSettings(job, jobData);
						m_JobParser.IsCallin = IsCallin;
						m_JobParser.ConvertDatabaseValuesToProperties(jobData);
						job.TransferCurrentPropertiesToDeviceMaps(m_JobParser.DeviceJobProperties, m_DeviceMapLoader.DeviceMapDefinitions);
					}
					else
					{
						LogManager.Write(LogLevel.ERROR, "FAILED to get a JobParser to parse job data.");
						AbortJob();
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Write(LogLevel.ERROR, "FAILED to parse job data.  Error: " + ex.ToString());
				Trace.WriteLine(ex.ToString());
				AbortJob();
			}
		}

		private void TraceMessage(string info, IMessage message)
		{
			try
			{
				if (message == null)
				{
					return;
				}
				if (!message.Valid)
				{
					LogManager.Write(LogLevel.INFO, string.Format("Unable to get bytes from invalid message: {0} [{1}]", info, message.Info.Id));
					return;
				}

				MemoryStream ms = new MemoryStream();
				message.Factory.StoreMessage(ms, message);
				ms.Seek(0, SeekOrigin.Begin);	//Always locate at message beginning

				IByteArray buffer = new CByteArray(ms.ToArray());

				LogManager.Write(LogLevel.DEBUG, string.Format("{0}: [{1}] [{2}]", info, message.Info.Id, buffer.ToString()));
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Handle NetACE exceptions as commands return inside of a server exception property
		/// </summary>
		/// <param name="messageId"></param>
		/// <returns></returns>
		protected IMessage Send(string messageId)
		{
			return Send(EventMessageFactory.CreateMessage(messageId));
		}

		/// <summary>
		/// Message response with unexpected id from some CA panel.
		/// </summary>
		/// <param name="messageId"></param>
		/// <param name="expectedResponse"></param>
		/// <returns></returns>
		protected IMessage Send(string messageId, string expectedResponse)
		{
			return Send(EventMessageFactory.CreateMessage(messageId), expectedResponse);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		protected IMessage Send(IMessage message)
		{
			return Send(message, TIMEOUT);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="message"></param>
		/// <param name="timeout"></param>
		/// <returns></returns>
		protected IMessage Send(IMessage message, int timeout)
		{
			return Send(message, timeout, 8);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="message"></param>
		/// <param name="timeout"></param>
		/// <param name="retries"></param>
		/// <returns></returns>
		protected IMessage Send(IMessage message, int timeout, int retries)
		{
			//To breakout panel procedure function process when Ace panel send message throw fault execption
			m_lastCAException = null;

			TraceMessage("Sending Message", message);

			try
			{
				IAsyncResult ar = panel.BeginSend(message, timeout, retries, null, panel);
				IMessage response = panel.EndSend(ar);

				TraceMessage("Received Msg", response);

				return response;
			}
			catch (CAFaultException ex)
			{
				m_lastCAException = ex;
				Trace.WriteLine("CA_JobProcessor.Send()  CAFaultException occured: " + ex.Message);
				LogManager.Write(LogLevel.ERROR, ex.Message);
				return null;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("CA_JobProcessor.Send()  Exception occured: " + ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Sends up to 5 times, each time with its own internal retries, until the reply id
		/// matches. Otherwise it returns null.
		/// </summary>
		protected IMessage Send(IMessage message, string expectedResponse)
		{
			IMessage response = null;
			for (int i = 0; i < 5; i++)
			{
				response = Send(message);
				if ((response != null) && (response.Info.Id == expectedResponse))
				{
					return response;
				}
			}

			return null;
		}

	}
}
