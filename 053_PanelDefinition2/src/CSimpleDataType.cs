/*
 * Maps schema data type names such as "int", "unsignedByteHex" or "null" to .NET values and back.
 * Most of the work is done by static methods keyed on the name string. An instance holds one name,
 * set once, and forwards its members to those statics. Values come in as text through Parse or as
 * objects through ValueCanBeCast and CastValue. Validate then checks them against the exact .NET
 * type, and the names also convert to and from COM variant tags.
 */
using System;
using System.Diagnostics;

namespace PanelDefinition2
{
	/// <summary>
	/// Summary description for CSimpleDataType.
	/// </summary>
	public class CSimpleDataType : ICloneable
	{
		/// <summary>
		/// Members run from dt_boolean = 0 to dt_null = 7. GetDataTypeID returns (DATATYPEID)(-1)
		/// for any name without a member, such as "unsignedByteHex".
		/// </summary>
		public enum DATATYPEID { dt_boolean, dt_dateTime, dt_float, dt_int, dt_string, dt_unsignedByte,dt_long, dt_null };

		/// <summary>
		/// Stays null until Name is first assigned. The Name setter makes it write-once.
		/// </summary>
		protected String m_Name;

		#region Constructors
		/// <summary>
		/// Leaves the name unset, so Name and every member that reads it throw until Name is
		/// assigned.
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
		/// Reads the source's Name, so it throws if the source has no name yet.
		/// </summary>
		protected CSimpleDataType(CSimpleDataType dataType) 
		{
			Name = (string)dataType.Name.Clone();
		}
		#endregion
	
		#region Properties

		/// <summary>
		/// The getter throws while the name is unset. The setter accepts only names IsValidName
		/// lists, and a null or unknown name gives ArgumentException. Any second assignment throws,
		/// even one with the same value.
		/// </summary>
		public String Name
		{
			get
			{
				if( m_Name == null)
				{
					throw new Exception(string.Format("{0} Name is not set", GetType().ToString()));
				}
				return m_Name;
			}
			set
			{
				if(m_Name == null)
				{
					if(IsValidName(value))
					{
						m_Name = value;
					}
					else
						throw new ArgumentException();
				}
				else
				{
					throw new Exception(string.Format("{0} Name cannot be changed", GetType().ToString()));
				}
			}
		}

		/// <summary>
		/// Goes through GetDataTypeID, so "unsignedByteHex" yields (DATATYPEID)(-1).
		/// </summary>
		public CSimpleDataType.DATATYPEID ID
		{
			get 
			{
				return GetDataTypeID(Name);
			}
		}
	
		public object DefaultValue
		{
			get
			{
				return GetDefaultValue(Name);
			}
		}

		/// <summary>
		/// Always equals DefaultValue, because NullValue forwards to GetDefaultValue; for "string"
		/// that is null.
		/// </summary>
		public object GetNullValue
		{
			get
			{
				return NullValue(Name);
			}
		}

		#endregion

		#region Public methods

		public bool CanBeNull()
		{
			return CanBeNull(Name);
		}

		public Boolean IsNumeric()
		{
			return IsNumeric(Name);
		}

		/// <summary>
		/// Convert.ToString turns null into empty text, which the static Parse maps to the type's
		/// default, e.g. 0 for "int".
		/// </summary>
		public object Parse(object strVal)
		{
			return Parse(Convert.ToString(strVal), Name);
		}

		public bool Validate(object val)
		{
			return Validate(val, Name);
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Only "string" accepts null. ValueCanBeCast, ValueIsDataType and Validate all return this
		/// for a null value.
		/// </summary>
		public static bool CanBeNull(string dataType) 
		{
			return (dataType == "string");			
		}
	
		/// <summary>
		/// Includes "unsignedByteHex", so ValueCanBeCast range-checks it against 0 to 255 like
		/// "unsignedByte".
		/// </summary>
		public static bool IsNumeric(string dataType)
		{
			switch(dataType)
			{
				case "int":
				case "float":
				case "long":
				case "unsignedByte":
				case "unsignedByteHex":
					return true;
				default:
					return false;
			}
		}
	
		public static bool IsValidName(string dataType)
		{
			switch(dataType)
			{
				case "float":
				case "int":
				case "unsignedByte":
				case "unsignedByteHex":
				case "boolean":
				case "dateTime":
				case "string":
				case "long":
				case "null":
					return true;
				default:
					return false;
			}
		}
	
		/// <summary>
		/// Converts only when ValueCanBeCast agrees; otherwise val comes back unchanged. Numeric
		/// names reparse the value's text: 200 (int) for "unsignedByte" becomes (byte)200. A value
		/// of 300 fails the range check and stays an int, and 2.5 for "int" passes the check but
		/// int.Parse throws, so 2.5 is returned. "long" uses Convert.ToInt64, which rounds 2.5 to
		/// 2. "unsignedByteHex" reads the decimal text as hex, so 10 becomes 16. Any exception is
		/// written to Debug output and swallowed.
		/// </summary>
		public static object CastValue(object val, string dataType)
		{
			if(ValueCanBeCast(val, dataType))
			{
				if(val != null)
				{
					try
					{
						switch(dataType)
						{
							case "float":
								return float.Parse(val.ToString());
							case "int":
								return int.Parse(val.ToString());
							case "long":
								return Convert.ToInt64(val);
							case "unsignedByte":
								return byte.Parse(val.ToString());
							case "unsignedByteHex":
								return Convert.ToByte(val.ToString(), 16);
							case "boolean":
							case "dateTime":
							case "string":
							case "null":
								return val;
						}
					}
					catch(Exception e)
					{
						Debug.WriteLine(e.Message.ToString());
					}
				}
			}
			return val;
		}

		public static object CastValue(object val, CObjectInstance obj)
		{
			return CastValue(val, obj.DataType);
		}


		/// <summary>
		/// For numeric names, a float, int, byte, double, short, long or decimal is widened to
		/// double and range-checked against the target type; values of other types keep 0.0 and
		/// pass. For example, 256 (int) fails for "unsignedByte" and -1 fails too. Non-numeric
		/// names need the exact .NET type, unknown names return false, and null passes only for
		/// "string".
		/// </summary>
		public static bool ValueCanBeCast(object val, string dataType)
		{
			if(val != null)
			{
				// if a numeric type then try to get widest numeric type
				Double widestNumericType = 0.0;
				Type type = val.GetType();
				if(IsNumeric(dataType))
				{
					if(CDotNetDataType.IsNumeric(val))
					{
						if(type == typeof(float))
						{
							widestNumericType = (float)val;
						}
						if(type == typeof(int))
						{
							widestNumericType = (int)val;
						}
						if(type == typeof(byte))
						{
							widestNumericType = (byte)val;
						}
						if(type == typeof(double))
						{
							widestNumericType = (double)val;
						}
						if(type == typeof(short))
						{
							widestNumericType = (short)val;
						}
						if(type == typeof(long))
						{
							widestNumericType = (long)val;
						}
						if(type == typeof(System.Decimal))
						{
							widestNumericType = Convert.ToDouble(val);
						}
					}
				}

				switch(dataType)
				{
					case "float":
						return ((widestNumericType >= System.Single.MinValue) && (widestNumericType <= System.Single.MaxValue));
					case "int":
						return ((widestNumericType >= System.Int32.MinValue) && (widestNumericType <= System.Int32.MaxValue));
					case "long":
						return ((widestNumericType >= System.Int64.MinValue) && (widestNumericType <= System.Int64.MaxValue));
					case "unsignedByte":
					case "unsignedByteHex":
						return ((widestNumericType >= System.Byte.MinValue) && (widestNumericType <= System.Byte.MaxValue));
					case "boolean":
						return type == typeof(bool);
					case "dateTime":
						return type == typeof(System.DateTime);
					case "string":
						return type == typeof(string);
					case "null":
						return type == typeof(DBNull);
					default:
						return false;
				}
			}
			else
			{
				// val == null
				return CanBeNull(dataType);
			}
		}


		/// <summary>
		/// "string" defaults to null and "dateTime" to 1 January 1753 at midnight. An unknown name
		/// hits Debug.Fail, which asserts only in debug builds, and then returns null.
		/// </summary>
		public static object GetDefaultValue(string dataType)
		{
			switch(dataType)
			{
				case "boolean":
					return false;
				case "dateTime":
					return new System.DateTime(1753, 01, 01, 0, 0, 0, 0);	
				case "float":
					return 0f;
				case "int":
					return 0;
				case "string":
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
					Debug.Fail("Unknown simple data type: " + dataType);
					return null;
			}
		}

		/// <summary>
		/// Null and default values are the same object for every name.
		/// </summary>
		public static object NullValue(string dataType)
		{
			return GetDefaultValue(dataType);
		}

		/// <summary>
		/// Accepts uint and ushort, but GetDataTypeName has no name for them, so GetValueDataType
		/// reports them as invalid. double, short and decimal are rejected here.
		/// </summary>
		public static bool ValueIsSupportedDataType(object val)
		{
			if(val != null)
			{
				Type type = val.GetType();
				return ((type == typeof(bool)) || 
					(type == typeof(DateTime)) ||
					(type == typeof(float)) ||	
					(type == typeof(Int32)) ||
					(type == typeof(Int64)) ||
					(type == typeof(UInt32)) ||
					(type == typeof(UInt16)) ||
					(type == typeof(string)) ||
					(type == typeof(DBNull)) ||
					(type == typeof(byte)));
			}
			return false;	
		}

		/// <summary>
		/// Needs an exact type match with no widening, so an int fails for "long".
		/// "unsignedByteHex" and unknown names return false for any non-null value.
		/// </summary>
		public static bool ValueIsDataType(object val, string dataType)
		{
			if(val != null)
			{
				Type type = val.GetType();
				switch(dataType)
				{
					case "boolean":
						return type == typeof(bool);
					case "dateTime":
						return type == typeof(System.DateTime);
					case "float":
						return type == typeof(float);
					case "int":
						return type == typeof(Int32);
					case "long":
						return type == typeof(Int64);
					case "string":
						return type == typeof(string);
					case "unsignedByte":
						return type == typeof(byte);
					case "null":
						return type == typeof(DBNull);
					default:
						return false;
				}
			}
			else
			{
				// val == null
				return CanBeNull(dataType);
			}
		}

		/// <summary>
		/// Only float, int, long and byte count, so double and decimal return false.
		/// </summary>
		public static bool ValueIsNumeric(object val)
		{
			if(val != null)
			{
				Type type = val.GetType();
				return ((type == typeof(float)) ||	
					(type == typeof(Int32)) ||
					(type == typeof(Int64)) ||
					(type == typeof(byte)));
			}
			return false;	
		}

		/// <summary>
		/// Gives the same result as ValueIsDataType, which already routes null through CanBeNull.
		/// </summary>
		public static bool Validate(object val, string dataType)
		{
			if(val != null)
			{
				return ValueIsDataType(val, dataType);
			}
			else
			{
				// val == null
				return CanBeNull(dataType);
			}
		}


		public static CSimpleDataType.DATATYPEID GetDataTypeID(string dataType)
		{
			switch(dataType)
			{
				case "boolean":
					return CSimpleDataType.DATATYPEID.dt_boolean;
				case "dateTime":
					return CSimpleDataType.DATATYPEID.dt_dateTime;
				case "float":
					return CSimpleDataType.DATATYPEID.dt_float;
				case "int":
					return CSimpleDataType.DATATYPEID.dt_int;
				case "long":
					return CSimpleDataType.DATATYPEID.dt_long;
				case "string":
					return CSimpleDataType.DATATYPEID.dt_string;
				case "unsignedByte":
					return CSimpleDataType.DATATYPEID.dt_unsignedByte;
				case "null":
					return CSimpleDataType.DATATYPEID.dt_null;
				default:
					return (DATATYPEID)(- 1);
			}
		}

		/// <summary>
		/// Maps exactly seven .NET types back to names. Null or any other type, including DBNull,
		/// gives null.
		/// </summary>
		public static string GetDataTypeName(Type dotNetType)
		{
			if(dotNetType != null)
			{
				if(dotNetType == typeof(bool))
				{
					return "boolean";
				}
				else if(dotNetType == typeof(System.DateTime))
				{
					return "dateTime";
				}
				else if(dotNetType == typeof(float))
				{
					return "float";
				}
				else if(dotNetType == typeof(Int32))
				{
					return "int";
				}
				else if(dotNetType == typeof(Int64))
				{
					return "long";
				}
				else if(dotNetType == typeof(string))
				{
					return "string";
				}
				else if(dotNetType == typeof(byte))
				{
					return "unsignedByte";
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the schema name, or "INVALID CPD DATATYPE : " followed by the .NET type name or
		/// "(null)". The second form covers null, DBNull, uint and ushort, none of which
		/// GetDataTypeName names.
		/// </summary>
		public static string GetValueDataType(object val)
		{
			// can get supported data types
			if(ValueIsSupportedDataType(val))
			{
				if(val != null)
				{
					Type type = val.GetType();
					string s = GetDataTypeName(type);
					if(s != null)
					{
						return s;
					}
				}
			}
			// must not support data type so return string representation of value type
			if(val != null)
				return string.Format("INVALID CPD DATATYPE : {0}", val.GetType().ToString());
			else
				return string.Format("INVALID CPD DATATYPE : {0}", "(null)");
		}

		/// <summary>
		/// VT_I4 and VT_UI2 both give "int", and VT_I8 and VT_UI8 both give "long".
		/// DataTypeToVariantType sends those names back to VT_I4 and VT_I8 only, and unknown tags
		/// give an empty string.
		/// </summary>
		public static string VariantTypeToDataType(string sVariantType)
		{
			switch(sVariantType)
			{
				case "VT_R4":
					return "float";
				case "VT_I4":
				case "VT_UI2":
					return "int";
				case "VT_UI1":
					return "unsignedByte";
				case "VT_BOOL":
					return "boolean";
				case "VT_DATE":
					return "dateTime";
				case "VT_BSTR":
					return "string";
				case "VT_NULL":
					return "null";
				case "VT_I8":
				case "VT_UI8":
					return "long";
				default:
					return "";
			}
		}

		/// <summary>
		/// Names without a tag, including "unsignedByteHex", give an empty string.
		/// </summary>
		public static string DataTypeToVariantType(string sDataType)
		{
			switch(sDataType)
			{
				case "float":
					return "VT_R4";
				case "int":
					return "VT_I4";
				case "long":
					return "VT_I8";
				case "unsignedByte":
					return "VT_UI1";
				case "boolean":
					return "VT_BOOL";
				case "dateTime":
					return "VT_DATE";
				case "string":
					return "VT_BSTR";
				case "null":
					return "VT_NULL";
				default:
					return "";
			}
		}

		public static object Parse(string value, string dataType) {
			return Parse(value, dataType, null);
		}

		/// <summary>
		/// Each case tries TryParse first. On failure it calls the throwing Parse so the library's
		/// message surfaces. FormatException and ArgumentNullException are rewrapped as plain
		/// Exception, but OverflowException, e.g. from "300" for "unsignedByte", passes through.
		/// Unknown names return null.
		/// </summary>
		public static object Parse(string value, string dataType, IFormatProvider provider)
		{
			object retval = null;
			try
			{
				switch(dataType)
				{
					case "boolean":
						if (string.IsNullOrEmpty(value)) return false;
						
						int tval;
						// Integer text goes through Convert.ToBoolean(int), so "0" is false and
						// "-1" or "2" is true. Otherwise "True" or "false" in any casing parse,
						// and other text reaches Boolean.Parse and throws.
						if(Int32.TryParse(value, out tval))
							retval = Convert.ToBoolean(int.Parse(value));
						else
						{
							bool boolval;
							if(Boolean.TryParse(value, out boolval))
								retval = Convert.ToBoolean(value);
							else
								retval = Boolean.Parse(value);
						}
						break;

					// Empty text (a value never stored) gives the type's default, as boolean gives false.
					case "dateTime":
						DateTime dtval;
						// For empty text TryParse has left dtval at DateTime.MinValue, which
						// differs from the 1753 value GetDefaultValue gives.
						if(DateTime.TryParse(value, out dtval) || string.IsNullOrEmpty(value))
							retval = dtval;
						else
							retval = DateTime.Parse(value);
						break;

					case "float":
						float fval;
						if(float.TryParse(value, out fval) || string.IsNullOrEmpty(value))
							retval = fval;
						else
							retval = float.Parse(value);
						break;

					case "int":
						int ival;
						if(int.TryParse(value, out ival) || string.IsNullOrEmpty(value))
							retval = ival;
						else
							retval = int.Parse(value);
						break;

					case "long":
						long lval;
						if(long.TryParse(value, out lval) || string.IsNullOrEmpty(value))
							retval = lval;
						else
							retval = long.Parse(value);
						break;

					case "string":
						retval = value;
						break;

					case "unsignedByte":
						byte bval;
						if(byte.TryParse(value, out bval) || string.IsNullOrEmpty(value))
							retval = bval;
						else
							retval = byte.Parse(value);
						break;
					case "unsignedByteHex":
						retval = Convert.ToByte(value, 16);
						break;

					case "null":
						retval = DBNull.Value;
						break;
			}
			}
			catch(FormatException fe)
			{
				throw new Exception(fe.Message, fe);
			}
			catch(ArgumentNullException an)
			{
				throw new Exception(an.Message, an);
			}
			return retval;
		}

		/// <summary>
		/// A numeric range restriction marked Hex appends "Hex" to the name, so "unsignedByte"
		/// becomes "unsignedByteHex" and the text is read in base 16. A name such as "int" becomes
		/// "intHex", which matches no case and yields null.
		/// </summary>
		public static object Parse(string val, CObjectInstance obj)
		{
			if (obj.Restriction != null && obj.Restriction != null && obj.Restriction.Type == RESTRICTION_TYPE.RESTRICTION_NUMRANGE && (obj.Restriction as CRestrictionNumRange).Hex)
				return Parse(val, obj.DataType + "Hex");
			else
				return Parse(val, obj.DataType);
		}
	
		#endregion
	
		#region ICLoneable implementation

		/// <summary>
		/// Makes a shallow copy. The clone shares the name string and already has it set, so its
		/// Name cannot be reassigned.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		#endregion
	}
}
