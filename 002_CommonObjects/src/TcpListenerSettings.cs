/*
 * Holds a TCP listener's settings as public fields with defaults, so that a serializer can
 * round-trip them. For example, a new instance allows 5 connections, points at a job server on
 * this machine's name at port 8855, and starts automatically with SSL off.
 */
using System;

namespace CommonObjects
{
    [Serializable]
    public class TcpListenerSettings
    {
        #region Ctors

        public TcpListenerSettings()
        {
        }
        #endregion

        #region Members

        public string PortNumber = String.Empty;
        public int MaxConnections = 5;
        public string JobServerName = System.Environment.MachineName;
        public int JobServerPort = 8855;
        public bool AutoStart = true;
        #endregion

        public bool UseSsl = false;

        public bool IsServerRunning = false;//Disabled by default

        public string SslCertStoreName;

        public string SslCertStoreLocation;

        public string SslCertSubject;
    }
}
