using System;

namespace Ace.Utilities
{
	/// <summary>
	/// A tool kit for <see cref="Int32"/> operation, as a port of the parameter value numbers and bit utilities of
	/// JDK 6.0 and related services.
  /// See <a href="http://java.sun.com/javase/6/docs/api/java/lang/Integer.html">here</a>.
	/// </summary>
	public static class IntegerTools
	{
		/// <summary>
		/// The minimum number useful in the <see cref="CharacterForDigit"/> and <see cref="CharacterDigit"/> methods.
		/// </summary>
		public const int MinimumRadix = 2;

		/// <summary>
		/// The maximum number useful in the <see cref="CharacterForDigit"/> and <see cref="CharacterDigit"/> methods.
		/// </summary>
		public const int MaximumRadix = 36;

		#region Bits

		/// <summary>
		/// Returns the number of zero bits following the lowest-order ("rightmost") one-bit in the two's complement
		/// binary representation of the specified <see cref="Int32"/> value.
		/// Returns 32 if the specified value has no one-bits in its two's complement representation, in other words if
		/// it is equal to zero.
		/// See <a href="http://java.sun.com/javase/6/docs/api/java/lang/Integer.html#numberOfTrailingZeros(int)">here</a>.
		/// </summary>
		/// <param name="value"> The integer value whose number of trailing zero bits is to be computed. </param>
		/// <returns> The number of trailing zero bits. </returns>
		public static int NumberOfTrailingZeros( int value )
		{
			// Zero has no one-bit to find and would give a wrong count, so it returns 32 early.
			int x = value;
			if ( x == 0 )
				return 32;

			// Binary search: each shift that leaves a nonzero value proves the low bits hold a
			// one, narrowing n. Example: 8 (1000b) gives 3.
			int temp, n = 31;
			temp = x << 16;
			if ( temp != 0 )
			{
				n = n - 16;
				x = temp;
			}

			temp = x << 8;
			if ( temp != 0 )
			{
				n = n - 8;
				x = temp;
			}

			temp = x << 4;
			if ( temp != 0 )
			{
				n = n - 4;
				x = temp;
			}

			temp = x << 2;
			if( temp != 0 )
			{
				n = n - 2;
				x = temp;
			}
			
			// Bit 30 of x decides the last step; subtract one more if it is set.
			return n - (int)( (uint)( x << 1 ) >> 31 );
		}

		/// <summary>
		/// Returns the number of one bits in the two's complement binary representation of the specified Integer value.
		/// This function is sometimes referred to as the population count.
		/// See <a href="http://java.sun.com/javase/6/docs/api/java/lang/Integer.html#bitCount(int)">here</a>.
		/// </summary>
		/// <param name="value"> The <see cref="Int32"/> value whose bits are to be counted. </param>
		/// <returns> The number of one-bits in two's complement binary representation of the specified value. </returns>
		public static int BitCount( int value )
		{
			// Unsigned so the right shifts fill with zeros even for negative input; -1 gives 32.
			var x = (UInt32)value;
			// Each 2-bit field now holds its own count (0..2).
			x = x - ( ( x >> 1 ) & 0x55555555 );
			x = ( x & 0x33333333 ) + ( ( x >> 2 ) & 0x33333333 );
			// Byte counts of at most 8 cannot carry, so the mask can come after the add.
			x = ( x + ( x >> 4 ) ) & 0x0f0f0f0f;
			x = x + ( x >> 8 );
			x = x + ( x >> 16 );
			// The total is at most 32, so six bits hold it.
			return (int)x & 0x3f;
		}

		#endregion

		#region Characters

		/// <summary>
		/// Returns the <see cref="Char"/> representation of the specified digit in the specified radix.
		/// If the value of radix is not a valid radix smaller than <see cref="MinimumRadix"/> and greater than
		/// <see cref="MaximumRadix"/>, or if the value of digit is a negative number or greater or equals to the value
		/// of radix, then <see cref="Char.MinValue"/> is returned.
		/// See <a href="http://java.sun.com/javase/6/docs/api/java/lang/Character.html#forDigit(int,%20int)">here</a>.
		/// </summary>
		/// <param name="digit"> The number to convert to a <see cref="Char"/>. </param>
		/// <param name="radix" > The radix. </param>
		/// <returns> The <see cref="Char"/> representation of the specified digit in the specified radix. </returns>
		public static Char CharacterForDigit( int digit, int radix )
		{
			// The digit is checked before the radix, yet both cases return Char.MinValue.
			if ( digit >= radix || digit < 0 )
				return Char.MinValue;

			if ( radix < MinimumRadix || radix > MaximumRadix )
				return Char.MinValue;

			// Digits from 10 up map to lower case letters: 11 gives 'b'.
			return (Char)( digit < 10 ? '0' + digit : 'a' - 10 + digit );
		}

		/// <summary>
		/// Returns the numeric value of the character digit using the specified radix.
		/// Returns -1 if character is not a valid digit in the specified radix.
		/// See <a href="http://java.sun.com/javase/6/docs/api/java/lang/Character.html#digit(char,%20int)">here</a>.
		/// </summary>
		/// <param name="digit"> The character to be converted. </param>
		/// <param name="radix"> The radix. </param>
		/// <returns> The numeric value represented by the character in the specified radix. </returns>
		public static Int32 CharacterDigit( Char digit, int radix )
		{
			// Upper and lower case letters are both accepted; 'F' in radix 16 gives 15.
			if ( digit >= '0' && digit <= '9' )
				digit = (Char)( digit - '0' );
			else if ( digit >= 'A' && digit <= 'Z' )
				digit = (Char)( digit - 'A' + 10 );
			else if ( digit >= 'a' && digit <= 'z' )
				digit = (Char)( digit - 'a' + 10 );
			else
				return -1;

			// Compares the value after conversion, so '9' in radix 8 gives -1.
			if ( digit >= radix )
				return -1;

			return digit;
		}

		#endregion
	}
}
