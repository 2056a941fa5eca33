namespace BridaFen.Enterprise.Downloader.Communications
{
	/// <summary>
	/// Yes is zero, so a default value reads as success.
	/// </summary>
	public enum MSG_RESULT
	{
		Yes			= 0,
		No			= 1,
		Incomplete	= 2
	}

}
