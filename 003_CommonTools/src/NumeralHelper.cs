using System;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Net;

namespace CommonTools
{
	/// <summary>
	/// Helper class for IsNumeric function
	/// </summary>
	public class NumeralHelper
	{
		/// <summary>
		/// Evaluate value of expression to see if it is numeric value
		/// </summary>
		/// <param name="expression">expression to be evaluated</param>
		/// <returns>return True if value is numeric</returns>
		public static bool IsNumeric(object expression)
		{
			double test;
			// NumberStyles.Any with invariant culture accepts thousands separators, currency
			// symbols, exponents and parentheses, so "(1,000)" counts as numeric.
			return Double.TryParse(Convert.ToString(expression), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out test);
		}

		/// <summary>
		/// Evaluate value of expression to see if it is integer
		/// </summary>
		/// <param name="expression">expression to be evaluated</param>
		/// <returns>return True if value is integer</returns>
		public static bool IsInteger(object expression)
		{
			double test;
			// Parsing into a double means values beyond the Int32 range still pass, e.g.
			// "99999999999".
			return Double.TryParse(Convert.ToString(expression), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out test);
		}

		/// <summary>
		/// Evaluate value of expression to see if it is IP Address with optional port
		/// </summary>
		/// <param name="input">expression to be evaluated</param>
		/// <returns>return True if value is IP Address value, false otherwise</returns>
		public static bool IsIPAddress(string input)
		{
			string port = "";
			if (!string.IsNullOrEmpty(input) && input.LastIndexOf(":") > 0)
			{
				port = input.Substring(input.LastIndexOf(":") + 1);
				input = input.Substring(0, input.LastIndexOf(":"));
				int portNumber;
				if (!int.TryParse(port, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out portNumber) || portNumber <= 0 || portNumber > IPEndPoint.MaxPort)
					return false;
			}

			// The regex requires a dotted quad, which rules out the short forms IPAddress.TryParse
			// also accepts, such as "10.1".
			Regex ipRegex = new Regex(@"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\b");
			IPAddress ipAddress = IPAddress.None;

			if (ipRegex.IsMatch(input) && IPAddress.TryParse(input, out ipAddress))
				return true;

			return false;
		}
	}
}
