/*
 * Formats whole-number durations as clock text for "MMSS", "HHMM" and "HHMMSS", and parses such
 * text back into numbers. Format is reached through string.Format once GetFormat returns this
 * instance for ICustomFormatter. GetCustomFormat and GetMaskFromFormat supply a matching DateTime
 * pattern and an input mask for the same three format names.
 */
using System;

namespace PanelDefinition2
{
	public class TimeSpanFormatProvider : IFormatProvider, ICustomFormatter
	{
		public object GetFormat(Type formatType)
		{
			if (typeof(ICustomFormatter).Equals(formatType)) return this;
			return null;
		}

		// Return true if the format provider understands the given format
		public static bool IsFormatSupported(string format)
		{
			if (!string.IsNullOrWhiteSpace(format) && (format.Equals("MMSS") || format.Equals("HHMM") || format.Equals("HHMMSS")))
				return true;
			return false;
		}

		// Return a CustomFormat for the given format
		public static string GetCustomFormat(string format)
		{
			string customFormat = "";
			if (format == "MMSS")
				customFormat = "mm:ss";
			else if (format == "HHMM")
				customFormat = "HH:mm";
			else if (format == "HHMMSS")
				customFormat = "HH:mm:ss";
			return customFormat;
		}

		// Return an input mask for the given format, replacing each time code with a digit placeholder
		public static string GetMaskFromFormat(string format)
		{
			// For "HHMMSS" the pattern "HH:mm:ss" becomes the mask "00:00:00".
			string maskedFormat = GetCustomFormat(format);
			return maskedFormat.ToLower().Replace("h", "0").Replace("m", "0").Replace("s", "0");
		}

		#region ICustomFormatter Members

		/// <summary>
		/// "MMSS" reads the number as seconds, so 125 gives "02:05". "HHMM" divides by 60 the same
		/// way, so the number counts minutes and 125 means two hours five minutes. "HHMMSS" reads
		/// seconds and does not cap hours at 24: 90061 gives "25:01:01". Other formats use the
		/// value's own IFormattable.ToString, and non-formattable values use plain ToString.
		/// </summary>
		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			if (arg == null) return null;
			if (arg is IFormattable)
			{
				if (format == "MMSS")
				{
					long currentValue = Convert.ToInt64(arg);
					return string.Format("{0:00}:{1:00}", currentValue / 60, currentValue % 60);
				}
				else if (format == "HHMM")
				{
					long currentValue = Convert.ToInt64(arg);
					return string.Format("{0:00}:{1:00}", currentValue / 60, currentValue % 60);
				}
				else if (format == "HHMMSS")
				{
					long currentValue = Convert.ToInt64(arg);
					TimeSpan t = new TimeSpan(currentValue * TimeSpan.TicksPerSecond);

					return string.Format("{0:00}:{1:00}:{2:00}", t.Days * 24 + t.Hours, t.Minutes, t.Seconds);
				}
				else return ((IFormattable)arg).ToString(format, formatProvider);
			}

			return arg.ToString();
		}


		/// <summary>
		/// Reverses Format and returns a decimal: "02:05" under "MMSS" gives 125, and "01:00:30"
		/// under "HHMMSS" gives 3630. A DateTime supplies its hour, minute and second fields
		/// instead of its text. Blank text, an unknown format or the wrong number of
		/// colon-separated parts returns the value unchanged, and a non-numeric part makes
		/// Convert.ToDecimal throw.
		/// </summary>
		public object Parse(string format, object value)
		{
			if (value == null) return null;
			if (string.IsNullOrWhiteSpace(Convert.ToString(value))) return value;

			string[] strVal = Convert.ToString(value).Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
			if (value is DateTime)
			{
				if (format == "MMSS")
					strVal = new string[] { ((DateTime)value).Minute.ToString(), ((DateTime)value).Second.ToString() };
				if (format == "HHMM")
					strVal = new string[] { ((DateTime)value).Hour.ToString(), ((DateTime)value).Minute.ToString() };
				if (format == "HHMMSS")
					strVal = new string[] { ((DateTime)value).Hour.ToString(), ((DateTime)value).Minute.ToString(), ((DateTime)value).Second.ToString() };
			}

			if (format == "MMSS")
			{
				if (strVal.Length == 2)
					return Convert.ToDecimal(strVal[0]) * 60 + Convert.ToDecimal(strVal[1]);
			}
			else if (format == "HHMM")
			{
				if (strVal.Length == 2)
					return Convert.ToDecimal(strVal[0]) * 60 + Convert.ToDecimal(strVal[1]);
			}
			else if (format == "HHMMSS")
			{
				if (strVal.Length == 3)
					return Convert.ToDecimal(strVal[0]) * 60 * 60 + Convert.ToDecimal(strVal[1]) * 60 + Convert.ToDecimal(strVal[2]);
			}
			return value;
		}

		#endregion
	}
}
