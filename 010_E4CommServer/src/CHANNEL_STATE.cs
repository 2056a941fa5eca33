namespace E4CommServer
{
	/// <summary>
	/// Stages of a communicator's channel, passed to FireOnChannelChange.
	/// </summary>
	public enum CHANNEL_STATE
	{
		CH_INITIALISED,
		CH_LOGONFAILED,
		CH_RECOGNISING,
		CH_PROCESSING_INCOMING
	}
}
