/*
 * Static type tests on boxed values, used to classify a value as numeric, integral, signed,
 * floating, boolean, enum, string or array, plus a value-equality check. Each test compares the
 * runtime type exactly and returns false for null.
 */
using System;

namespace PanelDefinition2
{
    public class CDotNetDataType
    {
        // Creates an instance of this data type.
        public CDotNetDataType() { }

        // Check if this is a numeric type.
        public static bool IsNumeric(object val)
        {
            if (val != null)
            {
                Type valType = val.GetType();
                // Exact type matches mean a boxed enum is not numeric even when its underlying
                // type is int, and bool is excluded, while char counts as numeric, integral and
                // unsigned.
                return ((valType == typeof(byte)) || (valType == typeof(char))
                    || (valType == typeof(decimal)) || (valType == typeof(double))
                    || (valType == typeof(float)) || (valType == typeof(int))
                    || (valType == typeof(long)) || (valType == typeof(short))
                    || (valType == typeof(sbyte)) || (valType == typeof(uint))
                    || (valType == typeof(ulong)) || (valType == typeof(ushort)));
            }
            return false;
        }

        // Check if this is an integral type.
        public static bool IsIntegral(object val)
        {
            if (val != null)
            {
                Type valType = val.GetType();
                return ((valType == typeof(byte)) || (valType == typeof(char))
                    || (valType == typeof(int))
                    || (valType == typeof(long)) || (valType == typeof(short))
                    || (valType == typeof(sbyte)) || (valType == typeof(uint))
                    || (valType == typeof(ulong)) || (valType == typeof(ushort)));
            }
            return false;
        }

        // Check if this is a signed type.
        public static bool IsSigned(object val)
        {
            if (val != null)
            {
                Type valType = val.GetType();
                // Only integral signed types are listed, so float, double and decimal are not
                // reported as signed.
                return ((valType == typeof(int))
                    || (valType == typeof(long))
                    || (valType == typeof(sbyte)) || (valType == typeof(short)));
            }
            return false;
        }

        // Check if this is an unsigned type.
        public static bool IsUnsigned(object val)
        {
            if (val != null)
            {
                Type valType = val.GetType();
                return ((valType == typeof(byte)) || (valType == typeof(char))
                    || (valType == typeof(uint))
                    || (valType == typeof(ulong)) || (valType == typeof(ushort)));
            }
            return false;
        }

        // Check if this is an floating point type.
        public static bool IsFloatingPoint(object val)
        {
            if (val != null)
            {
                Type valType = val.GetType();
                return ((valType == typeof(double)) || (valType == typeof(float)));
            }
            return false;
        }

        // Check whether this is a decimal type.
        public static bool IsDecimal(object val)
        {
            if (val != null)
            {
                Type valType = val.GetType();
                return (valType == typeof(decimal));
            }
            return false;
        }

        // Check whether this is a boolean.
        public static bool IsBoolean(object val)
        {
            if (val != null)
                return (val.GetType() == typeof(bool));
            return false;
        }

        // Check whether this is an enumeration.
        public static bool IsEnumeration(object val)
        {
            if (val != null)
                return val.GetType().IsEnum;
            return false;
        }

        /// <summary>
        /// True for any struct, so bool, enums, DateTime and every numeric type pass.
        /// </summary>
        public static bool IsValueType(object val)
        {
            if (val != null)
                return val.GetType().IsValueType;
            return false;
        }
        public static bool IsString(object val)
        {
            return (val != null) && (val.GetType() == typeof(string));
        }

        public static bool IsArray(object val)
        {
            if (val != null)
                return val.GetType().IsArray;
            return false;
        }

        /// <summary>
        /// Two nulls are equal and one null is not. Otherwise both values must have the exact same
        /// runtime type and be value types or strings, and they are then compared by ToString
        /// output. Example: boxed int 5 and long 5 differ in type and give false. Two List
        /// instances give false even with equal contents, and so does a single List passed twice,
        /// because reference types other than string are never compared.
        /// </summary>
        public static bool ObjectValuesAreEqual(object val1, object val2)
        {
            if ((val1 == null) || (val2 == null))
            {
                return ((val1 == null) && (val2 == null));
            }
            else
            {
                Type val1Type = val1.GetType();
                Type val2Type = val2.GetType();
                if ((IsValueType(val1) || (val1Type == typeof(string)))
                    && (val1Type == val2Type))
                {
                    // ToString formats with the current culture, so the result follows each type's
                    // text form rather than its Equals.
                    return (val1.ToString() == val2.ToString());
                }
            }
            return false;
        }
    }
}
//PanelDefinition2
