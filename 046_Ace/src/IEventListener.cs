namespace Ace
{
	/// <summary>Represents a listener that can be notified about a finished transaction.</summary>
	public interface IEventListener : IListener
	{
		/// <summary>Indicates that an event has occured.</summary>
		/// <param name="device">An object that raised an event.</param>
		/// <param name="message">A transaction that was executed.</param>
		/// <returns>true indicates that the message was handled (for priority).</returns>
		bool Received(ISender device, IMessage message);
	}
}
