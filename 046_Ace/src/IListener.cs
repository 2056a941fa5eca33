namespace Ace
{
	/// <summary>
	/// Represents a listener that can be added to an <see cref="INotifier"/>; the notifications it receives
	/// depend on which of the sub-interfaces it implements.
	/// </summary>
	public interface IListener
	{
	}
}
