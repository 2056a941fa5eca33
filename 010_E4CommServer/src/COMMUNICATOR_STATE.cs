namespace E4CommServer
{
	/// <summary>
	/// States a communicator can be in; UNKNOWN is the default value of an unset field.
	/// </summary>
	public enum COMMUNICATOR_STATE
	{
		UNKNOWN,
		PORT_CLOSED,
		PORT_OPEN,
		LOGGING_ON,
		READY,
		PENDING_JOB,
		IN_USE,
		LOGGING_OFF
	}
}
