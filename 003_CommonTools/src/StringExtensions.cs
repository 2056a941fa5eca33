/*
 * String extensions that cut out the text between two marker strings, plus a trimming,
 * null-tolerant comparison forwarded to StringHelper.
 */
using System;

namespace CommonTools
{
	/// <summary>
	/// Class for string extensions
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// The end marker is searched from the start of the string, not after start. For "a[b]c"
		/// with "[" and "]", false gives "b" and true gives "[b]". Missing markers, or an end that
		/// is not after the start, give an empty string.
		/// </summary>
		public static String Substring(this String str, String start, String end, bool includeStartEnd)
		{
			int startIndex = str.IndexOf(start);
			if (includeStartEnd)
			{
				if (startIndex >= 0 && str.IndexOf(end) > startIndex)
					return str.Substring(startIndex, str.IndexOf(end) + end.Length - startIndex);
			}
			else
			{
				if (startIndex >= 0 && str.IndexOf(end) > (startIndex + start.Length))
					return str.Substring(startIndex + start.Length, str.IndexOf(end) - startIndex - start.Length);
			}
			return String.Empty;
		}
		public static String Substring(this String str, String start, String end)
		{
			int startIndex = str.IndexOf(start) < 0 ? -1 : str.IndexOf(start) + start.Length;
			if (startIndex >= 0 && str.IndexOf(end) > startIndex)
				return str.Substring(startIndex, str.IndexOf(end) - startIndex);
			return String.Empty;
		}

		public static bool NullSafeTrimEquals(this String str, String value)
		{
			return StringHelper.NullSafeTrimEquals(str, value);
		}
	}
}
