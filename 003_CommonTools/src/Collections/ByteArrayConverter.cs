/*
 * Converts between byte sequences and uppercase hex text, two digits per byte with the high nybble
 * first. ToHexString walks an IByteArray and emits digits through AddHexDigit until it meets a
 * chosen stop nybble. FromHexString refills a caller-supplied IByteArray from pairs of characters.
 */
using System;
using System.Text;

namespace CommonTools.Collections
{
    public class ByteArrayConverter
    {
        #region ByteArrayConverter Construction

        public ByteArrayConverter()
        {
        }

        #endregion

        /// <summary>
        /// Output stops at the first nybble equal to terminatingNybble, even in the middle of a
        /// byte: bytes 0x12 0xF3 with terminator 0xF give "12". A terminator of 16 or more throws
        /// ArgumentOutOfRangeException, so output ends only at a matching nybble or at the end of
        /// bytes.
        /// </summary>
        public String ToHexString( IByteArray bytes, byte terminatingNybble )
        {
            if (terminatingNybble > 15)
            {
                throw new ArgumentOutOfRangeException("terminatingNybble", terminatingNybble, "hex digits must be < F");
            }

            StringBuilder sb = new StringBuilder();

            byte dat = 0;
            byte dat_hi = 0;

            foreach (byte dat_all in bytes)
            {
                dat = (byte)(dat_all & 0x0F);
                dat_hi = (byte)((dat_all & 0xF0) >> 4);

                if (!AddHexDigit(sb, dat_hi, terminatingNybble))
                {
                    break;
                }

                if (!AddHexDigit(sb, dat, terminatingNybble))
                {
                    break;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns false instead of appending when the digit equals the terminator, and ToHexString
        /// takes that as its signal to stop.
        /// </summary>
        protected bool AddHexDigit(StringBuilder sb, byte digit, byte terminatingDigit)
        {
            if (digit > 15)
            {
                throw new ArgumentOutOfRangeException("digit", digit, "hex digits must be < F");
            }

            if (digit != terminatingDigit)
            {
                sb.Append(digit.ToString("X"));
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clears bytes first, so its previous content is lost, and returns the same instance.
        /// Halving the length drops an odd final character. A non-hex character makes
        /// Convert.ToByte throw a FormatException.
        /// </summary>
        public IByteArray FromHexString( IByteArray bytes, String hexString )
        {
            bytes.Clear();
            int nLen = hexString.Length / 2;
            for (int i = 0; i < nLen; i++)
            {
                bytes.Add(0);
                // Each character is read as one hex digit, so "12" gives 0x12 and "AB" gives 0xAB.
                bytes[i] |= (byte)(Convert.ToByte(hexString.Substring(i * 2, 1), 16) << 4);
                bytes[i] |= (byte)(Convert.ToByte(hexString.Substring(i * 2 + 1, 1), 16));
            }
            return bytes;
        }
    }
}
