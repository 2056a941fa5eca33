using System;

namespace CommonTools
{
    /// <summary>
    /// CRC-16 (polynomial 0x8005 reflected as 0xA001, initial value 0).
    /// </summary>
    public static class Crc16
    {
        public static ushort Calculate(byte[] data)
        {
            ushort crc = 0;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    if ((crc & 1) != 0)
                        crc = (ushort)((crc >> 1) ^ 0xA001);
                    else
                        crc >>= 1;
                }
            }
            return crc;
        }
    }
}
