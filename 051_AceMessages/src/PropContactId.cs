/*
 * Exposes an integer property as a fixed-length digit string stored four bits per digit. MapDigits
 * turns the field width into a digit count that sizes status checks, reads and info. GetValue
 * unpacks nibbles into a char buffer through ConvertNativeValue, and ConvertToNativeValue packs
 * text back through ParseContactId.
 */
using System;
using System.Globalization;
namespace Ace.Messages
{
    internal sealed class PropContactId : PropIntBase
    {
        internal PropContactId(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type)
            : base(driver, decoder, type) { }
        internal override void Info(Attributes result, ClassicReader data)
        {
            // Size is the digit count, not the bit width, so a 16-bit field reports 4.
            result.SetSize(MapDigits(data).ToString("G", CultureInfo.InvariantCulture));
            result.SetType("text");
            result.SetPattern("^[0-9]*$");
            Info(result);
        }
        internal override PropertyStatus GetStatus(ClassicReader reader, int index)
        {
            // MapDigits works on a clone, leaving reader itself for GetLongValue; -1 means the
            // width is unavailable.
            int digits = MapDigits(reader.Clone());
            if (digits == -1)
            {
                return PropertyStatus.NoData;
            }
            Int64 value = GetLongValue(reader, index);
            // A null marker counts as ready without its digits being checked.
            if (IsNullValue(value))
            {
                return PropertyStatus.Ready;
            }
            // Decoding into a scratch buffer is the validity test, so any nibble the BCD table
            // cannot decode makes the value Invalid.
            return ConvertNativeValue(value, new char[digits])
                ? PropertyStatus.Ready
                : PropertyStatus.Invalid;
        }
        internal override object GetValue(ClassicReader reader, int index, object aux)
        {
            int digits = MapDigits(reader.Clone());
            if (digits == -1)
            {
                // Unlike GetStatus, a missing width is an internal error here, because the buffer
                // cannot be sized without it.
                throw new Utilities.InternalErrorException(0xC70252);
            }
            Int64 value = GetLongValue(reader, index);
            if (IsNullValue(value))
            {
                return null;
            }
            var buffer = new char[digits];
            if (ConvertNativeValue(value, buffer) == false)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture,
                    Resources.ThePropertyValueIsInvalid, value));
            }
            // aux picks the result type: char[] returns the buffer itself, null or string a new
            // string, and anything else is rejected.
            if (aux == typeof(char[]))
            {
                return buffer;
            }
            if (aux == null || aux == typeof(string))
            {
                return new string(buffer);
            }
            throw new ArgumentException(Resources.TheValueIsNotSupported, "aux");
        }
        protected internal override Int64 ConvertToNativeValue(int bits, object value)
        {
            // Each digit takes a whole nibble, so the width must be a multiple of 4; 16 bits means
            // 4 digits.
            if ((bits % 4) != 0)
            {
                throw new Utilities.InternalErrorException(0xA41600);
            }
            try
            {
                var array = value as char[];
                if (array != null)
                {
                    return ParseContactId(new string(array), bits / 4);
                }
                var str = value as string;
                if (str != null)
                {
                    return ParseContactId(str, bits / 4);
                }
            }
            catch (ArgumentException)
            {
                // Length and digit errors from ParseContactId reach callers as out-of-range errors
                // on value.
                throw new ArgumentOutOfRangeException("value", value, Resources.TheValueIsOutOfRange);
            }
            throw new ArgumentException(Resources.TheValueIsNotSupported);
        }
        private static Boolean ConvertNativeValue(Int64 value, char[] buffer)
        {
            EnumBcdType bcd = EnumBcdType.ValueOf(4);
            // Fills from the last slot backwards, taking the lowest nibble each time, so the
            // lowest nibble becomes the last character.
            for (int i = buffer.Length - 1; i >= 0; i--)
            {
                char digit = bcd.Decode((Int32)(value & 0xf));
                // A zero char from Decode marks a nibble with no digit, and conversion stops as
                // failed.
                if (digit == 0)
                {
                    return false;
                }
                buffer[i] = digit;
                value >>= 4;
            }
            return true;
        }
        private static Int64 ParseContactId(String value, Int32 digits)
        {
            // The length must match exactly; with 4 digits, a 3- or 5-character string is
            // rejected, not padded.
            if (value.Length != digits)
            {
                throw new ArgumentException(Resources.TheValueIsOutOfRange, "value");
            }
            Int64 number = 0;
            EnumBcdType bcd = EnumBcdType.ValueOf(4);
            for (Int32 i = 0; i < digits; i++)
            {
                // Shifting before adding puts the first character in the highest nibble, matching
                // the order ConvertNativeValue reads.
                number <<= 4;
                Int32 digit = bcd.Encode(value[i]);
                if (-1 == digit)
                {
                    throw new ArgumentException(Resources.TheValueIsOutOfRange, "value");
                }
                else
                {
                    number += digit;
                }
            }
            return number;
        }
        private Int32 MapDigits(ClassicReader data)
        {
            int width = MapLong(data);
            if (width == -1)
            {
                return -1;
            }
            // The width must be 1 to 64 bits and a multiple of 4, so at most 16 digits fit; 12
            // gives 3, while 10 fails.
            if ((width < 1) || (width > 64) || ((width % 4) != 0))
            {
                throw new Utilities.InternalErrorException(0x920A01);
            }
            return width / 4;
        }
    }
}
