using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Ace.Messages
{
	/// <summary>
	/// Base of the text properties. The text is held as bytes in the factory's encoding; the type
	/// definition names the pattern the text must match (0 for none, 1 for the built-in
	/// upper-case and digits pattern).
	/// </summary>
	internal abstract class PropText : Prop
	{
		/// <summary>
		/// The id of the pattern, 0 if the text is not restricted.
		/// </summary>
		private readonly int patternId;

		protected internal PropText(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type)
			: base(driver, decoder)
		{
			patternId = type.ReadInt();
		}

		/// <summary>
		/// Write the given bytes into the property after the layout's own checks.
		/// </summary>
		protected internal abstract void SetData(ClassicReader reader, int index, byte[] value);

		/// <summary>
		/// The size is "min:max", or a single number when both are the same.
		/// </summary>
		internal void Info(Attributes result, int minimum, int maximum)
		{
			result.SetType("text");
			if (patternId != 0)
				result.SetPattern(Driver.GetRegex(patternId).ToString());
			result.SetNullable("false");
			result.SetSize(minimum == maximum
				? Convert.ToString(maximum, CultureInfo.InvariantCulture)
				: String.Format(CultureInfo.InvariantCulture, "{0}:{1}", minimum, maximum));
		}

		/// <summary>
		/// Only strings and raw bytes are accepted; a string is encoded with the factory's encoding.
		/// </summary>
		internal override void SetValue(ClassicReader reader, int index, Object value)
		{
			byte[] bytes = value as byte[];
			if (bytes == null)
			{
				String text = value as String;
				if (text == null)
					throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
				bytes = Factory.Encoding.GetBytes(text);
			}
			SetData(reader, index, bytes);
		}

		/// <summary>
		/// Text is valid when it matches the pattern, or always when there is none.
		/// </summary>
		protected internal PropertyStatus Status(byte[] bytes)
		{
			if (patternId == 0)
				return PropertyStatus.Valid;
			return Driver.GetRegex(patternId).IsMatch(Factory.Encoding.GetString(bytes))
				? PropertyStatus.Valid
				: PropertyStatus.Invalid;
		}

		protected internal Object GetTextValueByAux(byte[] bytes, Object aux)
		{
			if (aux == null || aux == typeof(String))
				return Factory.Encoding.GetString(bytes);
			if (aux == typeof(byte[]))
				return bytes;
			throw new ArgumentException(Resources.TheValueIsNotSupported, "aux");
		}
	}
}
