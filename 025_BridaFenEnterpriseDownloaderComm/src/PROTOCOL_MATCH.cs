namespace BridaFen.Enterprise.Downloader.Communications
{
	public enum PROTOCOL_MATCH
	{
		/// <summary>
		/// protoMaybe means the bytes so far neither confirm nor rule out this protocol.
		/// </summary>
		protoMatch	= 0,
		protoMaybe	= 1,
		protoNo		= 2
	}

}
