/*
 * Converts integer values to and from ulong. TryConvertToAux narrows a ulong to the type given by
 * aux, returning null when the value does not fit or the type is not handled.
 * TryConvertValueToUInt64 widens any built-in integer in place and refuses negatives.
 */
using System;

namespace Ace.Messages
{
    internal static class Tools
    {
        internal static object TryConvertToAux(ulong native, object aux)
        {
            // A null aux returns the ulong unchanged; e.g. 300 with aux Byte gives null, while
            // with UInt16 it gives a boxed 300.
            if (aux == null || (aux == typeof(UInt64)))
                return native;
            else if (aux == typeof(Int64))
                return native <= Int64.MaxValue ? (Int64)native : (Int64?)null;
            else if (aux == typeof(Int32))
                return native <= Int32.MaxValue ? (Int32)native : (Int32?)null;
            else if (aux == typeof(Int16))
                return native <= (ulong)Int16.MaxValue ? (Int16)native : (Int16?)null;
            else if (aux == typeof(SByte))
                return native <= (ulong)SByte.MaxValue ? (SByte)native : (SByte?)null;
            else if (aux == typeof(UInt32))
                return native <= UInt32.MaxValue ? (UInt32)native : (UInt32?)null;
            else if (aux == typeof(UInt16))
                return native <= UInt16.MaxValue ? (UInt16)native : (UInt16?)null;
            else if (aux == typeof(Byte))
                return native <= Byte.MaxValue ? (Byte)native : (Byte?)null;
            else return null;
        }

		internal static bool TryConvertValueToUInt64(ref object value)
		{
			// On success value is replaced by a boxed ulong; on failure it is left as passed in,
			// and non-integer or null values also return false.
			if (value is ulong) return true;
			if (value is uint) { value = (ulong)(uint)value; return true; }
			if (value is ushort) { value = (ulong)(ushort)value; return true; }
			if (value is byte) { value = (ulong)(byte)value; return true; }
			if (value is long) 
			{
				// Negative values have no ulong form, e.g. -1 returns false rather than wrapping
				// to 18446744073709551615.
				if ((long)value < 0) return false;
				value = (ulong)(long)value; 
				return true;
			}
			if (value is int) 
			{
				if ((int)value < 0) return false;
				value = (ulong)(int)value; 
				return true; 
			}
			if (value is short) 
			{
				if ((short)value < 0) return false;
				value = (ulong)(short)value; 
				return true; 
			}
			if (value is sbyte) 
			{
				if ((sbyte)value < 0) return false;
				value = (ulong)(sbyte)value;
				return true;
			}
			return false;
		}
    }
}
