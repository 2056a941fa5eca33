namespace PanelDefinition;
using System;

/// <summary>
/// Holds exactly one restriction; setting it replaces the previous one.
/// </summary>
public interface IValueRestrictions : ICloneable
{
	/// <summary>
	/// Get / set the current restriction.
	/// 
	/// Only one restriction will be returned and stored here.
	/// </summary>
	IRestriction Restriction
	{
		get;
		set;
	}
}
