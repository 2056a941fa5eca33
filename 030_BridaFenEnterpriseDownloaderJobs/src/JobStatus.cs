namespace BridaFen.Enterprise.Downloader.Jobs
{
	/// <summary>
	/// Job states as the communicators test a completed job's status slot, in the job server's numbering.
	/// </summary>
	public enum JOB_STATUS
	{
		JOB_STATUS_GE_CONNECTED = (int)RemotingJobServer.JOBSTATUS.icJOBSTATUS_COMPLETED,
		JOB_STATUS_HANDSHAKE_CONNECTION_ENDED = (int)RemotingJobServer.JOBSTATUS.icJOBSTATUS_FAILED,
		JOB_STATUS_HANDSHAKE_CONNECTED = (int)RemotingJobServer.JOBSTATUS.icJOBSTATUS_STAYONLINE,
	}

	/// <summary>
	/// The action of a job detail (property): an inquiry reads the value from the panel.
	/// </summary>
	public enum JOBDETAIL_ACTION
	{
		JOBDETAIL_ACTION_INQUIRY = (int)RemotingJobServer.PROPERTYACTION.PROPERTYACTION_GET,
	}
}
