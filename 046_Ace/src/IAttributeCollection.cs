using System.Collections;
using System.Collections.Generic;

namespace Ace
{
	/// <summary>Represents a collection of attributes.</summary>
	public interface IAttributeCollection : IEnumerable<string>
	{
		/// <summary>Gets an attribute value or null if it doesn't exist.</summary>
		string this[string attribute] { get; }
	}
}
