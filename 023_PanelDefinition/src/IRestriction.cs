/*
 * Cloneable value restriction that validates values, supplies default and null values, and maps
 * values to display, cell and base forms.
 */
namespace PanelDefinition;
using System;

public interface IRestriction : ICloneable
{
	RESTRICTION_TYPE Type { get; }

	bool IsEnumerated { get; }

	object DefaultValue { get; }

	object NullValue { get; }

	bool Validate(object val);

	string DisplayValue(object value);

	object CellValue(object value);

	object BaseValue(object value);
}
