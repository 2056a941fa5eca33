namespace Ace.Utilities
{
	/// <summary>
	/// Codes for <see cref="InternalErrorException"/> raised when a state the code rules out occurs.
	/// </summary>
	public static class InternalErrorCode
	{
		/// <summary>
		/// A request was started while another one still waited for its reply.
		/// </summary>
		public const int Unexpected = 0x00000001;

		/// <summary>
		/// A request was released that was not the one waiting for its reply.
		/// </summary>
		public const int UnexpectedAsyncSendTask = 0x00000002;
	}
}
