namespace Ace
{
	/// <summary>
	/// Represents a listener that can be notified about connection state of a device.
	/// </summary>
	public interface IConnectionStateListener : IListener
	{
		/// <summary>
		/// Called when a connection state changes.
		/// </summary>
		/// <param name="device">An object that raised an event.</param>
		/// <param name="online">Indicates the connection state of a device.</param>
		void ConnectionState(ISender device, bool online);
	}
}
