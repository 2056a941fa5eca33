using System;
using System.Globalization;

using Ace.Utilities;

namespace Ace.Messages
{
	/// <summary>
	/// Represents the BCD type.
	/// </summary>
	internal abstract class EnumBcdType
	{
		/// <summary>
		/// Natural bcd.
		/// </summary>
		private static readonly EnumBcdType natural = new Natural();

		/// <summary>
		/// Phone bcd.
		/// </summary>
		private static readonly EnumBcdType phone = new Phone();

		/// <summary>
		/// Hex bcd.
		/// </summary>
		private static readonly EnumBcdType hex = new Hex();

		/// <summary>
		/// Phone2 bcd.
		/// </summary>
		private static readonly EnumBcdType phone2 = new Phone2();

		/// <summary>
		/// ContactId bcd.
		/// </summary>
		private static readonly EnumBcdType contactId = new ContactId();

		/// <summary>
		/// The native value.
		/// </summary>
		private readonly int type;

		/// <summary>
		/// The regular expression pattern used by strings.
		/// </summary>
		private readonly string pattern;

		/// <summary>
		/// Create a bcd type.
		/// </summary>
		/// <param name="type">The native value.</param>
		/// <param name="pattern">The regular expression pattern used by strings.</param>
		private EnumBcdType(int type, string pattern)
		{
			// Each kind maps characters to 4-bit digit values 0 to 15. The type is the value
			// stored in the description and must differ between kinds, since ValueOf returns the
			// first match.
			this.type = type;
			this.pattern = pattern;
		}

		/// <summary>
		/// Decode a digit.
		/// </summary>
		/// <param name="digit">The encoded digit.</param>
		/// <returns>The character representation of the digit.</returns>
		internal abstract char Decode(int digit);

		/// <summary>
		/// Encode a digit.
		/// </summary>
		/// <param name="digit">The character representation of the digit.</param>
		/// <returns>The encoded digit.</returns>
		internal abstract int Encode(char digit);

		/// <summary>
		/// Gets the regular expression pattern used by strings.
		/// </summary>
		internal string Pattern
		{
			get
			{
				return pattern;
			}
		}

		/// <summary>
		/// Gets the value of the given native value.
		/// </summary>
		/// <param name="type">The native value.</param>
		/// <returns>The value of the given element.</returns>
		internal static EnumBcdType ValueOf(int type)
		{
			// Native values are 0 natural, 1 phone, 2 hex, 3 phone2 and 4 contactId. Any other
			// value in the description is rejected.
			if (type == natural.type)
				return natural;
			if (type == phone.type)
				return phone;
			if (type == hex.type)
				return hex;
			if (type == phone2.type)
				return phone2;
			if (type == contactId.type)
				return contactId;
			throw new InternalErrorException(9569807);
		}

		/// <summary>
		/// Representation of the natural bcd.
		/// </summary>
		private sealed class Natural : EnumBcdType
		{
			/// <summary>
			/// Create a natural bcd.
			/// </summary>
			internal Natural()
				: base(0, "^[0-9]*$")
			{
			}

			internal override char Decode(int digit)
			{
				return IntegerTools.CharacterForDigit(digit, 10);
			}

			/// <summary>
			/// PropBcd.SetValue reports a result of -1 as an invalid character and rejects any
			/// other result outside 0 to 15.
			/// </summary>
			internal override int Encode(char digit)
			{
				return IntegerTools.CharacterDigit(digit, 10);
			}
		}

		/// <summary>
		/// Representation of the phone bcd.
		/// </summary>
		private sealed class Phone : EnumBcdType
		{
			/// <summary>
			/// Create a phone bcd.
			/// </summary>
			internal Phone()
				: base(1, "^[0-9pPtT]*$")
			{
			}

			/// <summary>
			/// Phone uses the digit values 10 and 11 for 'P' and 'T'.
			/// </summary>
			internal override char Decode(int digit)
			{
				if (digit == 10)
					return 'P';
				if (digit == 11)
					return 'T';
				return IntegerTools.CharacterForDigit(digit, 10);
			}

			/// <summary>
			/// Lower-case 'p' and 't' are accepted, but Decode always yields upper case, so the
			/// case of the text does not round-trip.
			/// </summary>
			internal override int Encode(char digit)
			{
				switch (digit)
				{
					case 'P':
					case 'p':
						return 10;
					case 'T':
					case 't':
						return 11;
					default:
						return IntegerTools.CharacterDigit(digit, 10);
				}
			}
		}

		/// <summary>
		/// Representation of the hex bcd.
		/// </summary>
		private sealed class Hex : EnumBcdType
		{
			/// <summary>
			/// Create a hex bcd.
			/// </summary>
			internal Hex()
				: base(2, "^[0-9a-fA-F]*$")
			{
			}

			/// <summary>
			/// Decoding always yields upper case, however the digit was written.
			/// </summary>
			internal override char Decode(int digit)
			{
				return Char.ToUpper(
					IntegerTools.CharacterForDigit(digit, 16),
					CultureInfo.InvariantCulture);
			}

			internal override int Encode(char digit)
			{
				return IntegerTools.CharacterDigit(digit, 16);
			}
		}

		/// <summary>
		/// Representation of the phone2 bcd.
		/// </summary>
		private sealed class Phone2 : EnumBcdType
		{
			/// <summary>
			/// Create a phone2 bcd.
			/// </summary>
			internal Phone2()
				: base(3, "^[0-9pPtT\\*]*$")
			{
			}

			/// <summary>
			/// Same as Phone, plus the value 12 for '*'.
			/// </summary>
			internal override char Decode(int digit)
			{
				if (digit == 10)
					return 'P';
				if (digit == 11)
					return 'T';
				if (digit == 12)
					return '*';
				return IntegerTools.CharacterForDigit(digit, 10);
			}

			internal override int Encode(char digit)
			{
				switch (digit)
				{
					case 'P':
					case 'p':
						return 10;
					case 'T':
					case 't':
						return 11;
					case '*':
						return 12;
					default:
						return IntegerTools.CharacterDigit(digit, 10);
				}
			}
		}

		/// <summary>
		/// Representation of the contactId bcd.
		/// </summary>
		private sealed class ContactId : EnumBcdType
		{
			/// <summary>
			/// Create a contactId bcd.
			/// </summary>
			internal ContactId()
				: base(4, "^[0-9]*$")
			{
			}

			/// <summary>
			/// A stored 0 decodes to '\0', which PropBcd.GetStatus reports as invalid within the
			/// counted digits. The character '0' is therefore stored as 10.
			/// </summary>
			internal override char Decode(int digit)
			{
				switch (digit)
				{
					case 0:
						return '\0';
					case 10:
						return '0';
					default:
						return IntegerTools.CharacterForDigit(digit, 10);
				}
			}

			internal override int Encode(char digit)
			{
				// Example: "105" encodes to the digit values 1, 10, 5.
				switch (digit)
				{
					case '0':
						return 10;
					default:
						return IntegerTools.CharacterDigit(digit, 10);
				}
			}
		}
	}
}
