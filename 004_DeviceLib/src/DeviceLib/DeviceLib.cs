using System.Net.Sockets;
using System.Runtime.InteropServices;
using CommonObjects;

namespace DeviceLib
{
	#region Enumerations and Delegates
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
		ERROR_AUTHENTICATION_FAILED    = 62,
	};

	public enum COMM_EVENT
	{
		COMMEVENT_RECV				= 1,
		COMMEVENT_SEND				= 2
	}

	public enum DEV_TYPE
	{
		DEV_MODEM		= 0x00,
		DEV_RS232		= 0x01,
		DEV_TCP			= 0x02,
		DEV_SSL			= 0x04,
		DEV_UNKNOWN = 0xffff,
	}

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
		ERROR_RESULTS Connect(string bstrRemHost, string bstrRemPort);
		void Accept();
		void Disconnect();
		int Read(int nTimeoutInMilliseconds, [In, Out] byte[] buffer, int offset, int count, ref int pdwResult);
		void Write(int nTimeoutInMilliseconds, byte[] buffer, int offset, int count, ref int pdwResult);
		void Flush();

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
