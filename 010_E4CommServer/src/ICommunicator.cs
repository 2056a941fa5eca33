/*
 * Declares the disposable contract for a communicator channel: identity, connection and device
 * type, call and port switches, hangup, job abort and job execution.
 */
using System;
using DeviceLib;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Jobs;
using RemotingJobServer;


namespace E4CommServer
{
	public delegate void OnCommunicatorInfoChangedDelegate();

	public interface ICommunicator:IDisposable
	{
		string Name{get;}
		string Guid{get;}
		CONNECTION_TYPE ConnectionType{get;}

		bool AllowCallin{get; set;}
		bool AllowCallout{get; set;}
		bool PortOpen{get; set;}

		int HangUp();

		CommunicatorInfo CommunicatorInfo{get;}

		/// <summary>
		/// The delegate carries no data, so handlers must read CommunicatorInfo for the new values.
		/// </summary>
		event OnCommunicatorInfoChangedDelegate OnCommunicatorInfoChanged;

		DEV_TYPE DeviceType{get;}

		bool  DoVerification { get; set; }

		int AbortJob();

		void DoJob(IPanelJob job, JobData jobData);
	}
}
