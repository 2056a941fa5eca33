using System;
using System.Linq;
using System.Data;
using System.Collections;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Server;
using E3Load;
using E3Job;
using RemotingJobServer;
using System.Runtime.Remoting;
using Microsoft.Win32;
using System.Data.Odbc;
using System.ServiceProcess;
using System.Windows.Forms;

//////////////////////////////                             //////////////////////////////
////////////////////////// COMMON CLASSES  ///////////////////////////////////
///////////////////////////////                            //////////////////////////////

namespace E3JobService
{
	/// <summary>
	/// Numeric values are fixed explicitly, so the order and numbers must stay stable wherever
	/// these states are stored or compared.
	/// </summary>
	public enum COMMSTATUS
	{
		Waiting = 0,
		Notified = 1,
		Processing = 2,
		Online = 3,
		WaitingForCallback = 4,
		StayOnline = 5
	}

	public class PanelInfo
	{
		private int m_panelTypeID = 0;
		private string m_panelCLSID = "";
		private string m_panelLoadTypeName = "";

		public PanelInfo()
		{}

		public int PanelTypeID
		{
			get
			{
				return m_panelTypeID;
			}
			set
			{
				m_panelTypeID = value;
			}
		}

		public string PanelCLSID
		{
			get
			{
				return m_panelCLSID;
			}
			set
			{
				m_panelCLSID = value;
			}
		}

		public string PanelLoadTypeName
		{
			get
			{
				return m_panelLoadTypeName;
			}
			set
			{
				m_panelLoadTypeName = value;
			}
		}
	}

	public class PanelList
	{
		private object objLock = new object();
		/// <summary>
		/// The table is static while the lock object is per instance, so two PanelList instances
		/// share the data but do not serialize against each other.
		/// </summary>
		private static Hashtable m_panelList = new Hashtable();

		public PanelList()
		{}

		public void Clear()
		{
			lock (objLock)
			{	
				m_panelList.Clear();
			}
		}

		/// <summary>
		/// Rebuilds the panel table from registry values named by panel type id, each holding a
		/// loader type name.
		/// </summary>
		public void Load()
		{
			lock (objLock)
			{
				//read the list of panels from the registry (PanelType, Panel LoadType)

				string key = @"Software\TorriTec\EDJobServer\E3PlugInPanels";

				//clear out the existing panel list
				m_panelList.Clear();

				RegistryKey panelKey = Registry.LocalMachine.OpenSubKey(key);

				// A missing key or a key with no values leaves the table empty, so every lookup
				// falls back to the default loader.
				if ((panelKey != null) && (panelKey.ValueCount > 0))
				{
					string[] valueNames = panelKey.GetValueNames();
	
					for (int i = 0; i < valueNames.Length; i++)
					{
						//check for existing panel - which would indicate we're adding an assembly name to the panelinfo
						if (m_panelList.ContainsKey(Convert.ToInt32(valueNames[i])))
						{
							(m_panelList[Convert.ToInt32(valueNames[i])] as PanelInfo).PanelLoadTypeName = (string)panelKey.GetValue(valueNames[i], "");
						}
						else
						{
							//new panel is inserted
							PanelInfo panel = new PanelInfo();
							
							// Value names must be numeric; a non-numeric name makes
							// Convert.ToInt32 throw and stops loading the remaining values.
							panel.PanelTypeID = Convert.ToInt32(valueNames[i]);
							panel.PanelLoadTypeName = (string)panelKey.GetValue(valueNames[i], "");

							// Entries with an empty loader name are not stored, so those panel
							// types also use the default loader.
							if (panel.PanelLoadTypeName.Length > 0)
							{
								m_panelList.Add(panel.PanelTypeID, panel);
							}
						}
					}
				}
			}	
		}

		/// <summary>
		/// Unknown panel types return the E3Load loader name instead of null or an empty string.
		/// </summary>
		public string GetLoadTypeName(int lPanelTypeID)
		{
			lock (objLock)
			{
				if (m_panelList.Contains(lPanelTypeID))
				{
					return (m_panelList[lPanelTypeID] as PanelInfo).PanelLoadTypeName;
				}

				//special case - return the e3Load directly (back compat)
				return "E3Load.E3Load, E3Load";
			}
		}

		/// <summary>
		/// Only the one listed CLSID maps to a loader; any other CLSID returns an empty string.
		/// </summary>
		public string GetLoadFromCLSID(string clsid)
		{
			//special case for legacy panels - return e3Load Directly
			if (clsid == "{6DFDD408-700A-48F7-843F-B963EE6663B4}")
			{
				return "E3Load.E3Load, E3Load";
			}

			return "";
		}
	}

	///////////////////////////StayOnline////////////////////////////////
	//StayOnline is made up of:
	//database name
	//panel type
	//job owner
	//expiration time
	//panel account
	//account ext
	//cookie

	public class StayOnline
	{
		public string sDBName;
		public int lPanelTypeID;
		public string sSolStopTime;
		public string sJobOwner;
		public string sPanelAccount;
		public string sAccountExt;
		public uint dwCommCookie;

		public StayOnline() { }

	}

	/// <summary>
	/// Holds StayOnline entries for comms kept online after a job, so later jobs for the same
	/// account can go to the same comm.
	/// </summary>
	public class StayOnlineQueue
	{
		//private member m_pStayOnline is an arraylist of StayOnline
		//elements.  When a job has been offloaded and is waiting for a comm message,
		//a StayOnline element is added in this structure.
		private System.Collections.ArrayList m_pStayOnline = new System.Collections.ArrayList();
		object objLock = new object();

		public StayOnlineQueue()
		{
		}

		/// <summary>
		/// Count and the indexer read the list without taking the lock.
		/// </summary>
		public int Count
		{
			get
			{
				return m_pStayOnline.Count;
			}
		}

		public StayOnline this[int index]
		{
			get 
			{
				return (StayOnline)m_pStayOnline[index];
			}
		}

		//When the comm is adding a job, this is called to tell the JobServer it needs to listen
		//longer for a JobListMessage.
		public bool AddJob(JobInfo pJInfo)
		{
			lock (objLock)
			{
				LogManager.Write(LogLevel.Info, ">StayOnlineQueue.AddJob<");
				if (pJInfo == null)
				{
					LogManager.Write(LogLevel.Info, "<StayOnlineQueue.AddJob>  [Unable to add job to stayonline queue.   JOB NOT FOUND!]");

					return false;
				}

				// Only a job whose comm is still registered is queued; otherwise nothing is added
				// and false is returned.
				CommInfo pComm = E3JobManager.g_CommList.GetEDComm(pJInfo.dwCommCookie);

				if (pComm != null)
				{
					E3JobManager.g_CommList.COMM_UpdateStatus(pComm, COMMSTATUS.StayOnline);

					// The entry expires 300 seconds after it is added; the stop time is kept as
					// text, and Remove compares that text exactly.
					StayOnline pSol = new StayOnline { lPanelTypeID = pJInfo.lPanelTypeID, 
						sPanelAccount = pJInfo.sPanelAccount,
						sAccountExt = pJInfo.sAccountExt,
						sDBName = pJInfo.sDBName,
						sJobOwner = pJInfo.sJobOwner,
						dwCommCookie = pJInfo.dwCommCookie,
						sSolStopTime = DateTime.Now.AddSeconds(300).ToString("MM/dd/yyyy HH:mm:ss")
					};

					LogManager.Write(LogLevel.Info, ">StayOnlineQueue.AddJob ->CommState = SOL Adding Job");

					// The comm and the queue share the same entry object, so the comm can be
					// matched back to its queue entry.
					pComm.pStayOnLine = pSol;
					m_pStayOnline.Add(pSol);

					E3JobManager.g_JobServerUIMessage.ServiceInfo.StayOnlineJobCount = Count;
					E3JobManager.SendUIMessage();

					return true;
				}

				return false;
			}
		}


		////////////////   TestForStayOnLine   /////////////////
		//This is called to test a job to see if it is a match
		//for the Stay Online flag.
		public bool TestJobForStayOnline(JobInfo pJob, StayOnline pSol)
		{
			LogManager.Write(LogLevel.Info, ">StayOnlineQueue.TestJobForStayOnLine< ");
			// Returns false when the queue is empty, even if pSol itself would match.
			if (m_pStayOnline.Count <= 0)
			{
				return false;
			}

			//for these to be true
			if ((pJob.sPanelAccount.ToLower() == pSol.sPanelAccount.ToLower()) &&
				(pJob.sAccountExt.ToLower() == pSol.sAccountExt.ToLower()) &&
				(pJob.lPanelTypeID == pSol.lPanelTypeID) &&
				(pJob.sJobOwner.ToLower() == pSol.sJobOwner.ToLower()))
			{

				LogManager.Write(LogLevel.Info, ">StayOnlineQueue.TestForStayOnline< [Found the Job]");

				return true;
			}

			return false;
		}

		public void RemoveExpiredJobs()
		{
			lock (objLock)
			{
				//remove jobs if needed
				E3JobManager.g_CommList.RemoveExpiredJobs();
			}
		}

		/// <summary>
		/// An entry matches only when every field agrees, comparing strings without case, and only
		/// the first match is removed.
		/// </summary>
		public void Remove(StayOnline pSol)
		{
			//remove it "by hand" (rather than use the RemoveAt function)
			lock (objLock)
			{
				//just find the match and remove it
				for (int i = 0; i < Count; i++)
				{
					if ((this[i].dwCommCookie == pSol.dwCommCookie) &&
						(this[i].lPanelTypeID == pSol.lPanelTypeID) &&
						(this[i].sAccountExt.ToLower() == pSol.sAccountExt.ToLower()) &&
						(this[i].sDBName.ToLower() == pSol.sDBName.ToLower()) &&
						(this[i].sJobOwner.ToLower() == pSol.sJobOwner.ToLower()) &&
						(this[i].sPanelAccount.ToLower() == pSol.sPanelAccount.ToLower()) &&
						(this[i].sSolStopTime.ToLower() == pSol.sSolStopTime.ToLower()))
					{
						m_pStayOnline.RemoveAt(i);

						E3JobManager.g_JobServerUIMessage.ServiceInfo.StayOnlineJobCount = Count;
						E3JobManager.SendUIMessage();

						return;
					}
				}
			}
		}

		/// <summary>
		/// Only called if we have a stayonline!
		/// </summary>
		/// <param name="scdbName"></param>
		/// <param name="scUserName"></param>
		/// <param name="lCommTypeID"></param>
		/// <returns></returns>
		public bool CheckForNewSolJob(string scDBName, string scUserName, int lCommTypeID)
		{
			bool answer = false;

			LogManager.Write(LogLevel.Info, string.Format(">StayOnlineQueue.CheckForNewSolJob< [UserName={0}, CommType={1}, DBName={2}]", scUserName, lCommTypeID, scDBName));
			
			try
			{
				//expect new job to be added through the E3JobManager's HandleJobListMessage event
				GlobalLoad IGLoad = new GlobalLoad();

				LogManager.Write(LogLevel.Info, "==> IGlobalLoad.GetScheduledJobs");
				
				DataSet pDSCollection = null;
                
				IGLoad.GetScheduledJobs(scDBName, E3JobManager.m_szJobSvrName, scUserName, lCommTypeID, ref pDSCollection);
				if ((pDSCollection != null) && (pDSCollection.Tables.Count > 0) && (pDSCollection.Tables[0].Rows.Count > 0))
				{
					LogManager.Write(LogLevel.Info, "<== IGlobalLoad::GetScheduledJobs [NEW JOB]");

					E3JobManager.g_JobQueue.AddJobs(scDBName, pDSCollection);
					answer = true;
				}
				else
				{
					LogManager.Write(LogLevel.Info, "<== IGlobalLoad::GetScheduledJobs [NO NEW JOB]");
					answer = false;
				}
			}
			catch (Exception e)
			{
                string message = "Unknown exception caught in StayOnlineQueue.CheckForNewSolJob: " + Environment.NewLine + e.ToString();
				LogManager.Write(LogLevel.Fatal, message);
			}

			// The fetch event is reset on every path, including after an exception.
			E3JobManager.m_evtFetchJob.Reset();

			return answer;
		}

		public void ProcessSOLJob(string scUserName, int lCommTypeID, string scDBName, int lPanelTypeID, int lJobID, ref CommInfo pComm, ref int iCommNotifiyCount)
		{
			LogManager.Write(LogLevel.Info, ">StayOnlineQueue.ProcessSOLJob<");
			//timeout control - expired stay online jobs are cleaned up once this timeout runs out
			CommTimeout commTimeout = new CommTimeout();
			// 325 seconds is the 300-second stay-online window plus 25 seconds.
			commTimeout.Set(325);

			//Returns true if there is a communitcator that logged into the Job Server as the 
			//same Job Owner as is the job fetched from the database, waiting for the job.
			if (E3JobManager.g_JobQueue.ShouldNotifyCommportOfSOLJob(scUserName, lCommTypeID, ref scDBName, ref lPanelTypeID, ref lJobID, ref pComm))
			{
				LogManager.Write(LogLevel.Info, "JOBQUEUE_ShouldNotifyCommportOfSOLJob returned true");
				try
				{
					//If we have a match, notify the communicator over its comm sink
					E3JobManager.g_CommList.COMM_UpdateStatus(pComm, COMMSTATUS.Notified);
					// Job status 10 is set before the comm is notified, and 1 is set again if
					// notification throws.
					E3JobManager.g_JobQueue.UpdateJobStatus(scDBName, lPanelTypeID, lJobID, (int)JOBSTATUS.icJOBSTATUS_NOTIFYING, 0);
                    
					pComm.pJobPointer = E3JobManager.g_JobQueue.GetJobInfoFromJobID(lJobID);
					pComm.pCommSink.NewJob();

					iCommNotifiyCount = iCommNotifiyCount + 1;
				}
				catch (Exception e)
				{
					LogManager.Write(LogLevel.Error, "StayOnlineQueue.pCommSink.NewJob() [FAILED!] : " + e.ToString());
					
					// A comm whose sink throws is marked down, and its job status goes back to 1.
					pComm.bCommDown = true;
					E3JobManager.g_JobQueue.UpdateJobStatus(scDBName, lPanelTypeID, lJobID, JobStatus.Waiting, 0);
				}
			}
			else if (pComm.pStayOnLine == null)
			{
				//if pComm is not set to StayOnline, attempt to notify this comm
				//that there is a job waiting
				E3JobManager.NOTIFY_ProcessNonSOLJob(scUserName, lCommTypeID, scDBName, lPanelTypeID, lJobID, ref pComm, ref iCommNotifiyCount);
			}

			if (commTimeout.IsExpired)
			{
				E3JobManager.g_StayOnlineQueue.RemoveExpiredJobs();
				LogManager.Write(LogLevel.Info, "<StayOnlineQueue.ProcessSOLJob> commTimeout timed out. @@@@@@@");
			}

			LogManager.Write(LogLevel.Info, "<StayOnlineQueue.ProcessSOLJob>");
		}
	}


	/////////////////////////   USER LIST   ////////////////


	public class UserInfo
	{
		public string UserName;
		public int lCommTypeID;
		public int iCommNumber;

		public UserInfo()
		{
		}
	}

	/// <summary>
	/// Tracks each job owner per comm type with the number of connected comms using that owner
	/// name.
	/// </summary>
	public class UserList
	{
		private System.Collections.ArrayList m_pUserList = new System.Collections.ArrayList();
		object objLock = new object();

		public UserList()
		{ }

		public int Count
		{
			get
			{
				return m_pUserList.Count;
			}
		}

		public UserInfo this[int index]
		{
			get 
			{
				return m_pUserList[index] as UserInfo;
			}
		}

		////////////////////////   ADDUSERS   /////////////////////
		public bool AddUsers(object pvUserList, int lCommTypeID)
		{
			LogManager.Write(LogLevel.Info, ">UserList.AddUsers<");

			if (VariantTools.VariantIsEmpty(pvUserList) || VariantTools.VariantIsError(pvUserList))
			{
				return false;
			}

		
			// The variant is expected to hold a one-dimensional array of strings; an empty array
			// gives an upper bound of -1 and returns false.
			System.Array usersList = (System.Array)pvUserList;
			if (usersList.GetUpperBound(0) < 0)
			{
				return false;
			}

			lock (objLock)
			{
				//just add the users to the list, if they are already there, up the count
				bool bFound;

				// A name that appears twice in one call raises the count twice for that owner, not
				// once.
				for (int i = 0; i <= usersList.GetUpperBound(0); ++i)
				{
					bFound = false;
					UserInfo UInfo = new UserInfo();
					UInfo.UserName = (string)usersList.GetValue(i);

					for (int j = 0; j < Count;  j ++)
					{
						// Matching ignores case, so "Admin" and "admin" on the same comm type
						// share one entry.
						if ((this[j].UserName.ToLower() == UInfo.UserName.ToLower()) &&
							(this[j].lCommTypeID == lCommTypeID))
						{
							this[j].iCommNumber = this[j].iCommNumber + 1;
							bFound = true;
							break;
						}
					}

					if (bFound == false)
					{
						UInfo.iCommNumber = 1;
						UInfo.lCommTypeID = lCommTypeID;
						m_pUserList.Add(UInfo);
					}
				}
			}

			return true;
		}


		/////////////////////////////REMOVEUSERS!//////////////////////////

		public void RemoveUsers(object pvUserList, int lCommTypeID)
		{
			LogManager.Write(LogLevel.Info, ">UserList.RemoveUsers<");

			if (VariantTools.VariantIsEmpty(pvUserList) || VariantTools.VariantIsError(pvUserList))
			{
				return;
			}

			System.Array usersList = (System.Array)pvUserList;
			if (usersList.GetUpperBound(0) < 0)
			{
				return;
			}
			
			lock (objLock)
			{
				//just remove each one, if it's there.  If there are two of them,
				//decrement the count.  If there is one of them, or zero, remove
				//them from the list
				for (int i = 0; i <= usersList.GetUpperBound(0); ++i)
				{
					UserInfo UInfo = new UserInfo();
					UInfo.UserName = Convert.ToString(usersList.GetValue(i));
					UInfo.lCommTypeID = lCommTypeID;

					for (int j = 0; j < Count;  j ++)
					{
						if ((UInfo.UserName.ToLower() == this[j].UserName.ToLower()) &&
							(UInfo.lCommTypeID == this[j].lCommTypeID))
						{
							// The entry is removed when its count reaches one, and otherwise
							// decremented; names not in the list are ignored.
							if (this[j].iCommNumber == 1)
							{
								//if this is the only commserver running as this job owner,
								//remove the job owner from the user list
								m_pUserList.RemoveAt(j);
							}
							else
							{
								//decrement the commtype number connected to this job owner
								this[j].iCommNumber = this[j].iCommNumber - 1;
							}

							break;
						}
					}
				} //end for loop
			} //end lock code
		}


		public void RemoveAllUsers()
		{
			lock (objLock)
			{
				m_pUserList.Clear(); 
				// The list is replaced after being cleared, so code that still holds the old list
				// sees it empty.
				m_pUserList = new ArrayList();
			}
		}

		public bool AnyCommserversForJobOwner(string scJobOwner, int lCommTypeID)
		{
			//here, before anything else, test to see if the job owner has any
			//commservers connected to the job server. 
			bool bAnyCommservers = false;

			lock (objLock)
			{
				for (int j = 0; j < Count; j++)
				{
					if ((this[j].UserName.ToLower() == scJobOwner.ToLower()) &&
						(this[j].lCommTypeID == lCommTypeID))
					{
						bAnyCommservers = true;
						break;
					}
				}
			}

			return bAnyCommservers;
		}

		/// <summary>
		/// The lock is held during every per-user fetch, so adding or removing users waits until
		/// all fetches finish.
		/// </summary>
		public void GetScheduledJobs(string sDBName)
		{
			lock (objLock)
			{
				for (int j = 0; j < Count; j++)
				{
					E3JobManager.GetScheduledJobs(sDBName, this[j].UserName, this[j].lCommTypeID);
				}
			} // end of lock sections
		}

	}
}
