/*
 * Maps a 1-bit stored value to a bool, optionally inverted by a flag read from the type record. It
 * reads through GetLongValue and writes through SetLongValue. Other integer types are converted to
 * and from 0 or 1 at the boundary.
 */
using System;

using Ace.Utilities;

namespace Ace.Messages
{
	/// <summary>
	/// Bool properties.
	/// </summary>
	internal sealed class PropBool : Prop
	{
		/// <summary>
		/// True if the stored value is inverted.
		/// </summary>
		private readonly bool inverted;

		internal PropBool(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type)
			: base(driver, decoder)
		{
			// The type record holds only the inversion flag, which must be 0 or 1.
			int inv = type.ReadInt();
			switch (inv)
			{
				case 0:
					inverted = false;
					break;
				case 1:
					inverted = true;
					break;
				default:
					throw new InternalErrorException(9570827);
			}
		}

		internal override void Info(Attributes result, ClassicReader data)
		{
			result.SetType("bool");
			result.SetNullable("false");
		}

		internal override PropertyStatus GetStatus(ClassicReader reader, int index)
		{
			int bits = MapLong(reader.Clone());
			if (bits == -1)
				return PropertyStatus.Absent;
			// Any mapping other than a single bit is treated as corrupt meta data rather than as
			// an absent or invalid value.
			if (bits != 1)
				throw new InternalErrorException(9570827);
			return PropertyStatus.Present;
		}

		internal override Object GetValue(ClassicReader reader, int index, Object aux)
		{
			if (aux == null || aux == typeof(bool))
				return GetNativeValue(reader, index);
			if (aux == typeof(byte))
				return GetNativeValue(reader, index) ? (byte) 1 : (byte) 0;
			if (aux == typeof(short))
				return GetNativeValue(reader, index) ? (short) 1 : (short) 0;
			if (aux == typeof(int))
				return GetNativeValue(reader, index) ? 1 : 0;
			if (aux == typeof(long))
				return GetNativeValue(reader, index) ? 1L : 0L;
			throw new ArgumentException(Resources.TheValueIsNotSupported, "aux");
		}

		internal override void SetValue(ClassicReader reader, int index, Object value)
		{
			if (value is Boolean)
				SetNativeValue(reader, index, (bool) value);
			else
			{
				// Other values must be IComparable and compare equal to an integer 0 or 1.
				var comparable = value as IComparable;
				if (comparable != null)
				{
					// Boxed Equals matches only the same type, so only int, long, short and byte
					// zeros and ones are accepted; a value of 2, or another type such as a string,
					// is rejected.
					if (comparable.Equals(0) || comparable.Equals(0L) || comparable.Equals((short) 0) || comparable.Equals((byte) 0))
						SetNativeValue(reader, index, false);
					else if (comparable.Equals(1) || comparable.Equals(1L) || comparable.Equals((short) 1) || comparable.Equals((byte) 1))
						SetNativeValue(reader, index, true);
					else
						throw new ArgumentOutOfRangeException("value", value, Resources.TheValueIsOutOfRange);
				}
				else
					throw new ArgumentOutOfRangeException("value", value, Resources.TheValueIsNotSupported);
			}
		}

		private bool GetNativeValue(ClassicReader reader, int index)
		{
			// Any nonzero stored value counts as set before inversion; with inverted true, a
			// stored 0 reads as true.
			return (GetLongValue(reader, index) != 0) != inverted;
		}

		private void SetNativeValue(ClassicReader reader, int index, bool value)
		{
			// The inversion is applied again on write, so true is stored as 0 when inverted, which
			// keeps reads and writes symmetric.
			SetLongValue(reader, index, value != inverted ? 1 : 0);
		}
	}
}
