namespace BridaFen.Enterprise.Downloader.Communications
{
	/// <summary>
	/// Types of connection into the Comm Server
	/// </summary>
	public enum CONNECTION_TYPE : byte
	{
		Serial_Modem	= 0,
		Serial_Direct	= 1,
		TCP_IP			= 2,
		/// <summary>
		/// Invalid is 0xff, so it stays out of the range of the real types, which count up from
		/// zero.
		/// </summary>
		Invalid			= 0xff
	}

}
