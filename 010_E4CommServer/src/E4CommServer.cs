/*
 * Runs a communications server that builds a pool of communicators from a settings source, reports
 * its state to a UI over a messaging channel and accepts TCP call-in connections. UI commands
 * arrive on the messaging callback and are queued to the thread pool. There they are routed either
 * to the communicator whose GUID matches or to pool-level and listener-level operations. For each
 * accepted TCP connection the server either sends a 24-byte random key in encoded form or, when
 * SSL is configured, performs a TLS handshake. It then adds a temporary call-in communicator, runs
 * it to completion and removes it. The pool object is the lock for every read of its entries, and
 * each state change ends with a fresh snapshot sent to the UI.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using System.ComponentModel;
using CommonObjects;
using DeviceLib;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Security;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Net.Security;

using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;

namespace E4CommServer
{
    /// <summary>
    /// Owns the communicator pool, the TCP listeners and one reusable UI message. Init must run
    /// before communicator commands can find a target, and Shutdown disposes the messaging channel
    /// last.
    /// </summary>
    public class E4CommServer
	{
		/// <summary>
		/// Listeners keyed by port number as a string. Its count alone decides the
		/// TcpServerIsRunning flag sent to the UI.
		/// </summary>
		ServerSockets tcpServerPool = new ServerSockets();

		private CommunicatorPool	m_communicatorPool;
		private CommServerMessaging m_commServerMessaging;
		/// <summary>
		/// One instance is reused for every send, so its State persists and listener changes resend
		/// whatever state was last set.
		/// </summary>
		private E4CommServerUIMessage m_UIMessage;
		private string m_SettingsSource;

		private Thread m_HandleEvNewConnectionThread;

		public E4CommServer()
		{
			// A file target is added only when no log targets exist, so a host that configured
			// logging first keeps its own targets without a duplicate.
			if (LogManager.TargetCount == 0)
			{
				StartLogging();
			}

			m_UIMessage = new E4CommServerUIMessage();
			// The channel is created and subscribed here, before Init, so commands can arrive
			// while the pool is still null. Commands that need a communicator then find no match
			// and return.
			m_commServerMessaging = new CommServerMessaging("E4CommServerUI", "E4CommServer");
            m_commServerMessaging.OnMessageReceived+=new OnMessageReceivedDelegate(m_commServerMessaging_OnMessageReceived);
		}

		private void StartLogging()
		{
			try
			{
				// The log file goes under the common application data folder and is named after
				// the app domain's friendly name without its extension. Any failure is swallowed
				// so logging problems never stop construction.
				string logFolder = Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
					@"Fabrikam Enterprise\E4CommServer");
				string logFileName = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
				const LogLevel LogLevelToLog = LogLevel.Informational; 
				LogManager.Add(new FileLogTarget(logFolder, logFileName, LogLevelToLog));
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// The pool is created before the INITIALISED message so that message already carries
		/// communicator info, and listeners start only after that. An exception anywhere skips the
		/// remaining steps and reports INITFAILED instead.
		/// </summary>
		public void Init(string bstrSettingsSource)
		{
			try
			{
				m_SettingsSource = bstrSettingsSource ;
				CreateCommunicatorPool(bstrSettingsSource);
				Fire_OnCommServerChange(Environment.MachineName, COMMSERVER_STATE.CS_INITIALISED);
				CreateServerListener();
			}
			catch (Exception ex)
			{
				LogManager.Write(LogLevel.Critical, "E4CommServer.Init() Exception occured initializing: " + ex.ToString());
				Fire_OnCommServerChange(Environment.MachineName, COMMSERVER_STATE.CS_INITFAILED);
			}
		}

		/// <summary>
		/// The messaging channel is disposed last because RemoveServerListener, reached through
		/// DestroyServerPool, still sends a UI message for each listener it removes.
		/// </summary>
		public void Shutdown()
		{
			DestroyCommunicatorPool();
			DestroyServerPool();

			if (m_HandleEvNewConnectionThread != null)
			{
				m_HandleEvNewConnectionThread.Join(10000);
			}
			m_commServerMessaging.Dispose();
		}

		/// <summary>
		/// TcpServerIsRunning is recomputed from the listener count on every call, so it tracks
		/// adds and removals without a separate flag.
		/// </summary>
		private void Fire_OnCommServerChange(string name, COMMSERVER_STATE state)
		{
			m_UIMessage.CommServerName = name;
			m_UIMessage.State = state;
			m_UIMessage.TcpServerIsRunning = tcpServerPool.Count > 0;
			SendUIMessage();
		}

		/// <summary>
		/// Passed to the pool as its callback, so the pool can trigger sends too. The lock keeps
		/// Count and the indexer consistent while the array is built.
		/// </summary>
		private void SendUIMessage()
		{
			if (m_communicatorPool != null)
			{
				lock (m_communicatorPool)
				{
					// Each send gets a new array sized to the pool. A null communicator or null
					// info leaves a null slot, e.g. a pool of three whose middle info is null
					// sends [a, null, c].
					m_UIMessage.CommunicatorInfoList = new CommunicatorInfo[m_communicatorPool.Count];
					for (int i = 0; i < m_communicatorPool.Count; i++)
					{
						if (m_communicatorPool[i] != null)
						{
							if (m_communicatorPool[i].CommunicatorInfo != null)
							{
								m_UIMessage.CommunicatorInfoList[i] = m_communicatorPool[i].CommunicatorInfo;
							}
						}
					}
				}
			}
			else
			{
				m_UIMessage.CommunicatorInfoList = null;
			}

			m_commServerMessaging.SendMessage(m_UIMessage);
		}

		private void CreateCommunicatorPool(string sSetSource)
		{
			DateTime start = DateTime.Now;
			Trace.WriteLine(string.Format("E4CommServer.CreateCommunicatorPool START {0}", DateTime.Now.ToString("hh:mm:ss:fff")));

			// While Init runs inside this lock, other threads that lock the pool, such as
			// SendUIMessage and HandleMessage, wait until it finishes.
			m_communicatorPool = new CommunicatorPool(new OnSendUIMessageDelegate(SendUIMessage));
			lock (m_communicatorPool)
			{
				m_communicatorPool.Init(sSetSource);
			}

			TimeSpan ts = DateTime.Now - start;
			Trace.WriteLine(string.Format("E4CommServer.CreateCommunicatorPool DONE Total Time: {0}", ts.ToString()));
		}

		private void DestroyCommunicatorPool()
		{
			if (m_communicatorPool != null)
			{
				m_communicatorPool.Destroy();
			}
		}

		private void statsEvent_OnStatsChange(int nDevMgrID, int nFree, int nInUse)
		{
			Trace.WriteLine(string.Format("E4CommServer.OnStatsChange: DevMgrID: {0} Free: {1} InUse: {2}", nDevMgrID, nFree, nInUse));
		}
		
		/// <summary>
		/// The cast throws if the payload is not an E4CommServerMessage. Work is queued so the
		/// messaging callback returns at once, which means commands can run concurrently and
		/// complete in any order.
		/// </summary>
		private void m_commServerMessaging_OnMessageReceived(object message)
		{
        	E4CommServerMessage eCommServerMessage = new E4CommServerMessage();
			eCommServerMessage = (E4CommServerMessage)message;
			ThreadPool.QueueUserWorkItem(HandleMessage, eCommServerMessage);
		}
		
		/// <summary>
		/// Finds the first communicator whose info GUID equals the message's GUID under the pool
		/// lock, then dispatches the command after releasing the lock.
		/// </summary>
		private void HandleMessage(object message)
		{
			E4CommServerMessage eCommServerMessage = message as E4CommServerMessage;
			Communicator communicator = null;
			if (m_communicatorPool != null)
			{
				lock (m_communicatorPool)
				{
					for (int i = 0; i < m_communicatorPool.Count; i++)
					{
						if (m_communicatorPool[i] != null && m_communicatorPool[i].CommunicatorInfo != null
							&& m_communicatorPool[i].CommunicatorInfo.Guid == eCommServerMessage.CommunicatorInfoGuid)
						{
							communicator = (Communicator)m_communicatorPool[i];
							break;
						}
					}
				}
			}

			// These four commands do not address an existing communicator. Every other command
			// returns silently when no GUID matched.
			if (eCommServerMessage.Command != UI_COMMAND.UI_COMMUNICATOR_ADD
				&& eCommServerMessage.Command != UI_COMMAND.UI_TCPSSERVERPORT_ADD
				&& eCommServerMessage.Command != UI_COMMAND.UI_TCPSSERVERPORT_DELETE
				&& eCommServerMessage.Command != UI_COMMAND.UI_AUTOREDIAL_CHANGE
				)
			{
				if (communicator == null)
				{
					return;
				}
			}

			switch (eCommServerMessage.Command)
			{
				case UI_COMMAND.UI_LOGON:
					Trace.WriteLine("Command: " + eCommServerMessage.Command.ToString());
					communicator.LogOnToJobServer();
					break;
				case UI_COMMAND.UI_LOGOFF:
					Trace.WriteLine("CommServerName: " + eCommServerMessage.CommServerName);
					Trace.WriteLine("Command: " + eCommServerMessage.Command.ToString());
					communicator.LogOffJobServer();
					break;
				case UI_COMMAND.UI_ABORTJOB:
					Trace.WriteLine("Command: " + eCommServerMessage.Command.ToString());
					communicator.AbortJob();
					break;
				case UI_COMMAND.UI_HANGUP:
					Trace.WriteLine("Command: " + eCommServerMessage.Command.ToString());
					communicator.HangUp();
					break;
				case UI_COMMAND.UI_OPENPORT:
					Trace.WriteLine("Command: " + eCommServerMessage.Command.ToString());
					communicator.PortOpen = true;
					break;
				case UI_COMMAND.UI_CLOSEPORT:
					Trace.WriteLine("Command: " + eCommServerMessage.Command.ToString());
					communicator.PortOpen = false;
					break;
				case UI_COMMAND.UI_LOADJOB_FROM_PACKAGE:
					Trace.WriteLine("Command: " + eCommServerMessage.Command.ToString());
					communicator.AcceptPackageJob(eCommServerMessage.CommServerName);
					break;
				case UI_COMMAND.UI_COMMUNICATOR_DELETE:
					// The GUID used here is the matched communicator's, which equals the message
					// GUID by the lookup above.
					m_communicatorPool.DeleteCommunicator(communicator.CommunicatorInfo.Guid);
					break;
				case UI_COMMAND.UI_COMMUNICATOR_ADD:
					m_communicatorPool.AddCommunicator(eCommServerMessage.CommunicatorInfoGuid);
					break;
				case UI_COMMAND.UI_COMMUNICATOR_CHANGE:
					m_communicatorPool.ChangeCommunicator(communicator.CommunicatorInfo.Guid);
					break;
				case UI_COMMAND.UI_AUTOREDIAL_CHANGE:
					m_communicatorPool.ChangeAutoRedial(eCommServerMessage.AutoRedial);
					break;
				case UI_COMMAND.UI_TCPSSERVERPORT_ADD:
					// For listener commands the GUID field carries the port as text, e.g. "9000"
					// becomes 9000. A non-numeric value throws FormatException.
					AddServerListener(Convert.ToInt32(eCommServerMessage.CommunicatorInfoGuid));
					break;
				case UI_COMMAND.UI_TCPSSERVERPORT_DELETE:
					RemoveServerListener(Convert.ToInt32(eCommServerMessage.CommunicatorInfoGuid));
					break;
			}
        }
		
		private void E4CommServer_OnStatsChange(int nDevMgrID, int nFree, int nInUse)
		{
		}

		/// <summary>
		/// Starts a listener only when a port is configured and AutoStart is set. AddServerListener
		/// handles its own errors, so IsServerRunning is saved as true once that call returns,
		/// whether or not the port opened.
		/// </summary>
		private void CreateServerListener()
		{
			CommServerSettings commServerSettings = new CommServerSettings();
			commServerSettings = CommServerSettings.GetSettings();
			if (commServerSettings == null)
				return;

			if (commServerSettings.TcpListeners != null)
			{
				Trace.WriteLine("Creating ServerListener ...");
				if (!string.IsNullOrEmpty(commServerSettings.TcpListeners.PortNumber) && commServerSettings.TcpListeners.AutoStart)
				{
					// Convert.ToInt32 throws on a non-numeric port string, and that exception
					// propagates to Init's catch.
					int port = Convert.ToInt32(commServerSettings.TcpListeners.PortNumber);
					AddServerListener(port);
					commServerSettings.TcpListeners.IsServerRunning = true;
					CommServerSettings.SaveSettings(commServerSettings);
					Trace.WriteLine("CreateServerListener End");
				}
				else
				{
					Trace.WriteLine("Server listener port not configured or AutoStart is set to false");
				}
			}
			else
			{
				Trace.WriteLine("TCP Setting are not configured");
			}
		}

		/// <summary>
		/// Opening a port that is already in the pool only traces. A SocketException from
		/// StartListening is rethrown with the port in its text. The outer catch unhooks the
		/// handler, drops any pool entry, shows a message box and logs. The UI is updated on every
		/// path.
		/// </summary>
		private void AddServerListener(int nServerPort)
		{
			Trace.WriteLine($"Starting Server listener at port {nServerPort}");
			ServerSocket serverSocket = null;

			try
			{
				//Check if exist..
				if (!tcpServerPool.Contains(nServerPort.ToString()))
				{
					serverSocket = new ServerSocket(nServerPort);
					serverSocket.Init(1, true, nServerPort, 50);
					serverSocket.OnAcceptConnection += new OnAcceptConnectionDelegate(serverSocket_OnAcceptConnection);
					try
					{
						serverSocket.StartListening();
					}
					catch (SocketException error)
					{
						throw new Exception($"Error opening socket port '{nServerPort}': {error.Message}");
					}

					// The socket joins the pool only after StartListening succeeds, so every
					// pooled socket was listening when added.
					tcpServerPool.Add(serverSocket);
					Trace.WriteLine($"Started Server listener at port {nServerPort}");
				}
				else
				{
					Trace.WriteLine($"Server listener with {nServerPort} is already running");
				}
			}
			catch (Exception error)
			{
				if (serverSocket != null)
				{
					serverSocket.OnAcceptConnection -= serverSocket_OnAcceptConnection;
				}
				if (tcpServerPool.Contains(nServerPort.ToString()))
				{
					tcpServerPool.Remove(nServerPort.ToString());
				}
				serverSocket = null;
				MessageBox.Show(error.Message, Application.ProductName, 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				LogManager.Write(LogLevel.Critical, $"E4CommServer.AddServerListener({nServerPort}): " + error.Message);
			}
			Fire_OnCommServerChange(Environment.MachineName, m_UIMessage.State);
		}

		/// <summary>
		/// Handles the connection synchronously. callHandleEvNewConnection returns only after the
		/// communicator's session has ended and it has been removed.
		/// </summary>
		private void serverSocket_OnAcceptConnection(ServerSocket serverSocket, TcpClient tcpClient)
		{
			Trace.WriteLine($"New TCP Connection received from IP {IPAddress.Parse(((IPEndPoint)tcpClient.Client.RemoteEndPoint).Address.ToString())} port number {((IPEndPoint) tcpClient.Client.RemoteEndPoint).Port.ToString()}");
			callHandleEvNewConnection(tcpClient);
		}

		/// <summary>
		/// A fresh 24-byte key of nonzero random bytes is made for every connection. Without SSL it
		/// must reach the peer first: if SendKey fails, no communicator is created.
		/// </summary>
		private void callHandleEvNewConnection(TcpClient tcpClient)
		{
			string communicatorId = "";
			byte[] secureKey = new byte[24];
			RNGCryptoServiceProvider cryptoProvider = new RNGCryptoServiceProvider();
			cryptoProvider.GetNonZeroBytes(secureKey);
			bool useSsl = false;

			CommServerSettings settings = new CommServerSettings();
			settings = CommServerSettings.GetSettings();
			if (settings != null && settings.TcpListeners != null && settings.TcpListeners.UseSsl)
			{
				useSsl = true;
			}
			else
			{
				if (!SendKey(tcpClient, ref secureKey))
				{
					return;
				}
			}
			Trace.WriteLine($"{nameof(callHandleEvNewConnection)} :Creating commnuicator...");
			// An empty or null result means the SSL handshake failed and no communicator was
			// added.
			communicatorId = CreateTCPCommunicator(tcpClient, useSsl);
			if (string.IsNullOrEmpty(communicatorId))
			{
				return;
			}
			// The pool is indexed by the GUID string returned from CreateTCPCommunicator.
			Communicator communicator = (Communicator) m_communicatorPool[communicatorId];
			string sessionId = communicator.Name;
			Trace.WriteLine($"{nameof(callHandleEvNewConnection)} :Created new commnuicator :  {sessionId}");
			// The key and READY state are set before HandleNewConnectionThread. That call runs on
			// this thread, and the communicator is removed afterwards so call-in entries do not
			// accumulate.
			communicator.SecureKey = secureKey;
			communicator.CommunicatorInfo.State = COMMUNICATOR_STATE.READY;
			Trace.WriteLine("pComm.HandleNewConnectionThread :Starting...");
			communicator.HandleNewConnectionThread();
			Trace.WriteLine("pComm.HandleNewConnectionThread :Completed.");
			Trace.WriteLine($"{nameof(callHandleEvNewConnection)} :Removing new commnuicator. Session Id:  {sessionId}");
			RemoveCommunicatorTCP(communicatorId);
			Trace.WriteLine($"{nameof(callHandleEvNewConnection)} :Removed the commnuicator. Session Id:  {sessionId}");
		}

		/// <summary>
		/// Builds a new call-in-only setting for each connection with an upper-case GUID. The job
		/// server name and port come from TcpListeners, or default to "" and 8855 when that section
		/// is absent. The setting is then added to the pool as a plain TCP or an SSL communicator.
		/// </summary>
		private string CreateTCPCommunicator(TcpClient client, bool useSsl)
		{
			CommServerSettings commSrvrSettings = new CommServerSettings();
			commSrvrSettings = CommServerSettings.GetSettings();

			CommServerSettings currentSettings = new CommServerSettings();
			currentSettings = CommServerSettings.GetSettings();

			if (currentSettings == null)
			{
				currentSettings = new CommServerSettings();
			}
			if (currentSettings.Communicators == null)
			{
				currentSettings.Communicators = new CommunicatorSettings();
			}
			CommunicatorSetting commSetting = new CommunicatorSetting();
			commSetting.SessionSettings = new DevSessionSettings();
			commSetting.SessionSettings.PortSettings = new SerialPortSettings();
			// Only fills in a GUID when the new setting has none, so any GUID its constructor set
			// is kept.
			if (string.IsNullOrEmpty(commSetting.Guid))
			{
				commSetting.Guid = Guid.NewGuid().ToString().ToUpper();
			}

			string jobServerName = "";
			int jobServerPort = 8855;
			if (currentSettings.TcpListeners != null)
			{
				jobServerName = currentSettings.TcpListeners.JobServerName;
				jobServerPort = currentSettings.TcpListeners.JobServerPort;
			}

			commSetting.DevSessionType = "DeviceLib.DevTCPSession";
			commSetting.JobServer = jobServerName;
			commSetting.JobServerPort = jobServerPort;
			commSetting.SessionSettings.DirectModem = "TCPIP";
			commSetting.SessionSettings.ModemName = "TCPIP";
			commSetting.SessionSettings.Users = new string[0];
			commSetting.SessionSettings.InitCommServer = false;
			// Opens the session on the accepted connection and logs the communicator on to the job
			// server, which the call-in job is asked for.
			commSetting.SessionSettings.PortStateIsOpen = true;
			commSetting.AllowCallin = true;
			commSetting.AllowCallout = false;

			// The server does not require a client certificate, and revocation is checked. If
			// GetServerCertificate returned null, AuthenticateAsServer throws, and the catch below
			// turns that into a null result as well.
			if (useSsl)
			{
				X509Certificate serverCertificate = GetServerCertificate();
				SslStream sslStream = new SslStream(client.GetStream(), false, null, null);
				try
				{
					sslStream.AuthenticateAsServer(serverCertificate, false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, true);
				}
				catch (Exception error)
				{
					LogManager.Write(LogLevel.Critical, "E4CommServer.CreateSSLCommunicator(): Authenticate as server failed: " + error.Message);
					return null;
				}

				// These calls only write negotiated TLS details to the trace output.
				DisplaySecurityLevel(sslStream);
				DisplaySecurityServices(sslStream);
				DisplayCertificateInformation(sslStream);
				DisplayStreamProperties(sslStream);

				m_communicatorPool.AddCommunicatorSSL(commSetting, sslStream, client);
			}
			else
			{
				m_communicatorPool.AddCommunicatorTCP(commSetting, client);
			}
			return commSetting.Guid;
		}

		/// <summary>
		/// Returns true when there are no policy errors. It also returns true when the only error
		/// flag is a chain error and the certificate's subject equals its issuer with exactly one
		/// chain status of UntrustedRoot. Combined flags, such as a name mismatch plus a chain
		/// error, fail the equality test and return false.
		/// </summary>
		public bool ValidateServerCertificate(
			  object sender,
			  X509Certificate certificate,
			  X509Chain chain,
			  SslPolicyErrors sslPolicyErrors)
		{
			if (sslPolicyErrors == SslPolicyErrors.None)
				return true;

			Trace.WriteLine("Certificate error: " + sslPolicyErrors);

			// Accept if the Root CA is self signed
			if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors &&
				certificate.Subject == certificate.Issuer &&
				chain.ChainStatus.Length == 1 &&
				chain.ChainStatus[0].Status == X509ChainStatusFlags.UntrustedRoot)
			{
				return true;
			}

			// Do not allow this client to communicate with unauthenticated servers.
			return false;
		}

		/// <summary>
		/// Store name and location are parsed by exact enum name, e.g. "My" and "LocalMachine". The
		/// subject must equal the certificate's full Subject string, and the first match is
		/// returned. Missing settings or an unknown name are logged and give null.
		/// </summary>
		private X509Certificate GetServerCertificate()
		{
			try
			{
				CommServerSettings commSrvrSettings = CommServerSettings.GetSettings();
				StoreName certStoreName = 
					(StoreName)Enum.Parse(typeof(StoreName), commSrvrSettings.TcpListeners.SslCertStoreName);
				StoreLocation certStoreLocation =
					(StoreLocation)Enum.Parse(typeof(StoreLocation), commSrvrSettings.TcpListeners.SslCertStoreLocation);
				string certTitle = commSrvrSettings.TcpListeners.SslCertSubject;
				
				//Open the store
				X509Store certificateStore = new X509Store(certStoreName, certStoreLocation);
				certificateStore.Open(OpenFlags.ReadOnly);

				for (int cert = 0; cert < certificateStore.Certificates.Count; cert++)
				{
					if (certificateStore.Certificates[cert].Subject == certTitle)
					{
						return certificateStore.Certificates[cert];
					}
				}
			}
			catch (Exception error)
			{
				LogManager.Write(LogLevel.Critical, "E4CommServer.GetServerCertificate(): " + error.Message);
			}
			return null;
		}

		private static void DisplaySecurityLevel(SslStream stream)
		{
			Trace.WriteLine(String.Format("Cipher: {0} strength {1}", stream.CipherAlgorithm, stream.CipherStrength));
			Trace.WriteLine(String.Format("Hash: {0} strength {1}", stream.HashAlgorithm, stream.HashStrength));
			Trace.WriteLine(String.Format("Key exchange: {0} strength {1}", stream.KeyExchangeAlgorithm, stream.KeyExchangeStrength));
			Trace.WriteLine(String.Format("Protocol: {0}", stream.SslProtocol));
		}

		private static void DisplaySecurityServices(SslStream stream)
		{
			Trace.WriteLine(String.Format("Is authenticated: {0} as server? {1}", stream.IsAuthenticated, stream.IsServer));
			Trace.WriteLine(String.Format("IsSigned: {0}", stream.IsSigned));
			Trace.WriteLine(String.Format("Is Encrypted: {0}", stream.IsEncrypted));
		}

		private static void DisplayStreamProperties(SslStream stream)
		{
			Trace.WriteLine(String.Format("Can read: {0}, write {1}", stream.CanRead, stream.CanWrite));
			Trace.WriteLine(String.Format("Can timeout: {0}", stream.CanTimeout));
		}

		/// <summary>
		/// The remote certificate is null when the client presents none, which the handshake above
		/// allows.
		/// </summary>
		private static void DisplayCertificateInformation(SslStream stream)
		{
			Trace.WriteLine(String.Format("Certificate revocation list checked: {0}", stream.CheckCertRevocationStatus));
			
			X509Certificate localCertificate = stream.LocalCertificate;
			if (stream.LocalCertificate != null)
			{
				Trace.WriteLine(String.Format("Local cert was issued to {0} and is valid from {1} until {2}.",
					localCertificate.Subject,
					localCertificate.GetEffectiveDateString(),
					localCertificate.GetExpirationDateString()));
			}
			else
			{
				Trace.WriteLine(String.Format("Local certificate is null."));
			}
			// Display the properties of the client's certificate.
			X509Certificate remoteCertificate = stream.RemoteCertificate;
			if (stream.RemoteCertificate != null)
			{
				Trace.WriteLine(String.Format("Remote cert was issued to {0} and is valid from {1} until {2}.",
					remoteCertificate.Subject,
					remoteCertificate.GetEffectiveDateString(),
					remoteCertificate.GetExpirationDateString()));
			}
			else
			{
				Trace.WriteLine(String.Format("Remote certificate is null."));
			}
		}

		/// <summary>
		/// The UI update is sent even when the deletion threw.
		/// </summary>
		private void RemoveCommunicatorTCP(string sGUID)
		{
			try
			{
				m_communicatorPool.DeleteCommunicator(sGUID);
			}
			catch (Exception error)
			{
				MessageBox.Show("err remove", error.Message);
			}
			Fire_OnCommServerChange(Environment.MachineName, m_UIMessage.State);
		}

		/// <summary>
		/// An unknown port is a no-op. The handler is detached before Dispose so the disposed
		/// socket raises no more events here, and the pool entry is removed afterwards.
		/// </summary>
		private void RemoveServerListener(int nServerPort)
		{
			Trace.WriteLine("Disposing the server listener in port " + nServerPort.ToString());
			if (tcpServerPool.Contains(nServerPort.ToString()))
			{
				ServerSocket serverSocket = tcpServerPool[nServerPort.ToString()];
				serverSocket.OnAcceptConnection -= new OnAcceptConnectionDelegate(serverSocket_OnAcceptConnection);
				serverSocket.Dispose();
				tcpServerPool.Remove(nServerPort.ToString());
				Fire_OnCommServerChange(Environment.MachineName, m_UIMessage.State);
				Trace.WriteLine("Disposed the server listener in port " + nServerPort.ToString());
			}
		}

		/// <summary>
		/// The loop ends only because RemoveServerListener removes by ServerSocketID, the same key
		/// ServerSockets derives, so item 0 is always removed.
		/// </summary>
		private void DestroyServerPool()
		{
			while (tcpServerPool.Count > 0)
			{
				RemoveServerListener(tcpServerPool[0].ServerSocketID);
			}
		}
		/// <summary>
		/// The key is encoded into a buffer of equal length, and the byte 0x7e is inserted before
		/// it. A 24-byte key therefore goes out as a 25-byte frame in one Send call. Any exception
		/// is traced and reported as false.
		/// </summary>
		public static bool SendKey(TcpClient tcpClient, ref byte[] secureKey)
		{
			try
			{
				Trace.WriteLine($"E4CommServer.SendKey(): Sending 24 Byte Key to IP {IPAddress.Parse(((IPEndPoint)tcpClient.Client.RemoteEndPoint).Address.ToString())} port number {((IPEndPoint) tcpClient.Client.RemoteEndPoint).Port.ToString()}");
				IByteArray msg = new CommonTools.Collections.CByteArray();
				byte[] encodedKey = new byte[secureKey.Length];
				EncryptionWrapper.EncodeRandomKey(secureKey, encodedKey, 1);
				msg.AddRange(encodedKey);
				msg.Insert(0, 0x7e);
				tcpClient.Client.Send(msg.ToArray());
				Trace.WriteLine("Successfully send 24 Byte Key to panel");
				return true;
			}
			catch(Exception ex)
			{
				Trace.WriteLine($"Failed to send the 24 key...ERROR:-{ex.Message}");
				return false;
			}
		}
	}
	
	#region Classes
	/// <summary>
	/// Keys listeners by ServerSocketID as a string, so Contains, the indexer and Remove take the
	/// port text. Add throws on a duplicate key, which AddServerListener avoids by checking
	/// Contains first.
	/// </summary>
	internal class ServerSockets : KeyedCollection<string, ServerSocket>
	{
		protected override string GetKeyForItem(ServerSocket item)
		{
			return item.ServerSocketID.ToString();
		}
	}
	#endregion

}
