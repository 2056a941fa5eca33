/*
 * Provides the shared parts of integer properties stored as long values. These are an optional
 * nullification value, a bit-width check, and conversion of the raw long to whatever type the
 * caller asks for. Subclasses supply ConvertToNativeValue, which turns a caller's object into the
 * stored long for the mapped bit width.
 */
using System;

using Ace.Utilities;

namespace Ace.Messages
{
	/// <summary>
	/// Int base properties.
	/// </summary>
	internal abstract class PropIntBase : Prop
	{
		/// <summary>
		/// The index of the nullification data.
		/// </summary>
		private readonly int nullId;

		protected internal PropIntBase(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type)
			: base(driver, decoder)
		{
			// A nullId of 0 means the property cannot be null; any other value is the index of the
			// meta record holding the raw value that stands for null.
			nullId = type.ReadInt();
		}

		/// <summary>
		/// Convert the given native value into the externally used value.
		/// </summary>
		/// <param name="bits"></param>
		/// <param name="value">Any object.</param>
		/// <returns>Numerical representation of value.</returns>
		protected internal abstract long ConvertToNativeValue(int bits, Object value);

		internal void Info(Attributes result)
		{
			result.SetNullable(nullId != 0 ? "true" : "false");
		}

		internal override PropertyStatus GetStatus(ClassicReader reader, int index)
		{
			int bits = MapLong(reader);
			if (bits == -1)
				return PropertyStatus.Absent;
			// A mapping width outside 1..64 cannot hold a long field, so it is treated as corrupt
			// meta data.
			if (bits < 1 || bits > 64)
				throw new InternalErrorException(9571072);
			return PropertyStatus.Present;
		}

		internal override void SetValue(ClassicReader reader, int index, Object value)
		{
			if (value == null)
			{
				if (nullId == 0)
					throw new ArgumentOutOfRangeException("value", null, Resources.TheNullValueIsNotSupported);
				// Null is stored as the designated raw value, which is read again from the driver
				// on each call.
				SetLongValue(reader, index, Driver.GetReader(nullId).ReadLong());
			}
			else
				SetLongValue(reader, index, ConvertToNativeValue(MapLong(reader.Clone()), value));
		}

		/// <summary>
		/// Convert the given native value into the externally user required value.
		/// </summary>
		/// <param name="value">Unsigned value.</param>
		/// <param name="aux">Required value type.</param>
		/// <returns>Object representation of value.</returns>
		protected internal static Object GetIntegerValueByAux(long value, Object aux)
		{
			if (aux == null || aux == typeof(long))
				return value;
			if (aux == typeof(ValueType))
			{
				// The smallest type that fits is chosen: 200 gives a byte, -5 a short, 70000 an
				// int, and anything larger stays a long.
				if (value >= 0 && value <= Byte.MaxValue)
					return unchecked((byte)value);
				if (value >= Int16.MinValue && value <= Int16.MaxValue)
					return unchecked((short)value);
				if (value >= Int32.MinValue && value <= Int32.MaxValue)
					return unchecked((int)value);
				return value;
			}
			if (aux == typeof(byte))
			{
				if ((value >= 0 && value <= Byte.MaxValue) || (value >> 8) == 0)
					return unchecked((byte)value);
				throw new ArgumentOutOfRangeException("value", value, Resources.TheValueIsOutOfRange);
			}
			if (aux == typeof(short))
			{
				// The unsigned 16-bit range is also accepted and wraps, so 40000 returns
				// (short)-25536.
				if ((value >= Int16.MinValue && value <= Int16.MaxValue) || (value >> 16) == 0)
					return unchecked((short)value);
				throw new ArgumentOutOfRangeException("value", value, Resources.TheValueIsOutOfRange);
			}
			if (aux == typeof(int))
			{
				// The unsigned 32-bit range is also accepted and wraps, so 3000000000 returns
				// -1294967296.
				if ((value >= Int32.MinValue && value <= Int32.MaxValue) || (value >> 32) == 0)
					return unchecked((int)value);
				throw new ArgumentOutOfRangeException("value", value, Resources.TheValueIsOutOfRange);
			}
			if (aux == typeof(bool))
			{
				if (value == 0)
					return false;
				if (value == 1)
					return true;
				throw new ArgumentOutOfRangeException("value", value, Resources.TheValueIsOutOfRange);
			}
			throw new ArgumentException(Resources.TheValueIsNotSupported, "aux");
		}

		protected internal bool IsNullValue(long value)
		{
			if (nullId == 0)
				return false;
			// A stored value counts as null only when it equals the nullification raw value
			// exactly; properties without one never report null.
			return value == Driver.GetReader(nullId).ReadLong();
		}
	}
}
