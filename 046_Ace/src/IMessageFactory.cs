using System.IO;
using System.Text;

namespace Ace
{
	/// <summary>Represents a factory of messages. Everything can be executed in parallel, except
	/// for setting Encoding, which is performed before threads start.</summary>
	public interface IMessageFactory
	{
		/// <summary>Gets/sets an encoding that will be used to store/load strings in/from messages.
		/// The default value is UTF8. When loading a message, the encoding can be overridden by
		/// an internal message encoding - see a specific driver for more information.</summary>
		Encoding Encoding { get; set; }
		
		/// <summary>Gets the driver that created this factory. It can't be null.</summary>
		IMessageDriver Driver { get; }
		
		/// <summary>Creates a message with a specified Id. Returns null if the message doesn't exist.</summary>
		IMessage CreateMessage(string id);
		
		/// <summary>Loads a message from a stream. Returns null if failed.</summary>
		IMessage LoadMessage(Stream inputStream);
		
		/// <summary>Stores a message in a stream.</summary>
		void StoreMessage(Stream outputStream, IMessage message);

		/// <summary>Returns a property id by its type and index. Arrays have indices 0..n-1.
		/// If a value is not found or the {type, index} isn't supported, returns null.
		/// If one of values is supported by a driver but currently unavailable
		/// (e.g. random protocol identifier), returns a string equal to the type ("$id").</summary>
		object GetProperty(string id, int index, object aux);
		
		/// <summary>Sets a property. E.g. a device identifier that will be inserted into messages. This
		/// function can be called multiple times. When a value is disabled, provide null.</summary>
		void SetProperty(string id, int index, object value);
	}
}
