using System;
using System.Text;

namespace CommonTools
{
    /// <summary>
    /// Encoding between bytes and hex text, two upper-case digits per byte: GetBytes("AFAF") gives
    /// AF AF and GetString gives the digits back.
    /// </summary>
    public class HexEncoding : Encoding
    {
        public static readonly HexEncoding HEX = new HexEncoding();

        private const string DIGITS = "0123456789ABCDEF";

        public override int GetByteCount(char[] chars, int index, int count)
        {
            return count / 2;
        }

        /// <summary>
        /// An odd trailing digit is ignored. Throws FormatException on a character that is not a hex digit.
        /// </summary>
        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            int count = charCount / 2;
            for (int i = 0; i < count; i++)
            {
                bytes[byteIndex + i] = (byte)((HexValue(chars[charIndex + 2 * i]) << 4) | HexValue(chars[charIndex + 2 * i + 1]));
            }
            return count;
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            return count * 2;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            for (int i = 0; i < byteCount; i++)
            {
                byte b = bytes[byteIndex + i];
                chars[charIndex + 2 * i] = DIGITS[b >> 4];
                chars[charIndex + 2 * i + 1] = DIGITS[b & 0x0F];
            }
            return byteCount * 2;
        }

        public override int GetMaxByteCount(int charCount)
        {
            return charCount / 2;
        }

        public override int GetMaxCharCount(int byteCount)
        {
            return byteCount * 2;
        }

        private static int HexValue(char c)
        {
            int value = DIGITS.IndexOf(char.ToUpperInvariant(c));
            if (value < 0)
                throw new FormatException(string.Format("'{0}' is not a hex digit.", c));
            return value;
        }
    }
}
