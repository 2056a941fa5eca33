using System;

namespace PanelDefinition2
{
	public static class StringExtensions
	{
		// Convert a hex string into an array of bits, least significant bit of each byte first
		public static bool[] ToBoolArray(this string hex)
		{
			// An odd trailing character is ignored, for example "ABC" yields 8 bits from "AB".
			bool[] bits = new bool[hex.Length / 2 * 8];
			for (int i = 0; i < hex.Length - 1; i += 2)
			{
				byte value = Convert.ToByte(hex.Substring(i, 2), 16);
				for (int bit = 0; bit < 8; bit++)
					bits[4 * i + bit] = ((value >> bit) & 1) == 1;
			}
			return bits;
		}

		// Convert an array of bits into a hex string, least significant bit of each byte first
		public static string ToHexString(this bool[] bits)
		{
			// Rounds up to whole bytes, so 9 bits give 2 bytes and 4 hex characters with the spare
			// bits zero.
			byte[] bytes = new byte[(bits.Length + 7) / 8];
			for (int i = 0; i < bits.Length; i++)
			{
				if (bits[i])
					bytes[i / 8] |= (byte)(1 << (i % 8));
			}
			return BitConverter.ToString(bytes).Replace("-", "");
		}

		// Treat null and empty strings as equal
		public static bool EqualsOrNull(this string a, string b)
		{
			// Only null and empty match each other; whitespace still differs from empty.
			if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
				return true;
			return string.Equals(a, b);
		}
	}
}
