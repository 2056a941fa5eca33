namespace Ace
{
	/// <summary>Represents a message property.</summary>
	public interface IPropertyInfo
	{
		/// <summary>Gets the Id of a property (e.g. "$ax").</summary>
		string Id { get; }
		
		/// <summary>Gets the attribute collection. It can't be null, but can be empty.</summary>
		IAttributeCollection Attributes { get; }
	}
}
