/*
 * Static helpers that classify a boxed value by its exact runtime type; each one returns false for
 * null. Types are compared for exact equality, so a boxed enum does not count as numeric even if
 * its underlying type is int. ObjectValuesAreEqual builds on IsValueType to compare values of the
 * same type through their string form.
 */
using System;

namespace PanelDefinition
{
	/// <summary>
	/// Summary description for CDotNetDataType.
	/// </summary>
	public class CDotNetDataType
	{
		///////////////////////////////////////////////////////
		public static bool IsNumeric(object val)
		{
			bool bIsNumeric = false;
			if(val != null)
			{
				Type tp = val.GetType();
				// char counts as numeric and bool does not. decimal is numeric but is neither
				// integral nor floating point.
				bIsNumeric = ((tp == typeof(byte)) ||
					(tp == typeof(char)) ||
					(tp == typeof(decimal)) ||
					(tp == typeof(double)) ||
					(tp == typeof(float)) ||
					(tp == typeof(int)) ||
					(tp == typeof(long)) ||
					(tp == typeof(short)) ||
					(tp == typeof(sbyte)) ||
					(tp == typeof(uint)) ||
					(tp == typeof(ulong)) ||
					(tp == typeof(ushort)));
				return bIsNumeric;
			}
			return bIsNumeric;
		}

		///////////////////////////////////////////////////////
		public static bool IsIntegral(object val)
		{
			bool bIsIntegral = false;
			if(val != null)
			{
				Type tp = val.GetType();
				// The same set as IsNumeric minus decimal, double and float.
				bIsIntegral = ((tp == typeof(byte)) ||
					(tp == typeof(char)) ||
					(tp == typeof(int)) ||
					(tp == typeof(long)) ||
					(tp == typeof(short)) ||
					(tp == typeof(sbyte)) ||
					(tp == typeof(uint)) ||
					(tp == typeof(ulong)) ||
					(tp == typeof(ushort)));
				return bIsIntegral;
			}
			return bIsIntegral;
		}

		///////////////////////////////////////////////////////
		public static bool IsSigned(object val)
		{
			bool bIsSigned = false;
			if(val != null)
			{
				Type tp = val.GetType();
				// Floating-point and decimal types are excluded even though they can hold negative
				// values. IsSigned (4 types) and IsUnsigned (5 types) together cover exactly the 9
				// integral types.
				bIsSigned = ((tp == typeof(int)) ||
					(tp == typeof(long)) ||
					(tp == typeof(sbyte)) ||
					(tp == typeof(short)));
				return bIsSigned;
			}
			return bIsSigned;
		}


		///////////////////////////////////////////////////////
		public static bool IsUnsigned(object val)
		{
			bool bIsUnsigned = false;
			if(val != null)
			{
				Type tp = val.GetType();
				bIsUnsigned = ((tp == typeof(byte)) ||
					(tp == typeof(char)) ||
					(tp == typeof(uint)) ||
					(tp == typeof(ulong)) ||
					(tp == typeof(ushort)));
				return bIsUnsigned;
			}
			return bIsUnsigned;
		}

		///////////////////////////////////////////////////////
		public static bool IsFloatingPoint(object val)
		{
			bool bIsFloatingPoint = false;
			if(val != null)
			{
				Type tp = val.GetType();
				bIsFloatingPoint = ((tp == typeof(double)) ||
					(tp == typeof(float)));
				return bIsFloatingPoint;
			}
			return bIsFloatingPoint;
		}

		///////////////////////////////////////////////////////
		public static bool IsDecimal(object val)
		{
			bool bIsDecimal = false;
			if(val != null)
			{
				Type tp = val.GetType();
				bIsDecimal = ((tp == typeof(decimal)) );
				return bIsDecimal;
			}
			return bIsDecimal;
		}

		///////////////////////////////////////////////////////
		public static bool IsBoolean(object val)
		{
			bool bIsBoolean = false;
			if(val != null)
			{
				Type tp = val.GetType();
				bIsBoolean = ((tp == typeof(bool)));
				return bIsBoolean;
			}
			return bIsBoolean;
		}

		///////////////////////////////////////////////////////
		public static bool IsEnumeration(object val)
		{
			bool bIsEnumeration = false;
			if(val != null)
			{
				// True for any boxed enum value, whatever its underlying type.
				bIsEnumeration = (val.GetType().IsEnum);
				return bIsEnumeration;
			}
			return bIsEnumeration;
		}

		///////////////////////////////////////////////////////
		public static bool IsValueType(object val)
		{
			bool bIsValueType = false;
			if(val != null)
			{
				// True for every struct, including enums, bool and decimal.
				bIsValueType = (val.GetType().IsValueType);
				return bIsValueType;
			}
			return bIsValueType;
		}

		///////////////////////////////////////////////////////
		public static bool IsString(object val)
		{
			// An exact type check; because string is sealed, this gives the same result as an
			// is-string test.
			return (val != null && val.GetType() == typeof(string));
		}

		///////////////////////////////////////////////////////
		public static bool IsArray(object val)
		{
			bool bIsArray = false;
			if(val != null)
			{
				bIsArray = (val.GetType().IsArray);
				return bIsArray;
			}
			return bIsArray;
		}
		/////////////////////////////////////////////////////////////////////
		public static bool ObjectValuesAreEqual(object val1, object val2)
		{
			// Two nulls are equal; a single null is never equal to a value.
			if(val1 == null || val2 == null)
				return (val1 == null && val2 == null);

			Type valType1 = val1.GetType();
			Type valType2 = val2.GetType();
			// Only value types and strings are compared. Any other reference, for example an
			// array, returns false even when both arguments are the same instance.
			if(IsValueType(val1) || valType1 == typeof(string))
			{
				// The types must match exactly: a boxed int 1 and a boxed long 1 give false.
				if(valType1 == valType2)
				{
					// Compares the ToString forms. Example: two boxed ints of 5 both give "5", so
					// the result is true.
					return (val1.ToString() == val2.ToString());
				}
			}
			return false;
		}
	}
}
