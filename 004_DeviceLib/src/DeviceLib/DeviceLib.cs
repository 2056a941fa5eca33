/*
 * Declares the result codes, device types, connection states, event delegates and session
 * interfaces that every device session shares, so callers drive TCP, SSL and serial sessions
 * through IDevSession. Several enums carry alias members with the same numeric value as a primary
 * member, so an alias compares equal to that member.
 */
using System.Net.Sockets;
using System.Runtime.InteropServices;
using CommonObjects;

namespace DeviceLib
{
	#region Enumerations and Delegates
	/// <summary>
	/// These are the values Connect returns and that Read and Write store in pdwResult on success;
	/// ERROR_SUCCESS is 0 and the other values are not contiguous.
	/// </summary>
	public enum ERROR_RESULTS
	{
		ERROR_SUCCESS                  = 0,
		ERROR_WILL_CALLBACK            = 24,
		ERROR_AT_NO_CARRIER            = 40,
		ERROR_AT_NO_DIALTONE           = 41,
		ERROR_AT_NO_RESPOND_TIMEOUT    = 42,
		ERROR_AT_COMMAND_NOT_ALLOWED   = 43,
		ERROR_AT_PROTOCOL_NOT_INSTALLED= 44,
		ERROR_MSCOMM_NOT_INSTALLED     = 45,
		ERROR_BUSY_SIGNAL_DETECTED     = 46,
		ERROR_MODEM_ERROR              = 47,
		ERROR_AT_NO_ANSWER			   = 48,
		ERROR_NOT_PANEL_CONNECTION     = 49,
		ERROR_AUTHENTICATION_FAILED    = 62,

		// Names the callers use for the same results.
		ERROR_NO_ANSWER                = ERROR_AT_NO_ANSWER,
	};

	public enum COMM_EVENT
	{
		COMMEVENT_RECV				= 1,
		COMMEVENT_SEND				= 2
	}

	/// <summary>
	/// From DEV_TCP onward the primary members are distinct single bits, DEV_MODEM is 0 and
	/// DEV_UNKNOWN is 0xffff. Because aliases share values, ToString on a value such as 2 may print
	/// any of its names.
	/// </summary>
	public enum DEV_TYPE
	{
		DEV_MODEM		= 0x00,
		DEV_RS232		= 0x01,
		DEV_TCP			= 0x02,
		DEV_SSL			= 0x04,
		DEV_USB			= 0x08,
		DEVTYPE_BRIVIREN_TCP_CONC = 0x10,
		DEVTYPE_BRIVIREN_TCP_EMBEDDED_CONC = 0x20,
		DEV_UNKNOWN = 0xffff,

		// Names the callers use for the same device types.
		DEV_TYPE_COM	= DEV_MODEM,
		DEVTYPE_TAPISERIAL = DEV_MODEM,
		DIRECT			= DEV_RS232,
		DV_TYPE_DIRECT	= DEV_RS232,
		DEV_TYPE_IP		= DEV_TCP,
		DEV_TYPE_ENET	= DEV_TCP,
		DEV_TYPE_ETHERNET = DEV_TCP,
		DEVTYPE_TCPIP	= DEV_TCP,
		DEVTYPE_DIRECT_IP = DEV_TCP,
		DEV_TCP_PANEL	= DEV_TCP,
		DevTCPSession	= DEV_TCP,
		IPA				= DEV_TCP,
		DEV_TYPE_USB	= DEV_USB,
		DEV_TYPE_UNKNOWN = DEV_UNKNOWN,
		PCTYPE_NONE		= DEV_UNKNOWN,
	}

	/// <summary>
	/// DevTCPSession moves through PRE_INIT, INITIALISED, CONNECTING, CONNECTED and DISCONNECTING,
	/// and ClosePort sets UNAVAILABLE. UNKNOWN is a session's value before DefineSettings or Init
	/// runs.
	/// </summary>
	public enum CONN_STATE
	{
		UNAVAILABLE			= -2,
		UNKNOWN				= -1,
		PRE_INIT			= 0,
		INITIALISED			= 1,
		ACCEPTING			= 2,
		CONNECTING			= 3,
		CONNECTED			= 4,
		SENDING				= 5,
		RECEIVING			= 6,
		NOT_UNDERSTANDING	= 7,
		DISCONNECTING		= 8,

		// Names the callers use for the same states.
		UNINITIALISED		= PRE_INIT,
		READY				= INITIALISED,
		CONN_STATE_OPEN		= INITIALISED,
		WAITING				= ACCEPTING,
		RINGING				= ACCEPTING,
		DIALING				= CONNECTING,
		CONN_STATE_CONNECTING = CONNECTING,
		CONN_STATE_CONNECTED = CONNECTED,
		CONN_STATE_DISCONNECTING = DISCONNECTING,
		CONN_STATE_ABORTING	= DISCONNECTING,
		CLOSED				= UNAVAILABLE,
		CONN_STATE_CLOSED	= UNAVAILABLE,
		ERROR_STATE			= UNAVAILABLE,
	}

	/// <summary>
	/// Which side of a call a session is; a job processor passes it on with its last requests.
	/// </summary>
	public enum CALLER_TYPE
	{
		INITIATING			= 1,
		PRIMARY				= 2,
	}

	public enum E_SETTINGSTRINGS
	{
		PORTNAME			= 0,
		DIRECT				= 1,
		PORTSETTINGS		= 2,
		INIT				= 3,
		DIAL				= 4,
		CONNECT				= 5,
		HANGUP				= 6,
		/// <summary>
		/// Not a setting index but the count of the entries above, usable to size an array indexed
		/// by this enum.
		/// </summary>
		TOTALSETTINGSTRINGS	= 7,
	}

	public delegate void SessionStateChangedEventHandler(int nDevMgrID, int nSessionID, CONN_STATE cs);
	public delegate void StatsChangedEventHandler(int nDevMgrID, int nFree, int nInUse);
	public delegate void NewConnectionEventHandler();
	public delegate void ConnectionTerminatedEventHandler();
	public delegate void CommEventHandler(COMM_EVENT commevent);
	public delegate void OnAcceptConnectionDelegate(ServerSocket serverSocket, TcpClient tcpClient);
    #endregion

    #region Interfaces
	/// <summary>
	/// Extends IDevSession with serial-line control such as raising and dropping DTR.
	/// </summary>
	public interface IDevSerialSession : IDevSession
	{
		void RaiseDTR();
		void DropDTR();
        void Cancel();
        void WaitOn(int nTimeoutInSeconds);
        bool IsRinging { get; }
	    int Preamble { get; }
	    bool ClearTxOnRx { get; set; }
	}

	public interface IDevSession
	{
		/// <summary>
		/// DevTCPSession reads the first argument as "host:port" and the second as an options
		/// string, where "server" selects the TLS server role.
		/// </summary>
		ERROR_RESULTS Connect(string bstrRemHost, string bstrRemPort);
		void Accept();
		void Disconnect();
		/// <summary>
		/// Returns the number of bytes placed starting at buffer[offset]; pdwResult receives
		/// ERROR_SUCCESS or a nonzero value on failure.
		/// </summary>
		int Read(int nTimeoutInMilliseconds, [In, Out] byte[] buffer, int offset, int count, ref int pdwResult);
		void Write(int nTimeoutInMilliseconds, byte[] buffer, int offset, int count, ref int pdwResult);
		void Flush();

		/// <summary>
		/// Must precede Connect; DevTCPSession refuses Connect unless Init left the state at
		/// INITIALISED.
		/// </summary>
		void Init(int lParam);
		void Destroy();
        int SessionID { get; }
        CONN_STATE	State { get; }
	    DEV_TYPE DeviceType { get; }
	    bool IsConnectionTerminated { get; }
        
		event SessionStateChangedEventHandler SessionStateChanged;
		bool DefineSettings(DevSessionSettings sessionSettings);
		string GetLastError();
		event NewConnectionEventHandler NewConnection;
		event ConnectionTerminatedEventHandler ConnectionTerminated;
		bool IsPortOpen { get; }
		void OpenPort();
		void ClosePort();
        long BytesSent { get; }
        long BytesReceived { get; }
	};

	#endregion
}
