/*
 * A custom formatter that changes the case of a value when given the format "Upper", "Lower" or
 * "Title". GetFormat returns this instance only when asked for ICustomFormatter, which is how
 * string.Format reaches Format.
 */
using System;
using System.Globalization;

namespace PanelDefinition2
{
	public class CharacterCasingFormatProvider : IFormatProvider, ICustomFormatter
	{
		public object GetFormat(Type formatType)
		{
			if (typeof(ICustomFormatter).Equals(formatType)) return this;
			return null;
		}
		
		#region ICustomFormatter Members

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			if (arg == null) return null;
			if (format == "Upper") return arg.ToString().ToUpper();
			if (format == "Lower") return arg.ToString().ToLower();
			// Upper, lower and title casing all use the current culture. ToTitleCase leaves
			// all-capital words such as "ABC" unchanged. Any other format, or none, gives plain
			// ToString.
			if (format == "Title") return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(arg.ToString());

			return arg.ToString();
		}


		/// <summary>
		/// Applies the same casing rules as Format, and null gives null.
		/// </summary>
		public string Parse(string format, object value)
		{
			if (value == null) return null;

			switch (format)
			{
				case "Upper":
					return value.ToString().ToUpper();
				case "Lower":
					return value.ToString().ToLower();
				case "Title":
					return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value.ToString());
			}
			return value.ToString();
		}

		#endregion
	}
}
