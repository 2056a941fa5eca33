/*
 * Tracks the comm servers connected to the job service, the deadlines on their states, finished
 * jobs waiting to be saved, and the databases the servers are registered in. CommList gives each
 * connecting server a cookie and moves it through the COMMSTATUS states Waiting, Notified,
 * WaitingForCallback and Processing. It calls the server back through its ICommServer sink, and
 * sends every list change to the UI through E3JobManager.g_JobServerUIMessage and SendUIMessage.
 * CheckForExpiredTimeouts polls each comm's CommTimeout deadlines and returns stale states to
 * Waiting. CompletedJobQueue stamps incoming results, drops them from the active job queue and
 * later saves them through a panel loader created by type name. DBList reads database names from
 * the registry and repeats registration and scheduled-job lookups once for each database.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.ServiceProcess;
using System.Data;
using System.ServiceModel;
using System.Threading;
using E3Job;

namespace E3JobService
{
    /// <summary>
    /// Each message is an offset from WM_USER (0x400), the start of the range Windows leaves for
    /// application-defined messages; for example, WM_LOGENTRY is 0x400 + 16 = 0x410.
    /// </summary>
    public class WindowMessages
    {
        public const int WM_USER = 0x400;
        public const int WM_SYSTRAY_NOTIFY = WM_USER + 10;
        public const int WM_OPTION_CHANGED = WM_USER + 11;
        public const int WM_STATUS_CHANGED = WM_USER + 12;
        public const int WM_COMM_DOWN = WM_USER + 13;
        public const int WM_COMM_ADD = WM_USER + 14;
        public const int WM_SERVER_AUTOSTART = WM_USER + 15;
        public const int WM_LOGENTRY = WM_USER + 16;
    }

    /// <summary>
    /// Holds the state of one connected comm server. The constructor creates both timeouts in the
    /// unset state and an empty JobInfo, so neither timeout reports expired until Set is called.
    /// </summary>
    public class CommInfo
    {
        /// <summary>
        /// Issued by AddEDComm from the shared counter. Every cookie-based lookup in CommList
        /// treats 0 as "no comm".
        /// </summary>
        public UInt32 dwCookie;
        public String sEDCommID;
        /// <summary>
        /// Changed only through UpdateActiveJobCount, which keeps it at 0 or 1. FindNonBusyEDComm
        /// compares it to pick the least loaded comm.
        /// </summary>
        public Int32 iJobCount;
        /// <summary>
        /// Holds a COMMSTATUS value cast to UInt32. COMM_UpdateStatus changes it and at the same
        /// time clears and arms the matching timeouts.
        /// </summary>
        public UInt32 uCommStatus;
        /// <summary>
        /// When set, every send method and the notify loop skip this comm. SendOnActiveWorker also
        /// sets it for the length of the Active() call.
        /// </summary>
        public Boolean bCommDown;
        public Boolean bSendingOnActive;  // used to prevent sending callback messages if OnActive() is down
        public Int32 lCommTypeID;
        public CommTimeout tNotificationTimeout;
        public CommTimeout tCallbackTimeout;
        /// <summary>
        /// An array of user names. The notify loop reads each entry as a database name, and
        /// UpdateUICommList shows only the first entry.
        /// </summary>
        public Object varUserList;
        public RemotingJobServer.ICommServer pCommSink;
        public StayOnline pStayOnLine;
        public JobInfo pJobPointer;

    public CommInfo()
        {
            tNotificationTimeout = new CommTimeout();
            tCallbackTimeout = new CommTimeout();
            pJobPointer = new JobInfo();
            tNotificationTimeout.Clear();
            tCallbackTimeout.Clear();
        }
    }

    public class CommList
    {
        /// <summary>
        /// Static, so every CommList instance shares one list and one cookie sequence.
        /// </summary>
        private static List<CommInfo> m_pEDCommList = new List<CommInfo>();
        /// <summary>
        /// Post-incremented in AddEDComm, so the first comm gets cookie 2500 and the second gets
        /// 2501.
        /// </summary>
        private static UInt32 m_nextCookie = 2500;

        private object objLock = new object();

        public CommList()
        {
        }

        /// <summary>
        /// Read without taking objLock. Loops inside the lock re-read it on each pass, so a removal
        /// inside the loop is seen at once.
        /// </summary>
        public Int32 Count
        {
            get 
            { 
                return m_pEDCommList.Count;
            }
        }

        public CommInfo this[Int32 index]
        {
            get 
            { return m_pEDCommList[index];  }
        }

        /// <summary>
        /// Returns 0 when the list is empty. FindNextEDComm also returns 0 as its end marker, so a
        /// caller can walk the list from FindFirstEDComm until it gets 0.
        /// </summary>
        public UInt32 FindFirstEDComm()
        {
            UInt32 dwCookie = 0;
            if (m_pEDCommList.Count > 0)
                dwCookie = this[0].dwCookie;
            return dwCookie;
        }

        /// <summary>
        /// Returns the cookie that follows the given one in list order. With cookies [2500, 2501],
        /// FindNextEDComm(2500) gives 2501, FindNextEDComm(2501) gives 0, and an unknown cookie
        /// also gives 0.
        /// </summary>
        public UInt32 FindNextEDComm(UInt32 dwCookie)
      {
         lock (objLock)
         {
            for (Int32 c = 0; c < Count; c++)
            {
               if (this[c].dwCookie == dwCookie)
               {
                  if (Count > (c + 1))
                     return (this[c + 1].dwCookie);
                  else
                     return 0;
               }
            }
            return 0;
         }
      }

        /// <summary>
        /// Moves a comm in WaitingForCallback or Notified back to Waiting when its deadline has
        /// passed or was never set. Only a callback expiry sets bCommUpdated, so only that case
        /// rebuilds the UI list and sends a UI message.
        /// </summary>
        public void CheckForExpiredTimeouts()
        {
                     Boolean bCommUpdated = false;
            lock (objLock)
            {
               Boolean bExpired = false;

               for (Int32 c = 0; c < Count; c++)
               {
                  // Check for callback timeouts.  If expired, reset status back to waiting

                  if (this[c].uCommStatus == (UInt32)COMMSTATUS.WaitingForCallback)
                  {
                     // An unset deadline counts as expired, so the comm does not stay in this
                     // state with nothing to end it.
                     if (this[c].tCallbackTimeout.IsSet == true)
                        bExpired = this[c].tCallbackTimeout.IsExpired;
                     else
                        bExpired = true;

                     if (bExpired == true)
                     {
                        // The old status is WaitingForCallback, so COMM_UpdateStatus also clears
                        // tCallbackTimeout here.
                        COMM_UpdateStatus(this[c], COMMSTATUS.Waiting);
                        bCommUpdated = true;
                        bExpired = false;
                     }
                  }

                  // Check for notification timeouts.  If expired, reset status back to waiting

                  if (this[c].uCommStatus == (UInt32)COMMSTATUS.Notified)
                  {
                     if (this[c].tNotificationTimeout.IsSet == true)
                        bExpired = this[c].tNotificationTimeout.IsExpired;
                     else
                        bExpired = true;

                     if (bExpired == true)
                     {
                        COMM_UpdateStatus(this[c], COMMSTATUS.Waiting);
                     }
                  }
               }
            }

            // The UI is refreshed after objLock is released.
            if (bCommUpdated)
            {
               this.UpdateUICommList();
               E3JobManager.SendUIMessage();
            }
        }

      /// <summary>
      /// Builds a fresh UI snapshot of every comm and stores it in the shared UI message. UserName
      /// is the first entry of the user list, or empty if there is no list or it is not a variant
      /// array. CommNumber and CommType both show lCommTypeID.
      /// </summary>
      private void UpdateUICommList()
      {
         RemotingJobServer.UICommInfo[] pCommInfoList = new RemotingJobServer.UICommInfo[Count];
         for (int c = 0; c < Count; c++)
         {
            String uname = "";
            if (this[c].varUserList != null)
            {
               if (RemotingJobServer.VariantTools.VariantIsVariantArray(this[c].varUserList) == true)
               {
                  Array userList = (Array)this[c].varUserList;
                  uname = Convert.ToString(userList.GetValue(0));
               }
            }
            pCommInfoList[c] = new RemotingJobServer.UICommInfo();
            pCommInfoList[c].CommName = this[c].sEDCommID;
            pCommInfoList[c].CommNumber = this[c].lCommTypeID.ToString();
            pCommInfoList[c].CommType = this[c].lCommTypeID.ToString();
            pCommInfoList[c].Cookie = this[c].dwCookie;
            pCommInfoList[c].JobCount = this[c].iJobCount;
            pCommInfoList[c].UserName = uname;

         }
         E3JobManager.g_JobServerUIMessage.CommInfoList = pCommInfoList;
         E3JobManager.g_JobServerUIMessage.ServiceInfo.CommListCount = Count;

      }

        /// <summary>
        /// Clears the timeout that belongs to the old status, then arms the one for the new status.
        /// Example: going from Notified to WaitingForCallback clears tNotificationTimeout and calls
        /// COMM_SetupCallbackJob, which sets tCallbackTimeout to now plus m_lCallbackTimeout
        /// seconds and lowers the job count.
        /// </summary>
        public void COMM_UpdateStatus(CommInfo pComm, COMMSTATUS newCommStatus)
        {
            String sMsg = String.Format(">COMM_UpdateStatus< [Cookie={0}, NewCommStatus={1}, OldCommStatus={2}",
                        pComm.dwCookie, (Int32)newCommStatus, pComm.uCommStatus);
            LogManager.Write(LogLevel.Info, sMsg);

            if (pComm != null)
            {
                if (pComm.uCommStatus == (UInt32)COMMSTATUS.WaitingForCallback)
                    pComm.tCallbackTimeout.Clear();
                if (pComm.uCommStatus == (UInt32)COMMSTATUS.Notified)
                    pComm.tNotificationTimeout.Clear();

                // Special handling by specific states
                if (newCommStatus == COMMSTATUS.WaitingForCallback)
                    COMM_SetupCallbackJob(pComm);

                if (newCommStatus == COMMSTATUS.Notified)
                    pComm.tNotificationTimeout.Set(GetCallbackTimeout());

                // This assignment comes last on purpose. For WaitingForCallback, the nested
                // UpdateActiveJobCount call has already written Waiting or Processing, and this
                // line overwrites that. For example, a job count of 1 drops to 0, a Waiting status
                // is logged and set, and then the status becomes WaitingForCallback.
                pComm.uCommStatus = (UInt32)newCommStatus;
            }

            sMsg = String.Format("<COMM_UpdateStatus> [JobStatusOut={0}]", pComm.uCommStatus);
            LogManager.Write(LogLevel.Info, sMsg);
        }

        public void COMM_SetupCallbackJob(CommInfo pComm)
        {
            if (pComm != null)
            {
                pComm.tCallbackTimeout.Set(GetCallbackTimeout());
                // UpdateActiveJobCount takes objLock. Monitor locks are reentrant, so this call
                // does not block when the same thread already holds the lock.
                UpdateActiveJobCount(pComm.dwCookie, -1);
            }
        }

        /// <summary>
        /// A cookie of 0 returns the first entry. Otherwise the index is found under the lock and
        /// the entry is read after it is released. An unknown cookie logs an error and returns
        /// null.
        /// </summary>
        public CommInfo GetEDComm(UInt32 dwCookie)
        {
            LogManager.Write(LogLevel.Info, String.Format(">CommList.GetEDComm< [Cookie={0}", dwCookie));

            if (dwCookie == 0)
            {
                LogManager.Write(LogLevel.Info, "<CommList.GetEDComm> [Top of CommList]");
                return this[0];
            }

            Int32 iIndex = -1;

            lock (objLock)
            {
                for (Int32 c = 0; c < m_pEDCommList.Count; c++)
                {
                    if (m_pEDCommList[c].dwCookie == dwCookie)
                    {
                        iIndex = c;
                        break;
                    }
                }
            }

            String sMsg = "<CommList.GetEDComm>";
            if (iIndex < 0)
            {
                sMsg += " [COMM NOT FOUND]";
                LogManager.Write(LogLevel.Error, sMsg);
                return null;
            }
            else
            {
                LogManager.Write(LogLevel.Info, sMsg);
                return (this[iIndex]);
            }
        }

        /// <summary>
        /// A cookie of 0 and an unknown cookie both give false.
        /// </summary>
        public Boolean EDCommExists(UInt32 dwCookie)
        {
            if (dwCookie == 0)
                return false;

            lock (objLock)
            {
                for (Int32 c = 0; c < m_pEDCommList.Count; c++)
                {
                    if (m_pEDCommList[c].dwCookie == dwCookie)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reports false while bSendingOnActive is set. SendOnActiveWorker raises bCommDown only
        /// for the length of the Active() call, and that temporary flag must not read as a real
        /// failure here.
        /// </summary>
        public Boolean IsCommDown(UInt32 dwCookie)
        {
            if (dwCookie == 0)
                return false;

            lock (objLock)
            {
                for (Int32 c = 0; c < m_pEDCommList.Count; c++)
                {
                    if (m_pEDCommList[c].dwCookie == dwCookie)
                    {
                        if (m_pEDCommList[c].bSendingOnActive == true)
                            return false;

                        return (m_pEDCommList[c].bCommDown);
                    }
                }
            }
            return false;
        }

        public Boolean IsSendingOnActive(UInt32 dwCookie)
        {
            if (dwCookie == 0)
                return false;

            lock (objLock)
            {
                for (Int32 c = 0; c < m_pEDCommList.Count; c++)
                {
                    if (m_pEDCommList[c].dwCookie == dwCookie)
                    {
                        return (m_pEDCommList[c].bSendingOnActive);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only flags the comm. It stays in the list and keeps its cookie until RemoveEDComm runs,
        /// and an unknown cookie is ignored.
        /// </summary>
        public void SetCommDown(UInt32 dwCookie)
        {
            if (dwCookie == 0)
                 return;

            lock (objLock)
            {
                for (Int32 c = 0; c < m_pEDCommList.Count; c++)
                {
                    if (m_pEDCommList[c].dwCookie == dwCookie)
                    {
                         this[c].bCommDown = true;
                         return;
                    }
                }
            }       
        }

        /// <summary>
        /// Registers a new comm. A null, error or empty user list is replaced with the single entry
        /// "AnyOne" and written back through ref, so the caller sees the replacement. The new
        /// cookie is returned through ref. The users are added, the server is registered with every
        /// database, and the UI message is sent, all while objLock is held.
        /// </summary>
        public void AddEDComm(ref RemotingJobServer.ICommServer pCommSink, String scEDCommID, Int32 lCommTypeID, ref String[] pvUserList, ref UInt32 dwCookie)
        {
            lock (objLock)
            {
                CommInfo pInfo;

                pInfo = new CommInfo();

                pInfo.pCommSink = pCommSink;

                if (pvUserList == null
                    || RemotingJobServer.VariantTools.VariantIsError(pvUserList)
                    || (pvUserList != null && pvUserList.Length == 0))
                    pvUserList = new String[] { "AnyOne" };


                E3JobManager.g_UserList.AddUsers(pvUserList, lCommTypeID);

                pInfo.dwCookie = m_nextCookie++;
                pInfo.iJobCount = 0;
                pInfo.uCommStatus = (UInt32)COMMSTATUS.Waiting;
                pInfo.bCommDown = false;
                pInfo.sEDCommID = scEDCommID;
                pInfo.lCommTypeID = lCommTypeID;

                pInfo.varUserList = pvUserList;
                pInfo.tCallbackTimeout.Clear();

                m_pEDCommList.Add(pInfo);

                // Joins the names with semicolons for the database registration; see GetUserList.
                String sUserList = GetUserList(pvUserList);

                LogManager.Write(LogLevel.Info, "==> RegisterCommServer");
                E3JobManager.RegisterCommServer(scEDCommID, lCommTypeID, sUserList);

                dwCookie = pInfo.dwCookie;

                this.UpdateUICommList();
                E3JobManager.SendUIMessage();
            }
            LogManager.Write(LogLevel.Info, "<CommList.AddEDComm>");
        }

        /// <summary>
        /// Starts with the first entry as the candidate whatever its bCommDown flag. A later entry
        /// replaces it only if it has strictly fewer jobs and is not down, so ties keep the earlier
        /// comm. Example: counts [1, 0, 0] with entry 1 down gives entry 2. The method returns null
        /// only when the list is empty.
        /// </summary>
        public CommInfo FindNonBusyEDComm()
        {
            Int32 lJobCount = 0;
            Int32 lFoundPos = -1;

            lock (objLock)
            {
                if (Count > 0)
                {
                    lJobCount = this[0].iJobCount;
                    lFoundPos = 0;
                }
                for (Int32 c = 1; c < Count; c++)
                {
                    if ((this[c].iJobCount < lJobCount) && !this[c].bCommDown)
                    {
                        lJobCount = this[c].iJobCount;
                        lFoundPos = c;
                    }
                }
            }

            if (lFoundPos >= 0)
            {
                LogManager.Write(LogLevel.Info, String.Format("<CommList.FindNonBusyEDComm> [Cookie={0}, JobCount={1}]",
                    this[lFoundPos].dwCookie, this[lFoundPos].iJobCount));
                return (this[lFoundPos]);
            }
            else
            {
                LogManager.Write(LogLevel.Info, String.Format("<CommList.FindNonBusyEDComm> [NO COMPORT]"));
                return null;
            }
        }

        /// <summary>
        /// Detaches each comm's stay-online job and sink, then empties the list. It then removes
        /// every user and empties the whole stay-online queue, including jobs not linked to any
        /// comm. Unlike RemoveEDComm, it does not call UnregisterCommServer.
        /// </summary>
        public void RemoveAllEDComm()
        {
            // Remove all the Comm Servers
            LogManager.Write(LogLevel.Info, ">CommList.RemoveAllEDComm<");
            lock (objLock)
            {
                for (Int32 c = 0; c < Count; c++)
                {
                    if (this[c].pStayOnLine != null)
                         E3JobManager.g_StayOnlineQueue.Remove(this[c].pStayOnLine);
                    this[c].pCommSink = null;
                }
                m_pEDCommList.Clear();
                // After the Clear, the field also gets a new empty list instance.
                m_pEDCommList = new List<CommInfo>();
            }
                E3JobManager.g_UserList.RemoveAllUsers();

                // Remove all the Stay On Line jobs
                while (E3JobManager.g_StayOnlineQueue.Count > 0)
                {
                    // This loop ends only because each Remove call shrinks the queue's Count.
                    E3JobManager.g_StayOnlineQueue.Remove(E3JobManager.g_StayOnlineQueue[0]);
                }
            
            UpdateUICommList();
            E3JobManager.SendUIMessage();
        }

        /// <summary>
        /// Removes the first comm that matches the cookie, unregisters it from the databases and
        /// detaches its stay-online job. With an unknown cookie nothing is removed, RemoveUsers is
        /// called with a null list and type 0, and the UI is still refreshed.
        /// </summary>
        public void RemoveEDComm(UInt32 dwCookie, Boolean bLogoff)
        {
            LogManager.Write(LogLevel.Info, String.Format(">CommList.RemoveEDComm< [Cookie={0}]", dwCookie));

            Object pvUserList = null;
            Int32 iTypeId = 0;

            lock (objLock)
            {

                for (Int32 c = 0; c < Count; c++)
                {
                    if (this[c].dwCookie == dwCookie)
                    {
                        String sEDCommID = this[c].sEDCommID;
                        pvUserList = this[c].varUserList;
                        iTypeId = this[c].lCommTypeID;
                        if (this[c].pStayOnLine != null)
                            E3JobManager.g_StayOnlineQueue.Remove(this[c].pStayOnLine);
                        this[c].pCommSink = null;
                        // The loop breaks right after RemoveAt, so the shifted indices are never
                        // visited.
                        m_pEDCommList.RemoveAt(c);
                        E3JobManager.UnregisterCommServer(sEDCommID);
                        break;
                    }
                }

                this.UpdateUICommList();
            }
            // Runs outside the lock, using the user list and type ID copied while the lock was
            // held.
            E3JobManager.g_UserList.RemoveUsers(pvUserList, iTypeId);

            E3JobManager.SendUIMessage();
        }

        /// <summary>
        /// Gives "AnyOne" for an empty, error, null or non-array value. Otherwise it joins the
        /// non-empty string entries with ";", so {"u1", "u2"} becomes "u1;u2". The separator
        /// depends on the element index, not on whether an earlier name was written.
        /// </summary>
        private String GetUserList(Object pvUserList)
        {
            String sUserList = "";
            if (RemotingJobServer.VariantTools.VariantIsEmpty(pvUserList) == true
                || RemotingJobServer.VariantTools.VariantIsError(pvUserList) == true
                || RemotingJobServer.VariantTools.VariantIsNull(pvUserList) == true
                || RemotingJobServer.VariantTools.VariantIsVariantArray(pvUserList) == false)
                sUserList = "AnyOne";
            else
            {
                Array pArray = (Array)pvUserList;
                for (int c = 0; c < ((pArray.GetUpperBound(0) + 1)); c++)
                {
                    string userName = pArray.GetValue(c) as string;
                    if (!String.IsNullOrEmpty(userName))
                    {
                        if (c > 0)
                            sUserList = sUserList + ";" + userName;
                        else
                            sUserList += userName;
                    }
                }
            }
            return(sUserList);
        }

        /// <summary>
        /// A number of seconds, used by CommTimeout.Set through AddSeconds.
        /// </summary>
        public Int32 GetCallbackTimeout()
        {
            return E3JobManager.m_lCallbackTimeout;
        }

        /// <summary>
        /// Keeps the job count at 0 or 1. After the adjustment, a count of 1 sets the status to
        /// Processing, and any other value is reset to 0 with status Waiting. Examples: 0 + 1 = 1
        /// gives Processing; 1 + 1 = 2 gives 0 and Waiting; 1 - 1 = 0 gives Waiting.
        /// </summary>
        public void UpdateActiveJobCount(UInt32 dwCookie, Int32 iJobAdjust)
        {
            LogManager.Write(LogLevel.Info, String.Format(">CommList.UpdateActiveJobCount< [Cookie={0}, JobAdjust={1}]", dwCookie, iJobAdjust));

            Boolean bCommFound = false;
            Int32 iJobCount = 0;

            lock (objLock)
            {
                for (Int32 c = 0; c < Count; c++)
                {
                    if (this[c].dwCookie == dwCookie)
                    {
                        this[c].iJobCount += iJobAdjust;

                        if ((this[c].iJobCount > 1) || (this[c].iJobCount <= 0))
                        {
                            this[c].iJobCount = 0;
                            COMM_UpdateStatus(this[c], COMMSTATUS.Waiting);
                        }
                        else
                        {
                            COMM_UpdateStatus(this[c], COMMSTATUS.Processing);
                        }
                               
                        iJobCount = this[c].iJobCount;
                        bCommFound = true;
                        break;
                    }
                }

               // The UI list is rebuilt even when no comm matched the cookie.
               this.UpdateUICommList();
            }
              E3JobManager.SendUIMessage();
            
                LogManager.Write(LogLevel.Info, String.Format("<CommList.UpdateActiveJobCount> [dwCookie={0}, JobCount={1}, CommFound={2}]",
                    dwCookie, iJobCount, bCommFound));
        }

        /// <summary>
        /// Calls E3JobManager.RegisterCommServer again for every comm, with a freshly built user
        /// list for each.
        /// </summary>
        public void RegisterAllCommServers()
        {
            LogManager.Write(LogLevel.Info, ">CommList.RegisterAllCommServers<");

            lock (objLock)
            {
                for (Int32 c = 0; c < Count; c++)
                {
                    String sUserList = GetUserList(this[c].varUserList);

                    E3JobManager.RegisterCommServer(this[c].sEDCommID, this[c].lCommTypeID, sUserList);
                }
            }
        }

        /// <summary>
        /// Checks each comm's stay-online job against its stop time. If the time has passed, the
        /// job leaves the stay-online queue, is detached from the comm, and the comm returns to
        /// Waiting. DateTime.Parse uses the current culture and throws FormatException on text it
        /// cannot read.
        /// </summary>
        public void RemoveExpiredJobs()
        {
            LogManager.Write(LogLevel.Info, ">CommList.RemoveExpiredJobs<");
            lock (objLock)
            {
                Int32 lCount = 0;

                StayOnline pSol = null;
                for (Int32 c = 0; c < Count; c++)
                {
                    pSol = this[c].pStayOnLine;
                    if (pSol != null)
                    {
                        DateTime tJobTimeout = DateTime.Parse(pSol.sSolStopTime);

                        // CompareTo returns a value of at least 0 when now is at or after the stop
                        // time.
                        if (DateTime.Now.CompareTo(tJobTimeout) >= 0)
                        {
                            LogManager.Write(LogLevel.Info, ">CommList.RemoveExpiredJobs< [Job Timed Out]");
                            E3JobManager.g_StayOnlineQueue.Remove(pSol);
                            pSol = null;
                            this[c].pStayOnLine = null;
                            COMM_UpdateStatus(this[c], COMMSTATUS.Waiting);
                            lCount++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes two passes that share one counter. The first pass offers only stay-online jobs,
        /// the second offers all jobs. Because the counter carries over, the two passes together
        /// stop once the notification count reaches the number of waiting jobs.
        /// </summary>
        public void Notify()
        {
            Int32 iCommNotifyCount = 0;
            NotifyCommServersOfNewJob(true, ref iCommNotifyCount);
            NotifyCommServersOfNewJob(false, ref iCommNotifyCount);
        }

        /// <summary>
        /// Walks the comms by index. For each one it re-reads Count under the lock, because the
        /// list can change while the lock is released between passes. A comm is used only if it is
        /// up and not Processing, WaitingForCallback or Notified. Each entry of its user list is
        /// then treated as a database name and offered to the job queue.
        /// </summary>
        private void NotifyCommServersOfNewJob(Boolean doStayOnlineOnly, ref Int32 iCommNotifyCount)
        {
            Int32 iPasses = 0;
            Int32 iCommCount = 0;

            lock (objLock)
            {
                iCommCount = Count;
            }

            Int32 lCommType = 0;
            for (iPasses = 0; (iPasses < iCommCount) 
                && (iCommNotifyCount < E3JobManager.g_JobQueue.WaitingJobCount); iPasses++)
            {
               CommInfo pComm = null;
                lock (objLock)
                {
                    // Stops if the list shrank since the loop condition was checked.
                    if (iPasses >= Count)
                        break; // Out of For loop

                    // The comm is used after the lock is released, so other threads can change it
                    // during the calls below.
                    pComm = this[iPasses];
                }

                if ((pComm != null) && (pComm.uCommStatus != (UInt32)COMMSTATUS.Processing) 
                        && (pComm.uCommStatus != (UInt32)COMMSTATUS.WaitingForCallback)
                        && (pComm.uCommStatus != (UInt32)COMMSTATUS.Notified)
                        && (pComm.bCommDown == false))
                {
                    if ((RemotingJobServer.VariantTools.VariantIsEmpty(pComm.varUserList) == false) &&
                        (RemotingJobServer.VariantTools.VariantIsError(pComm.varUserList) == false))
                    {
                        String sProcedureName = "";
                        String sDBName = "";
                        Int32 lPanelTypeID = -1;
                        Int32 lJobPKID = -1;

                        Array pArray = (Array)pComm.varUserList;
                        lCommType = pComm.lCommTypeID;
                        for (Int32 c = 0; c < ((pArray.GetUpperBound(0) + 1)); c++)
                        {
                            sDBName = Convert.ToString(pArray.GetValue(c));

                            if (doStayOnlineOnly)
                            {
                                // In the stay-online pass, ProcessSOLJob runs only when
                                // ShouldNotifyCommportOfSOLJob fills in the procedure, panel type
                                // and job ID through ref.
                                if (pComm.pStayOnLine != null)
                                    if (E3JobManager.g_JobQueue.ShouldNotifyCommportOfSOLJob(sDBName, lCommType,
                                        ref sProcedureName, ref lPanelTypeID, ref lJobPKID, ref pComm))
                                        E3JobManager.g_StayOnlineQueue.ProcessSOLJob(sDBName, lCommType, sProcedureName,
                                            lPanelTypeID, lJobPKID, ref pComm, ref iCommNotifyCount);
                            }
                            else
                            {
                                if ((E3JobManager.g_StayOnlineQueue.Count > 0) && (pComm.pStayOnLine != null))
                                {
                                    LogManager.Write(LogLevel.Info, String.Format(">CommList.Notify [Cookie={0}]", pComm.dwCookie));
                                    E3JobManager.g_StayOnlineQueue.ProcessSOLJob(sDBName, lCommType, sProcedureName,
                                            lPanelTypeID, lJobPKID, ref pComm, ref iCommNotifyCount);
                                }
                                else
                                {
                                    // In this branch the procedure name stays empty and the panel
                                    // type and job ID stay -1, so the non-stay-online path
                                    // receives placeholder values.
                                    E3JobManager.NOTIFY_ProcessNonSOLJob(sDBName, lCommType, sProcedureName,
                                            lPanelTypeID, lJobPKID, ref pComm, ref iCommNotifyCount);
                                }
                            }
                        }
                    }
                    else
                    {
                        LogManager.Write(LogLevel.Info, String.Format("CommList.Notify(): User list is empty or error. [Cookie={0}]",
                            pComm.dwCookie));
                    }


                }

                // Pauses 250 ms after every comm, eligible or not, so four comms take at least one
                // second per pass.
                Thread.Sleep(250);
                lock (objLock)
                {
                    iCommCount = Count;
                }
            }
        }

        /// <summary>
        /// Calls AbortJob on the first comm that matches the cookie, but only if it is up and has a
        /// sink. If the call throws, the sink is nulled so later sends skip this comm, but the comm
        /// is not marked down.
        /// </summary>
        public void SendAbortJob(UInt32 dwCookie, String scDBName, Int32 lPanelTypeID, Int32 lJobID)
        {
            lock (objLock)
            {
                for (Int32 c = 0; c < Count; c++)
                {
                    if (this[c].dwCookie == dwCookie)
                    {
                        if ((this[c].bCommDown == true) || (this[c].pCommSink == null))
                            break;
                        else
                        {
                            try
                            {
                                this[c].pCommSink.AbortJob(scDBName, lPanelTypeID, lJobID);
                            }
                            catch(Exception ex)
                            {
                                this[c].pCommSink = null;
                                LogManager.Write(LogLevel.Error, "<CommList.SendAbortJob> Exception when invoking OnAbortJob: " + ex.ToString());
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the comm while holding objLock, then starts the Active() callback on a new thread
        /// outside the lock.
        /// </summary>
        public void SendOnActive(UInt32 dwCookie)
        {
            CommInfo pComm = null;
            lock (objLock) 
            {
                for (Int32 c = 0; c < Count; c++)
                {
                    if (this[c].dwCookie == dwCookie)
                    {
                        pComm = this[c];
                        break;
                    }
                }
            }

            if (pComm != null && pComm.bCommDown == false)
            {
                // Create a new thread to send callbacks.  Otherwise, the UI will be stalled if there's a network problem.
                SendOnActiveWorker worker = new SendOnActiveWorker(pComm);
                Thread thread = new Thread(new ThreadStart(worker.SendOnActive));
                thread.Start();
            }
        }

        /// <summary>
        /// Uses the same pattern as SendAbortJob. A failed NewJob call nulls the sink and logs the
        /// exception without marking the comm down.
        /// </summary>
        public void SendNewJob(UInt32 dwCookie)
        {
            lock (objLock)
            {
                for (Int32 c = 0; c < Count; c++)
                {
                    if (this[c].dwCookie == dwCookie)
                    {
                        if ((this[c].bCommDown == true) || (this[c].pCommSink == null))
                            break;
                        else
                        {
                            try
                            {
                                this[c].pCommSink.NewJob();
                            }
                            catch (Exception ex)
                            {
                                this[c].pCommSink = null;
                                LogManager.Write(LogLevel.Error, "<CommList.SendNewJob> Exception when invoking OnNewJob: " + ex.ToString());
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs one Active() callback on its own thread. It removes the comm, and requeues its
        /// current job, if the comm ends up down.
        /// </summary>
        private class SendOnActiveWorker
        {
            CommInfo pComm;

            public SendOnActiveWorker(CommInfo comm)
            {
                pComm = comm;
            }

            public void SendOnActive()
            {
                if (pComm != null && pComm.bCommDown == false)
                {
                    if (pComm.pCommSink != null)
                    {
                        try
                        {
                            // Prevent us from sending callbacks to this comm server until OnActive() is finished.  Ref task ENET-44333
                            pComm.bSendingOnActive = true;
                            // Raising bCommDown makes the send methods and the notify loop skip
                            // this comm while Active() runs. IsCommDown hides the flag because
                            // bSendingOnActive is also set. If Active() throws, the flag stays set
                            // and the sink is dropped.
                            pComm.bCommDown = true;
                            pComm.pCommSink.Active();
                            pComm.bCommDown = false;
                        }
                        catch (System.Exception ex)
                        {
                            pComm.bCommDown = true;
                            pComm.pCommSink = null;
                            LogManager.Write(LogLevel.Error, "<CommList.SendOnActive> Exception when invoking OnActive: " + ex.ToString());
                        }

                        // Cleared after success and after failure alike.
                        pComm.bSendingOnActive = false;
                    }

                    UInt32 dwCookie = pComm.dwCookie;

                    // A down comm is removed from the list. If the job queue still has a current
                    // job for its cookie, that job is removed from the queue and its database
                    // status is reset to Waiting.
                    if (pComm.bCommDown == true)
                    {
                        String scProcName = "";
                        Int32 lPanelTypeID = 0;
                        Int32 lJobPKID = 0;

                        LogManager.Write(LogLevel.Error, String.Format("****** Comm Down ******* [Cookie={0}]", dwCookie));

                        E3JobManager.g_CommList.RemoveEDComm(dwCookie, false);

                        if (E3JobManager.g_JobQueue.GetCommserversCurrentJob(dwCookie, ref scProcName, ref lPanelTypeID, ref lJobPKID))
                        {
                            E3JobManager.g_JobQueue.RemoveJob(scProcName, lPanelTypeID, lJobPKID);
                            E3JobManager.UpdateJobStatusInDB(scProcName, lPanelTypeID, lJobPKID,
                                RemotingJobServer.JobStatus.Waiting, 0, "", "");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A one-shot deadline. IsSet stays false until Set is called, and IsExpired is always false
    /// while unset. Example: Set(30) at 10:00:00 makes IsExpired true from 10:00:30 on. Clear only
    /// drops the flag and leaves the old deadline in place, where it is ignored.
    /// </summary>
    public class CommTimeout
    {
        private Boolean m_status;
        private DateTime m_timeout = DateTime.Now;

        public CommTimeout()
        {

        }

        public Boolean IsExpired
        {
            get
            {
                Boolean result = false;
                if (this.IsSet == true)
                    result = (DateTime.Now.CompareTo(m_timeout) >= 0);
                return result;
            }
        }

        public Boolean IsSet
        {
            get { return m_status; }
        }

        public Boolean Set(Int32 lTimeoutInSeconds)
        {
            m_timeout = DateTime.Now.AddSeconds(lTimeoutInSeconds);
            m_status = true;
            return (true);
        }

        public Boolean Clear()
        {
            m_status = false;
            return true;
        }
    }

    /// <summary>
    /// One entry in CompletedJobQueue: the returned job data, its stay-online flag, and the active
    /// job it matched (null when it matched none).
    /// </summary>
    public class CompletedJob
    {
        public RemotingJobServer.JobData cmpJobData;
        public Boolean m_bStayOnline;
        public JobInfo jobInfo;
    }

    /// <summary>
    /// Holds completed job results until SaveCompletedJob saves them by index. Removal is a
    /// separate step through RemoveJobAt. The load field keeps the loader created by the last save,
    /// and CreateSubModuleJob reuses it.
    /// </summary>
    public class CompletedJobQueue
    {
        /// <summary>
        /// Compared with the panel type in SaveCompletedJob to choose blob saving instead of the
        /// normal save.
        /// </summary>
        private const Int32 SPIE_CANVAS_SUBMIT = 310;

        private E3Load.IPanelLoad load;
        private System.Collections.ArrayList m_pEDJobSave = new System.Collections.ArrayList();

        private object objLock = new object();
        public CompletedJobQueue()
        {
        }

        public Int32 Count
        {
            get 
            {
                return m_pEDJobSave.Count; 
            }
        }

        public CompletedJob this[Int32 index]
        {
            get 
            {
                return (CompletedJob)m_pEDJobSave[index];
            }
        }

        /// <summary>
        /// Reads fixed positions in Settings: [0] procedure or database name, [1] panel type, [17]
        /// job ID and [21] stay-online flag. It then stamps [31] and [32] with the time and the
        /// comm. The job leaves the active queue unless it is SchedComplete, SchedFailed or
        /// stay-online. The result is queued even when no active job matched it.
        /// </summary>
        public Boolean AddJob(ref RemotingJobServer.JobData pvJobData)
        {
            LogManager.Write(LogLevel.Info, ">CompletedJobQueue.AddJob<");

            if (RemotingJobServer.VariantTools.VariantIsEmpty(pvJobData)
                || RemotingJobServer.VariantTools.VariantIsError(pvJobData))
            {
                LogManager.Write(LogLevel.Error, "<CompletedJobQueue.AddJob> Error: JobData is Empty or Error.");
                return false;
            }

            if (!RemotingJobServer.VariantTools.VariantIsVariantArray(pvJobData.Settings))
            {
                LogManager.Write(LogLevel.Error, "<CompletedJobQueue.AddJob> Error: JobSettings are not a Variant Array");
                return false;
            }

            Array pArray = pvJobData.Settings;

            String strProcName = "";
            Int32 lPanelType = 0;
            Int32 lJobId = 0;
            Boolean isStayOnline = false;

            // Settings needs at least 33 entries, because positions up to 32 are read here or
            // written by SetJobCommTimeAndWho.
            strProcName = Convert.ToString(((pArray as Object[])[0]));
            lPanelType = Convert.ToInt32(((pArray as object[])[1]));
            lJobId = Convert.ToInt32(((pArray as object[])[17]));
            isStayOnline = Convert.ToBoolean(((pArray as Object[])[21]));

            JobInfo pJob = null;

            pJob = E3JobManager.g_JobQueue.GetJob(strProcName, lPanelType, lJobId);

            if (pJob != null)
            {
                CommInfo pComm = null;
                pComm = E3JobManager.g_CommList.GetEDComm(pJob.dwCommCookie);

                if (pComm != null)
                    SetJobCommTimeAndWho(ref pvJobData, pComm.sEDCommID);
                else
                    SetJobCommTimeAndWho(ref pvJobData, "");

                if (pJob.lJobStatusID != RemotingJobServer.JobStatus.SchedComplete &&
                    pJob.lJobStatusID != RemotingJobServer.JobStatus.SchedFailed &&
                    isStayOnline == false)
                {
                    E3JobManager.g_JobQueue.RemoveJob(pJob.sDBName, pJob.lPanelTypeID, pJob.lJobPKID);

                }
            }
            else
            {
                SetJobCommTimeAndWho(ref pvJobData, "");
            }

            var saveJob = new CompletedJob();
            lock (objLock)
            {
                saveJob.cmpJobData = pvJobData;
                saveJob.m_bStayOnline = isStayOnline;
                saveJob.jobInfo = pJob;

                m_pEDJobSave.Add(saveJob);
            }
            E3JobManager.g_JobServerUIMessage.ServiceInfo.SaveJobCount = Count;

            LogManager.Write(LogLevel.Info, "<CompletedJobQueue.AddJob>");
            return (true);
        }

        public void RemoveJobAt(Int32 index)
        {
            lock (objLock)
            {
                m_pEDJobSave.RemoveAt(index);
                E3JobManager.g_JobServerUIMessage.ServiceInfo.SaveJobCount = Count;
            }
        }

        /// <summary>
        /// Writes the current local time to Settings[31] and the comm name to Settings[32]. The "/"
        /// in the format string is replaced by the current culture's date separator. The method
        /// returns false, without writing, when the data is empty or Settings is not a variant
        /// array.
        /// </summary>
        private Boolean SetJobCommTimeAndWho(ref RemotingJobServer.JobData pvJobData, String scCommID)
        {
            if (RemotingJobServer.VariantTools.VariantIsEmpty(pvJobData))
                return false;

            String strDate = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");

            if (!RemotingJobServer.VariantTools.VariantIsVariantArray(pvJobData.Settings))
            {
                LogManager.Write(LogLevel.Error, "<CompletedJobQueue.SetJobCommTimeAndWho> Error: JobData is not Variant Array.");
                return false;
            }

            pvJobData.Settings[31] = strDate;
            pvJobData.Settings[32] = scCommID;
            return true;
        }

        /// <summary>
        /// Creates a new loader from the type name that the panel list gives for this panel type.
        /// If Type.GetType finds no such type, CreateInstance throws and the exception is logged.
        /// Loader errors are logged, but the success line is still written. The entry stays in the
        /// queue, so the caller must call RemoveJobAt.
        /// </summary>
        public void SaveCompletedJob(Int32 lPanelTypeID, Int32 index)
        {
            try
            {
                LogManager.Write(LogLevel.Info, ">CompletedJobQueue.SaveCompletedJob<");
                DateTime tStart = DateTime.Now;
                // The "hh" specifier gives a 12-hour clock in this trace line.
                Trace.WriteLine(String.Format(">CompletedJobQueue.SaveCompletedJob< [START {0:hh:mm:ss}]", tStart));

                load = null;
                System.Type loadType = Type.GetType(E3JobManager.g_PanelList.GetLoadTypeName(lPanelTypeID));
                load = (E3Load.IPanelLoad)Activator.CreateInstance(loadType);

                if (load != null)
                {
                    LogManager.Write(LogLevel.Info, "==> IPanelLoad.SavePanelData CALLED");

                    // For Canvas submit jobs, save XMLs and Blobs to separate files
                    if (lPanelTypeID == SPIE_CANVAS_SUBMIT)
                    {
                        // Passed by ref, so the loader can replace the stored job data.
                        load.SavePanelBlobData(ref this[index].cmpJobData);
                    }
                    else
                    {
                        load.SavePanelData(ref this[index].cmpJobData);
                    }

                    if (load.Errors != null && load.Errors.Count > 0)
                    {
                        foreach (Exception error in load.Errors)
                        {
                            LogManager.Write(LogLevel.Error, error.Message);
                        }
                    }

                    LogManager.Write(LogLevel.Info, "<== IPanelLoad.SavePanelData SUCCESS");

                    E3JobManager.g_JobQueue.GetProcessingJobCountFromJobInfoList();

                    E3JobManager.SendUIMessage();

                    LogManager.Write(LogLevel.Info, "<CompletedJobQueue.SaveCompletedJob>");
                    Trace.WriteLine(String.Format(">CompletedJobQueue.SaveCompletedJob< [END {0:hh:mm:ss}; Duration: {1:0.0} sec]",
                        DateTime.Now, DateTime.Now.Subtract(tStart).TotalSeconds));
                }
            }
            catch (Exception ex)
            {
                LogManager.Write(LogLevel.Error, "Unexpected exception caught in CompletedJobQueue.SaveCompletedJob: " + ex.ToString());
            }
        }

        /// <summary>
        /// Does nothing until a save has created a loader, or after a failed creation has left load
        /// null.
        /// </summary>
        public void CreateSubModuleJob(String dbName)
        {
            if (load != null)
            {
                load.CreateSubModuleJob(dbName);
            }
        }

    }

    
    /// <summary>
    /// A database name record. DBName starts as an empty string.
    /// </summary>
    public class DBInfo
    {
        private String m_DBName = "";


        public DBInfo()
        {
        }
        public String DBName
        {
            get { return m_DBName;}
            set { m_DBName = value;}
        }
 
    }

    public class DBList
    {
        private object objLock = new object();

        /// <summary>
        /// Static, so every DBList instance shares the same database names.
        /// </summary>
        private static System.Collections.ArrayList m_dbList = new System.Collections.ArrayList();
        public DBList()
        {
        }

        public void Clear()
        {
            lock (objLock)
            {
                m_dbList.Clear();
            }
        }

        /// <summary>
        /// Rebuilds the list from every value under a fixed key in HKEY_LOCAL_MACHINE. A missing or
        /// empty key leaves the list empty, and empty names are skipped. The method returns true in
        /// every case where it does not throw.
        /// </summary>
        public Boolean Load()
        {
            lock (objLock)
            {
                String scKey = "Software\\TorriTec\\EDJobServer\\CallOut";
                m_dbList.Clear();
                Microsoft.Win32.RegistryKey pRegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(scKey);
                if (pRegistryKey != null && pRegistryKey.ValueCount > 0)
                {
                    String[] valueNames = pRegistryKey.GetValueNames();
                    for (int c = 0; c < valueNames.Length; c++)
                    {
                        DBInfo pInfo = new DBInfo();
                        // The cast throws InvalidCastException when a value is not a string.
                        pInfo.DBName = (String)pRegistryKey.GetValue(valueNames[c], "");
                        if (pInfo.DBName.Length > 0)
                            m_dbList.Add(pInfo);
                    }
                }
            }
            return (true);
        }

        public DBInfo this[Int32 index]
        {
            get 
            { return (DBInfo)m_dbList[index]; }
        }

        public Int32 Count
        {
            get 
            { return m_dbList.Count; }
        }

        /// <summary>
        /// One GlobalLoad registers this machine, comm name, type and user list in each database in
        /// turn. An exception from one database stops the rest of the loop.
        /// </summary>
        public void RegisterCommServer(String sCommName, Int32 lCommTypeID, String userlist)
        {
            lock (objLock)
            {
                String dbName = "";
                String machineName = System.Environment.MachineName;

                E3Load.GlobalLoad load = new E3Load.GlobalLoad();

                for (Int32 c = 0; c < Count; c++)
                {
                    dbName = this[c].DBName;
                    load.RegisterCommServer(dbName, machineName, sCommName, lCommTypeID, userlist);
                }
            }
        }

        /// <summary>
        /// Mirrors RegisterCommServer, removing the comm name for this machine from each database.
        /// </summary>
        public void UnregisterCommServer(String sCommName)
        {
            lock (objLock)
            {
                String dbName = "";
                String machineName = System.Environment.MachineName;

                E3Load.GlobalLoad load = new E3Load.GlobalLoad();

                for (Int32 c = 0; c < Count; c++)
                {
                    dbName = this[c].DBName;
                    load.UnregisterCommServer(dbName, machineName, sCommName);
                }
            }
        }

        /// <summary>
        /// Asks the user list for scheduled jobs once per database, in list order, while objLock is
        /// held.
        /// </summary>
        public void GetScheduledJobs()
        {
            lock (objLock)
            {
                for (Int32 c = 0; c < Count; c++)
                {
                    E3JobManager.g_UserList.GetScheduledJobs(this[c].DBName);
                }
            }
        }
    }
}
