namespace Ace
{
	/// <summary>
	/// Represents an object that can send messages to listeners.
	/// </summary>
	public interface INotifier
	{
		/// <summary>
		/// Adds a listener to this notifier. It is safe to call this method multiple times with one listener - the listener will be added only once.
		/// </summary>
		/// <param name="listener">A listener to add.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="listener"/> parameter is null.</exception>
		/// <exception cref="System.InvalidCastException">The listener doesn't support any of existing subinterfaces.</exception>
		void AddListener(IListener listener);
		
		/// <summary>
		/// Removes a listener from this notifier. If such a listener was not found, nothing happens.
		/// </summary>
		/// <param name="listener">A listener to remove.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="listener"/> parameter is null.</exception>
		void RemoveListener(IListener listener);
	}
}
