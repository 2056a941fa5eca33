/*
 * Wraps and unwraps message frames with a CtrCipher built over the block cipher. EncryptFrame puts
 * a new 8-byte IV, filled by SysTools.FillRandom, ahead of the output. DecryptFrame reads that IV
 * back from the start of the frame. Both sides build the same starting value, the IV followed by
 * the serial number, so they must use the same serial number. A null cipher or null serial number
 * returns the data unchanged.
 */
using System;
using Ace.Utilities;

namespace Ace.Ats
{
    internal static class RpcCryptUtilities
    {
        private const int InitializationVectorLength = 8;

        internal static IBlockCipher CreateCipher(byte[] key)
        {
            // Only key lengths of 16, 24 or 32 bytes are accepted; any other length throws.
            switch (key.Length)
            {
                case 16:
                case 24:
                case 32:
                    return new AesCipher(key);
                default:
                    throw new ArgumentException();
            }
        }

        internal static byte[] EncryptFrame(
            IBlockCipher cipher, byte[] serialNumber, byte[] data)
        {
            if (cipher == null || serialNumber == null)
                return data;

            var iv = new byte[InitializationVectorLength];
            SysTools.FillRandom(iv);

            // Example: 20 data bytes give a 28-byte frame, with the IV in bytes 0 to 7.
            var result = new byte[data.Length + InitializationVectorLength];
            Buffer.BlockCopy(iv, 0, result, 0, InitializationVectorLength);

            CreateFrameCipher(cipher, serialNumber, iv)
                .Encrypt(data.Length, data, 0, result, InitializationVectorLength);

            return result;
        }

        internal static byte[] DecryptFrame(
            IBlockCipher cipher, byte[] serialNumber, byte[] data)
        {
            if (cipher == null || serialNumber == null)
                return data;

            // A frame of 8 bytes or fewer holds no payload, so null is returned.
            if (data.Length <= InitializationVectorLength)
                return null;

            var result = new byte[data.Length - InitializationVectorLength];
            // Passing the whole frame as the IV works because CreateFrameCipher copies only its
            // first 8 bytes.
            CreateFrameCipher(cipher, serialNumber, data)
                .Decrypt(result.Length, data, InitializationVectorLength, result, 0);

            return result;
        }

        private static ICipher CreateFrameCipher(
            IBlockCipher cipher, byte[] serialNumber, byte[] iv)
        {
            // Example: an 8-byte serial number gives a 16-byte starting value, with the IV first
            // and the serial number after it.
            var ciphersIv = new byte[InitializationVectorLength + serialNumber.Length];
            Buffer.BlockCopy(
                iv, 0, ciphersIv, 0,
                Math.Min(InitializationVectorLength, iv.Length));

            Buffer.BlockCopy(
                serialNumber, 0, ciphersIv, InitializationVectorLength,
                serialNumber.Length);

            return new CtrCipher(cipher, ciphersIv);
        }
    }
}
