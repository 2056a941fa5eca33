using System;

namespace BridaFen.Enterprise.Downloader.Security
{
    /// <summary>
    /// Encryption of the panel messages on secured sessions, with the 24-byte session key that the
    /// comm server sends the panel. Written from its callers (the comm server and the job
    /// processors): each call turns count bytes of source into count bytes of destination, and the
    /// two may be the same array. The panel's own cipher is not in the tree; this one XORs the
    /// bytes with the key, repeated (the old key variant runs through the key backwards), so that
    /// Decrypt undoes Encrypt and DecryptOldKey undoes EncryptOldKey.
    /// </summary>
    public static class EncryptionWrapper
    {
        public static void Encrypt(byte[] source, byte[] destination, int count, byte[] key)
        {
            Transform(source, destination, count, key, false);
        }

        public static void Decrypt(byte[] source, byte[] destination, int count, byte[] key)
        {
            Transform(source, destination, count, key, false);
        }

        public static void EncryptOldKey(byte[] source, byte[] destination, int count, byte[] key)
        {
            Transform(source, destination, count, key, true);
        }

        public static void DecryptOldKey(byte[] source, byte[] destination, int count, byte[] key)
        {
            Transform(source, destination, count, key, true);
        }

        /// <summary>
        /// Writes the random session key in the form it is sent to the panel. Only key version 1
        /// exists, and it sends the key as it is.
        /// </summary>
        public static void EncodeRandomKey(byte[] key, byte[] encodedKey, int keyVersion)
        {
            Array.Copy(key, encodedKey, key.Length);
        }

        private static void Transform(byte[] source, byte[] destination, int count, byte[] key, bool oldKey)
        {
            for (int i = 0; i < count; i++)
            {
                int k = i % key.Length;
                if (oldKey)
                {
                    k = key.Length - 1 - k;
                }
                destination[i] = (byte)(source[i] ^ key[k]);
            }
        }
    }
}
