using System.Collections;
using System.Collections.Generic;

namespace Ace
{
	/// <summary>Represents a collection of message information.</summary>
	public interface IMessageInfoCollection : IEnumerable<IMessageInfo>
	{
		/// <summary>Accesses a message information by its Id. If the message doesn't exist, returns
		/// null.</summary>
		IMessageInfo this[string messageName] { get; }
	}
}
