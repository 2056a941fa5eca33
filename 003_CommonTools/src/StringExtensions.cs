using System;

namespace CommonTools
{
	/// <summary>
	/// Class for string extensions
	/// </summary>
	public static class StringExtensions
	{
		public static String Substring(this String str, String start, String end, bool includeStartEnd)
		{
			// Both overloads use the first occurrence of end anywhere in str, not the first one
			// after start.
			int s = str.IndexOf(start);
			if (includeStartEnd)
			{
				if (s >= 0 && str.IndexOf(end) > s)
					return str.Substring(s, str.IndexOf(end) + end.Length - s);
			}
			else
			{
				// A match with nothing between start and end returns String.Empty.
				if (s >= 0 && str.IndexOf(end) > (s + start.Length))
					return str.Substring(s + start.Length, str.IndexOf(end) - s - start.Length);
			}
			return String.Empty;
		}
		public static String Substring(this String str, String start, String end)
		{
			int s = str.IndexOf(start) < 0 ? -1 : str.IndexOf(start) + start.Length;
			if (s >= 0 && str.IndexOf(end) > s)
				return str.Substring(s, str.IndexOf(end) - s);
			return String.Empty;
		}

		public static bool NullSafeTrimEquals(this String str, String value)
		{
			return StringHelper.NullSafeTrimEquals(str, value);
		}
	}
}
