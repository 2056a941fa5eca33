/*
 * Declares the delegates, events and interfaces through which a host drives a job processor and
 * hears back from it. IJobProcessor runs, aborts and hangs up a job and reports comm state,
 * statistics and resolution flags. IJobProcessorEvents carries progress and panel notifications.
 * IJobProcessorCallbacks lets the host supply database options, encryption keys and access codes.
 */
using System;
using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;

namespace BridaFen.Enterprise.Downloader.Jobs.Processor
{
	/// <summary>
	/// These lookups hand their result back through a ref parameter. If several handlers are
	/// combined, each sees the value the previous one wrote, and the caller gets the last handler's
	/// value.
	/// </summary>
	public delegate void GetDBOptionDelegate(string Key, ref string retVal);
	public delegate void GetEncryptionKeyDelegate(int panelTypeID, string serialNumber, ref string encryptionKey);
	public delegate void GetDownloaderAccessCodesDelegate(IPanelID panelID, ref string[] codes);

	public delegate void JobProgressChangedEventHandler(int		nPercentComplete,
		int		nTimeInSecondsRemaining);
	public delegate void PanelCallinEventHandler (IPanelID PanelID, JOBTYPE JobType);
	public delegate void PanelJobCompletedEventHandler(IPanelJob job);
	public delegate void PanelSessionStartedEventHandler(IPanelSession session);
	public delegate void PanelSessionTerminatedEventHandler(IPanelSession session);
	public delegate void PanelTypeResolvedEventHandler(IPanelTypeInfo panelType);
	public delegate void PanelAccountResolvedEventHandler(string sAccountNumber, string sAccountExtension);
	public delegate void PanelResolvedEventHandler(IPanelID panelID);
	public delegate void PanelAccessGrantedEventHandler();
	public delegate void PanelRevisionResolvedEventHandler(string sPanelRevision);

	public delegate void OnSetPanelTimeEventHandler (ref string retValue);

	/// <summary>
	/// Takes no sender or arguments, unlike the EventHandler used by
	/// IPanelCommManager.StayOnlineTimedOut, so the two delegate types don't convert to each other
	/// directly.
	/// </summary>
	public delegate void StayOnlineTimedOutEventHandler();

	/// <summary>
	/// IJobProcessor doesn't inherit this interface, so subscribing needs a separate reference or a
	/// cast to it.
	/// </summary>
	public interface IJobProcessorEvents
	{
		event PanelCallinEventHandler PanelCallinEvent;
		event PanelJobCompletedEventHandler PanelJobCompletedEvent;
		event PanelSessionStartedEventHandler PanelSessionStartedEvent;
		event PanelSessionTerminatedEventHandler PanelSessionTerminatedEvent;
		event PanelTypeResolvedEventHandler PanelTypeResolvedEvent;
		event PanelRevisionResolvedEventHandler PanelRevisionResolvedEvent;
		event PanelAccountResolvedEventHandler PanelAccountResolvedEvent;
		event PanelResolvedEventHandler PanelResolvedEvent;
		event PanelAccessGrantedEventHandler PanelAccessGrantedEvent;
		event JobProgressChangedEventHandler JobProgressChangedEvent;
	}

	public interface IJobProcessor :  IDisposable
	{
		IPanelSession PanelSession{get;}
		IPanelTypeResolver PanelTypeResolver{get;} 

		// Used to drive the IJobProcessor
		void AbortJob();
		void DoJob(IPanelJob job, JobData jobData);
		void HangUp();
		void StayOnlineAfterJob();


		JobData ConvertPanelValuesToDatabaseValues(IPanelJob job);

		ICommStatistics CommStatistics{get;}	
		ICommStatistics TrueCommStatistics{get;}	

		int ExecutionTimeLeft{get;}
		int CommState{get;}

		bool StayOnLine{get;set;}
		bool PanelTypeResolved{get;} 
		bool PanelAccountResolved{get;}
		bool LoggedIntoPanel{get;}

		BridaFen.Enterprise.Downloader.Panels.Session.COMMRESULT OnPanelConnection();
		void OnConnectionTerminated();
	}

	/// <summary>
	/// The callbacks are settable properties, not events, so assigning one replaces whatever
	/// delegate was there instead of adding to it.
	/// </summary>
	public interface IJobProcessorCallbacks
	{
		GetDownloaderAccessCodesDelegate GetDownloaderAccessCodes {get; set;}
		GetEncryptionKeyDelegate GetEncryptionKey {get; set;}
		GetDBOptionDelegate GetDBOption{get; set;}
	}

}
