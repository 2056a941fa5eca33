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
		Invalid			= 0xff,

		USB				= 3,
		BRIVIREN_CONTYPE_CONCENTRATOR	= 4,
		BRIVIREN_CONTYPE_P2000			= 5,
		ATS				= 6,

		// Names the callers use for the same connection types.
		COM_PORT		= Serial_Modem,
		BRIVIREN_CONTYPE_LED			= Serial_Modem,
		RS232			= Serial_Direct,
		DIRECT			= Serial_Direct,
		CONNECTION_DIRECT				= Serial_Direct,
		IP				= TCP_IP,
		UNKNOWN			= Invalid,
		BRIVIREN_CONTYPE_UNASSIGNED		= Invalid
	}

}
