/*
 * Runs a serial session's Init(0) on a separate named thread and records whether it returned
 * without throwing.
 */
using System.Threading;

namespace DeviceLib
{
	public class InitThread
	{
		IDevSerialSession	m_session;
		int					m_nDevNum;
		Thread				m_thread;
		bool				m_bInitSuccess;

		public InitThread(int nDevNum, IDevSerialSession session)
		{
			m_session = session;
			m_nDevNum = nDevNum;
		}

		public int	DevNum
		{ 
			get { return(m_nDevNum);}
		}

		public bool	InitSuccess
		{ 
			get { return(m_bInitSuccess);}
		}

		public void	Start()
		{
			m_thread = new Thread(new ThreadStart(Run));
			m_thread.Name = "InitThread";
			m_thread.Start();
		}

		private void Run()
		{
			try
			{
				m_session.Init(0);
				m_bInitSuccess = true;
			}
			catch (System.Exception)
			{
				m_bInitSuccess = false;
			}
		}

		/// <summary>
		/// Call this only after Start, and read InitSuccess only after Join returns, because the
		/// worker thread writes the flag.
		/// </summary>
		public void Join()
		{
			m_thread.Join();
		}
	}
}
