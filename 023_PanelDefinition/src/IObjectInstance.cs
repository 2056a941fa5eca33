using PanelDefinition;
using System;

namespace PanelDefinition
{
	//
	// Summary
	//
	// An Object Instance for caching, persisting a device property on a particular device
	// The properties are considered for a particular device instance.
	//
	public interface IObjectInstance : IObjectInstanceInfo
	{
		//
		// Dual Object Value Access
		// The Interface hides the details of whether or not these are the same object or not.
		//
		object SavedValue { get; set; }

		//
		// String Value
		// 
		//
		string StringValue { get; set; }

		//
		// String form of the Saved Value
		//
		string StringSavedValue { get; }

		//
		// Value Property (cached value)
		//
		object Value { get; set; }
		/// <summary>
		/// Checks a candidate value, presumably before it is assigned.
		/// </summary>
		bool Validate(object val);
	}

	//
	// An Array Object Instance
	//
	public interface IObjectInstanceArray : IObjectInstance, System.Collections.ICollection, System.Collections.IEnumerable
	{
		//
		// Access to the children of the Array
		//
		IObjectInstance this[int index] { get; }

		//
		// Lower Bound of this Array
		//
		int LowerBound { get; }

		//
		// Upper Bound of this Array instance
		//
		int UpperBound { get; }

		//
		// Element Description of the Type of the elements in this array-- not particularly useful given that this is an array.
		//
		IObjectInstance ElementDescription { get; }
	}
}
