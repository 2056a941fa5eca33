namespace Ace
{
	/// <summary>Represents a message driver.</summary>
	public interface IMessageDriver
	{
		/// <summary>The value can be -1..65535, but the protocol type of 0xff (65535) is reserved
		/// for the administrative traffic. Standard PowerG messages have the protocol type 0.</summary>
		int ProtocolType { get; }

		/// <summary>Gets the attribute collection. It can't be null, but can be empty.</summary>
		IAttributeCollection Attributes { get; }
		
		/// <summary>Gets the message collection. It can't be null or empty.</summary>
		IMessageInfoCollection Messages { get; }
		
		/// <summary>Gets the driver properties.</summary>
		IPropertyInfoCollection Properties { get; }

		/// <summary>Creates a message factory.</summary>
		IMessageFactory CreateFactory();
	}
}
