namespace BridaFen.Enterprise.Downloader.Panels.Session
{
	/// <summary>
	/// How a session reaches the panel, in the database's HowToCall numbering (22: over the internet).
	/// </summary>
	public enum HOW_TO_CALL
	{
		SESSION_SERIAL_INTERNET = 22,
	}
}
