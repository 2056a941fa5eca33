using System;
using System.Reflection;
using System.Resources;
using System.ComponentModel;
using System.Text;
using CommonTools.Exceptions;

namespace CommonTools.DataTypes
{
	class InCorrectDataTypeException : CTraceException
	{
		#region Constructors
		public InCorrectDataTypeException()
		{}

		public InCorrectDataTypeException(string msg, string incorrectTypeName, string correctTypeName) :
			base(msg)
		{
			// These are set before the message is built because the message text reads them.
			IncorrectDataType = incorrectTypeName;
			CorrectDataType = correctTypeName;

			StringBuilder messageOverride = new StringBuilder();
			messageOverride.Append(msg);
			messageOverride.Append("\n\n");
			messageOverride.Append("InCorrectInstanceDataTypeException\n");
			// Formats, for example, "Incorrect DataType : [string] should be datatype : [int]".
			messageOverride.Append(string.Format (@"Incorrect DataType : [{0}] should be datatype : [{1}]", IncorrectDataType, CorrectDataType));
			messageOverride.Append("\n\n");
			m_MessageOverride = messageOverride.ToString();
		}

		public string IncorrectDataType {get; private set;}
		public string CorrectDataType {get; private set;}

		public InCorrectDataTypeException(string message, Exception inner): 
			base(message, inner){}
		#endregion	// Constructors
	}

	public class UnSupportedDataTypeNameException : CTraceException
	{
		#region Constructors
		public UnSupportedDataTypeNameException()
		{}

		public UnSupportedDataTypeNameException(string dataTypeName, string sourceTypeName) : 
			base(dataTypeName)
		{
			// The base message gets only the type name, while this override adds the type that
			// used it.
			m_MessageOverride = string.Format("UnSupported DataType : {0} used by Type {1}.\n",dataTypeName, sourceTypeName);
		}

		public UnSupportedDataTypeNameException(string message, Exception inner): 
			base(message, inner){}
		#endregion	// Constructors 
	}

    #region "Data Type Helper Classes"
	public class CByteType
	{
		public CByteType() {}

		public static byte Not(byte b)
		{
			// Bitwise complement kept to 8 bits, for example 0x0F gives 0xF0.
			return (byte)~b;
		}
	}

    /// <summary>
    /// Provides various information that is unavaialble in the built-in Microsoft data types.
    /// </summary>
    public class CDotNetDataType
    {
        public CDotNetDataType() { }

        /// <summary>
        /// Is the specified value a numeric type?
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsNumeric( object val)
        {
            if (val != null)
            {
                System.Type valType = val.GetType();
                // Matches the exact runtime type only, so a boxed enum is not counted as numeric,
                // while char is.
                return  valType == typeof(byte) ||
                        valType == typeof(char) ||
                        valType == typeof(decimal) ||
                        valType == typeof(double) ||
                        valType == typeof(float) ||
                        valType == typeof(int) ||
                        valType == typeof(long) ||
                        valType == typeof(short) ||
                        valType == typeof(sbyte) ||
                        valType == typeof(UInt32) ||
                        valType == typeof(UInt64) ||
                        valType == typeof(ushort);
            }
            else
                return false;
        }

        /// <summary>
        /// Is the specified value a numeric Integraltype?
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsIntegral(object val)
        {
            if (val != null)
            {
                System.Type valType = val.GetType();
                return  valType == typeof(byte) ||
                        valType == typeof(char) ||
                        valType == typeof(int) ||
                        valType == typeof(long) ||
                        valType == typeof(short) ||
                        valType == typeof(sbyte) ||
                        valType == typeof(UInt32) ||
                        valType == typeof(UInt64) ||
                        valType == typeof(ushort);
            }
            else
                return false;
        }

        /// <summary>
        /// Is the specified value a numeric signed type?
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsSigned(object val)
        {
            if (val != null)
            {
                System.Type valType = val.GetType();
                // char is left out here but counted as unsigned below; decimal and the floating
                // types count as neither signed nor unsigned.
                return valType == typeof(int) ||
                        valType == typeof(long) ||
                        valType == typeof(sbyte) ||
                        valType == typeof(short);
            }
            else
                return false;
        }

        /// <summary>
        /// Is the specified value a numeric unsigned type?
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsUnsigned(object val)
        {
            if (val != null)
            {
                System.Type valType = val.GetType();
                return  valType == typeof(byte) ||
                        valType == typeof(char) ||
                        valType == typeof(UInt32) ||
                        valType == typeof(UInt64) ||
                        valType == typeof(ushort);
            }
            else
                return false;
        }


        /// <summary>
        /// Is the specified value a floating point numeric type?
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsFloatingPoint(object val)
        {
            if (val != null)
            {
                System.Type valType = val.GetType();
                return  valType == typeof(double) ||
                        valType == typeof(float);
            }
            else
                return false;
        }


        /// <summary>
        /// Is the specified value a decimal numeric type?
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsDecimal(object val)
        {
            return (val != null && val.GetType() == typeof(decimal));
        }

        /// <summary>
        /// Is the specified value a boolean type?
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsBoolean(object val)
        {
            return (val != null && val.GetType() == typeof(bool));
        }

        /// <summary>
        /// Is the specified value an enumeration type?
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsEnumeration(object val)
        {
            return (val != null && val.GetType().IsEnum);
        }

        /// <summary>
        /// Is the specified value a value type (eg float, int, bool etc)?
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsValueType(object val)
        {
            return (val != null && val.GetType().IsValueType);
        }

        /// <summary>
        /// Is the specified value a string data type?
        /// Note that a null string will return false;
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsString(object val)
        {
            return (val != null && val.GetType() == typeof(string));
        }

        /// <summary>
        /// Is the specified value an array type?
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsArray(object val)
        {
            return (val != null && val.GetType().IsArray);
        }

        /// <summary>
        /// Are two object having equal values?
        /// Note this method only works with scalar value (eg float, int, enum etc)
        /// </summary>
        /// <returns>Returns true when objects types are the same and their string representations match</returns>
        public static bool ObjectValuesAreEqual(object val1, object val2)
        {

            // Two nulls are equal and a single null is not.
            if (val1 == null || val2 == null)
            {
                return (val1 == null && val2 == null);
            }
            else
            {
                System.Type val1Type = val1.GetType();
                System.Type val2Type = val2.GetType();

                // Only value types compare equal, so two equal strings return false; values are
                // compared by their default ToString, which depends on culture for floats and
                // dates.
                return (IsValueType(val1) && val1Type == val2Type && (val1.ToString() == val2.ToString()));
            }
        }
    }

    /// <summary>
    /// Description of CSimpleDataType.
    /// </summary>
    public class CSimpleDataType : ICloneable
	{
		//--------------------------------------------------
		//Enumerations
		//--------------------------------------------------
		public enum DATATYPEID
		{ 
			dt_boolean,
			dt_dateTime, 
			dt_float, 
			dt_int,	
			dt_string, 
			dt_unsignedByte,
			dt_long,
			/// <summary>
			/// Only the enum values up to dt_null exist; unsignedByteHex has no entry, so
			/// GetDataTypeID maps it to -1.
			/// </summary>
			dt_null
		}

		//--------------------------------------------------
		//Constants
		//--------------------------------------------------
		protected string m_Name;

		#region "Constructors & Initialisations"

        /// <summary>
        /// Empty Constructor
        /// </summary>
        /// <remarks>CPDType.Name shall be null</remarks>
        public CSimpleDataType()
        {
            m_Name = null;
        }

        /// <summary>
        /// Constructs an instance of the specified simple data type.
        /// </summary>
        public CSimpleDataType(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        protected CSimpleDataType(CSimpleDataType dataType)
        {
            // Goes through the Name getter, which throws if the source was never named.
            Name = (string)dataType.Name.Clone();
        }
		#endregion

		#region Member Properties
        /// <summary>
        /// Name of the simple data type. May only be set once.
        /// </summary>
        public string Name
        {
            get
            {
                // Reading the name before it is set throws, so ID, DefaultValue and the other
                // instance checks all fail on an unnamed instance.
                if (m_Name == null)
                    throw new CTraceException(string.Format(@"{0} Name is not set", GetType().ToString()));
                else
                    return m_Name;
            }
            set
            {
                // Set at most once; a second assignment throws even when the value is the same
                // name.
                if (m_Name == null)
                {
                    // A null or unknown name throws UnSupportedDataTypeNameException and leaves
                    // the name unset.
                    if (IsValidName(value))
                        m_Name = value;
                    else
                        throw new UnSupportedDataTypeNameException(value, GetType().Name);
                }
                else
                    throw new CTraceException(string.Format(@"{0} Name cannot be changed", GetType().ToString()));
            }
        }

        /// <summary>
        /// Returns the enum value of the data type.
        /// </summary>
        public DATATYPEID ID
        {
            get { return GetDataTypeID(Name); }
        }

        /// <summary>
        /// Returns type default value
		/// </summary>
        public object DefaultValue
        {
            get { return GetDefaultValue(Name); }
        }
		#endregion

		#region Misc
        /// <summary>
        /// Identifies if nulls are allowed for this data type.
        /// </summary>
        public bool CanBeNull()
        {
            return CanBeNull(Name);
        }

        /// <summary>
        /// Identifies if this instance represents a numeric data type.
        /// </summary>
        public bool IsNumeric()
        {
            return IsNumeric(Name);
        }

        /// <summary>
        /// Parses the passed string value according to the current datatype rules.
        /// This is a convenience method that simply calls the static Parse() method.
        /// On success returns the appropriate native datatype
        /// </summary>
        /// <throws> Framework Exception for formatting invalid issues </throws>
        public object Parse(string strVal)
        {
            return Parse(strVal, Name);
        }

        /// <summary>
        /// Confirms that a specified value is valid for this CPDType instance.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public bool Validate(object val)
        {
            return Validate(val, Name);
        }

		/// <summary>
		/// Identifies if the specified datatype can hold NULL values (eg strins can hold NULLs)
		/// </summary>
		/// <param name="dataType"></param>
		/// <returns></returns>
		public static bool CanBeNull(string dataType)
		{
			// Only "string" accepts null; "null" itself requires DBNull, not null.
			return (dataType == "string"); 
		}
	
		/// <summary>
		/// Confirms if the specified datatype can be treated as a numeric datatype.
		/// </summary>
		public static bool IsNumeric(string dataType)
		{
			// unsignedByteHex counts as numeric here, although CSimpleValue documents only four
			// numeric names.
			if (dataType == "int" || dataType == "float" || dataType == "long" || dataType == "unsignedByte" || dataType == "unsignedByteHex")
				return true;
			else
				return false;
		}

		/// <summary>
		/// Confirms that the specified name is a supported simple data type.
		/// </summary>
		public static bool IsValidName(string dataType)
		{
			switch (dataType)
			{
				case "boolean":
				case "dateTime":
				case "float":
				case "int":
				case "long":
				case "string":
				case "unsignedByte":
				case "unsignedByteHex":
				case "null":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Converts a value to the native type of the specified data type, when it can be cast.
		/// </summary>
		public static object CastValue(object val, string dataType)
		{
			// Values that fail the range check are returned unchanged rather than throwing.
			if (ValueCanBeCast(val, dataType) && val != null)
			{
				switch (dataType)
				{
					case "float":
						// Goes through ToString and the current culture, so a float whose text
						// does not parse back under that culture throws FormatException.
						return float.Parse(val.ToString());
					case "int":
						return Convert.ToInt32(val);
					case "long":
						return Convert.ToInt64(val);
					case "unsignedByte":
						return Convert.ToByte(val);
					case "unsignedByteHex":
						// Reads the value's text as base 16, so a numeric 10 becomes byte 16; text
						// over FF throws OverflowException.
						return Convert.ToByte(val.ToString(), 16);
					case "boolean":
					case "dateTime":
					case "string":
					case "null":
						return val;
				}
			}
			return val;
		}

		/// <summary>
		/// Identifies if a value fits within the range of the specified data type.
		/// </summary>
		public static bool ValueCanBeCast(object val, string dataType)
		{
			if (val != null)
			{
				System.Type valType = val.GetType();
				// A numeric type not listed below, such as uint or char, stays 0 and so passes
				// every numeric range check.
				double numericVal = 0d;

				// When either side is not numeric, numericVal stays 0, so a string passes the
				// "int" check and then Convert.ToInt32 may throw in CastValue.
				if (IsNumeric(dataType) && CDotNetDataType.IsNumeric(val))
				{
					if (valType == typeof(float))
						numericVal = (float)val;
					if (valType == typeof(int))
						numericVal = (int)val;
					if (valType == typeof(byte))
						numericVal = (byte)val;
					if (valType == typeof(double))
						numericVal = (double)val;
					if (valType == typeof(short))
						numericVal = (short)val;
					if (valType == typeof(long))
						numericVal = (long)val;
					if (valType == typeof(decimal))
						numericVal = Convert.ToDouble(val);
				}

				switch (dataType)
				{
					case "float":
						// Compared as a double, so large longs lose precision near the bounds.
						return numericVal >= float.MinValue && numericVal <= float.MaxValue;
					case "int":
						return numericVal >= int.MinValue && numericVal <= int.MaxValue;
					case "long":
						return numericVal >= long.MinValue && numericVal <= long.MaxValue;
					case "unsignedByte":
					case "unsignedByteHex":
						return numericVal >= 0d && numericVal <= 255d;
					case "boolean":
						return valType == typeof(bool);
					case "dateTime":
						return valType == typeof(DateTime);
					case "string":
						return valType == typeof(string);
					case "null":
						return valType == typeof(DBNull);
					default:
						return false;
				}
			}
			else
				return CanBeNull(dataType);
		}

		/// <summary>
		/// Returns the default value of the specified data type.
		/// </summary>
		public static object GetDefaultValue(string dataType)
		{
			switch (dataType)
			{
				case "boolean":
					return false;
				case "dateTime":
					// Matches the smallest SQL Server datetime rather than DateTime.MinValue.
					return new DateTime(1753, 1, 1, 0, 0, 0);
				case "float":
					return 0f;
				case "int":
					return 0;
				case "string":
					// Returns null for "string" and for any unknown name alike, so callers cannot
					// tell them apart.
					return null;
				case "unsignedByte":
					return (byte)0;
				case "unsignedByteHex":
					return (byte)0;
				case "long":
					return 0L;
				case "null":
					return DBNull.Value;
				default:
					return null;
			}
		}

		public static object NullValue(string dataType)
		{
			return GetDefaultValue(dataType);
		}

		/// <summary>
		/// Identifies if the native type of a value is supported.
		/// </summary>
		public static bool ValueIsSupportedDataType(object val)
		{
			if (val != null)
			{
				System.Type valType = val.GetType();
				// Unsigned 16- and 32-bit ints are accepted here but fail ValueIsDataType, which
				// wants an exact int.
				return valType == typeof(bool) ||
						valType == typeof(DateTime) ||
						valType == typeof(float) ||
						valType == typeof(int) ||
						valType == typeof(long) ||
						valType == typeof(UInt32) ||
						valType == typeof(UInt16) ||
						valType == typeof(string) ||
						valType == typeof(DBNull) ||
						valType == typeof(byte);
			}
			else
				return false;
		}

		/// <summary>
		/// Identifies if the native type of a value matches the specified data type.
		/// </summary>
		public static bool ValueIsDataType(object val, string dataType)
		{
			if (val != null)
			{
				System.Type valType = val.GetType();
				// Exact runtime type match with no widening, so a byte is not a valid "int".
				switch (dataType)
				{
					case "boolean":
						return valType == typeof(bool);
					case "dateTime":
						return valType == typeof(DateTime);
					case "float":
						return valType == typeof(float);
					case "int":
						return valType == typeof(int);
					case "long":
						return valType == typeof(long);
					case "string":
						return valType == typeof(string);
					case "unsignedByte":
					case "unsignedByteHex":
						return valType == typeof(byte);
					case "null":
						return valType == typeof(DBNull);
					default:
						return false;
				}
			}
			else
				return CanBeNull(dataType);
		}

		/// <summary>
		/// Identifies if a value holds one of the supported numeric types.
		/// </summary>
		public static bool ValueIsNumeric(object val)
		{
			if (val != null)
			{
				System.Type valType = val.GetType();
				return valType == typeof(float) ||
						valType == typeof(int) ||
						valType == typeof(long) ||
						valType == typeof(byte);
			}
			else
				return false;
		}

		/// <summary>
		/// Confirms that a specified instance is valid for this CPDType instance.
		/// </summary>
		/// <remarks>Static</remarks>
		/// <param name="val"></param>
		/// <returns></returns>
		public static bool Validate(object val, string dataType)
		{
			if (val != null)
				return ValueIsDataType(val, dataType); 
			else
				return CanBeNull(dataType);
		}

		/// <summary>
		/// Converts the simple data type name to a appropriate enum value.
		/// </summary>
		public static DATATYPEID GetDataTypeID(string dataType)
		{
			switch(dataType)
			{
				case "boolean":
					return DATATYPEID.dt_boolean;
				case "dateTime":
					return DATATYPEID.dt_dateTime;
				case "float":
					return DATATYPEID.dt_float;
				case "int":
					return DATATYPEID.dt_int;
				case "long":
					return DATATYPEID.dt_long;
				case "string":
					return DATATYPEID.dt_string;
				case "unsignedByte":
					return DATATYPEID.dt_unsignedByte;
				case "null":
					return DATATYPEID.dt_null;

				default:
					// Not a defined member, so callers switching on the result fall through to
					// their default branch.
					return (DATATYPEID)(-1);
			}
		}

		public static string GetDataTypeFromCLRType(string fullClrTypeName)
		{
			switch (fullClrTypeName)
			{
				case "System.Boolean" :
					return "boolean";
				case "System.DateTime" :
					return "dateTime";
				case "System.Byte":
					return "unsignedByte";
				case "System.Double":
				case "System.Single":
					// Double and Single both map to "float", so converting a double back narrows
					// it to a float.
					return "float";
				case "System.Int64":
				case "System.UInt64":
					return "long";
				case "System.Int32":
				// UInt32 values above int.MaxValue do not fit the "int" they are mapped to.
				case "System.UInt32":
				case "System.Int16":
				case "System.UInt16":
					return "int";
				case "System.String":
					return "string";
				default :
					// The error text is returned, not thrown, so callers must check it against the
					// valid names.
					return "INVALID CPD DATATYPE : " + fullClrTypeName;
			}
		}

        public static string GetValueDataType(object val)
        {
            if (ValueIsSupportedDataType(val))
            {
                if (val != null)
                {
                    System.Type val_type = val.GetType();

                    if (val_type == typeof(bool))
                        return ("boolean");
                    else if (val_type == typeof(DateTime))
                        return ("dateTime");
                    else if (val_type == typeof(float))
                        return ("float");
                    else if (val_type == typeof(int))
                        return ("int");
                    else if (val_type == typeof(long))
                        return ("long");
                    else if (val_type == typeof(string))
                        return ("string");
                    else if (val_type == typeof(byte))
                        return ("unsignedByte");
                    else if (val_type == typeof(System.UInt32))
                        return ("int");
                    else if (val_type == typeof(System.UInt16))
                        return ("int");
                    else if (val_type == typeof(DBNull))
                        return ("null");
                }
            }

            // Also reached by a supported type that no branch above matches; no such path exists
            // today, since every listed type has a branch.
            if (val != null)
                return "INVALID CPD DATATYPE : " + val.GetType().ToString();
            else
                return "INVALID CPD DATATYPE : (null)";
        }

		public static string VariantTypeToDataType(string sVariantType)
		{
			switch(sVariantType)
			{
				case "VT_R4" :		//Pseudo OPC Data Type
				{
					return "float";
				}
				case "VT_I4"	://OPC Data Type
				case "VT_UI2" :
				{
					return "int";
				}
				case "VT_UI1":		//Pseudo OPC Data Type
				{
					return "unsignedByte";
				}
				case "VT_BOOL" :	//OPC Data Type
				{
					return "boolean";
				}
				case "VT_DATE" :	//OPC DAta Type
				{
					return "dateTime";
				}
				case "VT_BSTR" :	//OPC Data Type
				{
					return "string";
				}
				case "VT_NULL" :	//OPC Data Type
				{
					return "null";
				}
				case "VT_I8" :
				{
					return "long";
				}
				case "VT_UI8":
				{
					// Shares "long" with VT_I8, so mapping back to a variant type gives VT_I8.
					return "long";
				}
				default :
				{
					// Unknown names give an empty string rather than throwing.
					return "";
				}
			}
		}

		public static string DataTypeToVariantType(string sDataType)
		{
			switch(sDataType)
			{
				case "float" :		//Pseudo Variant Type
				{
					return "VT_R4";
				}
				case "int" :	//Valid OPC Variant Type
				{
					return "VT_I4";
				}
				case "long" :
				{
					return "VT_I8";
				}
				case "unsignedByte":		//Pseudo Variant Type
				{
					return "VT_UI1";
				}
				case "boolean" :	//Valid OPC Variant Type
				{
					return "VT_BOOL";
				}
				case "dateTime" :	//OPC Variant Type
				{
					return "VT_DATE";
				}
				case "string" :	//OPC Data Type
				{
					return "VT_BSTR";
				}
				case "null" :	//OPC Data Type
				{
					return "VT_NULL";
				}
				default :
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Typecasts the string representation of a value according to the rules of the simple data type,
		/// using the current culture.
		/// </summary>
		public static object Parse(string value, string dataType)
		{
			// A null provider makes the parse methods use the current culture.
			return Parse(value, dataType, null);
		}

		/// <summary>
		/// Typecasts the string representation of a value according to the rules of the simple data type.
		/// </summary>
		/// <param name="value">String representation of the value to be parsed</param>
		/// <param name="provider">Locale specific formatting information</param>
		/// <returns>Native</returns>
		/// <exception cref="CTraceException">Wrapper for Microsoft typecasting exceptions</exception>
		public static object Parse(string value, string dataType, IFormatProvider provider)
		{
			object retVal = null;
			try
			{
				// An unknown data type name matches no case and returns null without throwing.
				switch (dataType)
				{
					case "boolean" :
						// bool.Parse ignores the provider; only "True" or "False", in any case and
						// with surrounding spaces, are accepted.
						retVal = bool.Parse(value);
						break;
					case "dateTime" :
						retVal = DateTime.Parse(value, provider);
						break;
					case "float" :
						retVal = float.Parse(value, provider);
						break;
					case "int" :
						retVal = int.Parse(value, provider);
						break;
                    case "long":
                        // Convert.ToInt64 returns 0 for null instead of throwing like the other
                        // branches.
                        retVal = Convert.ToInt64(value, provider);
                        break;
					case "string" :
						retVal = value;
						break;
					case "unsignedByte" :
						retVal = byte.Parse(value, provider);
						break;
					case "unsignedByteHex":
						// Ignores the provider and reads the text as base 16.
						retVal = Convert.ToByte(value, 16);
						break;
					case "null" :
						retVal = DBNull.Value;
						break;
				}
			}
			catch (FormatException fe)
			{
				// Only format and null errors are wrapped; OverflowException, such as "300" for
				// unsignedByte, propagates as is.
				throw new CTraceException(fe.Message, fe);
			}
			catch (ArgumentNullException ArNule)
			{
				throw new CTraceException(ArNule.Message, ArNule);
			}
			
			return retVal;
		}

        /// <summary>
        /// Identifies if a string is valid against a specified datatype.
        /// </summary>
        /// <param name="val">Value to be tested.</param>
        /// <param name="dataType">Simple data type to test the string against.</param>
        /// <returns>True if the string can be validly parsed.</returns>
        public static bool IsValidString(string val, string dataType)
        {
            try
            {
                Parse(val, dataType);
                return true;
            }
            catch(Exception)
            {
                // Any exception, including overflow, counts as invalid, so a null string is valid
                // for "string" and "long".
                return false;
            }
        }
		#endregion  // Misc

		#region Interface System.ICloneable
		/// <summary>
		/// Copy the current infrastructure instance
		/// </summary>
		/// <returns>A deep copy of the current CPDType instance</returns>
		public Object Clone()
		{
			// Deep copy
			// Only the name is copied, since this type holds no other state.
			return new CSimpleDataType(this);
		}
		#endregion 
	}
	#endregion

    public class CSimpleValue : ICloneable
    {
		#region Constructors & Initialisations
        protected void Init()
        {
            m_DataType = null;
            m_IsNil = false;
            m_Value = null;
        }

        /// <summary>
		/// Empty Constructor
        /// </summary>
		public CSimpleValue()
        {
            Init();
        }

        /// <summary>
        /// Default constructor for embedded classes/useful for code calls
        /// </summary>
        public CSimpleValue(object value, string dataType)
        {
            Init();

            // The data type must be set before the value because the Value setter validates
            // against it.
            DataType = dataType;
            Value = value;
        }

        /// <summary>
        /// Primarily for code calls. Performs initialisation to a specified type.
        /// </summary>
        /// <param name="dataType"></param>
        public CSimpleValue(string dataType)
        {
            Init();
			
			DataType = dataType;
            // Gives each data type its default, for example 0 for "int" and null for "string".
            SetDefaultValue();
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <remarks>Provides a deep copy of an instance of 'simpleValue'</remarks>
        public CSimpleValue(CSimpleValue simpleValue)
        {
            Init();

            DataType = simpleValue.DataType;
            m_IsNil = simpleValue.m_IsNil;
            // The value reference is shared rather than cloned; that is a deep copy only for
            // immutable values.
            Value = simpleValue.Value;
        }
		#endregion

        #region unmanaged value
        protected volatile bool m_IsNil;
        protected object m_Value;
        protected CSimpleDataType m_DataType;
        #endregion

		#region Member Properties
		/// <summary>
		/// Identifies a consumer to a value as a numeric datatype.
		/// </summary>
		/// <remarks>Returns true if the data type supports numeric objects (float, int, long, unsignedByte)</remarks>
		public bool IsNumeric
		{
			get { return CSimpleDataType.IsNumeric(DataType); }
		}

        /// <summary>
        /// Manupulates a string representaion of the value.
        /// </summary>
        public string StringValue
        {
            get 
            {
                if (Value == null)
                    return null;
                else
                    return Value.ToString();
            }
            // Parses with the current data type, so text for "int" stores a boxed int; a parse
            // failure throws CTraceException.
            set { Value = m_DataType.Parse(value); }
        }

        /// <summary>
        /// Manipulates the current value.
        /// </summary>
        public object Value
        {
            get { return m_Value; }
            set 
            {
                // Throws a null reference exception when no data type has been set yet.
                if (m_DataType.Validate(value))
                {
                    // m_IsNil follows the stored value, so it is true only after a null is stored.
                    m_IsNil = (value == null);
                    m_Value = value;
                }
                else
                    throw new InCorrectDataTypeException(this.GetType().ToString(), CSimpleDataType.GetValueDataType(value), DataType);
            }
        }

        /// <summary>
        /// Identifies the data type of the current value.
        /// </summary>
        public string DataType
        {
            get 
            {
                if (m_DataType == null)
                    throw new CTraceException(string.Format(@"{0} DataType is not set", GetType().ToString()));
                else
                    return m_DataType.Name; 
            }
            set
            {
				if (m_DataType == null)
					m_DataType = new CSimpleDataType(value);
				else
					m_DataType.Name = value;
            }
        }
		#endregion		
		
        #region Misc. Methods
        protected void SetDefaultValue()
        {
            Value = m_DataType.DefaultValue;
        }
		#endregion

		#region Interface System.ICloneable
		/// <summary>
		/// Performs a deep copy of the current CPDValue instance.
		/// </summary>
		/// <returns>Returns a copy of the current CPDValue Class.</returns>
		public Object Clone()
		{
			//Deep Copy
			return new CSimpleValue(this);
		}
		#endregion

    }

    #region "Type Helpers"

	/// <summary>
	/// Exposes a collection of methods and properties that assist with data type analysis.
	/// </summary>
	public class CTypeHelper
	{
		/// <summary>
		/// Returns a property descriptor of an Interface-typed field.
		/// </summary>
		/// <param name="interfaceType">The type of the interface to get the properties of.</param>
		/// <remarks>reference "C# 3.0 In A Nutshell" ch. 16. Section PropertyDescriptorCollection</remarks>
		/// <returns>A collection of PropertyDescriptors for the specified Interface</returns>
		public static PropertyDescriptorCollection GetInterfaceProperties(Type interfaceType)
		{
			if (!interfaceType.IsInterface)
				throw new ArgumentException("Type argument must be typeof an interface.", "interfaceType");

			// GetInterfaces returns every inherited interface, flattened, so deeper base
			// interfaces are covered without recursion.
			Type[] subInterfaces = interfaceType.GetInterfaces();
			PropertyDescriptorCollection topLevelInterfaceProps = TypeDescriptor.GetProperties(interfaceType);
			PropertyDescriptorCollection output = new PropertyDescriptorCollection(null);

			foreach (PropertyDescriptor prop in topLevelInterfaceProps)
				output.Add(prop);

			for (int i = 0; i < subInterfaces.Length; i++)
			{
				foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(subInterfaces[i]))
					output.Add(prop);
			}

			return output;			
		}
	}
	#endregion // Type Helper Classes
}
