/*
 * Encrypts and decrypts frames by running a counter-mode cipher over an AES block cipher. Each
 * encrypted frame starts with 8 random bytes, which are joined with the serial number to seed the
 * counter cipher for that frame. Without a cipher or serial number, frames pass through unchanged.
 */
namespace Ace.CA {
    using System;
    using System.Linq;

    using Ace.Utilities;

    internal static class RpcCryptUtilities {
        /// <summary>
        /// Only 16, 24 or 32 byte keys are accepted; any other length throws.
        /// </summary>
        internal static IBlockCipher CreateCipher(byte[] key) {
            switch (key.Length) {
                case 128 / 8:
                case 192 / 8:
                case 256 / 8:
                    return new AesCipher(key);
                default:
                    throw new ArgumentException();
            }
        }

        private const int InitializationVectorLength = 8;

        internal static byte[] EncryptFrame(IBlockCipher cipher, byte[] serialNumber, byte[] data) {
            if (cipher == null || serialNumber == null) return data;

            var iv = new byte[InitializationVectorLength];
            SysTools.FillRandom(iv);

            var output = new byte[data.Length + InitializationVectorLength];
            Buffer.BlockCopy(iv, 0, output, 0, InitializationVectorLength);
            CreateFrameCipher(cipher, serialNumber, iv).Encrypt(data.Length, data, 0, output, InitializationVectorLength);
            return output;
        }

        internal static byte[] DecryptFrame(IBlockCipher cipher, byte[] serialNumber, byte[] data) {
            if (cipher == null || serialNumber == null) return data;
            // A frame of 8 bytes or fewer holds no payload, so null is returned.
            if (data.Length <= InitializationVectorLength) return null;

            var output = new byte[data.Length - InitializationVectorLength];
            // The whole frame is passed as the prefix, but only its first 8 bytes are copied.
            CreateFrameCipher(cipher, serialNumber, data).Decrypt(output.Length, data, InitializationVectorLength, output, 0);
            return output;
        }

        private static ICipher CreateFrameCipher(IBlockCipher cipher, byte[] serialNumber, byte[] iv) {
            // The layout is prefix then serial; for example, a 4-byte serial gives a 12-byte seed.
            var key = new byte[InitializationVectorLength + serialNumber.Length];
            Buffer.BlockCopy(iv, 0, key, 0, Math.Min(InitializationVectorLength, iv.Length));
            Buffer.BlockCopy(serialNumber, 0, key, InitializationVectorLength, serialNumber.Length);

            return new CtrCipher(cipher, key);
        }
    }
}
