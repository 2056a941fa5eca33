/*
 * Reads and writes a property stored as packed digits, two per byte with the low nibble first, and
 * maps each nibble to a character through the EnumBcdType chosen at construction. A fixed property
 * fills its whole mapped area with digits. A variable property puts a digit count in the first
 * byte and the digits after it. GetStatus and GetValue decode the same way. The char[] SetValue
 * overload encodes in reverse and stores the bytes through SetDataBytes.
 */
using System;
using System.Globalization;
using System.Text;

using Ace.Utilities;

namespace Ace.Messages
{
	/// <summary>
	/// Bcd properties.
	/// </summary>
	internal sealed class PropBcd : Prop
	{
		/// <summary>
		/// The type of the property.
		/// </summary>
		private readonly EnumBcdType kind;

		/// <summary>
		/// True if the property is variable.
		/// </summary>
		private readonly bool variable;

		internal PropBcd(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type)
			: base(driver, decoder)
		{
			// The type record gives the BCD kind first and then a flag, where 0 means fixed and 1
			// means variable; any other flag value is rejected.
			kind = EnumBcdType.ValueOf(type.ReadInt());
			int flags = type.ReadInt();
			switch (flags)
			{
				case 0:
					variable = false;
					break;
				case 1:
					variable = true;
					break;
				default:
					throw new InternalErrorException(9570820);
			}
		}

		internal override PropertyStatus GetStatus(ClassicReader reader, int index)
		{
			// MapBytes runs on a clone, so the caller's reader position is not consumed; -1 means
			// the property has no mapped data.
			int length = MapBytes(reader.Clone());
			if (length == -1)
				return PropertyStatus.Absent;
			var data = GetDataBytes(reader, index);
			int size = data.Length * 2;
			int offset = 0;
			if (variable)
			{
				if (data.Length <= 0)
					throw new InternalErrorException(9570821);
				size = data[0] & 0xFF;
				// For example, with 4 bytes (1 count byte and 3 digit bytes), counts up to 6 fit,
				// while 7 needs actual = 4 and is reported Invalid.
				int actual = (size + 1) / 2;
				if (actual >= data.Length)
					return PropertyStatus.Invalid;
				offset = 1;
			}
			var text = new char[(data.Length - offset) * 2];
			int count = 0;
			while (offset < data.Length)
			{
				int value = data[offset++];
				text[count++] = kind.Decode(value & 0xF);
				text[count++] = kind.Decode((value >> 4) & 0xF);
			}
			// Only the first size characters are checked; a '\0' from Decode, such as ContactId's
			// mapping of nibble 0, marks the value Invalid.
			for (int i = 0; i < size; ++i)
				if (text[i] == 0)
					return PropertyStatus.Invalid;
			return PropertyStatus.Present;
		}

		internal override void Info(Attributes result, ClassicReader data)
		{
			result.SetType("text");
			result.SetPattern(kind.Pattern);
			result.SetNullable("false");
			int length = MapBytes(data);
			if (variable)
			{
				// One byte is the count and each remaining byte holds two digits, so 4 bytes give
				// the size "0:6"; the limit must fit the one-byte count.
				int limit = (length - 1) * 2;
				if (limit > 0xFF)
					throw new InternalErrorException(9570822);
				result.SetSize("0:" + limit);
			}
			else
				result.SetSize(Convert.ToString(length * 2, CultureInfo.InvariantCulture));
		}

		internal override Object GetValue(ClassicReader reader, int index, Object aux)
		{
			byte[] data = GetDataBytes(reader, index);
			int size = data.Length * 2;
			int offset = 0;
			if (variable)
			{
				if (data.Length <= 0)
					throw new InternalErrorException(9570823);
				size = data[0] & 0xFF;
				int actual = (size + 1) / 2;
				// Here an over-long count throws, while GetStatus only reports Invalid.
				if (actual >= data.Length)
					throw new InternalErrorException(9570824);
				offset = 1;
			}
			var text = new char[(data.Length - offset) * 2];
			int count = 0;
			while (offset < data.Length)
			{
				int value = data[offset++];
				text[count++] = kind.Decode(value & 0xF);
				text[count++] = kind.Decode((value >> 4) & 0xF);
			}
			if (aux == typeof(char[]))
			{
				var value = new char[size];
				if (size > 0)
					Array.Copy(text, 0, value, 0, size);
				return value;
			}
			if (aux == null || aux == typeof(String))
				return new StringBuilder().Append(text, 0, size).ToString();
			throw new ArgumentException(Resources.TheValueIsNotSupported, "aux");
		}

		internal override void SetValue(ClassicReader reader, int index, Object value)
		{
			char[] data = value as char[];
			if (data != null)
				SetValue(reader, index, data);
			else
			{
				String text = value as String;
				if (text != null)
					SetValue(reader, index, text.ToCharArray());
				else
					throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
			}
		}

		internal void SetValue(ClassicReader reader, int index, char[] value)
		{
			int length = MapBytes(reader.Clone());
			if (length == -1)
				throw new InternalErrorException(13042177);
			var data = new byte[length];
			int size, offset;
			if (variable)
			{
				int maximum = (length - 1) * 2;
				if (maximum > 0xFF)
					throw new InternalErrorException(9570825);
				size = value.Length;
				if (size > maximum)
					throw new ArgumentException(
						String.Format(CultureInfo.CurrentCulture, Resources.LengthOfDataIsTooLarge, value.Length));
				// Bytes beyond the written digits stay zero. For example, "123" in 3 bytes gives
				// 03 21 03, with the high nibble of the last byte left 0.
				data[0] = unchecked((byte)value.Length);
				offset = 1;
			}
			else
			{
				// A fixed property takes exactly two characters per mapped byte, no more and no
				// fewer.
				size = length*2;
				if (value.Length != size)
					throw new ArgumentException(
						String.Format(CultureInfo.CurrentCulture, Resources.LengthOfDataIsInvalid, value.Length));
				offset = 0;
			}
			for (int i = 0; i < size; ++i)
			{
				int nibble = kind.Encode(value[i]);
				if (nibble == -1)
					throw new ArgumentException(
						String.Format(CultureInfo.CurrentCulture, Resources.TheCharacterInTheDataIsInvalid, value[i]));
				if (nibble < 0 || nibble > 15)
					throw new InternalErrorException(9570826);
				int byteIndex = offset + (i / 2);
				// An even index writes the low nibble and clears the byte; the following odd index
				// ORs in the high nibble.
				if ((i & 1) == 0)
					data[byteIndex] = unchecked((byte)nibble);
				else
					data[byteIndex] |= unchecked((byte)(nibble << 4));
			}
			SetDataBytes(reader, index, data);
		}
	}
}
