/*
 * Holds one data-type name and supplies static helpers that check, convert, parse and format
 * values against such a name. Most instance members pass Name to the static helper of the same
 * name. Name can be set only once and must be one of six names, which map to .NET types as
 * boolean→bool, dateTime→DateTime, float→float, int→int, string→string and unsignedByte→byte. Some
 * static helpers also accept "unsignedByteHex", which IsValidName rejects, so that name only
 * reaches them as an argument, as Parse(string, IObjectInstance) builds it for hex number ranges.
 */
using System;
using System.Globalization;

namespace PanelDefinition
{
    /// <summary>
    /// CSimpleDataType is a container class for the dataType attribute used by SimpleTypes, SimpleValues, and
    /// ValueRestrictions.  Setting the value of Name to one of the priviledged string values will cause the other 
    /// properties of SimpleDataType to implement the appropriate behavior.
    /// </summary>
    public class CSimpleDataType : ICloneable
    {
        #region Data Members

        /// <summary>
        /// Stays null until Name is assigned for the first time, and after that it never changes.
        /// </summary>
        protected string m_Name;

        #endregion

        #region Constructors
        /// <summary>
        /// Leaves the name unset, so it can still be set once.
        /// </summary>
        public CSimpleDataType()
        {
            m_Name = null;
        }

        public CSimpleDataType(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Reading the source's Name throws if the source was never given a name, so only a named
        /// instance can be copied.
        /// </summary>
        protected CSimpleDataType(CSimpleDataType dataType)
        {
            this.Name = (string)dataType.Name.Clone();
        }
        #endregion

        /// <summary>
        /// The members take the values 0 to 5 in the order shown; GetDataTypeID returns -1 cast to
        /// this type for any other name.
        /// </summary>
        public enum DATATYPEID
        {
            dt_boolean,
            dt_dateTime,
            dt_float,
            dt_int,
            dt_string,
            dt_unsignedByte
        }

        #region Properties
        /// <summary>
        /// The getter throws while the name is unset. The setter throws if a name is already set,
        /// even when the new name is the same. A null or unknown name throws
        /// UnSupportedDataTypeNameException, which gets the runtime class name.
        /// </summary>
        public string Name
        {
            get
            {
                if (m_Name == null)
                    throw new CTraceException(string.Format("{0} Name is not set", this.GetType()));

                return m_Name;
            }
            set
            {
                if (m_Name != null)
                    throw new CTraceException(string.Format("{0} Name cannot be changed", this.GetType()));

                if (IsValidName(value))
                    m_Name = value;
                else
                    throw new UnSupportedDataTypeNameException(value, this.GetType().Name);
            }
        }

        public DATATYPEID ID
        {
            get
            {
                return GetDataTypeID(this.Name);
            }
        }

        /// <summary>
        /// Returns the same object DefaultValue gives for Name, so the "string" type yields null.
        /// </summary>
        public object GetDefaultValue
        {
            get
            {
                return DefaultValue(this.Name);
            }
        }

        public object GetNullValue
        {
            get
            {
                return NullValue(this.Name);
            }
        }
        #endregion

        #region Class Methods
        public bool CanBeNull()
        {
            return CanBeNull(this.Name);
        }

        public bool IsNumeric()
        {
            return IsNumeric(this.Name);
        }

        public object Parse(string strVal)
        {
            return Parse(strVal, this.Name);
        }

        public bool Validate(object val)
        {
            return Validate(val, this.Name);
        }

        /// <summary>
        /// Only "string" accepts null; every other name, including an unknown one, does not.
        /// </summary>
        public static bool CanBeNull(string dataType)
        {
            return (dataType == "string");
        }

        /// <summary>
        /// Counts "unsignedByteHex" as numeric even though an instance can never hold that name.
        /// </summary>
        public static bool IsNumeric(string dataType)
        {
            if ((dataType == "int") || (dataType == "float") || (dataType == "unsignedByte") ||
                (dataType == "unsignedByteHex"))
                return true;
            return false;
        }

        public static bool IsValidName(string dataType)
        {
            return ((dataType == "float") || (dataType == "int") ||
                    (dataType == "unsignedByte") || (dataType == "boolean") ||
                    (dataType == "dateTime") || (dataType == "string"));
        }

        /// <summary>
        /// A value that ValueCanBeCast refuses, such as an int 300 passed as unsignedByte or a bool
        /// passed as int, is returned unchanged rather than converted.
        /// </summary>
        public static object CastValue(object val, string dataType)
        {
            // Only values that pass ValueCanBeCast are converted. For example, "int" with the
            // string "42" parses to 42, fits the Int32 range and becomes the int 42. A null value
            // is returned as null. The boolean, dateTime and string cases return the value
            // unchanged.
            if (ValueCanBeCast(val, dataType) && val != null)
            {
                switch (dataType)
                {
                    case "float":
                        return Single.Parse(val.ToString());
                    case "int":
                        return Convert.ToInt32(val);
                    case "unsignedByte":
                        return Convert.ToByte(val);
                    case "unsignedByteHex":
                        return Convert.ToByte(val.ToString(), 16);
                    case "boolean":
                    case "dateTime":
                    case "string":
                        return val;
                }
            }

            return val;
        }

        public static object CastValue(object val, IObjectInstance obj)
        {
            return CastValue(val, obj.DataType);
        }

        /// <summary>
        /// Worked cases: the int 300 as "unsignedByte" gives dVal 300, which is above 255, so the
        /// result is false. The string "1,234.5" as "float" parses with thousands allowed to 1234.5
        /// and passes. The string "12.5" as "int" fails NumberStyles.Integer and returns false. A
        /// null value is accepted only for "string".
        /// </summary>
        public static bool ValueCanBeCast(object val, string dataType)
        {
            if (val != null)
            {
                Type dotNetType = val.GetType();
                double dVal = 0.0;
                // A numeric .NET type not listed below leaves dVal at 0.0. For a decimal numeric
                // data type, a string is range-checked by the number it reads as (a whole number
                // but for float), and any other value, such as a bool or a DateTime, cannot be cast.
                if (IsNumeric(dataType) && CDotNetDataType.IsNumeric(val))
                {
                    if (dotNetType == typeof(float)) dVal = (float)val;
                    if (dotNetType == typeof(int)) dVal = (int)val;
                    if (dotNetType == typeof(byte)) dVal = (byte)val;
                    if (dotNetType == typeof(double)) dVal = (double)val;
                    if (dotNetType == typeof(short)) dVal = (short)val;
                    if (dotNetType == typeof(long)) dVal = (long)val;
                }
                else if (IsNumeric(dataType) && (dataType != "unsignedByteHex") && !(val is string && Double.TryParse((string)val,
                    (dataType == "float") ? NumberStyles.Float | NumberStyles.AllowThousands : NumberStyles.Integer, null, out dVal)))
                    return false;
                // Numeric names are range-checked on dVal; the other names need an exact .NET type
                // match. Any name not listed falls through to false.
                switch (dataType)
                {
                    case "float":
                        return ((dVal >= Single.MinValue) && (dVal <= Single.MaxValue));
                    case "int":
                        return ((dVal >= Int32.MinValue) && (dVal <= Int32.MaxValue));
                    case "unsignedByte":
                    case "unsignedByteHex":
                        return ((dVal >= Byte.MinValue) && (dVal <= Byte.MaxValue));
                    case "boolean":
                        return (dotNetType == typeof(bool));
                    case "dateTime":
                        return (dotNetType == typeof(DateTime));
                    case "string":
                        return (dotNetType == typeof(string));
                }
                return false;
            }
            else
                return (CanBeNull(dataType));
        }

        /// <summary>
        /// "string" and any name without a case give null. Each other default is boxed as the exact
        /// type that ValueIsDataType expects, so it passes validation.
        /// </summary>
        public static object DefaultValue(string dataType)
        {
            object val = null;
            switch (dataType)
            {
                case "boolean":
                    val = false;
                    break;
                case "dateTime":
                    val = new DateTime(1753, 1, 1, 0, 0, 0);
                    break;
                case "float":
                    val = 0.0f;
                    break;
                case "int":
                    val = 0;
                    break;
                case "string":
                    val = null;
                    break;
                case "unsignedByte":
                    val = (byte)0;
                    break;
            }

            return val;
        }

        /// <summary>
        /// Uses the default value as the null value, so every type except string gets a non-null
        /// value here.
        /// </summary>
        public static object NullValue(string dataType)
        {
            return DefaultValue(dataType);
        }

        /// <summary>
        /// Needs an exact type match with one of six .NET types, so a double is not supported here
        /// even though ValueIsDataType accepts it for "float".
        /// </summary>
        public static bool ValueIsSupportedDataType(object val)
        {
            if (val != null)
            {
                Type dotNetType = val.GetType();

                return ((dotNetType == typeof(bool)) ||
                        (dotNetType == typeof(DateTime)) ||
                        (dotNetType == typeof(float)) ||
                        (dotNetType == typeof(int)) ||
                        (dotNetType == typeof(string)) ||
                        (dotNetType == typeof(byte)));
            }
            else
                return false;
        }

        /// <summary>
        /// Compares the exact runtime type, so the int 5 is not valid for "float" while a double
        /// is. "unsignedByteHex" and unknown names give false.
        /// </summary>
        public static bool ValueIsDataType(object val, string dataType)
        {
            if (val != null)
            {
                Type dotNetType = val.GetType();

                switch (dataType)
                {
                    case "boolean":
                        return (dotNetType == typeof(bool));
                    case "dateTime":
                        return (dotNetType == typeof(DateTime));
                    case "float":
                        return ((dotNetType == typeof(float)) || (dotNetType == typeof(double)));
                    case "int":
                        return (dotNetType == typeof(int));
                    case "string":
                        return (dotNetType == typeof(string));
                    case "unsignedByte":
                        return (dotNetType == typeof(byte));
                    default:
                        return false;
                }
            }
            else
                return (CanBeNull(dataType));
        }

        public static bool ValueIsNumeric(object val)
        {
            if (val != null)
            {
                Type dotNetType = val.GetType();

                return ((dotNetType == typeof(float)) ||
                        (dotNetType == typeof(int)) ||
                        (dotNetType == typeof(byte)));
            }
            else
                return false;
        }

        /// <summary>
        /// For a non-null value this gives the same result as ValueIsDataType; a null value passes
        /// only for "string".
        /// </summary>
        public static bool Validate(object val, string dataType)
        {
            if (val != null)
                return ValueIsDataType(val, dataType);
            else
                return CanBeNull(dataType);
        }

        public static DATATYPEID GetDataTypeID(string dataType)
        {
            switch (dataType)
            {
                case "boolean":
                    return DATATYPEID.dt_boolean;
                case "dateTime":
                    return DATATYPEID.dt_dateTime;
                case "float":
                    return DATATYPEID.dt_float;
                case "int":
                    return DATATYPEID.dt_int;
                case "string":
                    return DATATYPEID.dt_string;
                case "unsignedByte":
                    return DATATYPEID.dt_unsignedByte;
                default:
                    return (DATATYPEID)(-1);
            }
        }

        /// <summary>
        /// Maps back from a .NET type to its data-type name; null or an unmapped type gives null.
        /// </summary>
        public static string GetDataTypeName(Type dotNetType)
        {
            if (dotNetType != null)
            {
                if (dotNetType == typeof(bool)) return "boolean";
                if (dotNetType == typeof(DateTime)) return "dateTime";
                if (dotNetType == typeof(float)) return "float";
                if (dotNetType == typeof(int)) return "int";
                if (dotNetType == typeof(string)) return "string";
                if (dotNetType == typeof(byte)) return "unsignedByte";
            }
            return null;
        }

        /// <summary>
        /// Returns the data-type name for a supported value. Anything else gets a descriptive
        /// "INVALID CPD DATATYPE" text with its .NET type, which CSimpleValue passes into
        /// InCorrectDataTypeException.
        /// </summary>
        public static string GetValueDataType(object val)
        {
            if (ValueIsSupportedDataType(val) && val != null)
            {
                string s = GetDataTypeName(val.GetType());
                if (s != null) return s;
            }
            if (val != null)
                return string.Format("INVALID CPD DATATYPE : {0}", val.GetType());
            else
                return string.Format("INVALID CPD DATATYPE : (null)");
        }

        /// <summary>
        /// Parsing uses the current culture. FormatException and ArgumentNullException are wrapped
        /// in CTraceException, while an OverflowException, such as "300" as unsignedByte, is not
        /// caught. "FF" as "unsignedByteHex" gives 255. A name without a case returns null, and
        /// "string" returns strVal as it is, null included.
        /// </summary>
        public static object Parse(string strVal, string dataType)
        {
            object val = null;
            try
            {
                switch (dataType)
                {
                    case "boolean":
                        val = Boolean.Parse(strVal);
                        break;
                    case "dateTime":
                        val = DateTime.Parse(strVal);
                        break;
                    case "float":
                        val = Single.Parse(strVal);
                        break;
                    case "int":
                        val = Int32.Parse(strVal);
                        break;
                    case "string":
                        val = strVal;
                        break;
                    case "unsignedByte":
                        val = Byte.Parse(strVal);
                        break;
                    case "unsignedByteHex":
                        val = Convert.ToByte(strVal, 16);
                        break;
                }
            }
            catch (System.FormatException fx)
            {
                throw new CTraceException(fx.Message, fx);
            }
            catch (System.ArgumentNullException an)
            {
                throw new CTraceException(an.Message, an);
            }

            return val;
        }

        /// <summary>
        /// When the instance has a number-range restriction with hex set, "Hex" is appended to its
        /// data type, so "unsignedByte" is parsed by the "unsignedByteHex" case.
        /// </summary>
        public static object Parse(string strVal, IObjectInstance obj)
        {
            if ((obj.Restrictions != null) && (obj.Restrictions.Restriction != null) &&
                (obj.Restrictions.Restriction.Type == RESTRICTION_TYPE.RESTRICTION_NUMRANGE) &&
                ((obj.Restrictions.Restriction as INumRange).hex == true))
                return Parse(strVal, obj.DataType + "Hex");

            return Parse(strVal, obj.DataType);
        }

        /// <summary>
        /// Hex output is uppercase with no prefix, so 255 becomes "FF"; a null value converts to 0
        /// and gives "0".
        /// </summary>
        public static string ToString(IObjectInstance obj, object val)
        {
            if ((obj.Restrictions != null) && (obj.Restrictions.Restriction != null) &&
                (obj.Restrictions.Restriction.Type == RESTRICTION_TYPE.RESTRICTION_NUMRANGE) &&
                ((obj.Restrictions.Restriction as INumRange).hex == true))
                return Convert.ToInt32(val).ToString("X");

            return (val != null) ? val.ToString() : null;
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// The copy gets its name through the copy constructor, so cloning an unnamed instance
        /// throws.
        /// </summary>
        public object Clone()
        {
            return new CSimpleDataType(this);
        }
        #endregion
    }
}
