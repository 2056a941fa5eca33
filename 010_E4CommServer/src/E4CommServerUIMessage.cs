/*
 * Serializable status snapshot of a comm server: its name, state, whether its TCP server runs, and
 * per-communicator details. Each communicator's identity is fixed at construction and exposed
 * read-only, while its progress and session fields stay public and writable.
 */
using System;

namespace E4CommServer
{
	#region E4 COMM SERVER UI MESSAGE

	[Serializable]
    [System.Reflection.Obfuscation(Exclude=true)]
	public class E4CommServerUIMessage
	{
		public E4CommServerUIMessage()
		{
		}

		public string CommServerName = "";

		/// <summary>
		/// Has no initializer, so it stays null until a list is assigned.
		/// </summary>
		public CommunicatorInfo[] CommunicatorInfoList;

		public COMMSERVER_STATE State = COMMSERVER_STATE.CS_UNKNOWN;
		
		public bool TcpServerIsRunning;

	}

	[Serializable]
    [System.Reflection.Obfuscation(Exclude=true)]
	public class CommunicatorInfo
	{
		/// <summary>
		/// This is the only constructor, so it is the only place the identity fields are set.
		/// </summary>
		public CommunicatorInfo(string name, DeviceLib.DEV_TYPE deviceType, int deviceManagerID, int channelID, string jobServer, string guid)
		{
			m_name = name;
			m_devtype = deviceType;
			m_devicemgrid = deviceManagerID;
			m_channelid = channelID;
			m_jobServer = jobServer;
			m_guid = guid;
		}

		public string Name					{	get	{ return m_name;			}	}
		public DeviceLib.DEV_TYPE DeviceType	{	get	{ return m_devtype;			}	}
		public int  DeviceManagerID			{	get	{ return m_devicemgrid;		}	}
		public int  ChannelID				{	get	{ return m_channelid;		}	}
		public string Guid					{	get	{ return m_guid;			}	}
		public string JobServer				{	get	{	return m_jobServer;		}	}
		
		/// <summary>
		/// These status fields start at the defaults shown here. Sent and Received start at zero.
		/// </summary>
		public COMMUNICATOR_STATE	State		= COMMUNICATOR_STATE.CH_STATE_UNKNOWN;
		public int					PercentComplete = 0;
		public bool					PortOpen	= false;
		public bool					LoggedIn	= false;
		public int					TimeLeft	= 0;
		public string				Queue		= "";
		public string				Phone		= "";
		public string				AccountID	= "";
		public int					Sent;
		public int					Received;
		public string				JobProcessingStrDesc = "";
		public string				ErrorInfo = "";
	
		/// <summary>
		/// The constructor overwrites all six of these fields, so these initial values are always
		/// replaced.
		/// </summary>
		private DeviceLib.DEV_TYPE	m_devtype	= 0;
		private int					m_devicemgrid	= 0;
		private int					m_channelid	= 0;
		private string				m_name		= "";
		private string				m_jobServer	="";
		private string				m_guid		= "";
	}
	#endregion
}
