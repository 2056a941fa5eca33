namespace E4CommServer
{
	/// <summary>
	/// State of the comm server as a whole, sent to the monitoring UI.
	/// </summary>
	public enum COMMSERVER_STATE
	{
		CS_UNKNOWN,
		CS_INITIALISED,
		CS_INITFAILED
	}
}
