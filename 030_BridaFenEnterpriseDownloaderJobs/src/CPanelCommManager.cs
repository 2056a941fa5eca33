/*
 * Sends protocol requests to a panel over a device session and waits for a reply the protocol
 * recognises, retrying up to a set number of attempts. A background thread sends ping requests
 * while the link is idle to keep the session alive. Every CallProcedure overload ends in
 * SendMessageOut. That method builds the message through the protocol and may encrypt it. It holds
 * the send mutex for its whole retry loop, writes the message, and calls ReceiveMessage, which
 * uses ResolveMessage to gather read chunks in a 254-byte loop buffer until the protocol accepts
 * them. Init starts the keep-alive thread; it waits for OnPanelSessionStarted, then pings only
 * when pinging is enabled, the send mutex is free and the ping timer has expired. Dispose and
 * OnPanelSessionTerminated set the terminate event, which stops sends and reads and ends the
 * thread.
 */
using System;
using System.Collections.Generic;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Communications;
using System.Threading;
using System.Diagnostics;
using CommonTools;
using CommonTools.Collections;
using DeviceLib;
using CommonObjects;
using BridaFen.Enterprise.Downloader.Security;

namespace BridaFen.Enterprise.Downloader.Jobs
{
    /// <summary>
    /// One instance serves one device session. Calls from any thread share its loop-buffer
    /// positions, lastResponse and the encryption flags, and the send mutex makes their writes and
    /// reads take turns with the keep-alive thread started in Init.
    /// </summary>
    public class CPanelCommManager : IPanelCommManager, IDisposable
    {
        /// <summary>
        /// Set at the end of every Dispose call, so a second call skips the teardown. When Dispose
        /// runs from the finalizer (disposing false), nothing is released, but the flag is still
        /// set.
        /// </summary>
        private bool disposed = false;

        // Private Member Variables
        // =============================================================================
        IDevSession m_DevSession;
        
        /// <summary>
        /// Two slots, but only index 1 is assigned in this class, holding the keep-alive thread.
        /// </summary>
        Thread[] m_hThread;
        /// <summary>
        /// When true, each write of more than 30 bytes on a serial session first sets ClearTxOnRx
        /// on that session. The flag is set back to false after every write on a serial session.
        /// </summary>
        public bool bClearTxOnRx = false;
        /// <summary>
        /// Checked by PingMessagesExist only for a non-empty Name, which decides whether pinging
        /// may be enabled.
        /// </summary>
        IProcedureResponse m_PingResponse;
        /// <summary>
        /// The request the keep-alive thread sends as a ping, with a single attempt and no expected
        /// reply name.
        /// </summary>
        IProcedureRequest m_PingRequest;
        /// <summary>
        /// Filled and signalled by RecvPollingThreadProc with whatever it received while no send
        /// was in progress.
        /// </summary>
        IProcedureResponse m_UnscheduledMessageReceived;
        /// <summary>
        /// Created on first use through PingTimer. Every send attempt re-arms it with PingTimeout,
        /// so a ping goes out only after PingTimeout seconds without job traffic.
        /// </summary>
        CommonTools.CTimeout m_PingTimer;
        private const int MAX_SEND_RETRIES = 15;
        /// <summary>
        /// Result code compared with hRes and with IProcedureResponse.Result; any other value
        /// counts as failure.
        /// </summary>
        private const int SUCCESS = 0;

        // Private Member Variables
        // =============================================================================
        protected IProtocol m_Protocol;
        /// <summary>
        /// Set by Abort and cleared once a send holds the mutex. It is checked only before each
        /// write, so an abort ends the retry loop at the next attempt but does not cut short a read
        /// already waiting.
        /// </summary>
        private bool m_bAbortRequested;
        /// <summary>
        /// Count of bytes gathered so far for the response being resolved. It is reset to 0
        /// whenever a message is matched, abandoned or the buffer is cleared.
        /// </summary>
        private short m_MessageSize;
        /// <summary>
        /// Index in m_LoopBuffer where the response being resolved begins. It is moved to
        /// m_CurrentWritingPosition when a message is finished or abandoned.
        /// </summary>
        private short m_MessageStartPos;
        /// <summary>
        /// Index where the next read chunk is put in m_LoopBuffer. It returns to 0 once it reaches
        /// MAX_LOOP_BUFFER_SIZE.
        /// </summary>
        private short m_CurrentWritingPosition;
        /// <summary>
        /// Holds the raw (still encrypted) bytes of the response being resolved. It is emptied by
        /// ClearCircularBuffer before every write.
        /// </summary>
        private IByteArray m_LoopBuffer;

        /// <summary>
        /// Set by OnPanelAccessGranted and reset by OnPanelSessionTerminated.
        /// </summary>
        private ManualResetEvent m_evtOnPanelAccessGranted;
        /// <summary>
        /// Releases the keep-alive thread's outer wait so it starts its ping loop.
        /// OnPanelSessionTerminated resets it.
        /// </summary>
        private ManualResetEvent m_evtOnPanelSessionStarted;
        /// <summary>
        /// Once set, SendMessageOut refuses to send, ReceiveData and ResolveMessage stop waiting,
        /// and the keep-alive thread returns. It is set by Dispose and OnPanelSessionTerminated.
        /// </summary>
        private ManualResetEvent m_evtEventTerminateThread;
        /// <summary>
        /// Held for a job's whole retry loop. The keep-alive thread only tries for it without
        /// waiting, so a ping never interleaves with a job's write and read. A Mutex can be
        /// re-entered by its owner, so the keep-alive thread can hold it while calling
        /// SendMessageOut, which takes it again and releases that inner hold in its finally.
        /// </summary>
        private Mutex m_mMessageSendLockMutex;
        /// <summary>
        /// Set by RecvPollingThreadProc after it stores a received message in
        /// m_UnscheduledMessageReceived.
        /// </summary>
        private ManualResetEvent m_evtUnscheduledMessageReceived;
        /// <summary>
        /// While set, the keep-alive thread may send pings. StartSendingPing and StayOnlineAfterJob
        /// set it; ResetStayOnline and OnPanelSessionTerminated clear it.
        /// </summary>
        private ManualResetEvent m_evtPingMessage;
        /// <summary>
        /// While set, the keep-alive thread checks m_StayOnlineTimeout and, once it expires, raises
        /// StayOnlineTimedOut and ends.
        /// </summary>
        private ManualResetEvent m_evtStayOnline;
        /// <summary>
        /// Stops a send between retries and makes the keep-alive thread leave its ping loop. Set by
        /// OnPanelSessionTerminated.
        /// </summary>
        private ManualResetEvent m_evtOnPanelSessionTerminated;
        /// <summary>
        /// Armed with 300 by StayOnlineAfterJob. It is only checked while m_evtStayOnline and
        /// m_evtPingMessage are both set.
        /// </summary>
        private CommonTools.CTimeout m_StayOnlineTimeout;
        private ICommStatistics m_CommStatistics;
        /// <summary>
        /// Starts true and turns false after the first encrypted send. Until then, received bytes
        /// are not decrypted, so the plain reply to the SendKey exchange can be read. Nothing in
        /// this class sets it back to true.
        /// </summary>
        private bool m_blnIsSendKeyMessage = true;
        /// <summary>
        /// Wrap point for m_CurrentWritingPosition. A single read can bring up to 255 bytes, so the
        /// buffer list itself can hold more than this many.
        /// </summary>
        private const short MAX_LOOP_BUFFER_SIZE = 254;
        /// <summary>
        /// Auto-reset event set only when PingTimeout is lowered. It wakes the keep-alive thread
        /// from a wait that used the old, longer timeout. A wake through this event (result 2) also
        /// sends a ping at once, without checking the ping timer.
        /// </summary>
        AutoResetEvent m_evtPingTimeoutChanged = new AutoResetEvent(false);

        /// <summary>
        /// When not null, the protocol is one of the two named ones, and the device is
        /// DEV_TYPE_ENET, every request except SendKey is encrypted. After the first such send,
        /// replies are decrypted with this key.
        /// </summary>
        public byte[] SecureKey { get; set; }
        /// <summary>
        /// Selects EncryptOldKey/DecryptOldKey instead of Encrypt/Decrypt. ResolveMessage sets it
        /// to false when a reply fails to parse with the old scheme but parses with the new one.
        /// </summary>
        public bool UseOldEncryption { get; set; }
        /// <summary>
        /// Together with the protocol's WaitForSyncOnRetry, makes each retry of a message over 30
        /// bytes first clear the buffer and wait for the protocol's SyncRequest reply.
        /// </summary>
        public bool WaitForSyncMessage { get; set; }

        
        // Constructor
        // =============================================================================
        public CPanelCommManager(IDevSession pDevSession, IProtocol pProtocol)
        {
            // Set member variables
            m_DevSession = pDevSession;
            m_Protocol = pProtocol;

            // Each instance counts its own sent and received bytes. SendMessageOut and ReceiveData
            // add to it.
            m_CommStatistics = new CCommStatistics();

            m_PingResponse = new CProcedureResponse();
            m_UnscheduledMessageReceived = new CProcedureResponse();
            m_PingRequest = new CProcedureRequest();
            // Init creates the events and the loop buffer and starts the keep-alive thread. That
            // thread runs until Dispose or OnPanelSessionTerminated sets the terminate event.
            Init();
        }

        /// <summary>
        /// Runs only if Dispose was not called. Through Dispose(false) it just marks the object
        /// disposed and leaves the events, mutex and thread alone.
        /// </summary>
        ~CPanelCommManager()
        {
            Trace.WriteLine("CPanelCommManager::~CPanelCommManager()");
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Full teardown has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The order matters. First the terminate event is set so the loops stop. Then the send
        /// mutex is awaited so an ongoing send can finish its read. Then the thread is joined, and
        /// only after that are the handles closed and the fields cleared.
        /// </summary>
        private void Dispose(bool disposing)
        { 
            Trace.WriteLine("CPanelCommManager::Dispose");
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.                
                if (disposing)
                {
                // Terminate thread and shutdown CPanelCommManager object
                    if (m_evtEventTerminateThread != null)
	                {
		                // Setting this first makes a running SendMessageOut break out at its next
		                // retry check and the keep-alive thread leave its waits, so both the mutex
		                // wait and the join below can end early.
		                m_evtEventTerminateThread.Set();
	                }
                    

                    // Wait up to 12 s for a send in progress to release the lock before the
                    // handles are closed. A lock left by a thread that ended is taken all the same.
                    try { m_mMessageSendLockMutex.WaitOne(12 * 1000, false); }
                    catch (AbandonedMutexException) { }

                    // A thread that never started cannot be joined. The join is limited to 1 s.
                    // Code that can still run afterwards checks for closed or null handles (the
                    // IsClosed tests in SendMessageOut, SafeSetManualReset).
                    if (m_hThread[1] != null && m_hThread[1].ThreadState != System.Threading.ThreadState.Unstarted)
                    {
                        m_hThread[1].Join(1000);
                    }
                    m_hThread[1] = null;

                    // Closed only after the join attempt, so the keep-alive thread is normally out
                    // of its waits before the handles go.
                    m_evtOnPanelAccessGranted.Close();
                    m_evtOnPanelSessionStarted.Close();
                    m_evtEventTerminateThread.Close();
                    m_evtOnPanelSessionTerminated.Close();
                    m_evtPingMessage.Close();
                    m_evtStayOnline.Close();
                    m_evtUnscheduledMessageReceived.Close();
                    m_mMessageSendLockMutex.Close();
                    m_evtPingTimeoutChanged.Close();

                    // After this, SendMessageOut sees null handles and returns Result 1 without
                    // sending.
                    m_evtOnPanelAccessGranted = null;
                    m_evtOnPanelSessionStarted = null;
                    m_evtEventTerminateThread = null;
                    m_evtOnPanelSessionTerminated = null;
                    m_evtPingMessage = null;
                    m_evtStayOnline = null;
                    m_evtUnscheduledMessageReceived = null;
                    m_mMessageSendLockMutex = null;
                    m_evtPingTimeoutChanged = null;
                    m_DevSession = null;
                    m_LoopBuffer = null;
                }
            }
            disposed = true;
        }

        private void Init()
        { 
            Trace.WriteLine("CPanelCommManager::Init");
            // Assigns the same value as the default, 5. The setter signals only on a decrease, so
            // this does not wake the thread.
            PingTimeout = 5;
            
            m_StayOnlineTimeout = new CommonTools.CTimeout();
            
            // Initilaize variables
            m_MessageSize = 0;
            m_MessageStartPos = 0;
            m_CurrentWritingPosition = 0;
            // Fresh and empty, matching the zeroed start, size and write positions above.
            m_LoopBuffer = new CByteArray();
            m_LoopBuffer.Clear();
            
            // Create events
            m_evtOnPanelAccessGranted = new ManualResetEvent(false);
            m_evtOnPanelSessionStarted = new ManualResetEvent(false);
            m_evtEventTerminateThread = new ManualResetEvent(false);
            m_evtOnPanelSessionTerminated = new ManualResetEvent(false);
            m_evtPingMessage = new ManualResetEvent(false);
            m_evtStayOnline = new ManualResetEvent(false);
            m_evtUnscheduledMessageReceived = new ManualResetEvent(false);
            
            // Create Mutex
            m_mMessageSendLockMutex = new Mutex(false);

            // start thread to keep connection alive
            m_hThread = new Thread[2];
            // The keep-alive thread is started here, before any session exists. It blocks until
            // the session-started or terminate event is set.
            m_hThread[1] = new Thread(new ThreadStart(ConnectionKeepingThreadProc));
            m_hThread[1].Name = "ConnectionKeepingThreadProc";
            m_hThread[1].Start();
        }

        // Event declarations.
        public event EventHandler StayOnlineTimedOut;

        // Properties
        // =============================================================================

        public IProcedureResponse PingResponse
        {
            get
            {
                return m_PingResponse;
            }
            set
            {
                m_PingResponse = value;
            }

        }
        public IProcedureRequest PingRequest
        {
            get
            {
                return m_PingRequest;
            }
            set
            {
                m_PingRequest = value;
            }
        }
        private IProcedureResponse UnscheduledMessageReceived
        {
            get
            {
                return m_UnscheduledMessageReceived;
            }
            set
            {
                m_UnscheduledMessageReceived = value;
            }
        }

        private int m_PingTimeout = 5;   // 5 seconds by default
        /// <summary>
        /// Seconds between pings; the keep-alive thread waits PingTimeout * 1000 ms. Values of 0 or
        /// less are ignored. Example: lowering 5 to 2 stores 2 and sets m_evtPingTimeoutChanged, so
        /// the current 5000 ms wait ends now and a ping is sent. Raising 5 to 10 only stores the
        /// value, so the running 5000 ms wait finishes first, and the next wait uses 10000 ms.
        /// </summary>
        public int PingTimeout
        {
            get
            {
                return m_PingTimeout;
            }

            set
            {
                if (value > 0)
                {
                    if (value < m_PingTimeout)
                    {
                        m_PingTimeout = value;
                        this.m_evtPingTimeoutChanged.Set();
                    }
                    m_PingTimeout = value;
                }
            }
        }

        /// <summary>
        /// Created lazily, so it also exists when StartSendingPing runs before any send.
        /// </summary>
        private CTimeout PingTimer
        {
            get 
            {
                if (m_PingTimer == null)
                {
                    m_PingTimer = new CTimeout();
                }
                return m_PingTimer;
            }
        }

        
        // Number of times to Retry sending comamnd out the port
        private int m_Retries = 15;
        /// <summary>
        /// Values below 1 throw. SendMessageOut also stops once its attempt index reaches this
        /// value, so a larger per-call count is capped. Example: with this at 15 and a call asking
        /// for 20 tries, the loop breaks at i = 15.
        /// </summary>
        public int NumberOfTries
        {
            get
            {
                return m_Retries;
            }

            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("NumberOfTries");
                }

                if (value >= 1)
                {
                    m_Retries = value;
                }
            }
        }
        
        /// <summary>
        /// provide a reference to the IProtocol used by this panel
        /// </summary>
        public IProtocol Protocol
        {
            get { return m_Protocol; }
            set { m_Protocol = value; }
        }


        /// <summary>
        /// abort and retry loop in the SendMessageOut method.
        /// </summary>
        public void Abort()
        {
            // Takes effect only if a send already holds the mutex. SendMessageOut clears the flag
            // when it takes the lock, so an abort made before that is lost.
            m_bAbortRequested = true;
        }

        /// <summary>
        /// Cleared at the start of every SendMessageOut. It collects the raw bytes of each read
        /// while its count is below 1024, so the last chunk can take it past 1024. Example: at 1000
        /// bytes, a 200-byte read is added, giving 1200, and later reads are dropped.
        /// </summary>
        IByteArray lastResponse = new CByteArray();
        public IByteArray LastResponse
        {
            get
            {
                return lastResponse;
            }
        }

        // Private/protected Methods
        // =============================================================================
        private IProcedureResponse SendMessageOut(IProcedureRequest procedureRequest, string expectedResponse)
        {
            // Uses NumberOfTries as the attempt count.
            return SendMessageOut(procedureRequest, expectedResponse, NumberOfTries);
        }
        
        private IProcedureResponse SendMessageOut(IProcedureRequest procedureRequest, string expectedResponse, int numberOfTries)
        {
            // A null or empty expected name becomes an empty list, which accepts any reply name.
            // The empty retry name then makes a reply with an empty Name trigger another attempt.
            if (null == (expectedResponse) || expectedResponse.Length == 0)
            {

                return SendMessageOut(procedureRequest, new string[] { }, numberOfTries, "");

            }
            else
            {
                return SendMessageOut(procedureRequest, new string[] { expectedResponse }, numberOfTries, "");
            }

        }        
          
        /// <summary>
        /// Same mapping of a null or empty expected name to an empty list, keeping the caller's
        /// retry name.
        /// </summary>
        private IProcedureResponse SendMessageOut(IProcedureRequest procedureRequest, string expectedResponse, int numberOfTries, string retryIfResponse)
        {
            if ((expectedResponse == null) || (expectedResponse.Length == 0))
            {
                return SendMessageOut(procedureRequest, new string[] { }, numberOfTries, retryIfResponse);
            }
            else
            {
                return SendMessageOut(procedureRequest, new string[] { expectedResponse }, numberOfTries, retryIfResponse);
            }
        }

        /// <summary>
        /// Builds and sends the request, then reads replies until one fits the expected names, the
        /// attempts run out, an abort is asked for, or the session ends. It returns the last
        /// response seen. Early returns carry Result 1 or CreateMessage's code. At the end, any
        /// non-zero Result becomes 17. The result can be null when the last attempt read no bytes
        /// at all.
        /// </summary>
        private IProcedureResponse SendMessageOut(IProcedureRequest procedureRequest, string[] expectedResponse, int numberOfTries, string retryIfResponse)
        {
            
            Trace.WriteLine(string.Format("CPanelCommManager::SendMessageOut REQUEST [{0}] (timeout = {1})", (procedureRequest != null ? procedureRequest.Name : "<null>"), (procedureRequest != null ? procedureRequest.Timeout.ToString() : "<INVALID>")));
            
            // The value from CreateMessage below replaces this. If it is non-zero, the method
            // returns before writing anything.
            int hRes = 1;
            // Index 0 is the terminate event and index 1 is session-terminated, so a WaitAny
            // result of 0 or 1 means the session is over.
            WaitHandle[] ObjectArray = new WaitHandle[2];
            ObjectArray[0] = m_evtEventTerminateThread;
            ObjectArray[1] = m_evtOnPanelSessionTerminated;

            int WaitRes;

            lastResponse.Clear();

            // MESSAGE MUST BE CREATED MUST BE CREATED AFTER Access is granted!!! or
            // Address will be set incorrectly!!!
            IProcedureResponse procedureResponse = new CProcedureResponse();
            IByteArray pPackmessageData = new CByteArray();
            pPackmessageData.Clear();

            // Create message and store in buffer
            hRes = m_Protocol.CreateMessage(procedureRequest, pPackmessageData);
            //Encrypt the message data if ENCRYPTED type
            if (SecureKey != null)
            {
                // Encryption applies only when all three hold: a key is set, one of these two
                // protocol names is in use, and the session is DEV_TYPE_ENET.
                if (m_Protocol.Name == "NX Direct Connect Protocol" || m_Protocol.Name == "BRIVIREN Downloader Protocol")
                {
                    if (m_DevSession.DeviceType == DEV_TYPE.DEV_TYPE_ENET)
                    {
                        // The SendKey request is always sent in plain form, because the key
                        // exchange happens through it.
                        if (procedureRequest.Name != "SendKey")
                        {
                            // Same length as the plain message, so SetRange below replaces the
                            // bytes in place without changing Count.
                            byte[] encryptedData = new byte[pPackmessageData.Count];
                            Trace.WriteLine(string.Format("Non Encrypted Send Message out - {0}", pPackmessageData.ToString()));
                            
                            if (UseOldEncryption == true)
                                EncryptionWrapper.EncryptOldKey(pPackmessageData.InternalByteArray,
                                    encryptedData, pPackmessageData.Count, SecureKey);
                            else
                                EncryptionWrapper.Encrypt(pPackmessageData.InternalByteArray,
                                    encryptedData, pPackmessageData.Count, SecureKey);

                            pPackmessageData.SetRange(0, encryptedData);
                            // From here on, ResolveMessage decrypts replies.
                            m_blnIsSendKeyMessage = false;
                            Trace.WriteLine(string.Format("Encrypted Send Message out     - {0}", pPackmessageData.ToString()));
                        }
                    }
                }
            }

            // Handles are null or closed after Dispose. The method then returns Result 1 without
            // taking the mutex or writing.
            if (ObjectArray[0] == null || ObjectArray[1] == null || ObjectArray[0].SafeWaitHandle.IsClosed || ObjectArray[1].SafeWaitHandle.IsClosed)
            {
                procedureResponse.Result = 1;
                return procedureResponse;
            }
            else
            {
                // The poll uses a zero timeout. If it throws, WaitRes stays 0, which counts as
                // terminated below. If neither event is set, WaitAny returns WaitTimeout (258) and
                // the send goes ahead.
                WaitRes = 0;
                try
                {
                    WaitRes = WaitHandle.WaitAny(ObjectArray, 0, false);
                }
                catch
                { 
                    // do nothing...
                }
               
               // If we are exiting or not in a protocol or application session
               if (WaitRes == 1 || WaitRes == 0)
               {
                    hRes = 1;
                    Trace.WriteLine("CPanelCommManager::SendMessageOut Session Terminated before successful reponse");
               }
               
               // Returns here either because the session ended or because CreateMessage failed.
               // This bypasses the mapping to 17 at the end.
               if (hRes != SUCCESS)
               {
                   procedureResponse.Result = hRes;
                   return procedureResponse;
               }
               
                // Acquire exclusive access to device queue (Prevents another thread
                // from sending data)
                m_mMessageSendLockMutex.WaitOne();

                // set abort flag
                m_bAbortRequested = false;

                // Try sending comamnd out port until successful sync or
                // NumberOfTries attempts have been made
                try
                {
                    int i;

                    //Send the message out over the port
                    if (numberOfTries < 1)
                        numberOfTries = NumberOfTries;

                    int bytesWritten = 0;
                    for (i = 0;i < numberOfTries;i++)
                    {
                        // determine if we are still connect to the port...
                        if (ObjectArray[0] == null || ObjectArray[1] == null || ObjectArray[0].SafeWaitHandle.IsClosed || ObjectArray[1].SafeWaitHandle.IsClosed)
                        {
                            break;
                        }

                        try
                        {
                            WaitRes = WaitHandle.WaitAny(ObjectArray, 0, false);
                        }
                        catch (Exception)
                        {
                            break;
                        }

                        // If we are exiting or not in a protocol or application session
                        if (WaitRes == 1 || WaitRes == 0)
                        {
                            Trace.WriteLine("CPanelCommManager::SendMessageOut Session Terminated with successful reponse");
                            break;
                        }

                        // if this is retry and we need SYNC messge first
                        if (i > 0)
                        {
                            if (WaitForSyncMessage && m_Protocol.WaitForSyncOnRetry && pPackmessageData.Count > 30)
                            {
                                // Reset the connection by waiting for SYNC message
                                Trace.WriteLine("CPanelCommManager::SendMessageOut()  Waiting for Sync message from Panel....");
                                ClearCircularBuffer();
                                ReceiveMessage(m_Protocol.SyncRequest, out procedureResponse);
                                Trace.WriteLine("CPanelCommManager::SendMessageOut()  FINISHED waiting for Sync message from Panel....");
                                System.Threading.Thread.Sleep(100);
                            }
                            else
                            {
                                if (!m_Protocol.WaitForSyncOnRetry)
                                    LogManager.Write(LogLevel.DEBUG_LEVEL, string.Format("[{0}]: Message '{1}' FAILED. retries={2}", m_Protocol.Name, procedureRequest.Name, i));
                                System.Threading.Thread.Sleep(100);
                            }
                        }
                        else
                        {
                            // First attempt only: a pause before the write, 150 ms for messages
                            // over 30 bytes and 75 ms for shorter ones.
                            if (pPackmessageData.Count > 30)
                            {
                                System.Threading.Thread.Sleep(150);
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(75);
                            }
                        }
                        // Write the message out the Serial Port
                        if (bClearTxOnRx && pPackmessageData.Count > 30 && m_DevSession is IDevSerialSession)
                        {
                            (m_DevSession as IDevSerialSession).ClearTxOnRx = true;
                        }

                        // Extra cap described on NumberOfTries, and the abort check. A break here
                        // leaves procedureResponse as the previous attempt left it.
                        if (i >= NumberOfTries || m_bAbortRequested)
                        {
                            break;
                        }

                        // Drops leftover loop-buffer bytes and flushes the device before each
                        // write, so bytes left from an earlier attempt are not read as this
                        // attempt's reply.
                        ClearCircularBuffer();

                        CommStats.AddBytesSent(pPackmessageData.Count);

                        // Reset Ping Timer
                        PingTimer.Set(PingTimeout);
                        
                        Trace.WriteLine(string.Format("CPanelCommManager::SendMessageOut: current retry : {0} : {1}", i, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")));
                        Trace.WriteLine(string.Format("CPanelCommManager::SendMessageOut: current request : {0}", procedureRequest.Name));
                        Trace.WriteLine(string.Format("CPanelCommManager::SendMessageOut: current msg ({0} BYTES) {1}", pPackmessageData.Count, pPackmessageData.ToString()));

                        // The request's Timeout is passed to Write; each read below uses it too.
                        m_DevSession.Write(procedureRequest.Timeout, pPackmessageData.InternalByteArray, 0, pPackmessageData.Count, ref bytesWritten);
                        if (m_DevSession is IDevSerialSession)
                        {
                            (m_DevSession as IDevSerialSession).ClearTxOnRx = false;
                        }
                        
                        // #######################################
                        // WAIT FOR RESPONSE
                        // #######################################
                        hRes = ReceiveMessage(procedureRequest, out procedureResponse);

                        bool expectedResponseMatched = false;
                        if (procedureResponse != null)
                        {
                            // The expected list is used only when its first entry is non-empty.
                            // Example: expected {"Ack","Nak"} and a reply named "Nak" counts as a
                            // match and ends the loop with hRes 0.
                            if (expectedResponse != null && expectedResponse.Length > 0 && expectedResponse[0].Length > 0)
                            {
                                for (int cnt = 0; cnt < expectedResponse.Length; cnt++)
                                {
                                    if (procedureResponse.Name == expectedResponse[cnt])
                                    {
                                        expectedResponseMatched = true;
                                        break;
                                    }
                                }
                            }
                            else if (procedureResponse.Name == retryIfResponse)
                            {
                                expectedResponseMatched = false;
                            }
                            else
                            {
                                expectedResponseMatched = true;
                            }
                        }
                        // Both a protocol match and an accepted name are needed to stop early.
                        // Otherwise the loop moves to the next attempt.
                        if (hRes == SUCCESS && expectedResponseMatched == true)
                        {
                            break;
                        }
                    }
                    // Re-armed after the loop too, so the ping interval counts from the end of the
                    // job's last read.
                    PingTimer.Set(PingTimeout);
                }
                finally
                {
                    
                    // The null check covers a Dispose that cleared the field during the send.
                    if (m_mMessageSendLockMutex != null)
                    {
                        m_mMessageSendLockMutex.ReleaseMutex();
                    }
                }
            }
 
            // A response whose bytes the protocol matched keeps Result 0 even when its name was
            // not in the expected list, so callers relying on the names also need to check Name.
            if (procedureResponse != null)
            {
                if (procedureResponse.Result != SUCCESS)
                {
                    procedureResponse.Result = 17;
                }
            }

            return procedureResponse;

        }

        // receives a message from com port and returns as an IProcedureResponse
        // returns hResult value
        private int ReceiveMessage(IProcedureRequest procedureRequest, out IProcedureResponse ProcResponse)
        {
            int hRes = 1;
            IByteArray pPackRespData = new CByteArray();
            pPackRespData.Clear();

            // check responses
            PROTOCOL_MATCH Result = ResolveMessage(pPackRespData, procedureRequest, out ProcResponse);
            Trace.WriteLine(string.Format("CPanelCommManager::ReceiveMessage: ({0} BYTES) : {1}", pPackRespData.Count, pPackRespData.ToString()));

            if (Result == PROTOCOL_MATCH.PM_Match)
            {
                Trace.WriteLine(string.Format("CPanelCommManager.ReceiveMessage SUCCEEDED[{0}] , Request : [{1}], Response : [{2}], hRes = {3}", DateTime.Now.ToString("HH:mm:ss.fff"), (procedureRequest!=null?procedureRequest.Name:"<null>"), (ProcResponse != null ? ProcResponse.Name : "<null>"), hRes.ToString()));
                hRes = RV.HR_SUCCESS;
                if (ProcResponse != null)
                    ProcResponse.Result = hRes;
            }
            else
            {
                Trace.WriteLine(string.Format("CPanelCommManager.ReceiveMessage FAILED, Request : [{0}], Response : [{1}], hRes = {2}", (procedureRequest != null ? procedureRequest.Name : "<null>"), (ProcResponse != null ? ProcResponse.Name : "<null>"), hRes.ToString()));
                // No bytes at all yields null. Bytes that did not match yield an empty new
                // response, so the caller can tell silence from bad data.
                if (pPackRespData.Count <= 0)
                {

                    ProcResponse = null;
                }
                else
                {
                    ProcResponse = new CProcedureResponse();
                }
            }
            return hRes;

        }

        // receives data from panel into CByteArray object
        private void ReceiveData(IByteArray pRespMsgData, int msTimeout)
        {
            int readStatus = 0;
            int bytesRead = 0;
            byte[] tempRecBuff = new byte[255];
            DateTime startTime = DateTime.Now;

            while (bytesRead == 0)
            {
                if (m_DevSession == null || m_DevSession.IsConnectionTerminated)
                    break;

                // Each read fills tempRecBuff from index 0, so only the last read's bytes are
                // kept. Earlier reads in this loop returned none.
                bytesRead = m_DevSession.Read(msTimeout, tempRecBuff, 0, tempRecBuff.Length, ref readStatus);

                // Example: with msTimeout 3000 and reads that return 0 bytes, the loop ends after
                // the first read that finishes 3000 ms or more after startTime.
                if (startTime.AddMilliseconds(msTimeout).CompareTo(DateTime.Now) <= 0 || 
                    m_evtEventTerminateThread.WaitOne(0, false) || 
                    m_evtOnPanelSessionTerminated.WaitOne(0,false) ||
                    m_DevSession.IsConnectionTerminated)
                {
                    break;
                }
            }

            // Counted even when zero, which adds nothing.
            CommStats.AddBytesReceived(bytesRead);
            
            pRespMsgData.Clear();
            pRespMsgData.AddRange(bytesRead, tempRecBuff);

            if (lastResponse.Count < 1024)
            {
                lastResponse.AddRange(bytesRead, tempRecBuff);
            }

            Trace.WriteLine(string.Format("CPanelCommManager::ReceiveData: ({0} BYTES) @ {1} : {2}", pRespMsgData.Count, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), pRespMsgData.ToString()));
        }


        /// <summary>
        /// Adds read chunks to the loop buffer and rebuilds the message from m_MessageStartPos. It
        /// decrypts a copy when needed and asks the protocol to parse it. It keeps reading while
        /// the protocol answers PM_NoMatch, and stops on a match or on giving up. On return
        /// pRespMsgData holds the last bytes given to the protocol, after any decryption.
        /// </summary>
        private PROTOCOL_MATCH ResolveMessage(IByteArray pRespMsgData, IProcedureRequest procedureRequest, out IProcedureResponse procResponse)
        {
            PROTOCOL_MATCH pm = PROTOCOL_MATCH.PM_NoMatch;
            IByteArray pTempPackRespData = new CByteArray();
            pTempPackRespData.Clear();
            IByteArray pRespMsgDataOrig = new CByteArray();
            pRespMsgDataOrig.Clear();
            procResponse = null;
            DateTime StartTime = DateTime.Now;

            while (pm == PROTOCOL_MATCH.PM_NoMatch)
            {
                // The request's Timeout limits each chunk; the whole resolve is limited separately
                // to 1.5 times that.
                ReceiveData(pRespMsgData, procedureRequest.Timeout);

                // No bytes means a read timeout or session end. The partial message is dropped by
                // moving the start to the write position.
                if (pRespMsgData.Count <= 0)
                {
                    m_MessageStartPos = m_CurrentWritingPosition;
                    m_MessageSize = 0;
                    return PROTOCOL_MATCH.PM_Error;
                }

                m_LoopBuffer.InsertRange(m_CurrentWritingPosition, pRespMsgData);
                // The casts assume chunk sizes stay within short range, which holds since each
                // chunk is at most 255 bytes.
                m_MessageSize += (short) pRespMsgData.Count;
                m_CurrentWritingPosition += (short) pRespMsgData.Count;

                if (m_CurrentWritingPosition >= MAX_LOOP_BUFFER_SIZE)
                {
                    m_CurrentWritingPosition = 0;
                }

                // Calculate remaining space available in Loop Buffer
                short ToEndBuffer = (short) (MAX_LOOP_BUFFER_SIZE - m_MessageStartPos);
                pRespMsgDataOrig.Clear();

                // The message runs past the end of the loop buffer, so it is rebuilt as tail then
                // head. Reads after the write position wrapped went in at the front, up to the write
                // position, and moved the tail up by as many bytes. Example: start 0, reads of 200
                // and 60 bytes wrap the write position to 0, and a read of 14 goes in at index 0: the
                // 260 bytes from index 14 come first, then the 14 from index 0.
                if (ToEndBuffer < m_MessageSize)
                {
                    Trace.WriteLine(ToEndBuffer, "Data Message OverLimit");

                    pRespMsgDataOrig.AddRange(m_LoopBuffer.GetRange(m_MessageStartPos + m_CurrentWritingPosition, (m_LoopBuffer.Count - m_MessageStartPos - m_CurrentWritingPosition)));
                    pRespMsgDataOrig.AddRange(m_LoopBuffer.GetRange(0, m_CurrentWritingPosition));
                }
                else
                {
                    // The message has not crossed the wrap point, so everything from its start to
                    // the end of the list is the message.
                    pRespMsgDataOrig.AddRange(m_LoopBuffer.GetRange(m_MessageStartPos, (m_LoopBuffer.Count - m_MessageStartPos)));
                }
                // Resolve the Message
                pTempPackRespData.Clear();
                pTempPackRespData.AddRange(pRespMsgDataOrig);

                // Decryption uses the same three conditions as encryption in SendMessageOut, plus
                // the check that the SendKey exchange is over. It works on the copy so
                // pRespMsgDataOrig stays raw.
                if (SecureKey != null)
                {
                    if (m_Protocol.Name == "NX Direct Connect Protocol" || m_Protocol.Name == "BRIVIREN Downloader Protocol")
                    {
                        if (m_DevSession.DeviceType == DEV_TYPE.DEV_TYPE_ENET)
                        {
                            if (!m_blnIsSendKeyMessage)
                            {
                                byte[] decryptedData = new byte[pTempPackRespData.Count];
                                Trace.WriteLine(string.Format("Encrypted message received - {0}", pTempPackRespData.ToString()));
                                if (UseOldEncryption == true)
                                    EncryptionWrapper.DecryptOldKey(pTempPackRespData.InternalByteArray, decryptedData,
                                        pTempPackRespData.Count, SecureKey);
                                else
                                    EncryptionWrapper.Decrypt(pTempPackRespData.InternalByteArray, decryptedData,
                                        pTempPackRespData.Count, SecureKey);
                                
                                pTempPackRespData.SetRange(0, decryptedData);
                                Trace.WriteLine(string.Format("Decrypted message received - {0}", pTempPackRespData.ToString()));
                            }
                        }
                    }
                }

                // Any result other than PM_NoMatch ends the while loop and is returned as is.
                pm = m_Protocol.CreateResponse(pTempPackRespData, procedureRequest, out procResponse);

                if (pm == PROTOCOL_MATCH.PM_Match)
                {
                    // The next response starts where this one ended.
                    m_MessageStartPos = m_CurrentWritingPosition;
                    m_MessageSize = 0;
                }
                else
                {
                    // When old-key decryption fails to parse, the raw bytes are decrypted again
                    // with the new scheme. If that parses, UseOldEncryption is cleared for this
                    // instance, so later sends also encrypt with the new scheme.
                    if (SecureKey != null && UseOldEncryption == true)
                    {
                        if (m_Protocol.Name == "NX Direct Connect Protocol" || m_Protocol.Name == "BRIVIREN Downloader Protocol")
                        {
                            if (m_DevSession.DeviceType == DEV_TYPE.DEV_TYPE_ENET)
                            {
                                if (!m_blnIsSendKeyMessage)
                                {
                                    pTempPackRespData.Clear();
                                    pTempPackRespData.AddRange(pRespMsgDataOrig);
                                    EncryptionWrapper.Decrypt(pTempPackRespData.InternalByteArray, pTempPackRespData.InternalByteArray,
                                        pTempPackRespData.Count, SecureKey);
                                    PROTOCOL_MATCH pm1 = m_Protocol.CreateResponse(pTempPackRespData, procedureRequest, out procResponse);
                                    if (pm1 == PROTOCOL_MATCH.PM_Match)
                                    {
                                        pm = pm1;
                                        Trace.WriteLine("Reverting back to use NEW encryption.");
                                        UseOldEncryption = false;
                                        m_MessageStartPos = m_CurrentWritingPosition;
                                        m_MessageSize = 0;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    
                    // If we are exiting or not in a protocol or application session
                    if (m_evtEventTerminateThread.WaitOne(0, false) || m_evtOnPanelSessionTerminated.WaitOne(0, false))
                    {
                        m_MessageStartPos = m_CurrentWritingPosition;
                        m_MessageSize = 0;
                        return PROTOCOL_MATCH.PM_Error;
                    }
                    else if (ToEndBuffer * 2 < m_MessageSize)
                    {
                        m_MessageStartPos = m_CurrentWritingPosition;
                        m_MessageSize = 0;
                        return PROTOCOL_MATCH.PM_Error;
                    }
                        // Detect Timeout happening
                    else if (StartTime.AddMilliseconds(procedureRequest.Timeout * 1.5).CompareTo(DateTime.Now) <= 0)
                    {
                        m_MessageStartPos = m_CurrentWritingPosition;
                        m_MessageSize = 0;
                        return PROTOCOL_MATCH.PM_Error;
                    }
                    else
                    {
                        // diff is how far the protocol changed the buffer's length when parsing.
                        // The start moves forward and the size shrinks by that much. When the
                        // length is unchanged, diff is 0, and the next pass presents the same
                        // bytes plus the new chunk.
                        short diff = (short) (pTempPackRespData.Count - pRespMsgDataOrig.Count);
                        m_MessageSize -= diff;
                        m_MessageStartPos += diff;

                        // Keeps the start inside 0 to MAX_LOOP_BUFFER_SIZE after the shift.
                        if (m_MessageStartPos < 0)
                        {
                            m_MessageStartPos = 0;
                        }
                        if (m_MessageStartPos > MAX_LOOP_BUFFER_SIZE)
                        {
                            m_MessageStartPos -= MAX_LOOP_BUFFER_SIZE;
                        }
                        // A failed pass never hands back a partial response.
                        procResponse = null;
                        Trace.WriteLine("CPanelCommManager::ResolveMessage: " + pm.ToString());
                        Trace.WriteLine(string.Format("CPanelCommManager::ResolveMessage: Message [size = {0}, startPos = {1}]", m_MessageSize.ToString(), m_MessageStartPos.ToString()));
                    }
                }
            }

            pRespMsgData.Clear();
            pRespMsgData.AddRange(pTempPackRespData);
            return pm;
        }

        /// <summary>
        /// Empties the loop buffer, zeroes all three positions and flushes the device session. Any
        /// partly resolved message is lost.
        /// </summary>
        private void ClearCircularBuffer()
        {
            // reset message size
            m_MessageSize = 0;
            m_MessageStartPos = 0;
            m_CurrentWritingPosition = 0;
            m_LoopBuffer.Clear();
            m_DevSession.Flush();
        }

        private int LogPortData(IByteArray pData, int lDataLength, string bstrFilePrefix, int lProtocolID, string bstrDirection, int lDefaultAddress)
        {
            return 0;
        }

        private bool ShouldLogPortData()
        {
            return false;
        }

        /// <summary>
        /// Pinging is allowed when both ping request and ping response have names. It is also
        /// allowed, even with no ping messages, when the protocol is named "CA Protocol".
        /// StartSendingPing, StayOnlineAfterJob and ResetStayOnline act only when this returns
        /// true.
        /// </summary>
        private bool PingMessagesExist()
        {
            if ((m_PingRequest != null && (!string.IsNullOrEmpty(m_PingRequest.Name))) && (m_PingResponse != null && (!string.IsNullOrEmpty(m_PingResponse.Name))))
            {
                return true;
            }

            // if the pings are empty, then there are no protocol ping methods defined.
            if (m_Protocol != null && m_Protocol.Name == "CA Protocol")
            {
                return true;
            }
            return false;
        }

        // this method keeps the connection going without messing up any lockout counts.
        private void ConnectionKeepingThreadProc()
        {
            // wait on events
            WaitHandle[] ObjectArray = new WaitHandle[2];
            // The same event objects are kept for the thread's life, so these arrays stay valid
            // until Dispose closes the handles.
            ObjectArray[0] = m_evtEventTerminateThread;
            ObjectArray[1] = m_evtOnPanelSessionStarted;

            WaitHandle[] ObjectArray2 = new WaitHandle[3];
            ObjectArray2[0] = m_evtEventTerminateThread;
            ObjectArray2[1] = m_evtOnPanelSessionTerminated;
            ObjectArray2[2] = m_evtPingTimeoutChanged;
            
            Trace.WriteLine("Above While Loop", "ConnectionKeepingThreadProc");

            while (true)
            {
                int WaitRes = WaitHandle.WaitAny(ObjectArray);

                switch (WaitRes)
                {

                // Terminate ends the thread for good; this instance sends no more pings.
                case 0:  // Terminate Thread
                case WaitHandle.WaitTimeout:
                    Trace.WriteLine("Thread exiting...", "ConnectionKeepingThreadProc");
                    return;
                }

                // Clears a lowering made before the session started, so it does not cause an
                // immediate ping.
                this.m_evtPingTimeoutChanged.Reset();
                while (true)
                {
                    // PingTimeout is read again on every pass, so a raised value applies from the
                    // next wait.
                    WaitRes = WaitHandle.WaitAny(ObjectArray2, PingTimeout * 1000, false);

                    // Terminate Thread or Lost connection to Panel
                    if (WaitRes == 0 || WaitRes == 1)
                    {
                        break;
                    }

                    // If Ping messages supported...
                    if (m_evtPingMessage.WaitOne(0, false) == true)
                    {
                        // Check to see if exiting maintain connection to port
                        if (m_evtStayOnline.WaitOne(0, false))
                        {
                            // check timer to determine if we should exit thread
                            if (m_StayOnlineTimeout.IsExpired())
                            {
                                // Forcibly Terminate Connection
                                Trace.WriteLine("CommManager.ConnectionKeepingThreadProc() [StayOnline timeout expired.  Terminating panel connection....]");

                                if (StayOnlineTimedOut != null)
                                {
                                    // Raised through BeginInvoke, so the handler runs on a pool
                                    // thread and cannot hold up this thread's exit.
                                    StayOnlineTimedOut.BeginInvoke(this, new EventArgs(), null, null);
                                }
                               
                                return;
                            }
                        }

                        //Attempt to grab send comm lock, if unable to then
                        //  jobs are in progress so set the timer new to prevent this thread
                        //  from checking the timer for another pingtime seconds.
                        if (m_mMessageSendLockMutex.WaitOne(0, false) == false)
                        {
                            PingTimer.Set(PingTimeout);
                            continue;

                        }


                        // On a timeout-lowered wake (2) the ping goes out at once. Otherwise it
                        // goes out only if the ping timer is armed and has expired.
                        if (WaitRes != 2)
                        {
                            if (!PingTimer.IsSet() || !PingTimer.IsExpired())
                            {
                                m_mMessageSendLockMutex.ReleaseMutex();
                                continue;
                            }
                        }
                        
                        Trace.WriteLine(string.Format("ConnectionKeepingThreadProc Before Ping Sent[{0}] Wait: {1}; pingtimeout: {2}", DateTime.Now.ToString("HH:mm:ss.fff"), WaitRes, PingTimeout));
                        IProcedureResponse pingResponse = new CProcedureResponse();
                        // One attempt and no expected name; the reply is not used. This call
                        // re-arms the ping timer, setting the next interval.
                        pingResponse = SendMessageOut(m_PingRequest, "", 1);

                        // Releases the hold taken by the zero-wait above; SendMessageOut already
                        // released its own inner hold.
                        m_mMessageSendLockMutex.ReleaseMutex();
                    }
                }
            }
        }

        private int get_ExecutionTime()
        {
            return -1;
        }

        private int get_ExecutionTimeLeft()
        {
            return -1;
        }

        /// <summary>
        /// Waits for the session to start, then, each time its 2-unit timer expires, tries the send
        /// lock without waiting. When the lock is free, it reads one message using the ping
        /// request's timeout. It stores the result, possibly null, in m_UnscheduledMessageReceived
        /// and sets the matching event.
        /// </summary>
        private void RecvPollingThreadProc()
        {
            // wait on events
            WaitHandle[] ObjectArray = new WaitHandle[2];
            ObjectArray[0] = m_evtEventTerminateThread;
            ObjectArray[1] = m_evtOnPanelSessionStarted;

            // wait array
            WaitHandle[] ObjectArray2 = new WaitHandle[1];
            ObjectArray2[0] = m_mMessageSendLockMutex;

            int WaitRes;
            IProcedureResponse procResponse = new CProcedureResponse();
            CTimeout procWaitTimer = new CTimeout();


            Trace.WriteLine("Above While Loop", "RecvPollingThreadProc ");


            while (true)
            {
                WaitRes = WaitHandle.WaitAny(ObjectArray);
                // 258 is WaitHandle.WaitTimeout; 0 is the terminate event.
                if (258 == WaitRes || 0 == WaitRes)
                    break;
                
                // if wait unset
                if (procWaitTimer.Set(2))
                {
                    Trace.WriteLine("Wait Set Succeeded", "RecvPollingThreadProc Wait Timer ");
                }

                // if wait done
                if (procWaitTimer.IsExpired())
                {
                    Trace.WriteLine("Expired", "RecvPollingThreadProc Wait Timer ");

                    // check event again
                    int WaitRes2 = WaitHandle.WaitAny(ObjectArray2, 0, false);

                    // if we are not exiting
                    if (258 != WaitRes2)
                    {
                        // release mutex
                        Trace.WriteLine("Before Release", "RecvPollingThreadProc Past Mutex ");
                        // Discards the loop buffer and flushes the device before reading, as
                        // SendMessageOut does before each write.
                        ClearCircularBuffer();
                        procResponse = null;
                        ReceiveMessage(m_PingRequest, out procResponse);
                        if (0 == WaitRes2)
                            m_mMessageSendLockMutex.ReleaseMutex();

                        // reset all the results for the unscheduled message.
                        m_UnscheduledMessageReceived = null;
                        m_UnscheduledMessageReceived = procResponse;
                        m_evtUnscheduledMessageReceived.Set();
                        Trace.WriteLine("After Release", "RecvPollingThreadProc Past Mutex ");
                        procWaitTimer.Set(2);
                    }
                }
                else
                {
                    Trace.WriteLine("Not Expired", "RecvPollingThreadProc Wait Timer ");
                }
            }
        }

        // IPanelCommManager Implementation
        // =============================================================================


        #region >>> IPanelCommManager Implementation
        public ICommStatistics CommStats
        {
            get { return m_CommStatistics; }    
        }
        
        

        #endregion


        #region >>> IDevPanel Members
        /// <summary>
        /// Any reply name is accepted except an empty one, and NumberOfTries attempts are used.
        /// </summary>
        public IProcedureResponse CallProcedure(IProcedureRequest request)
        {
         return CallProcedure(request, "");
        }

        public IProcedureResponse CallProcedure(IProcedureRequest request, string expectedResponse)
        {
            return CallProcedure(request, expectedResponse, NumberOfTries);
        }

        public IProcedureResponse CallProcedure(IProcedureRequest request, string expectedResponse, int numberOfTries)
        {
            return CallProcedure(request, expectedResponse, numberOfTries, "");
        }

        /// <summary>
        /// Maps a null or empty expected name to an empty list, then hands over to SendMessageOut.
        /// The result can be null and has Result 17 on any failure that reached the end of the
        /// send.
        /// </summary>
        public IProcedureResponse CallProcedure(IProcedureRequest request, string expectedResponse, int numberOfTries, string retryIfResponse)
        {
            
            IProcedureResponse response = new CProcedureResponse();

            response = SendMessageOut(request, expectedResponse, numberOfTries, retryIfResponse);

            return response;
        }

        /// <summary>
        /// With no names passed the list is empty, and any reply name is accepted except an empty
        /// one, which is the default retry name.
        /// </summary>
        public IProcedureResponse CallProcedure(IProcedureRequest request, params string[] expectedResponse)
        {
            return CallProcedure(request, expectedResponse, NumberOfTries, "");
        }

        /// <summary>
        /// If the first entry of the list is empty, the whole list is ignored and any reply is
        /// accepted unless it equals retryIfResponse.
        /// </summary>
        public IProcedureResponse CallProcedure(IProcedureRequest request, string[] expectedResponse, int numberOfTries, string retryIfResponse)
        {
            return SendMessageOut(request, expectedResponse, numberOfTries, retryIfResponse);
        }

        /// <summary>
        /// Sets the access-granted event.
        /// </summary>
        public void OnPanelAccessGranted()
        {
          Trace.WriteLine("OnPanelAccessGranted ");

          m_evtOnPanelAccessGranted.Set();
        }

        /// <summary>
        /// Lets the keep-alive thread enter its ping loop. Pings still wait for StartSendingPing or
        /// StayOnlineAfterJob.
        /// </summary>
        public void OnPanelSessionStarted()
        {
            Trace.WriteLine("OnPanelSessionStarted ");

            m_evtOnPanelSessionStarted.Set();
        }


        /// <summary>
        /// Also sets the terminate event. The keep-alive thread therefore ends for good, and later
        /// sends on this instance return Result 1 without writing. SafeSetManualReset makes this
        /// safe to call after Dispose has nulled or closed the events.
        /// </summary>
        public void OnPanelSessionTerminated()
        {
            Trace.WriteLine("CPanelCommManager.OnPanelSessionTerminated()");
            SafeSetManualReset(m_evtEventTerminateThread, true);
            SafeSetManualReset(m_evtOnPanelSessionTerminated, true);
            SafeSetManualReset(m_evtOnPanelSessionStarted, false);
            SafeSetManualReset(m_evtOnPanelAccessGranted, false);
            SafeSetManualReset(m_evtPingMessage, false);
            SafeSetManualReset(m_evtStayOnline, false);
        }

        /// <summary>
        /// Sets or resets the event only if it exists and its handle is open. Any exception is
        /// swallowed, so callers never fail here.
        /// </summary>
        private void SafeSetManualReset(ManualResetEvent evt, bool set)
        {
            try
            {
                if (set)
                {
                    if (evt != null && evt.SafeWaitHandle != null && !evt.SafeWaitHandle.IsClosed)
                    {
                        evt.Set();
                    }
                }
                else
                {
                    if (evt != null && evt.SafeWaitHandle != null && !evt.SafeWaitHandle.IsClosed)
                    {
                        evt.Reset();
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Arms the ping timer before enabling pings, so the first ping comes PingTimeout seconds
        /// after this call unless sends re-arm it.
        /// </summary>
        public void StartSendingPing()
        {
            Trace.WriteLine(m_PingRequest.Name, "StartSendingPing");
            if (PingMessagesExist())
            {
                PingTimer.Set(PingTimeout);
                m_evtPingMessage.Set();
            }
        }
        
        /// <summary>
        /// Enables pings and the stay-online check, and arms the stay-online timer with 300 on each
        /// call. When that expires, the keep-alive thread raises StayOnlineTimedOut and stops.
        /// </summary>
        public void StayOnlineAfterJob()
        {
            Trace.WriteLine("StartStayonline");
            if (PingMessagesExist())
            {
                Trace.WriteLine("StayOnlineAfterJob timeout reset");
                m_StayOnlineTimeout.Set(300);
                m_evtPingMessage.Set();
                m_evtStayOnline.Set();
            }
        }

        /// <summary>
        /// Turns off pinging and the stay-online check. The stay-online timer stays armed but is
        /// not checked until StayOnlineAfterJob is called again.
        /// </summary>
        public void ResetStayOnline()
        {
            if (PingMessagesExist())
            {
                Trace.WriteLine("ResetStayOnline");
                SafeSetManualReset(m_evtPingMessage, false);
                SafeSetManualReset(m_evtStayOnline, false);
            }
        }

        #endregion

    }
}
