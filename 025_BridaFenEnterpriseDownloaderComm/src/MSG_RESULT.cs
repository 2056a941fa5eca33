namespace BridaFen.Enterprise.Downloader.Communications
{
	/// <summary>
	/// Yes is zero, so a default value reads as success.
	/// </summary>
	public enum MSG_RESULT
	{
		Yes			= 0,
		No			= 1,
		Incomplete	= 2,

		// Names the protocol files use for the same three results.
		COMERR_NONE				= Yes,
		VERIFIED				= Yes,
		R_OK					= Yes,
		SUCCESS					= Yes,
		MR_MATCH				= Yes,
		VALID					= Yes,
		RESULT_OK				= Yes,
		MSG_OK					= Yes,

		COMERR_NONE_FOUND		= No,
		R_ERR					= No,
		ERR_INVALID_MSG_BODY	= No,
		MR_NOMATCH				= No,
		INVALID					= No,
		RESULT_NONE				= No,
		MSG_ERR					= No,
		MSG_WRONG_DIRECTION		= No,

		// The message is recognised but not yet complete or not yet checkable: read more bytes.
		COMERR_MSG_INVALID		= Incomplete,
		R_ERR_EMSG				= Incomplete,
		MR_PAST_EOM				= Incomplete,
		NEED_MORE_DATA			= Incomplete,
		RESULT_INVALID_CHECKSUM	= Incomplete,
		MSG_BAD_LENGTH			= Incomplete
	}

}
