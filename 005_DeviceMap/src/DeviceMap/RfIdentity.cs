using System;
using System.Text;

namespace DeviceMap
{
    /// <summary>
    /// A wireless device's transmitter ID as the map stores it: hex text of its three bytes, most
    /// significant first.
    /// </summary>
    public static class TxID
    {
        public static byte[] GetBytes(string text)
        {
            return HexText.GetBytes(text, 3);
        }

        public static string ToString(byte[] bytes)
        {
            return HexText.GetString(bytes);
        }
    }

    /// <summary>
    /// A wireless device's encryption key as the map stores it: hex text of its five bytes. Text that
    /// isn't five bytes of hex gives an empty array.
    /// </summary>
    public static class RfEncKey
    {
        public static byte[] GetBytes(string text)
        {
            byte[] bytes = HexText.GetBytes(text, 0);
            return bytes.Length == 5 ? bytes : new byte[0];
        }

        public static string GetString(byte[] bytes)
        {
            return HexText.GetString(bytes);
        }
    }

    internal static class HexText
    {
        /// <summary>Hex text to bytes, left-padded with zero bytes to minLength; unparsable text gives zeros.</summary>
        internal static byte[] GetBytes(string text, int minLength)
        {
            text = (text ?? "").Trim();
            if (text.Length % 2 == 1) text = "0" + text;
            byte[] bytes = new byte[text.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                if (!byte.TryParse(text.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out bytes[i]))
                    return new byte[minLength];
            }
            if (bytes.Length >= minLength) return bytes;
            byte[] padded = new byte[minLength];
            Array.Copy(bytes, 0, padded, minLength - bytes.Length, bytes.Length);
            return padded;
        }

        internal static string GetString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes ?? new byte[0]) sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
    }
}
