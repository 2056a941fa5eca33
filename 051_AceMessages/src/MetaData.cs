using Ace.Utilities;

namespace Ace.Messages
{
	/// <summary>
	/// Provides an access mechanism for mapped message content data meta information.
	/// </summary>
	internal struct MetaData
	{
		/// <summary>
		/// Bit layout of the encoded value: bits 0-7 hold the param, bits 8-23 a signed 16-bit
		/// offset, and bits 24-30 the segment. Bit 31 belongs to no field.
		/// </summary>
		private const int ParamMask = 0x000000FF;
		private const int OffsetMask = 0x00FFFF00;
		private const int SegmentMask = 0x7F000000;
		private static readonly int ParamShift = IntegerTools.NumberOfTrailingZeros(ParamMask); // = 0
		private static readonly int OffsetShift = IntegerTools.NumberOfTrailingZeros(OffsetMask); // = 8
		private static readonly int SegmentShift = IntegerTools.NumberOfTrailingZeros(SegmentMask); // = 24

		private static readonly int OffsetBits = OffsetMask >> OffsetShift; // = 0xffff
		private static readonly int OffsetSignBit = OffsetBits ^ (OffsetBits >> 1); // = 0x8000
		/// <summary>
		/// Segment 0x7F marks dynamic mapping. Every other segment is static, so Static and Dynamic
		/// are always opposites.
		/// </summary>
		private static readonly int DynamicMappingIndicator = SegmentMask >> SegmentShift; // = 0x7f

		/// <summary>
		/// The encoded version of the meta information.
		/// </summary>
		private int data;

		/// <summary>
		/// Create a MetaData based on the given data.
		/// </summary>
		/// <param name="data">The encoded version of the meta information.</param>
		internal MetaData(int data)
		{
			// An encoded value of zero is rejected.
			if (data == 0)
				throw new InternalErrorException(9570615);

			this.data = data;
		}

		/// <summary>
		/// The maximum value allowed for Offset.
		/// </summary>
		internal static int MaximumOffset
		{
			get
			{
				// This is the largest positive 16-bit offset: 0x7FFF decodes to 32767.
				return DecodeOffset(OffsetBits ^ OffsetSignBit);
			}
		}

		/// <summary>
		/// True if the mapped data uses a global segment.
		/// </summary>
		internal bool Static
		{
			get
			{
				return Segment != DynamicMappingIndicator;
			}
		}

		/// <summary>
		/// True if the mapped data uses a segment that can be reallocated.
		/// </summary>
		internal bool Dynamic
		{
			get
			{
				return Segment == DynamicMappingIndicator;
			}
		}

		/// <summary>
		/// The segment in which to map the offset.
		/// </summary>
		internal int Segment
		{
			get
			{
				return (data & SegmentMask) >> SegmentShift;
			}
		}

		/// <summary>
		/// The relative position in bytes from the start of the segment.
		/// </summary>
		internal int Offset
		{
			get
			{
				return DecodeOffset((data & OffsetMask) >> OffsetShift);
			}
		}

		/// <summary>
		/// The param value to use.
		/// </summary>
		internal int Param
		{
			get
			{
				return (data & ParamMask) >> ParamShift;
			}
		}

		/// <summary>
		/// The mask to use on a long or the size of a variable sized data.
		/// </summary>
		internal int Mask
		{
			get
			{
				// Only a param whose set bits form one contiguous run is accepted as a mask.
				int value = Param;
				if (!ValidMask(value))
					throw new InternalErrorException(9570616);
				return value;
			}
		}

		public override int GetHashCode()
		{
			return data;
		}

		/// <summary>
		/// Verify if the given value is a valid sized mask.
		/// </summary>
		/// <param name="mask">May a int value.</param>
		/// <returns>True if mask is valid.</returns>
		private static bool ValidMask(int mask)
		{
			// Zero is rejected first, because the shift loop would never end on it. Example: 0x3C
			// shifts down to 0xF, and 0xF & 0x10 is 0, so it is valid. 0x5 gives 5 & 6 = 4, so it
			// is not.
			if (IntegerTools.BitCount(mask) == 0)
				return false;
			int digit = mask;
			while ((digit & 1) == 0)
				digit >>= 1;
			return (digit & (digit + 1)) == 0;
		}

		/// <summary>
		/// Decode the encoded value.
		/// </summary>
		/// <param name="value">Encoded value.</param>
		/// <returns>Representation value.</returns>
		private static int DecodeOffset(int value)
		{
			// Sign-extends the 16-bit field: 0xFFFF becomes -1 and 0x8000 becomes -32768.
			if ((value & OffsetSignBit) != 0)
				value |= ~OffsetBits;
			return value;
		}
	}
}
