using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;

namespace PanelDefinition2
{
    [TypeConverter(typeof(CExpandableObjectConverter))]
    public abstract class CRestriction : ICloneable
    {
        /// <summary>
        /// Returns the type of restriction.  CRestriction must be overridden.
        /// </summary>
        public abstract RESTRICTION_TYPE Type
        {
            get; 
        }

        /// <summary>
        /// Returns the default value
        /// </summary>
        public abstract object DefaultValue
        {
            get;
        }

        /// <summary>
        /// Returns the Null value
        /// </summary>
        public abstract object NullValue
        {
            get;
        }

        /// <summary>
        /// Returns true if this restriction is an enumerated type
        /// </summary>
        public bool IsEnumerated
        {
            get
            {
                return (Type == RESTRICTION_TYPE.RESTRICTION_ENUM);
            }
        }

        /// <summary>
        /// Validates that a value fits within the bounds of a restricted type
        /// </summary>
        public abstract bool Validate(object val);

        /// <summary>
        /// Clones this restriction
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Provides a readable string that represents the value of this restriction.  Needed for "enums" and some "numbers" (masks)
        /// </summary>
        public virtual string DisplayValue(object value)
        {
            return Convert.ToString(value);
        }

        /// <summary>
        /// Provides a value of this value suitable for display in a combobox or other datagridview cell selection (for enums), or the current value for numeric and datetime types
        /// </summary>
        public virtual object CellValue(object value)
        {
            return value;
        }

        /// <summary>
        /// Gets the base value used for enumerations and masks as the integer value of this object's enumeration
        /// Default implementation - none - just gets the value itself
        /// </summary>
        public virtual object BaseValue(object value)
        {
            return value;
        }

        /// <summary>
        /// Factory method that constructs the appropriate CRestriction based on the values of the given Xml node.  If none apply, a null value is returned
        /// </summary>
        public static CRestriction Create(XmlNode restrictions, string typeName, string dataType, CResourceStrings res)
        {
            // Without a restrictions node, only a valid simple data type gives a restriction;
            // anything else gives null.
            if ((restrictions == null) && CSimpleDataType.IsValidName(dataType))
                return new CRestrictionDataType(dataType);	// No datatype, return simple datatype

            else if (restrictions == null)
                return null;								// No datatype, and not a simple datatype

            else
            {
                XmlNode expression = null;

                // Comments are skipped. The last remaining child becomes the expression, and an
                // extra child is only reported in debug builds.
                foreach (XmlNode child in restrictions.ChildNodes)
                {
                    if (child.Name.Equals("#comment"))
                        continue;

                    if (expression != null)
                        System.Diagnostics.Debug.Fail("Invalid Restriction.  Too many children...");

                    expression = child;
                }

                switch (restrictions.GetAttributeEnum<RESTRICTION_TYPE>("type"))
                {
                    case RESTRICTION_TYPE.RESTRICTION_DATETIME: return new CRestrictionDateTime(expression);
                    case RESTRICTION_TYPE.RESTRICTION_DATETIME_RANGE: return new CDateTimeRange(expression);
                    // An empty restrictions node leaves expression null, so reading its Name here
                    // throws.
                    case RESTRICTION_TYPE.RESTRICTION_ENUM:
                        if (expression.Name.Equals("RestrictionEnum")) return new CRestrictionEnum(typeName, dataType, expression, res);
                        if (expression.Name.Equals("RestrictionEnumeratedDefinitions")) return new CRestrictionEnumeratedDefinitions(typeName, dataType, expression, res);
                        System.Diagnostics.Debug.Fail("Unhandled restriction type in CObjectDefinition loader....");
                        return null;

                    case RESTRICTION_TYPE.RESTRICTION_NUM_SEQUENCE: return new CRestrictionNumList(expression);
                    case RESTRICTION_TYPE.RESTRICTION_NUMFLOATRANGE: System.Diagnostics.Debug.Fail("Unhandled restriction type in CObjectDefinition loader....");
                        return null;

                    case RESTRICTION_TYPE.RESTRICTION_NUMRANGE: return new CRestrictionNumRange(expression, dataType);
                    case RESTRICTION_TYPE.RESTRICTION_STRINGPATTERN: return new CRestrictionPattern(expression);
                    default: System.Diagnostics.Debug.Fail("Invalid restriction type"); return null;
                }
            }
        }
    }
}
