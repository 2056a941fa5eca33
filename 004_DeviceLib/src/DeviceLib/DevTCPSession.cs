/*
 * Wraps one TCP connection, optionally secured with TLS through SslStream, behind the IDevSession
 * interface so callers can connect, read, write and disconnect. A session is either built empty,
 * so that Init followed by Connect opens the socket, or built around an already accepted TcpClient
 * or SslStream, in which case Init marks it CONNECTED and Accept can run the server-side
 * handshake. Connect sends an HTTP CONNECT request through the system proxy when one applies. Read
 * and Write use the SslStream when SSL is on and the raw Socket otherwise, add to the byte
 * counters, and report status through a ref result code rather than by throwing. Connect requires
 * the INITIALISED state, and Disconnect returns the session to it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using System.Text; 
using CommonObjects;
using CommonTools;

namespace DeviceLib
{
	public class DevTCPSession : IDevSession
	{
		/// <summary>
		/// Shared by every instance and incremented under lockObject, so each session in the
		/// process gets a distinct ID counting up from 1.
		/// </summary>
		private static int m_nSessionCounter = 1;
 		#region IDevSession-defined variables

		CONN_STATE m_State = CONN_STATE.UNKNOWN;
		int m_nSessionID = -1;

		public long BytesSent { get; private set; }
		public long BytesReceived {get; private set; }

		#endregion

		#region Variables not defined by IDevSession

		TcpClient m_tcpClient = null;
		SslStream m_sslStream = null;
		bool m_UseSSL = false;
		/// <summary>
		/// Set when the last SSL read filled the whole requested size. Decrypted bytes may then
		/// already sit inside SslStream, where Socket.Available cannot see them, so Read skips the
		/// socket wait.
		/// </summary>
		bool m_SslDataPending = false;
		LingerOption	m_LingerOption;
		int m_LingerOptionTime = 10;
		int m_ReceiveBufferSize = 1000;
		int m_SendBufferSize = 1000;
		int m_SendTimeOut = 10000;
		string m_LastError = "";
		/// <summary>
		/// Static so that the lock guarding m_nSessionCounter covers all instances at once.
		/// </summary>
		private static object lockObject = new object();

		#endregion
		public DevTCPSession()
		{
            lock (lockObject)
            {
                m_nSessionID = m_nSessionCounter++;
            }
		}
		/// <summary>
		/// Chains to the parameterless constructor so the session ID is still assigned.
		/// </summary>
		public DevTCPSession(bool useSSL) : this()
		{
			if (useSSL)
				m_UseSSL = true;
		}
		public DevTCPSession(TcpClient tcp)
		{
			m_tcpClient = tcp;
            lock (lockObject)
            {
                m_nSessionID = m_nSessionCounter++;
            }
        }
		/// <summary>
		/// The SslStream is created only if the client is already connected, and its handshake is
		/// left to Accept. A null or unconnected client with useSSL true leaves m_UseSSL set but
		/// m_sslStream null.
		/// </summary>
		public DevTCPSession(TcpClient tcp, bool useSSL)
		{
            lock (lockObject)
            {
                m_nSessionID = m_nSessionCounter++;
            }
            m_tcpClient = tcp;
			if ( ((tcp != null) && tcp.Connected) && (useSSL) )
				m_sslStream = new SslStream(tcp.GetStream());
			m_UseSSL = useSSL;
		}
		public DevTCPSession(SslStream ssl)
		{
            lock (lockObject)
            {
                m_nSessionID = m_nSessionCounter++;
            }
            m_sslStream = ssl;
			m_UseSSL = true;
		}
		public DevTCPSession(SslStream ssl, TcpClient tcp)
		{
            lock (lockObject)
            {
                m_nSessionID = m_nSessionCounter++;
            }
            m_sslStream = ssl;
			m_UseSSL = true;
			m_tcpClient = tcp;
		}

		#region IDevSession Members

		/// <summary>
		/// The settings object is not read. The call only moves the state to PRE_INIT and is
		/// refused with false once Init has run.
		/// </summary>
		public bool DefineSettings(DevSessionSettings sessionSettings)
		{
			if (m_State == CONN_STATE.INITIALISED)
				return(false);

			m_State = CONN_STATE.PRE_INIT;

			return(true);
		}

		public bool DefineSettingsSource(int nDevMgrID, int nSessionID, string bstrSettingsSource)
		{
			// not supported
			return(false);
		}

		/// <summary>
		/// A session built around an existing client or stream goes straight to CONNECTED, so
		/// Connect, which demands INITIALISED, would throw for it. A repeat call is a no-op only
		/// while the state is INITIALISED.
		/// </summary>
		public void Init(int lParam)
		{
			if (m_nSessionID == -1)
				throw(new Exception("Invalid session id."));

			if (m_State == CONN_STATE.INITIALISED)
				return;

			m_State = CONN_STATE.INITIALISED;
			if ((m_tcpClient != null) || (m_sslStream != null))
				m_State = CONN_STATE.CONNECTED;
		}

		public void Destroy()
		{
			Disconnect();
		}

	    public int DeviceID
	    {
	        get { return 0; }
	    }

	    public string GetLastError()
		{
			return m_LastError;
		}

		public int SessionID
		{
			get 
			{ 
                // Identifier unique to the instance of the Device Manager for the session.
				return m_nSessionID;
			}
		}

        public CONN_STATE State
        {
            get { return m_State; }
        }

        public DEV_TYPE DeviceType { get { return m_UseSSL ? DEV_TYPE.DEV_SSL : DEV_TYPE.DEV_TCP; } }

		/// <summary>
		/// For SSL sessions the TcpClient's Connected flag takes precedence, and the stream's
		/// CanRead is used only when there is no client. A session with neither counts as
		/// terminated.
		/// </summary>
		public bool IsConnectionTerminated
		{
			get
			{
				if (m_UseSSL)
				{
					if (m_tcpClient != null)
						return(!m_tcpClient.Connected);
					else if (m_sslStream != null)
						return(!m_sslStream.CanRead);
				}
				else if (m_tcpClient != null)
					return(!m_tcpClient.Connected);

				return(true);
			}
		}

		/// <summary>
		/// The setter dereferences m_tcpClient, so it throws before a client exists. Both branches
		/// apply m_LingerOptionTime, which LingerOption reads as seconds.
		/// </summary>
		public bool LingerState
		{
			get
			{
				return((m_tcpClient != null) && (m_tcpClient.LingerState.Enabled));
			}

			set
			{
				if (value)
				{
					m_LingerOption = new LingerOption(value, m_LingerOptionTime);
					m_tcpClient.LingerState = m_LingerOption;
				}
				else
				{
					m_LingerOption = new LingerOption(value, m_LingerOptionTime);
					m_tcpClient.LingerState = m_LingerOption;
				}
			}
		}

		public event SessionStateChangedEventHandler SessionStateChanged;
		public event NewConnectionEventHandler NewConnection;
        public event ConnectionTerminatedEventHandler ConnectionTerminated;

		protected virtual void OnSessionStateChanged(int nDevMgrID, int nSessionID, CONN_STATE cs)
		{
			if (SessionStateChanged != null)
				SessionStateChanged(nDevMgrID, nSessionID, cs);
		}

		protected virtual void OnNewConnection()
		{
			if (NewConnection != null)
				NewConnection();
		}

        protected virtual void OnConnectionTerminated()
        {
            if (ConnectionTerminated != null)
            {
                Trace.WriteLine("<<<<<<<<<<<<<<<<<<<<<  OnConnectionTerminated  >>>>>>>>>>>>>>>>>>>");
                ConnectionTerminated();
            }
        }

		/// <summary>
		/// Used as the client-side validation callback. A self-signed certificate whose chain
		/// reports exactly one status, UntrustedRoot, passes only if it hashes the same as the
		/// embedded certificate. A name mismatch, a second chain status or a different certificate
		/// returns false.
		/// </summary>
		public bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return(true);
            }
            Trace.WriteLine("Certificate error: " + sslPolicyErrors);

            if ((sslPolicyErrors == System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) && 
                (certificate != null) &&
                (certificate.Subject == certificate.Issuer) && 
                (chain != null) && 
                (chain.ChainStatus != null) &&
                (chain.ChainStatus.Length == 1) && 
                (chain.ChainStatus[0].Status == X509ChainStatusFlags.UntrustedRoot) &&
                IsServerCertificate(certificate))
            {
                return(true);   
            }
            return(false);
		}
		/// <summary>
		/// Compares the SHA-1 thumbprint hex strings ignoring case. Any failure, including one
		/// while loading the embedded certificate, yields false instead of throwing.
		/// </summary>
		private bool IsServerCertificate(X509Certificate certificate)
		{
			try
			{
				X509Certificate expected = GetServerCertificate();
				return String.Equals(expected.GetCertHashString(), certificate.GetCertHashString(), StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception excep)
			{
				Trace.WriteLine("Certificate comparison failed: " + excep.Message);
				return false;
			}
		}
		/// <summary>
		/// Builds a new X509Certificate2 from the embedded resource bytes on every call.
		/// </summary>
		X509Certificate GetServerCertificate()
		{
			return new X509Certificate2(Properties.Resources.E4CommServer);
		}
		public  ERROR_RESULTS Connect(string bstrIP, string bstrOptions)
		{
			if (m_State != CONN_STATE.INITIALISED)
				throw(new Exception("TCPIP session in unexpected state."));

			if (bstrIP == null)
				throw(new ArgumentNullException("bstrRemHost", "IP address cannot be null"));

			if (String.IsNullOrEmpty(bstrIP) || (!bstrIP.Contains(":")))
                throw (new ArgumentException("Port number cannot be null.  Need to have host:port.", "bstrIP"));

			string bstrRemoteHost = bstrIP.Substring(0, bstrIP.IndexOf(":"));
			// A non-numeric port throws FormatException here, before the try, so the exception
			// reaches the caller instead of becoming an error code.
			int rPort = Convert.ToInt32(bstrIP.Substring(bstrIP.IndexOf(":") + 1));

			try
			{
                m_tcpClient = new TcpClient();
                m_tcpClient.ReceiveBufferSize = m_ReceiveBufferSize;
                m_tcpClient.SendBufferSize = m_SendBufferSize;
                m_tcpClient.SendTimeout = m_SendTimeOut;

                m_State = CONN_STATE.CONNECTING;
                // The destination URI is used only to ask the system proxy whether and where to
                // route. Its scheme follows m_UseSSL so that https proxy rules apply to SSL
                // sessions.
                IWebProxy proxy = WebRequest.GetSystemWebProxy();
                Uri dest = new Uri(String.Format("{0}://{1}",Uri.UriSchemeHttp, bstrIP));
                if (m_UseSSL)
                {
                    dest = new Uri(String.Format("{0}://{1}", Uri.UriSchemeHttps, bstrIP));
                }
                if (proxy != null && !proxy.IsBypassed(dest))
                {
                    Uri proxyAddress = proxy.GetProxy(dest);
                    m_tcpClient.Connect(proxyAddress.Host, proxyAddress.Port);
                    // Asks the proxy to open a raw tunnel to the real host; the extra CRLF ends
                    // the request headers.
                    string message = String.Format("CONNECT {0}:{1} HTTP/1.1\r\n", bstrRemoteHost, rPort);
                    message += "\r\n";
                    Trace.WriteLine(String.Format("Sending proxy connection request [{0}]: ", DateTime.Now.ToString("u")) + message);
                    m_tcpClient.Client.Send(System.Text.Encoding.ASCII.GetBytes(message));
                    int dwResult = 0;
                    byte[] pBuffer = new byte[8192];
                    // Goes through this class's own Read with a 15-second timeout. m_sslStream is
                    // still null at this point, so the read comes from the raw socket. This
                    // consumes the proxy's reply before any TLS or device traffic, and the reply
                    // is only written to the trace.
                    int responseLength = Read(15000, pBuffer, 0, pBuffer.Length, ref dwResult);
                    Trace.WriteLine(String.Format("Proxy response: [{0}]", DateTime.Now.ToString("u")));
                    Trace.WriteLine(Encoding.ASCII.GetString(pBuffer, 0, responseLength));
                }
                else
                {
                    m_tcpClient.Connect(bstrRemoteHost, rPort);
                }
				if (m_UseSSL)
				{
					string remoteHostName = bstrRemoteHost;

					try
					{
						// Tries to resolve the canonical host name for certificate name matching;
						// if resolution fails, the name is kept as given.
						remoteHostName = Dns.GetHostEntry(remoteHostName).HostName;
					}
					catch (Exception)
					{
					}

                    try
                    {
                        // With "server", this side performs the TLS server handshake using the
                        // embedded certificate, requires no client certificate and checks
                        // revocation. Any other option runs a client handshake validated by
                        // ValidateServerCertificate.
                        if (bstrOptions == "server")
                        {
                            m_sslStream = new SslStream(m_tcpClient.GetStream());
                            X509Certificate cert = GetServerCertificate();
                            m_sslStream.AuthenticateAsServer(cert, false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, true);
                        }
                        else
                        {
                            m_sslStream = new SslStream(
                                m_tcpClient.GetStream(),
                                false,
                                new RemoteCertificateValidationCallback(ValidateServerCertificate),
                                null);

                            m_sslStream.AuthenticateAsClient(remoteHostName);
                        }
						Trace.WriteLine("DevTCPSession.Connect(): SslStream connected.");
					}
					catch (AuthenticationException excep)
					{
						Trace.WriteLine("Authentication exception: " + excep.ToString());

						Trace.WriteLine("Authentication failed.");
						// A failed handshake closes the client and returns the state to
						// INITIALISED with a distinct result, so the caller can tell it apart from
						// an unreachable host.
						m_tcpClient.Close();
						m_State = CONN_STATE.INITIALISED;
						return(ERROR_RESULTS.ERROR_AUTHENTICATION_FAILED);
					}
				}

				m_State = CONN_STATE.CONNECTED;

				return(ERROR_RESULTS.ERROR_SUCCESS);
			}
			catch (Exception exp)
			{
				// Any other failure, such as a refused connection, a proxy error or a DNS error,
				// maps to ERROR_AT_NO_ANSWER. Resetting the state lets Connect be retried.
				Trace.WriteLine(exp.ToString());
				m_State = CONN_STATE.INITIALISED;
				return(ERROR_RESULTS.ERROR_AT_NO_ANSWER);
			}
		}

		/// <summary>
		/// Each teardown step swallows its own exceptions so later steps still run. The SSL stream
		/// is closed first because it wraps the TCP stream. Whatever happens, the session ends in
		/// INITIALISED and can connect again.
		/// </summary>
		public  void	Disconnect()
		{
			m_State = CONN_STATE.DISCONNECTING;

			if (m_UseSSL)
			{
				try
				{
					Trace.WriteLine("Disconnecting Ssl...");
					m_sslStream.Close();
					m_sslStream.Dispose();
					Trace.WriteLine("Disconnected Ssl...");
				}
				catch (Exception)
				{
				}

				m_sslStream = null;
				m_SslDataPending = false;
			}

			if (m_tcpClient != null)
			{
				try
				{
					Trace.WriteLine("Disconnecting Tcp...");
					// Shuts the socket down before the stream and client are closed; false means
					// the socket is not kept for reuse.
					m_tcpClient.Client.Disconnect(false);
                    m_tcpClient.GetStream().Close();
                    m_tcpClient.Close();
                    ((IDisposable)m_tcpClient).Dispose();
                    Trace.WriteLine("Disconnected Tcp...");
				}
				catch (Exception)
				{
				}
			
				m_tcpClient = null;
				m_sslStream = null;
			}

			m_State = CONN_STATE.INITIALISED;
		}

		/// <summary>
		/// Returns the number of bytes read, or 0 on timeout or error. On a timeout pdwResult is
		/// left untouched, so callers must preset it. On an exception it is set to 1460 and the
		/// message is stored for GetLastError.
		/// </summary>
		public  int Read(int nTimeoutInMilliseconds, [In, Out] byte[] buffer, int offset, int size, ref int pdwResult)
		{
			try
			{
				if (m_tcpClient != null)
				{
					// The timeout is applied to both the client and its stream so that a blocking
					// read honours it on either path.
					if (m_tcpClient.ReceiveTimeout != nTimeoutInMilliseconds)
						m_tcpClient.ReceiveTimeout = nTimeoutInMilliseconds;

					if (m_tcpClient.Connected && (m_tcpClient.GetStream().ReadTimeout != nTimeoutInMilliseconds))
						m_tcpClient.GetStream().ReadTimeout = nTimeoutInMilliseconds;
				}

				int nBytesRead = 0;

				// Pending SSL data bypasses the socket wait. For example, asking for 1024 bytes
				// and getting all 1024 keeps the flag set, so the next call reads immediately.
				// Getting 300 clears the flag, and the next call waits on the socket.
				if ((m_UseSSL && (m_sslStream != null) && m_SslDataPending) || (WaitForDataAvailable(nTimeoutInMilliseconds) > 0))
				{
					if (m_UseSSL && (m_sslStream != null))
					{
						nBytesRead = m_sslStream.Read(buffer, offset, size);
						m_SslDataPending = (nBytesRead == size);
					}
					else
					{
						nBytesRead = m_tcpClient.Client.Receive(buffer, offset, size, SocketFlags.None);
					}
                    BytesReceived += nBytesRead;
                    pdwResult = (int)ERROR_RESULTS.ERROR_SUCCESS;
				}
				return(nBytesRead);
			}
			catch (Exception excep)
			{
                String message = "DevTcpSession.Read():";

                if (excep.InnerException is SocketException)
                {
                    message += (excep.InnerException as SocketException).SocketErrorCode.ToString();
                }

                message += " " + excep.ToString();
                Trace.WriteLine(message);
                m_LastError = excep.Message;
				m_SslDataPending = false;
				pdwResult = 1460;
				return(0);
			}
		}

		/// <summary>
		/// Returns Socket.Available once data arrives or the wait ends. Poll takes microseconds, so
		/// it first waits 100,000 µs, which is 100 ms, and then, if still idle and connected, the
		/// full timeout: 15000 ms becomes 15,000,000 µs. With no client it sleeps for the whole
		/// timeout and returns 0.
		/// </summary>
		internal int WaitForDataAvailable(int milliSeconds)
		{
            int nBytesRead = 0;
            try
            {
                if ((m_tcpClient != null) && (m_tcpClient.Client.Available == 0))
                {
                    m_tcpClient.Client.Poll(100000, SelectMode.SelectRead);
                    if ((m_tcpClient != null) && (m_tcpClient.Client.Available == 0) && (m_tcpClient.Client.Connected))
                        m_tcpClient.Client.Poll(milliSeconds * 1000, SelectMode.SelectRead);
                }

                if (m_tcpClient != null)
                    nBytesRead = m_tcpClient.Client.Available;
                else
                    Thread.Sleep(milliSeconds);
            }
            catch(ObjectDisposedException)
            {
            }
            catch(NullReferenceException)
            {
            }
            catch (Exception)
            {
                throw;
            }
			return(nBytesRead);
		}

		/// <summary>
		/// Errors never throw out of this method; they appear as pdwResult 1460 and in
		/// GetLastError. The timeout and a zero send buffer size are applied to the client on each
		/// call when they differ.
		/// </summary>
		public  void Write(int nTimeoutInMilliseconds, byte[] buffer, int offset, int size, ref int pdwResult)
		{
			try
			{
                SocketError socketError = SocketError.NotConnected;

                if (m_tcpClient != null)
				{
					if (m_tcpClient.SendTimeout != nTimeoutInMilliseconds)
						m_tcpClient.SendTimeout = nTimeoutInMilliseconds;

					if (m_tcpClient.SendBufferSize != 0)
						m_tcpClient.SendBufferSize = 0;
				}

				int nBytesSent = 0;

				pdwResult = (int)ERROR_RESULTS.ERROR_SUCCESS;

				if (m_UseSSL)
				{
					// SslStream.Write either writes everything or throws, so the full size is
					// counted as sent. socketError stays NotConnected on this path, which is why
					// the final result ignores it for SSL.
					m_sslStream.Write(buffer, offset, size);
					nBytesSent = size;
				}
				else if (m_tcpClient.Connected)
				{
					nBytesSent = m_tcpClient.Client.Send(buffer, offset, size, SocketFlags.None, out socketError);
				}

                BytesSent += nBytesSent;

                // Only a reset reported while sending nothing raises ConnectionTerminated; other
                // send errors just set the result code.
                if ((nBytesSent == 0) && (socketError == SocketError.ConnectionReset))
                {
                    OnConnectionTerminated();
                }
				pdwResult = (!m_UseSSL && (socketError != SocketError.Success)) ? 1460 : (int)ERROR_RESULTS.ERROR_SUCCESS;
            }
			catch (Exception excep)
			{
				Trace.WriteLine("DevTcpSession.Write(): " + excep.ToString());
                m_LastError = excep.Message;
                pdwResult = 1460;
			}
		}

		public bool IsPortOpen
		{
			get
			{
				return(true);
			}
		}

		/// <summary>
		/// Changes only the state; no socket is opened.
		/// </summary>
		public  void OpenPort()
		{
			m_State = CONN_STATE.PRE_INIT;
		}

		/// <summary>
		/// Changes only the state; no socket is closed.
		/// </summary>
		public  void ClosePort()
		{
			m_State = CONN_STATE.UNAVAILABLE;
		}

		public  void Flush()
		{
			if ((m_tcpClient != null) && m_tcpClient.Connected)
				m_tcpClient.GetStream().Flush();
		}

		/// <summary>
		/// Completes the server-side handshake for sessions built from an accepted client or
		/// stream, using the same protocols and certificate as Connect's "server" mode. A stream
		/// that is already authenticated is left alone.
		/// </summary>
		public  void Accept()
		{
			if (m_UseSSL && (m_sslStream != null) && !m_sslStream.IsAuthenticated)
				m_sslStream.AuthenticateAsServer(GetServerCertificate(), false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, true);
		}

		#endregion
	}
}
