using System;
using System.Text;

using Ace.Utilities;

namespace Ace.Messages
{
	/// <summary>
	/// Provides an access mechanism for the persisted data.
	/// </summary>
	internal sealed class ClassicReader
	{
#region fields

		/// <summary>
		/// Garbage control - a nonresizeable array containing the persisted data.
		/// </summary>
		private readonly byte[] data;

		/// <summary>
		/// The offset in the array pointing to the next raw value.
		/// </summary>
		private int offset;

#endregion

#region methods

		/// <summary>
		/// The constructor allows internal use only.
		/// </summary>
		/// <param name="data">A nonresizeable array containing the persisted data.</param>
		/// <param name="offset">The start offset in the array.</param>
		internal ClassicReader(byte[] data, int offset)
		{
			// Offset zero is never a valid start, because ReadReader uses a stored zero to mean
			// that no reader exists.
			if (offset <= 0)
				throw new InternalErrorException(9569805);
			if (offset >= data.Length)
				throw new InternalErrorException(9569806);

			this.data = data;
			this.offset = offset;
		}

		/// <summary>
		/// Get the current offset.
		/// </summary>
		internal int Offset
		{
			get
			{
				return offset;
			}
		}

		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public ClassicReader Clone()
		{
			return new ClassicReader(data, offset);
		}

		/// <summary>
		/// Reads an integer value.
		/// </summary>
		/// <returns>An integer value.</returns>
		internal int ReadInt()
		{
			long value = ReadLong();
			// Values outside the int range are treated as corrupt data rather than truncated.
			if (value < Int32.MinValue || value > Int32.MaxValue)
				throw new InternalErrorException(9569797);
			return unchecked((int)value);
		}

		/// <summary>
		/// Reads an long value.
		/// </summary>
		/// <returns>A long value.</returns>
		internal long ReadLong()
		{
			// Header byte layout: bits 0-3 hold the top bits of the magnitude, bits 4-6 the number
			// of big-endian bytes that follow (0 to 7), and bit 7 the sign. Example: 0x92 0x34
			// gives 2 << 8 | 0x34 = 564, negated to -564.
			if (offset >= data.Length)
				throw new InternalErrorException(9569800);
			var header = data[offset++];
			long value = (header & 0xF);
			int count = (header >> 4) & 7;
			for (int i = 1; i <= count; ++i)
			{
				if (offset >= data.Length)
					throw new InternalErrorException(9569801);
				value = value << 8 | data[offset++];
			}
			if ((header & 0x80) != 0)
				value = -value;
			return value;
		}

		/// <summary>
		/// Reads an string value.
		/// </summary>
		/// <returns>An string value.</returns>
		internal string ReadString()
		{
			var builder = new StringBuilder();
			// Strings end at a zero byte, which is consumed. Each other byte becomes one char
			// unchanged, so only single-byte characters round-trip.
			for (; ; )
			{
				if (offset >= data.Length)
					throw new InternalErrorException(9569804);
				var value = data[offset++];
				if (value == 0)
					break;
				builder.Append((char)value);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Reads an bytes value.
		/// </summary>
		/// <returns>An bytes value.</returns>
		internal byte[] ReadBytes()
		{
			// The length prefix uses the ReadLong encoding and must fit an int.
			var size = ReadInt();
			if (size < 0)
				throw new InternalErrorException(9569798);
			if (offset + size > data.Length)
				throw new InternalErrorException(9569799);
			var result = new byte[size];
			Buffer.BlockCopy(data, offset, result, 0, size);
			offset += size;
			return result;
		}

		/// <summary>
		/// Reads an reader value.
		/// </summary>
		/// <returns>An reader value.</returns>
		internal ClassicReader ReadReader()
		{
			// The stored value is an absolute offset into the same buffer. Zero means no reader
			// and yields null.
			var value = ReadInt();
			if (value == 0)
				return null;
			return new ClassicReader(data, value);
		}

		/// <summary>
		/// Compares the given text with the data.
		/// </summary>
		/// <param name="text">The text to compare.</param>
		/// <returns>Zero indicates that the text is equal to the data.</returns>
		internal int CompareTo(string text)
		{
			// The offset is not advanced. The result is negative if the stored string ends first,
			// the difference of the first unequal characters otherwise, or 1 if the stored string
			// is longer.
			var size = text.Length;
			for (int i = 0; i < size; ++i)
			{
				if (offset + i >= data.Length)
					throw new InternalErrorException(9569802);
				var lval = (int)data[offset + i];
				if (lval == 0)
					return -1;
				lval -= text[i];
				if (lval != 0)
					return lval;
			}
			// The terminator must lie inside the buffer even when every character matched.
			if (offset + size >= data.Length)
				throw new InternalErrorException(9569803);
			return data[offset + size] == 0 ? 0 : 1;
		}

#endregion
	}
}
