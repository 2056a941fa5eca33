using System;

namespace Ace
{
	/// <summary>
	/// Represents an sender of messages.
	/// </summary>
	public interface ISender
	{
		/// <summary>
		/// Sends a message to a device and returns a response or null. This function waits until any active communication gets finished and then uses a link to send a given message and to receive a response from a device.
		/// </summary>
		/// <param name="message">A message to send.</param>
		/// <param name="timeout">Understood as in <see cref="IAsyncResult"/>: positive, non-negative value is a timeout, -1 is infinity.</param>
		/// <param name="retries">Retries to send configuration message. 0 - no retries, -1 - default value which is 10.</param>
		/// <param name="callback">An optional callback.</param>
		/// <param name="state">An optional state for user's use.</param>
		/// <exception cref="ArgumentException"><paramref name="timeout"/> has an invalid value. -or- <paramref name="retries"/> has an invalid value.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="message"/>: is null.</exception>
		/// <exception cref="InvalidOperationException"><paramref name="message"/>: has no outgoing packets or has too many outgoing packets.</exception>
		/// <exception cref="System.IO.IOException">An I/O error occurs.</exception>
		/// <exception cref="System.IO.EndOfStreamException">The end of the stream is reached.</exception>
		IAsyncResult BeginSend(IMessage message, Int32 timeout, Int32 retries, AsyncCallback callback, Object state);
		
		/// <summary>
		/// Ends a pending asynchronous operation started with <see cref="BeginSend(IMessage, int, int, AsyncCallback, object)"/>.
		/// </summary>
		/// <param name="asyncResult">The pending asynchronous request.</param>
		/// <returns>An empty message or null when the operation has failed.</returns>
		/// <exception cref="ArgumentException"><paramref name="asyncResult"/> object wasn't obtained via <see cref="BeginSend(IMessage, int, int, AsyncCallback, object)"/>.</exception>
		/// <exception cref="InvalidOperationException">EndSend was previously called for the asynchronous request.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="asyncResult"/>: is null.</exception>
		/// <exception cref="System.IO.IOException">An I/O error occurs.</exception>
		/// <exception cref="System.IO.EndOfStreamException">The end of the stream is reached.</exception>
		IMessage EndSend(IAsyncResult asyncResult);
	}
}
