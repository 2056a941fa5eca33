/*
 * Runs download jobs against a panel. It owns a panel communication manager built from the device
 * session and protocol, keeps per-job state, and raises events as the panel, its session and the
 * job's progress change. DoJob resets that state and adopts the job's session. OptimizeMemory then
 * drives the subclass's memory-block and procedure transfers and reports progress from the
 * counters in CommStatistics. DoJobFinished may keep the line online and then raises completion. A
 * manual-reset event records that the connection ended: the transfer loops poll it, and
 * JobTerminationCode turns it into a result.
 */
namespace BridaFen.Enterprise.Downloader.Jobs.Processor
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Threading;

    using CommonObjects;
    using DeviceLib;
    using BridaFen.Enterprise.Downloader.Communications;
    using BridaFen.Enterprise.Downloader.MemoryTools;
    using BridaFen.Enterprise.Downloader.Panels;
    using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
    using BridaFen.Enterprise.Downloader.Panels.Session;
    using BridaFen.Enterprise.Downloader.DeviceData;
    using BridaFen.Enterprise.Downloader.Security;
    using RemotingJobServer;
    using DeviceMap;
    using DeviceMap.Loader;

    /// <summary>
    /// Subclasses supply connection handling and hang-up. They must also override TransferMemory
    /// and CallTransferProcedure, because the base versions throw as soon as OptimizeMemory reaches
    /// them.
    /// </summary>
    public abstract class CJobProcessor : IJobProcessor, IDisposable, IJobProcessorEvents
    {
        public abstract COMMRESULT OnPanelConnection();
        /// <summary>
        /// DoJobFinished calls HangUp when stay-online handling, logging or raising completion
        /// throws.
        /// </summary>
        public abstract void HangUp();

        #region Event Handlers
        public event PanelTypeResolvedEventHandler PanelTypeResolvedEvent;
        public event PanelRevisionResolvedEventHandler PanelRevisionResolvedEvent;
        public event PanelAccountResolvedEventHandler PanelAccountResolvedEvent;
        public event PanelResolvedEventHandler PanelResolvedEvent;
        public event PanelAccessGrantedEventHandler PanelAccessGrantedEvent;
        public event PanelCallinEventHandler PanelCallinEvent;
        public event PanelJobCompletedEventHandler PanelJobCompletedEvent;
        public event PanelSessionStartedEventHandler PanelSessionStartedEvent;
        public event PanelSessionTerminatedEventHandler PanelSessionTerminatedEvent;
        public event JobProgressChangedEventHandler JobProgressChangedEvent;
        /// <summary>
        /// Raised through OnStayOnlineTimedOut when the comm manager reports its stay-online
        /// timeout, with each subscriber invoked asynchronously.
        /// </summary>
        public event StayOnlineTimedOutEventHandler StayOnlineTimedOut;
        /// <summary>
        /// Handlers receive the failure text by reference.
        /// </summary>
        public event OnSetPanelTimeEventHandler SetPanelTimeFailed;

        // protected eventhandling methods
        protected virtual void OnPanelAccountResolved(String account, String accountExt)
        {
            // Each raise checks for subscribers first, because invoking a delegate with no
            // subscribers is a null reference and would throw.
            if (PanelAccountResolvedEvent != null)
                PanelAccountResolvedEvent.Invoke(account, accountExt);
        }

        /// <summary>
        /// Subscribers hear about access first, then the comm manager. Unlike the session methods
        /// below, the comm manager is not null-checked here, so this must not run after Dispose has
        /// cleared it.
        /// </summary>
        protected virtual void OnPanelAccessGranted()
        {
            if (PanelAccessGrantedEvent != null)
                PanelAccessGrantedEvent.Invoke();
            PanelCommManager.OnPanelAccessGranted();
        }

        protected virtual void OnPanelRevisionResolved(String revision)
        {
            if (PanelRevisionResolvedEvent != null)
                PanelRevisionResolvedEvent.Invoke(revision);
        }

        protected virtual void OnPanelTypeResolved(IPanelTypeInfo panelType)
        {
            if (PanelTypeResolvedEvent != null)
                PanelTypeResolvedEvent.Invoke(panelType);
        }

        protected virtual void OnPanelResolved(IPanelID panelID)
        {
            if (PanelResolvedEvent != null)
                PanelResolvedEvent.Invoke(panelID);
        }

        /// <summary>
        /// On start, subscribers are told before the comm manager; OnPanelSessionTerminated uses
        /// the reverse order.
        /// </summary>
        protected virtual void OnPanelSessionStarted(IPanelSession session)
        {
            if (PanelSessionStartedEvent != null)
                PanelSessionStartedEvent.Invoke(session);
            if (PanelCommManager != null)
                PanelCommManager.OnPanelSessionStarted();
        }

        protected virtual void OnPanelSessionTerminated(IPanelSession session)
        {
            if (PanelCommManager != null)
                PanelCommManager.OnPanelSessionTerminated();
            if (PanelSessionTerminatedEvent != null)
                PanelSessionTerminatedEvent.Invoke(session);
        }

        /// <summary>
        /// Returns SUCCESS whatever the subscribers do, so a call-in is accepted at this level and
        /// only subclasses can refuse it.
        /// </summary>
        protected virtual COMMRESULT OnPanelCallin(IPanelID panelID,
            RemotingJobServer.JOBTYPE JobType)
        {
            LogManager.Write(LogLevel.DEBUG1,
                String.Format("CTaltaTec.OnPanelCallin(): Panel Type: {0} JobType {1}",
                panelID.Type.Name,
                   JobType.ToString())
               );

            if (PanelCallinEvent != null)
            {
                PanelCallinEvent.Invoke(panelID, JobType);
            }
            return COMMRESULT.SUCCESS;
        }

        /// <summary>
        /// The started flag is cleared before subscribers run, so a handler that checks
        /// IsJobStarted already sees the job as finished.
        /// </summary>
        protected virtual void OnPanelJobCompleted(IPanelJob job)
        {
            m_bJobStarted = false;

            Trace.WriteLine("CJobProcessor::OnPanelJobCompleted");

            // The delegate is copied to a local so that a subscriber removed between the null
            // check and the call cannot leave a null to invoke.
            PanelJobCompletedEventHandler evt = PanelJobCompletedEvent;
            if (evt != null)
            {
                evt(job);
            }
        }

        protected virtual void OnJobProgressChanged(int nPercentComplete, int nTimeInSecondsRemaining)
        {
            if (JobProgressChangedEvent != null)
            {
                JobProgressChangedEvent.Invoke(nPercentComplete, nTimeInSecondsRemaining);
            }
        }

        protected virtual void OnStayOnlineTimedOut()
        {
            if (StayOnlineTimedOut != null)
            {
                // Each subscriber gets its own BeginInvoke, so handlers run on other threads and
                // the comm manager's timeout path returns without waiting for them.
                foreach (StayOnlineTimedOutEventHandler handler in StayOnlineTimedOut.GetInvocationList())
                    handler.BeginInvoke(null, null);
            }
        }

        protected virtual String OnGetDBOption(String key)
        {
            // The callback may replace this value through its ref parameter. The empty string
            // comes back when no GetDBOption callback is set or when the callback leaves the value
            // untouched.
            String value = "";
            if (this.Callbacks.GetDBOption != null)
            {
                this.Callbacks.GetDBOption(key, ref value);
            }
            return value;
        }

        protected virtual void OnSetPanelTimeFailed(String retValue)
        {
            // retValue is a local copy, so anything a handler writes back is not seen by the
            // caller of OnSetPanelTimeFailed.
            if (SetPanelTimeFailed != null)
                SetPanelTimeFailed(ref retValue);
        }
        #endregion

        #region Member Variables

        protected ICommStatistics m_CommStatistics;
        protected IDevSession m_DevSession;
        protected IProtocol m_Protocol;
        protected IPanelTypeResolver m_PanelTypeResolver;
        /// <summary>
        /// Created on first read by the PanelSession getter; DoJob replaces it with the job's own
        /// session.
        /// </summary>
        protected IPanelSession m_PanelSession = null;
        protected IJobProcessorCallbacks m_Callbacks;
        protected bool m_PanelTypeResolved;
        protected bool m_PanelAccountResolved;
        protected bool m_LoggedIntoPanel;
        /// <summary>
        /// Set by AbortJob and cleared by DoJob. Both transfer loops in OptimizeMemory poll it
        /// between steps.
        /// </summary>
        protected bool m_AbortJob = false;
        /// <summary>
        /// Reported by JobTerminationCode only once the connection-terminated event is signalled.
        /// </summary>
        protected COMMRESULT m_JobterminateCode = COMMRESULT.SUCCESS;
        /// <summary>
        /// Stamped by OptimizeMemory just before transfers begin; it is the base for the
        /// average-rate part of the time estimate.
        /// </summary>
        protected DateTime m_StartTime;
        protected IPanelCommManager m_PanelCommManager;
        /// <summary>
        /// True from DoJob until OnPanelJobCompleted runs or DoJobFinished ends, including when
        /// DoJobFinished fails.
        /// </summary>
        protected bool m_bJobStarted = false;
        protected Byte[] m_SecureKey;
        protected const int SUCCESS = 0, FAILURE = 1;
        protected IJobParser m_JobParser;
        private bool bUseOldEncryption = false;
        protected CDeviceMapLoader m_DeviceMapLoader;
        /// <summary>
        /// Taken from the job in DoJob.
        /// </summary>
        protected IDeviceDataMap m_CurrentDeviceDataMap;
        /// <summary>
        /// Manual reset, so once signalled it stays signalled for every later check until
        /// ResetConnectionTerminated is called.
        /// </summary>
        private ManualResetEvent m_evConnectionTerminatedEvent = new ManualResetEvent(false);
        #endregion

        #region Constructors

        /// <summary>
        /// The comm manager is built from the same session and protocol that are stored here, and
        /// its timeout is relayed to this class's StayOnlineTimedOut subscribers.
        /// </summary>
        public CJobProcessor(
            IDevSession pDevSession,
            IProtocol pProtocol,
            IJobProcessorCallbacks callbacks,
            CDeviceMapLoader DeviceMapLoader)
        {
            this.m_PanelCommManager = new CPanelCommManager(pDevSession, pProtocol);
            this.m_PanelCommManager.StayOnlineTimedOut += new EventHandler(m_PanelCommManager_StayOnlineTimedOut);
            this.m_DevSession = pDevSession;
            this.m_Protocol = pProtocol;
            this.m_Callbacks = callbacks;
            this.m_DeviceMapLoader = DeviceMapLoader;
            this.m_CommStatistics = new CCommStatistics();
        }


        private void m_PanelCommManager_StayOnlineTimedOut(object sender, EventArgs e)
        {
            this.OnStayOnlineTimedOut();
        }
        protected IJobProcessorCallbacks Callbacks
        {
            get
            {
                return this.m_Callbacks;
            }
        }

        /// <summary>
        /// The setter also hands the key to the comm manager, keeping both in step; the getter
        /// returns the value held here.
        /// </summary>
        public Byte[] SecurityKey
        {
            get
            {
                return this.m_SecureKey;
            }
            set
            {
                this.m_SecureKey = value;
                this.m_PanelCommManager.SecureKey = value;
            }
        }

        /// <summary>
        /// Mirrored into the comm manager in the same way as SecurityKey.
        /// </summary>
        public bool UseOldEncryption
        {
            get
            {
                return bUseOldEncryption;
            }
            set
            {
                bUseOldEncryption = value;
                m_PanelCommManager.UseOldEncryption = value;
            }
        }

        protected DEV_TYPE CommunicationType
        {
            get
            {
                if (m_DevSession != null)
                {
                    return m_DevSession.DeviceType;
                }
                else
                {
                    // Without a device session the cast value 0xFFFF is returned instead of a real
                    // device type.
                    return (DEV_TYPE)0xFFFF;
                }
            }
        }

        public bool IsJobStarted
        {
            get
            {
                return this.m_bJobStarted;
            }
        }

        protected bool IsJobTerminated
        {
            get
            {
                // After Dispose has released the event this reports terminated, which stops any
                // loop still polling it.
                if (m_evConnectionTerminatedEvent == null)
                    return true;
                else
                    return this.m_evConnectionTerminatedEvent.WaitOne(0, false);
            }
        }
        protected void SetConnectionTerminated()
        {
            Trace.WriteLine("CJobProcessor.SetConnectionTerminated() ....");
            if (m_evConnectionTerminatedEvent != null)
                this.m_evConnectionTerminatedEvent.Set();
        }

        protected void ResetConnectionTerminated()
        {
            Trace.WriteLine("CJobProcessor.ResetConnectionTerminated() ....");
            if (m_evConnectionTerminatedEvent != null)
                this.m_evConnectionTerminatedEvent.Reset();
        }

        protected COMMRESULT JobTerminationCode
        {
            get
            {
                // While the connection is live this returns SUCCESS even if a code was stored.
                // Once terminated, a stored non-SUCCESS code wins; otherwise
                // DOWNLOADER_CONNECTION_TERMINATED stands in. For example, a terminated job with
                // no stored code reports DOWNLOADER_CONNECTION_TERMINATED.
                if (IsJobTerminated == false)
                {
                    return COMMRESULT.SUCCESS;
                }
                else
                {
                    if (m_JobterminateCode != COMMRESULT.SUCCESS)
                    {
                        return m_JobterminateCode;
                    }
                    else
                    {
                        return COMMRESULT.DOWNLOADER_CONNECTION_TERMINATED;
                    }
                }
            }
            set
            {
                // Only records the code; it does not signal termination by itself.
                this.m_JobterminateCode = value;
            }
        }

        protected IPanelCommManager PanelCommManager
        {
            get
            {
                return this.m_PanelCommManager;
            }
        }

        /// <summary>
        /// Resolves a property's byte address in two steps, device map by device ID and then
        /// property by ID. A null result at either step becomes an Exception naming the missing ID.
        /// </summary>
        protected int GetMemoryAddressFromPropertyID(string propId, string deviceId)
        {
            DeviceMap deviceMap = m_DeviceMapLoader.DeviceMapDefinitions[deviceId];
            if (deviceMap == null)
            {
                throw new Exception("Device map not found for DeviceID " + deviceId);
            }
            DeviceMapProperty prop = deviceMap.ExternalProperties[propId];
            if (prop == null)
            {
                throw new Exception("Property not found in device map for property id " + propId);
            }
            return GetMemoryAddressFromProperty(prop);
        }

        protected int GetMemoryAddressFromProperty(DeviceMapProperty property)
        {
            // Only the first memory map of the property is used; any further maps are ignored, and
            // at least one map is expected.
            IEnumerator memMapEnum = property.MemoryMaps.GetEnumerator();

            memMapEnum.MoveNext();
            MemoryMap propMemMap = (MemoryMap)memMapEnum.Current;
            return propMemMap.ByteAddress;
        }

        protected int GetMemoryAddressFromProperty(IProcedureDeviceProperty prop)
        {
            // Same rule for procedure properties: the address comes from the first entry of
            // ProcMemory.
            IEnumerator memMapEnum = prop.ProcMemory.GetEnumerator();
            memMapEnum.MoveNext();
            MemoryMap propMemMap = (MemoryMap)memMapEnum.Current;
            return propMemMap.ByteAddress;
        }

        protected MemoryMap GetMemoryMapFromProperty(IProcedureDeviceProperty prop)
        {
            // Returns that first procedure memory map itself rather than just its address.
            IEnumerator memMapEnum = prop.ProcMemory.GetEnumerator();
            memMapEnum.MoveNext();
            return (MemoryMap)memMapEnum.Current;
        }

        public IPanelSession PanelSession
        {
            get
            {
                // Lazy creation means reading PanelSession never yields null, even before any job
                // has run.
                if (m_PanelSession == null)
                {
                    m_PanelSession = new CPanelSession();
                }

                return m_PanelSession;
            }
            protected set
            {
                // Before the session is swapped, the old session's results are copied into the new
                // one, so results carry from job to job. The incoming value must therefore be
                // non-null once a session exists.
                if (m_PanelSession != null)
                {
                    CopyPanelSessionResults(m_PanelSession.Results, value.Results);
                }
                m_PanelSession = value;
            }
        }

        /// <summary>
        /// Copies result codes and panel identity field by field into the destination's existing
        /// objects; dest.PanelID and dest.PanelID.Type must already be non-null.
        /// </summary>
        private void CopyPanelSessionResults(IPanelSessionResults source, IPanelSessionResults dest)
        {
            //copy all result info
            dest.OEMCode = source.OEMCode;
            dest.OEMCode = source.OEMCode;
            dest.OEMResult = source.OEMResult;
            dest.SessionResult = source.SessionResult;
            dest.WrongVerificationVal = source.WrongVerificationVal;
            dest.PanelID.AccountExtension = source.PanelID.AccountExtension;
            dest.PanelID.AccountNumber = source.PanelID.AccountNumber;
            dest.PanelID.SerialNumber = source.PanelID.SerialNumber;
            dest.PanelID.Type.ID = source.PanelID.Type.ID;
            dest.PanelID.Type.CultureCode = source.PanelID.Type.CultureCode;
            dest.PanelID.Type.Revision = source.PanelID.Type.Revision;
            dest.PanelID.Type.PatchRevision = source.PanelID.Type.PatchRevision;

        }

        public IPanelTypeResolver PanelTypeResolver
        {
            get
            {
                return this.m_PanelTypeResolver;
            }
        }

        /// <summary>
        /// The order matters. Flags are reset, the data map is captured, stay-online is reset in
        /// the comm manager, and the statistics are cleared so progress starts from zero. Only then
        /// is the job's session adopted, which copies the previous session's results into it.
        /// </summary>
        public virtual void DoJob(
            IPanelJob job,
            JobData jobData)
        {
            this.m_AbortJob = false;
            this.m_bJobStarted = true;
            this.m_CurrentDeviceDataMap = job.ControlPanelDataMap;

            this.ResetStayOnline();
            this.m_CommStatistics.Clear();

            this.PanelSession = job.SessionInfo;

            // Need to blank out verification value.
            if (IsCallin == false && this.PanelSession.Results.SessionResult == COMMRESULT.PANEL_VERIFICATION_FAILURE)
            {
                // The results were just copied forward from the previous session, so without this
                // a wrong verification value left by a failed verification would carry into a job
                // that now has an access code.
                this.PanelSession.Results.WrongVerificationVal = string.Empty;
            }
        }

        public void DoJobFinished(
            IPanelJob job)
        {
            try
            {
                // Stay-online is requested before completion is raised, so the comm manager
                // already knows to hold the line when subscribers run.
                if (StayOnLine)
                {
                    this.StayOnlineAfterJob();
                }

                // With no device session the byte counts are logged as 0.
                long bytesReceived = m_DevSession != null ? m_DevSession.BytesReceived : 0;
                long bytesSent = m_DevSession != null ? m_DevSession.BytesSent : 0;
                Trace.WriteLine(String.Format("JobProcessor.DoJobFinished(): " +
                    "Communication statistics [Rx: {0}] [Tx: {1}]", bytesReceived, bytesSent));

                Trace.WriteLine(String.Format("JobProcessor.DoJobFinished() " +
                    "Before OnPanelJobCompleted."));

                this.OnPanelJobCompleted(job);
            }
            catch (Exception e)
            {
                m_bJobStarted = false;

                LogManager.Write(LogLevel.ERROR,
                   "FAILED to call OnPanelJobCompleted in DoJobFinished().  Error: " + e.ToString());
                Trace.WriteLine(e.ToString());

                this.HangUp();
            }

            // Cleared in both paths, unless HangUp itself throws.
            m_bJobStarted = false;
        }

        public virtual JobData ConvertPanelValuesToDatabaseValues(IPanelJob job)
        {
            // Without a parser the caller gets a new, empty JobData rather than null.
            JobData jobData = new JobData();
            if (m_JobParser != null)
                jobData = this.m_JobParser.ConvertPanelValuesToDatabaseValues(job);



            return jobData;
        }

        public void AbortJob()
        {
            LogManager.Write(LogLevel.DEBUG1,
               String.Format("CTaltaTec.AbortJob(): Job Aborted"));
            // The result is marked aborted before the flag is set, so a loop that stops on the
            // flag finds the session already carrying PANEL_JOB_ABORTED.
            this.PanelSession.Results.SessionResult = COMMRESULT.PANEL_JOB_ABORTED;

            this.m_AbortJob = true;
            if (this.PanelCommManager != null)
            {
                // Aborting the comm manager interrupts a transfer already under way; the flag
                // alone is only seen between blocks.
                this.PanelCommManager.Abort();
            }
        }

        public void StayOnlineAfterJob()
        {
            if (this.PanelCommManager != null)
            {
                this.PanelCommManager.StayOnlineAfterJob();
            }
        }

        public void ResetStayOnline()
        {
            if (this.PanelCommManager != null)
            {
                this.PanelCommManager.ResetStayOnline();
            }
        }

        public virtual void OnConnectionTerminated()
        {
            Trace.WriteLine(
                String.Format("\n>>>>>>>>>>>> {0}.OnConnectionTerminated <<<<<<<<<<<<\n",
                this.GetType().Name));

            // The event is signalled first, so transfer loops see IsJobTerminated before any
            // notification runs. The comm manager is told here and told again inside
            // OnPanelSessionTerminated.
            this.SetConnectionTerminated();

            if (this.PanelCommManager != null)
                this.PanelCommManager.OnPanelSessionTerminated();

            this.OnPanelSessionTerminated(this.PanelSession);
        }

        /// <summary>
        /// These per-job counters are cleared in DoJob and fed by OptimizeMemory and
        /// UpdateJobProgress; TrueCommStatistics comes from the comm manager instead.
        /// </summary>
        public ICommStatistics CommStatistics
        {
            get
            {
                return this.m_CommStatistics;
            }
        }

        public ICommStatistics TrueCommStatistics
        {
            get
            {
                return this.m_PanelCommManager.CommStats;
            }
        }

        public int ExecutionTimeLeft
        {
            get
            {
                return 0;
            }
        }

        public int CommState
        {
            get
            {
                return 0;
            }
        }

        public bool VerificationMatch
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Read by DoJobFinished to decide whether to keep the connection after the job.
        /// </summary>
        public bool StayOnLine { get; set; }
        public bool PanelTypeResolved { get { return this.m_PanelTypeResolved; } }
        public bool PanelAccountResolved { get { return this.m_PanelAccountResolved; } }
        public bool LoggedIntoPanel { get { return this.m_LoggedIntoPanel; } }
        #endregion

        protected bool IsCallin
        {
            get
            {
                // For panel type ID "310", a missing or empty dealer code makes the session a
                // call-in. For every other type, a missing or empty panel access code does.
                if ( this.PanelSession.Settings.PanelID.Type.ID == "310" )
                {
                    return String.IsNullOrEmpty( this.PanelSession.Settings.DealerCode );
                }
                else
                {
                    return String.IsNullOrEmpty( this.PanelSession.Settings.PanelAccessCode );
                }
            }
        }

        /// <summary>
        /// Percent and time from the previous ComputeTimeRemaining call, used to measure the
        /// current rate.
        /// </summary>
        protected double lastPercent = 0;
        protected DateTime dLastComputeTime = DateTime.Now;

        /// <summary>
        /// Compute the time remaining for a job to finish and
        /// return the result.
        /// </summary>
        /// <param name="start">BEGIN of job</param>
        /// <param name="end">END of job</param>
        /// <param name="percent">percent completed</param>
        /// <returns></returns>
        protected TimeSpan ComputeTimeRemaining (DateTime start, DateTime end, double percent)
        {
            // check boundary conditions for dividing by 0
            if (percent <= 0 || Double.IsInfinity(percent) || Double.IsNaN(percent))
                return TimeSpan.FromSeconds(0);
            // average speed computing
            double secondsRemaining = (end - start).TotalSeconds / percent;
            // The interval since the previous call, divided by the percent gained since then,
            // gives the current seconds per percent.
            TimeSpan tsTimeDiff = DateTime.Now.Subtract(dLastComputeTime);
            // current speed computing
            double curSecondsRemaining = tsTimeDiff.TotalSeconds / (percent - lastPercent);

            // The weight on the current rate is the square of the fraction left. At 10% it is
            // 0.81, so recent speed dominates early; at 50% it is 0.25; near 100% the overall
            // average takes over.
            double percentLeft = (100-percent) / 100;
            percentLeft *= percentLeft;
            // Worked case: 60 s elapsed at 30% gives an average of 2 s per percent. With a current
            // rate also of 2, the blend is 0.51*2 + 0.49*2 = 2, and the result is 2*70 = 140
            // seconds.
            secondsRemaining = (1-percentLeft)*secondsRemaining + percentLeft * curSecondsRemaining;
            // Stored for the next call's current-rate measurement.
            lastPercent = percent;
            dLastComputeTime = DateTime.Now;


            // overall seconds remaining based on speed thus far
            // and expected time remaining based on change in speed
            return TimeSpan.FromSeconds(
                (int)Math.Abs(
                    (secondsRemaining)*Math.Abs(100-percent)));

        }

        /// <summary>
        /// Raise an event when there is new job progress
        /// </summary>
        /// <param name="bytesReceived"></param>
        /// <param name="totalBytesToReceive"></param>
        protected virtual void UpdateJobProgress(int bytesReceived, int totalBytesToReceive = 0)
        {
            // Progress units are the same ones OptimizeMemory used to set the total.
            // totalBytesToReceive defaults to 0, so normal calls only add to the received count.
            this.CommStatistics.AddBytesReceived(bytesReceived);
            this.CommStatistics.AddTotalBytesToReceive(totalBytesToReceive);

            // For example, 512 units received of 2048 gives 25.0 percent.
            double percentComplete = (double)this.CommStatistics.BytesReceived / this.CommStatistics.TotalBytesToReceive * 100;
            TimeSpan timeRemaining = ComputeTimeRemaining(this.m_StartTime, DateTime.Now, percentComplete);

            // Percent is truncated to a whole number; the seconds remaining are rounded by
            // Convert.ToInt32.
            this.OnJobProgressChanged((int)percentComplete, Convert.ToInt32(timeRemaining.TotalSeconds));

        }


        protected virtual int OptimizeMemory(IDeviceDataMap deviceDataMap, int maxMemoryTransfer)
        {
            // Resetting the last compute time makes the first current-rate sample start from now
            // rather than from construction.
            dLastComputeTime = DateTime.Now;
            int rtn = 0;
            IMemoryBlockActions memBlockActions = null;
            CMemoryBlockActionOptimizer optimizer = new CMemoryBlockActionOptimizer();
            deviceDataMap.OptimizedBlockSize = maxMemoryTransfer;
            memBlockActions = deviceDataMap.OptimizedMemoryBlockActions;
            if (memBlockActions != null)
            {
                CMemoryBlockActionOptimizer.TraceBlocks(memBlockActions, "OptimizeMemory: ALLOCATED OPTIMIZED BLOCKS");
                // The total is the byte size of all optimized blocks plus one unit per procedure
                // property (see below). For example, 1000 bytes of blocks and 4 procedures give a
                // total of 1004.
                this.CommStatistics.AddTotalBytesToReceive(memBlockActions.ByteSize);
                Trace.WriteLine("CJobProcessor::OptimizeMemory() Total items being processed : " + this.CommStatistics.TotalBytesToReceive.ToString());
            }
            if (deviceDataMap.ProcedureMappedProperties != null)
            {
                CommStatistics.AddTotalBytesToReceive(deviceDataMap.ProcedureMappedProperties.Count);
                Trace.WriteLine("CJobProcessor::OptimizeMemory() Total items being processed : " + this.CommStatistics.TotalBytesToReceive.ToString());
            }
            // The start time is taken after the totals are set up, so the average rate covers only
            // the transfers.
            m_StartTime = System.DateTime.Now;
            if (memBlockActions != null)
            {
                foreach (IMemoryBlockAction memBlockAction in memBlockActions)
                {
                    // Termination is checked before abort, so a dropped connection reports its
                    // termination code. An abort just breaks the loop with the return value left
                    // at 0.
                    if (IsJobTerminated)
                    {
                        rtn = (int)this.JobTerminationCode;
                        break;
                    }
                    if (this.m_AbortJob)
                    {
                        Trace.WriteLine("CJobProcessor::OptimizeMemory Aborted");
                        break;
                    }
                    // The boolean from TransferMemory is not checked; progress advances by the
                    // block's full size either way.
                    this.TransferMemory(memBlockAction);
                    this.UpdateJobProgress(memBlockAction.ByteSize, 0);
                }
                // Runs even after an abort, moving whatever data the optimized blocks hold into
                // the blocks they contain.
                this.UpdateMemoryFromPanel(memBlockActions);
                CMemoryBlockActionOptimizer.TraceBlocks(memBlockActions, "OptimizeMemory: TRANSFERRED OPTIMIZED BLOCKS");
                // On termination the procedure phase is skipped. After an abort it is entered, but
                // it breaks on its first check.
                if (IsJobTerminated)
                {
                    rtn = (int)this.JobTerminationCode;
                    return rtn;
                }
            }

            int procedureTransferResult = 0;

            if (deviceDataMap.ProcedureMappedProperties != null)
            foreach (IProcedureDeviceProperty procedureDeviceProperty in deviceDataMap.ProcedureMappedProperties)
            {
                if (IsJobTerminated)
                {
                    rtn = (int)this.JobTerminationCode;
                    break;
                }
                if (this.m_AbortJob)
                {
                    break;
                }

                this.CallTransferProcedure(procedureDeviceProperty);
                // The return value keeps the last failing procedure's result; a later success does
                // not reset it. For example, results FAIL then SUCCESS still return FAIL.
                procedureTransferResult = this.CheckProcedurePropActionResult(procedureDeviceProperty);
                if (procedureTransferResult != ACTIONRESULT.SUCCESS)
                {
                    rtn = procedureTransferResult;
                }
            }


            // 0 means success. Otherwise the value is either a COMMRESULT termination code or an
            // ACTIONRESULT code, both returned as an int.
            return rtn;
        }


        protected virtual int CheckProcedurePropActionResult(IProcedureDeviceProperty prop)
        {
            // NONE counts as success, as does a null property.
            if (prop != null && prop.ActionResult != ACTIONRESULT.SUCCESS
                && prop.ActionResult != ACTIONRESULT.NONE)
            {
                return prop.ActionResult;
            }
            else
                return ACTIONRESULT.SUCCESS;

        }

        protected virtual bool TransferMemory(IMemoryBlockAction memoryBlockAction)
        {
            // The base version throws, so every subclass that runs OptimizeMemory with memory
            // blocks must override this.
            throw new Exception("Must override this method in implementing class.");
        }

        protected virtual bool CallTransferProcedure(IProcedureDeviceProperty prop)
        {
            // Likewise this must be overridden before any procedure-mapped property reaches
            // OptimizeMemory.
            throw new Exception("Must override this method in implementing class.");
        }

        protected void TraceJobData(JobData jobData)
        {
            Trace.WriteLine("CJobProcessor.TraceJobData() ---------------");

            // jobData.Details must be non-null; each entry is traced with its id, action and
            // value.
            for (int i = 0; i < jobData.Details.Length; i++)
            {
                JobDetail jobDetail = jobData.Details[i];
                Trace.WriteLine(String.Format("[Id: {0}] [Action: {1}]  [Value: {2}]",
                    jobDetail.id, jobDetail.action, jobDetail.value));
            }

            Trace.WriteLine("CJobProcessor.TraceJobData() ---------------");
        }

        protected virtual bool UpdateMemoryFromPanel(IMemoryBlockActions blocks)
        {
            foreach(IMemoryBlockAction blckAction in blocks)
            {
                // A failing block is logged with its hex byte address and the loop moves on, so
                // one bad block does not stop the others; the method reports true regardless.
                try
                {
                    if (blckAction is IOptimizedMemoryBlockAction)
                    {
                        ((IOptimizedMemoryBlockAction)blckAction).TransferDataToContainedBlocks ();
                    }
                }
                catch(Exception ex)
                {
                    LogManager.Write(LogLevel.ERROR, "Error transfering data to blocks at byte address 0x" + blckAction.Address.ByteAddress.ToString("X") + Environment.NewLine + ex.ToString());
                }
            }
            return true;
        }

        #region IDisposable Members
        protected bool disposed = false;
        /// <summary>
        /// The finalizer passes false, so managed members, which may already be finalized, are left
        /// alone.
        /// </summary>
        ~CJobProcessor()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after an explicit Dispose avoids a second, unmanaged-only
            // pass.
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(
           bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    Trace.WriteLine("CJobProcessor.Dispose() ....");
                    // The comm manager is aborted before it is disposed, so any transfer in
                    // progress stops first.
                    this.m_PanelCommManager.Abort();
                    this.m_PanelCommManager.Dispose();
                    this.m_PanelCommManager = null;

                    // Once the event is released, IsJobTerminated reports true and
                    // SetConnectionTerminated and ResetConnectionTerminated do nothing.
                    this.m_evConnectionTerminatedEvent.Close();
                    this.m_evConnectionTerminatedEvent = null;

                    this.m_DevSession = null;
                    ((CJobProcessorCallbacks)this.m_Callbacks).GetDownloaderAccessCodes = null;       
                    this.m_Callbacks = null;
                    this.m_DeviceMapLoader = null;
                    this.m_Protocol = null;

                    // Clearing the event fields drops subscriber references so subscribers are not
                    // kept alive through this object.
                    PanelAccessGrantedEvent = null;
                    PanelAccountResolvedEvent = null;
                    PanelCallinEvent = null;
                    PanelJobCompletedEvent = null;
                    PanelResolvedEvent = null;
                    PanelRevisionResolvedEvent = null;
                    PanelSessionStartedEvent = null;
                    PanelSessionTerminatedEvent = null;
                    PanelTypeResolvedEvent = null;
                }             
            }
            // Set even on the finalizer path, so a later call does nothing.
            disposed = true;
        }
        #endregion
    }

}
