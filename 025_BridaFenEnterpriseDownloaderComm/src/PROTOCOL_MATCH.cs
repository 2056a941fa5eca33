namespace BridaFen.Enterprise.Downloader.Communications
{
	public enum PROTOCOL_MATCH
	{
		/// <summary>
		/// protoMaybe means the bytes so far neither confirm nor rule out this protocol.
		/// </summary>
		protoMatch	= 0,
		protoMaybe	= 1,
		protoNo		= 2,

		// Names the protocols and their callers use for the same three results.
		PM_Match								= protoMatch,
		PM_MATCH								= protoMatch,
		PROTOCOL_POSSIBLE						= protoMatch,
		PROTOCOL_MATCH_COMPLETE					= protoMatch,
		MATCH_FIRST_MESSAGE						= protoMatch,
		MATCH_RESPONSE							= protoMatch,
		MATCHING_LAST_MSG						= protoMatch,

		// Not a whole message yet: the caller keeps reading.
		PM_NoMatch								= protoMaybe,
		PM_NEED_MORE_BYTES						= protoMaybe,
		PROTOCOL_NOT_ENOUGH_DATA				= protoMaybe,
		MATCH_FIRST_MESSAGE_INVALID_CHECKSUM	= protoMaybe,
		MATCH_RESPONSE_INVALID_CHECKSUM			= protoMaybe,
		MATCHING_BUT_NOT_LAST_MSG				= protoMaybe,

		PM_Error								= protoNo,
		PM_NOMATCH								= protoNo,
		PROTOCOL_NOT_CONSISTENT					= protoNo,
		MATCH_NONE								= protoNo,
		NOT_MATCHING							= protoNo
	}

}
