using System.Collections;
using System.Collections.Generic;

namespace Ace
{
	/// <summary>Represents a collection of property information.</summary>
	public interface IPropertyInfoCollection : IEnumerable<IPropertyInfo>
	{
		/// <summary>Returns a information of a property or null if such a property doesn't exist.</summary>
		IPropertyInfo this[string id] { get; }
	}
}
