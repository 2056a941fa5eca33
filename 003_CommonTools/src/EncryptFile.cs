using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace CommonTools
{
    /// <summary>
    /// Password-based stream encryption (Rijndael, key and IV derived from the password).
    /// </summary>
    public class EncryptFile
    {
        private static readonly byte[] Salt = new byte[] { 0x45, 0x44, 0x53, 0x4c, 0x69, 0x63, 0x65, 0x6e, 0x73, 0x65, 0x53, 0x61, 0x6c, 0x74 };

        /// <summary>
        /// The shipped encrypted database password is not part of this source; it stays empty, so
        /// GetDecryptedText gives an empty password.
        /// </summary>
        public static readonly string EncryptedDbPassword = string.Empty;

        private const string DB_PASSWORD_KEY = "<DB_PASSWORD_KEY>";

        private static Rijndael CreateAlgorithm(string password)
        {
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(password, Salt);
            Rijndael alg = Rijndael.Create();
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);
            return alg;
        }

        public static void Encrypt(Stream input, Stream output, string password)
        {
            using (Rijndael alg = CreateAlgorithm(password))
            {
                CryptoStream cs = new CryptoStream(output, alg.CreateEncryptor(), CryptoStreamMode.Write);
                input.CopyTo(cs);
                cs.FlushFinalBlock();
            }
        }

        /// <summary>
        /// Throws CryptographicException when the input was not encrypted with this password.
        /// </summary>
        public static void Decrypt(Stream input, Stream output, string password)
        {
            using (Rijndael alg = CreateAlgorithm(password))
            {
                MemoryStream plain = new MemoryStream();
                using (CryptoStream cs = new CryptoStream(input, alg.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    cs.CopyTo(plain);
                }
                plain.WriteTo(output);
            }
        }

        /// <summary>
        /// Decrypts Base64 text made by the counterpart of this method; empty text gives an empty string.
        /// </summary>
        public static string GetDecryptedText(string encryptedText)
        {
            if (string.IsNullOrEmpty(encryptedText))
                return string.Empty;
            MemoryStream output = new MemoryStream();
            Decrypt(new MemoryStream(Convert.FromBase64String(encryptedText)), output, DB_PASSWORD_KEY);
            return Encoding.UTF8.GetString(output.ToArray());
        }
    }
}
