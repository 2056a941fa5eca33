using System;

namespace Ace
{
	/// <summary>
	/// Represents a listener that can be notified about exceptions raised during connection handling.
	/// </summary>
	public interface IExceptionListener : IListener
	{
		/// <summary>
		/// Called when an unexpected exception is raised during handling a connection.
		/// </summary>
		/// <param name="device">An object that raised an event.</param>
		/// <param name="exception">An exception that was raised.</param>
		/// <seealso cref="IConnectionStateListener.ConnectionState"/>
		void ExceptionRaised(ISender device, Exception exception);
	}
}
