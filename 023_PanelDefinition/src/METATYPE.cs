namespace PanelDefinition;
using System;

/// <summary>
/// Define the type of object parameters use.
/// </summary>
public enum METATYPE
{
	/// <summary>
	/// Simple object with just one value and its own restrictions.
	/// </summary>
	METATYPE_SIMPLE,

	/// <summary>
	/// Complex object made up of simple objects.
	/// </summary>
	METATYPE_COMPLEX,

	/// <summary>
	/// Array of other objects with no static restrictions at its own level.
	/// </summary>
	METATYPE_ARRAY,

	/// <summary>
	/// A whole device object made up of other objects.
	/// </summary>
	METATYPE_DEVICE,

	/// <summary>
	/// A group of objects, such as the system groups.
	/// </summary>
	METATYPE_OBJECT_GROUP
}
