using System;

namespace CommonTools
{
    /// <summary>
    /// Values as bytes, most significant byte first.
    /// </summary>
    public static class BigEndian
    {
        public static byte[] GetBytes(short value)
        {
            return new byte[] { (byte)(value >> 8), (byte)value };
        }
    }
}
