namespace Ace.Utilities
{
	/// <summary>
	/// This is the function prototype use to identify the callback method used to deliver write events.
	/// </summary>
	/// <param name="state"> The user data to be passed to completion event. </param>
	public delegate void AsyncSendTaskWrite( object state, System.Action<object> writtenCallback, object callbackState );

	/// <summary>
	/// This is the function prototype use to identify the callback method used to deliver task outcome.
	/// </summary>
	/// <param name="state"> The user data specified in the send request. </param>
	/// <param name="result"> The payload from response to request. </param>
	/// <param name="error"> Any error occurred during send or receive operation. </param>
	public delegate void AsyncSendTaskResult( object state, byte[] result, System.Exception error );
}
