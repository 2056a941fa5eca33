/*
 * Runs a TCP listener on a thread-pool thread that polls for pending connections and raises
 * OnAcceptConnection for each accepted TcpClient on its own pool work item. Init must run before
 * StartListening, because OnStart uses the listener that Init creates. The shared flag
 * _shutdownInProgress is set by Dispose. It ends the polling loop, which then stops the listener,
 * and it suppresses events for clients whose work item runs after it is set.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;

namespace DeviceLib
{
    public class ServerSocket : IDisposable
    {
        #region Private Declarations
        int m_nMaxConns;
        TcpListener m_tcpListener;
        /// <summary>
        /// Holds the constructor's ID until Init overwrites it with the port number.
        /// </summary>
        int m_nSockID;
        int m_nDevMgrID;
        bool _shutdownInProgress;
        #endregion

        public ServerSocket(int nSockID)
        {
            m_nSockID = nSockID;
        }
        /// <summary>
        /// This is triggered when there is a new connection
        /// </summary>
        public event OnAcceptConnectionDelegate OnAcceptConnection;
        /// <summary>
        /// Initialize the listener on all local addresses with the given port
        /// </summary>
        /// <param name="nDevMgrID"></param>
        /// <param name="bIsName"></param>
        /// <param name="nPort"></param>
        /// <param name="nMaxConns"></param>
        public void Init(int nDevMgrID, bool bIsName, int nPort, int nMaxConns)
        {
            m_nDevMgrID = nDevMgrID;
            m_nMaxConns = nMaxConns;
            m_nSockID = nPort;
            // IPAddress.Any binds all local interfaces; the listener is only started later, inside
            // OnStart.
            m_tcpListener = new TcpListener(IPAddress.Any, nPort);
        }
        public void StartListening()
        {
            // Returns at once, so a failure to start the listener is only traced on the pool
            // thread and never reaches the caller.
            ThreadPool.QueueUserWorkItem(new WaitCallback(OnStart));
        }
        /// <summary>
        /// accepts a connection
        /// </summary>
        /// <param name="sockClient"></param>
        /// <returns></returns>
        public int Accept(Socket sockClient)
        {
            return 0;
        }
        #region IDisposable Members
        /// <summary>
        /// This function will dispose of the resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Only sets the flag; the polling loop notices it within about one 20 ms sleep
                    // and stops the listener itself.
                    _shutdownInProgress = true;
                }
            }
            disposed = true;
        }
        #endregion
        #region Private Functions
        void OnAccept(object tcpClient)
        {
            if (_shutdownInProgress == false)
            {
                // With no subscriber, the accepted client gets no event at all.
                if (OnAcceptConnection != null)
                    OnAcceptConnection(this, (TcpClient)tcpClient);
            }
        }
        void OnStart(object state)
        {
            try
            {
                m_tcpListener.Start();
            }
            catch (SocketException ex)
            {
                // A bind failure, such as the port already in use, ends the thread here with no
                // retry.
                Trace.WriteLine(ex.Message);
                return;
            }
            while (_shutdownInProgress == false)
            {
                try
                {
                    // Checking Pending first keeps AcceptTcpClient from blocking, so the shutdown
                    // flag is rechecked between polls.
                    while (m_tcpListener != null && m_tcpListener.Pending())
                    {
                        TcpClient client = m_tcpListener.AcceptTcpClient();
                        // Each client goes to its own pool work item, so a slow handler does not
                        // hold up further accepts.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(OnAccept), client);
                        if (_shutdownInProgress == true)
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    // Errors are traced and polling continues on the next pass.
                    Trace.WriteLine(ex.Message);
                }
                // The 20 ms pause between polls limits CPU use and also bounds how long shutdown
                // takes.
                Thread.Sleep(20);
            }
            m_tcpListener.Stop();
        }
        bool disposed;
        #endregion
        #region Properties
        /// <summary>
        /// Determines the maximum number of connections.
        /// </summary>
        public int MaxConnections
        {
            get
            {
                return m_nMaxConns;
            }
        }
        /// <summary>
        /// Returns the server socket associated with this server socket.
        /// </summary>
        public int ServerSocketID
        {
            get
            {
                // Once Init has run, this returns the listening port rather than the constructor's
                // ID.
                return m_nSockID;
            }
        }
        #endregion
    }
}
