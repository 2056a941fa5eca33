/*
 * Maps .NET objects to COM VARIANT type tags and converts values to and from text. XmlDump uses
 * the tag and text to write dumps, and XmlParser uses StringValueToVariant to rebuild objects from
 * them. Null is treated as VT_EMPTY, DBNull as VT_NULL, and an error code as either ErrorWrapper
 * or SerializableErrorWrapper. Both the tag and value converters test types in a fixed order, and
 * types with no branch give an empty string.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace RemotingJobServer
{
	/// <summary>
	/// Helper functions for working with variants.
	/// </summary>
	public class VariantTools
	{
        public static bool VariantIsString(object var)
		{
            return (var is string);
		}

        /// <summary>
        /// Only "" and a single space count as blank: two spaces or a non-string give false.
        /// </summary>
        public static bool VariantIsBlankString(object var)
        {
            if (var is string)
            {
                if (var.ToString().CompareTo("") == 0)
                {
                    return true;
                }
                if (var.ToString().CompareTo(" ") == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool VariantIsBool(object var)
		{
            return (var is Boolean);
		}

        public static bool VariantIsByte(object var)
		{
            return (var is byte);
		}

        public static bool VariantIsDateTime(object var)
        {
            return (var is DateTime);
        }

        public static bool VariantIsEmpty(object var)
		{
            return (var == null);
		}

        public static bool VariantIsNull(object var)
        {
            return (var is System.DBNull);
        }

        /// <summary>
        /// DBNull counts as usable; only null and the two error wrappers are excluded.
        /// </summary>
        public static bool VariantIsUsable(object var)
        {
            return (!VariantIsEmpty(var) && !VariantIsError(var) && !VariantIsSerializableError(var));
        }

        public static bool VariantIsError(object var)
		{
            return (var is ErrorWrapper);
		}

        /// <summary>
        /// True for any array, so a byte[] or string[] is tagged VT_ARRAY, not as its element type.
        /// </summary>
        public static bool VariantIsVariantArray(object var)
		{
            return var is System.Array;
		}

        public static bool VariantIsSerializableError(object var)
        {
            return var is SerializableErrorWrapper;
        }

        /// <summary>
        /// Types with no branch here, such as char or Guid, give an empty tag.
        /// </summary>
        public static string VariantTypeToString(object var)
        {
            string result = "";

            if (VariantTools.VariantIsBool(var) == true) result = "VT_BOOL";
            else if (VariantTools.VariantIsDateTime(var) == true) result = "VT_DATE";
            else if (var is float) result = "VT_R4";
            else if (var is double) result = "VT_R8";
            else if (var is sbyte) result = "VT_I1";
            else if (var is byte) result = "VT_UI1";
            else if (var is short) result = "VT_I2";
            else if (var is ushort) result = "VT_UI2";
            else if (var is int) result = "VT_I4";
            else if (var is uint) result = "VT_UI4";
            else if (var is long) result = "VT_I8";
            else if (var is ulong) result = "VT_UI8";
            else if (var is string) result = "VT_BSTR";
            else if (var is decimal) result = "VT_DECIMAL";
            else if (VariantIsVariantArray(var)) result = "VT_ARRAY";
            else if (VariantIsEmpty(var)) result = "VT_EMPTY";
            else if (VariantIsNull(var)) result = "VT_NULL";
            else if (VariantIsError(var)) result = "VT_ERROR";
            else if (VariantIsSerializableError(var)) result = "VT_ERROR_SERIALIZABLE";
            else if (var is UnknownWrapper) result = "VT_UNKNOWN";

            return result;
        }

        /// <summary>
        /// Booleans become "1" or "0", and strings and dates are wrapped in single quotes with the
        /// current culture's format. Long, ulong, decimal and arrays have no branch and give "",
        /// even though VariantTypeToString names them.
        /// </summary>
        public static string VariantValToString(object var)
        {
            string result = "";

            if (var is Boolean) result = Convert.ToBoolean(var) ? "1" : "0";
            else if (var is DateTime) result = "'" + var.ToString() + "'";
            else if (var is float) result = var.ToString();
            else if (var is double) result = var.ToString();
            else if (var is int) result = var.ToString();
            else if (var is uint) result = var.ToString();
            else if (var is short) result = var.ToString();
            else if (var is ushort) result = var.ToString();
            else if (var is string) result = "'" + var.ToString() + "'";
            else if (var is byte) result = var.ToString();
            else if (var is sbyte) result = var.ToString();
            else if (VariantIsEmpty(var)) result = "";
            else if (VariantIsNull(var)) result = "";
            else if (var is ErrorWrapper) result = ((ErrorWrapper)var).ErrorCode.ToString();
            else if (VariantIsSerializableError(var)) result = ((SerializableErrorWrapper)var).ErrorCode.ToString();
            else if (var is UnknownWrapper) result = "";

            return result;
        }

        /// <summary>
        /// Rebuilds a value from a tag and its text; an unknown tag gives null, the same as
        /// VT_EMPTY.
        /// </summary>
        public static object StringValueToVariant(string val, string type)
        {
            switch (type)
            {
                case "VT_BOOL":
                    // Any text other than "0" gives true, so "false" becomes true.
                    return ((val == "0") ? false : true);
                case "VT_DATE":
                    // The text is not parsed; the result is the time of the call.
                    return DateTime.Now;
                case "VT_R4":
                    return Convert.ToSingle(val);
                case "VT_R8":
                    return Convert.ToDouble(val);
                case "VT_I1":
                    return Convert.ToSByte(val);
                case "VT_UI1":
                    return Convert.ToByte(val);
                case "VT_I2":
                    return Convert.ToInt16(val);
                case "VT_UI2":
                    return Convert.ToUInt16(val);
                case "VT_I4":
                    // Numeric text is parsed with the current culture; a null string gives 0 and
                    // bad text throws FormatException.
                    return Convert.ToInt32(val);
                case "VT_UI4":
                    return Convert.ToUInt32(val);
                case "VT_I8":
                    return Convert.ToInt64(val);
                case "VT_UI8":
                    return Convert.ToUInt64(val);
                case "VT_BSTR":
                    // Strips exactly one pair of outer quotes: "'abc'" becomes "abc", while "'"
                    // alone has length 1 and is returned unchanged.
                    return (val.StartsWith("'") && val.EndsWith("'") && val.Length >= 2) ? val.Substring(1, val.Length - 2) : val;
                case "VT_DECIMAL":
                    return Convert.ToDecimal(val);
                case "VT_EMPTY":
                    return null;
                case "VT_NULL":
                    return System.DBNull.Value;
                case "VT_ERROR":
                    return new ErrorWrapper(Convert.ToInt32(val));
                case "VT_ERROR_SERIALIZABLE":
                    return new SerializableErrorWrapper(Convert.ToInt32(val));
                case "VT_UNKNOWN":
                    // The wrapper holds the text string itself.
                    return new UnknownWrapper(val);
                default:
                    return null;
            }   
        }

        /// <summary>
        /// Type and value for trace output, for example "VT_UI1 5".
        /// </summary>
        public static string VariantToDebugString(object var)
        {
            // Null gives "VT_EMPTY " with a trailing space, because its value text is empty.
            return VariantTypeToString(var) + " " + VariantValToString(var);
        }
	}
}
