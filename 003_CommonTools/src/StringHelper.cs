/*
 * Parses property identifiers that contain a module marker such as .5480(n), and compares strings
 * after trimming. The module helpers locate the marker and read the text up to the next closing
 * parenthesis. Depending on the method, they return that index or the part after it.
 * NullSafeTrimEquals is the comparison that StringExtensions forwards to.
 */
using System;
using System.Linq;
using System.Diagnostics;

namespace CommonTools
{
	/// <summary>
	/// Helper class that handles module index and value
	/// and some other string operations
	/// </summary>
	public class StringHelper
	{
		/// <summary>
		/// Returns -1 and traces the input when the marker is missing or at position 0, the
		/// parentheses are empty, or the text inside is not an integer. For "X.5480(3).7" the
		/// result is 3.
		/// </summary>
		public static int GetModuleIndex(string propStrID)
		{
			int moduleIdx = -1;
			if (!string.IsNullOrEmpty(propStrID))
			{
                // .5480( is the default, and .C_Modules( is used only when .5480( is absent.
                string splitChar = ".5480(";
                if (propStrID.Contains(".5480("))
                    splitChar = ".5480(";
                else if (propStrID.Contains(".C_Modules("))
                    splitChar = ".C_Modules(";

                if (propStrID.IndexOf(splitChar) > 0)
				{
                    string strModIdx = propStrID.Substring(propStrID.IndexOf(splitChar) + splitChar.Length);
					if (strModIdx.IndexOf(")") > 0)
					{
						strModIdx = strModIdx.Substring(0, strModIdx.IndexOf(")"));
						if (!int.TryParse(strModIdx, out moduleIdx))
						{
							moduleIdx = -1;
						}
					}
				}
			}
			if (moduleIdx == -1)
			{
				Trace.WriteLine("GetModuleIndex(): Failed to get module index from property: " + propStrID);
			}
			return moduleIdx;
		}

		/// <summary>
		/// Only .5480( is recognized, and 6 is its length. For "X.5480(12).7" this returns "12";
		/// with no marker or an empty index the whole expression comes back.
		/// </summary>
		public static string ReturnModPropertyIndex(string expression)
		{
            string index = "";
            int startIndex = expression.IndexOf(".5480(");
            if (startIndex < 0)
                return expression;

            startIndex += 6;
            int endIndex = expression.IndexOf(")", startIndex) - startIndex;
            if (endIndex > 0)
                index = expression.Substring(startIndex, endIndex);

			if (index.Length < 1)
				return expression;
			return index;
		}

		public static string ReturnModPropertySuffix(string expression)
		{
            int startIndex = expression.IndexOf(".5480(");
			if (startIndex < 0)
				return expression;

			startIndex += 6;
			int endIndex = expression.IndexOf(")", startIndex);
			if (endIndex < 0)
				return expression;
			
			// Skips the closing parenthesis and the character after it, so "X.5480(12).7" yields
			// "7".
			endIndex += 2;
			
			return expression.Substring(endIndex);
		}

        /// <summary>
        /// Takes the first parenthesized text anywhere in the string, so "A(5).B(7)" gives "5" and
        /// a string without parentheses gives an empty string.
        /// </summary>
        public static string ReturnFirstIndexID(string expression)
        {
            int startIndex = expression.IndexOf("(");
            if (startIndex == -1)
                return "";
            startIndex++;
            int endIndex = expression.IndexOf(")", startIndex);
            if (endIndex == -1)
                return "";

            if (endIndex == 0)
                return "";
            endIndex -= startIndex;
            return expression.Substring(startIndex, endIndex);
        }

        /// <summary>
        /// Reads the number that follows the index, so "X.5480(12).7" and "X.5480(12).7.Y" both
        /// give 7. A marker at position 0, a missing parenthesis or any parse failure gives 0.
        /// </summary>
        public static int ReturnModuleTypeID(string expression)
        {
            try
            {
                int startIndex = expression.IndexOf(".5480(");
                if (startIndex > 0)
                {
                    startIndex += 6;
                    int endIndex = expression.IndexOf(")", startIndex);
                    if (endIndex <= 0)
                        return 0;

                    endIndex += 2;
                    startIndex = endIndex;
                    endIndex = expression.IndexOf(".", startIndex);
                    if (endIndex < 0)
                    {
                        return int.Parse(expression.Substring(startIndex, expression.Length - startIndex));
                    }
                    endIndex -= startIndex;
                    if (endIndex > 0)
                        return int.Parse(expression.Substring(startIndex, endIndex));
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

		/// <summary>
		/// Returns a value indicating whether two System.String objects have the same value. Null equals Null.
		/// </summary>
		public static bool NullSafeTrimEquals(string a, string b)
		{
			// Either Both Null
			if (a == null && b == null)
				return true;
			// or One Null?
			if (a == null)
				return string.IsNullOrEmpty(b.Trim()); // b is not null here
			if(b == null)
				return string.IsNullOrEmpty(a.Trim()); // a is not null here
			// Null and blank strings count as equal. Otherwise the trimmed strings are compared
			// ordinally and case-sensitively, so " a" equals "a " but not "A".
			return a.Trim().Equals(b.Trim());
		}
	}
}
