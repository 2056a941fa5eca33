namespace Ace
{
	/// <summary>Represents message information.</summary>
	public interface IMessageInfo
	{
		/// <summary>Gets the Id of the message. It isn't empty, isn't null and contains valid XML
		/// characters only.</summary>
		string Id { get; }
	
		/// <summary>Gets the attribute collection. It can't be null, but can be empty.</summary>
		IAttributeCollection Attributes { get; }

		/// <summary>Gets the properties collection. It can't be null, but can be empty.</summary>
		IPropertyInfoCollection Properties { get; }
	}
}
