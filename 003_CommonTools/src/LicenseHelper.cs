/*
 * Loads a license from a stream and accepts it only if it passes a chain of checks. The text is
 * decrypted, first as Base64 and then as raw bytes, and the XML is deserialized into an
 * EDSLicenseContainer. The License part is re-serialized and its SHA1 hash compared with the
 * stored Hash. The key embedded in the license is then matched by modulus against the executing
 * assembly's strong-name key, and the Signature is verified against the Hash with that key.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace CommonTools
{
    class LicenseHelper
    {
        /// <summary>
        /// Returns the container when every check passes and null when one fails. A failure in the
        /// raw-bytes decrypt or in deserialization is not caught here and reaches the caller.
        /// </summary>
        public static EDSLicenseContainer FromStream(Stream fileStream)
        {
            MemoryStream decryptedStream = new MemoryStream();
            using (StreamReader sr = new StreamReader(fileStream))
            {
                string base64 = sr.ReadToEnd();
                try
                {
                    // Any exception from Base64 decoding or from decryption sends control to the
                    // raw-bytes retry below, and an exception from that retry is not caught.
                    EncryptFile.Decrypt(new MemoryStream(Convert.FromBase64String(base64)), decryptedStream, "<LICENSE_FILE_PASSWORD>");
                }
                catch (Exception)
                {
                    //Older versions use license files that are not Base64 encoded.
                    sr.BaseStream.Seek(0, SeekOrigin.Begin);
                    EncryptFile.Decrypt(sr.BaseStream, decryptedStream, "<LICENSE_FILE_PASSWORD>");
                }
                // Closing the reader also closes fileStream, so the caller cannot reuse its stream
                // after this call.
                sr.Close();

                decryptedStream.Seek(0, SeekOrigin.Begin);
                EDSLicenseContainer license = Deserialize<EDSLicenseContainer>(decryptedStream, null);

                //Get the full public key for the base signed assembly
                byte[] fullPublicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();

                // The assembly key starts with a 12-byte strong-name header, and removing it
                // leaves the CSP key blob that ImportCspBlob takes below. Keys of 12 bytes or
                // fewer are kept unchanged.
                if (fullPublicKey != null && fullPublicKey.Length > 12)
                {
                    fullPublicKey = new byte[fullPublicKey.Length - 12];
                    Buffer.BlockCopy(Assembly.GetExecutingAssembly().GetName().GetPublicKey(), 12, fullPublicKey, 0, fullPublicKey.Length);
                }
                try
                {
                    // An empty key, as from an unsigned assembly, skips every check and ends in
                    // the null return at the bottom.
                    if (fullPublicKey != null && fullPublicKey.Length > 0)
                    {
                        decryptedStream = new MemoryStream();
                        // The hash is taken over a fresh serialization of License, so the
                        // serializer output must match, byte for byte, what was hashed when the
                        // license was made.
                        Serialize(decryptedStream, license.License, null);

                        if (Convert.ToBase64String(HashAlgorithm.Create("SHA1").ComputeHash(decryptedStream.ToArray())) == license.Hash)
                        {
                            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();

                            provider.FromXmlString(license.PublicKey.ToString());
                            //THIS CALL IS NEEDED TO INITIALIZE THE MODULE COMPONENT FOR THE NEXT CALL (export mod size 64)!!!
                            provider.ExportCspBlob(false);
                            byte[] mod = provider.ExportParameters(false).Modulus;

                            // This replaces the license key in the provider with the assembly key.
                            // The signature is checked only when both moduli match, and then with
                            // the assembly key.
                            provider.ImportCspBlob(fullPublicKey);
                            if (CompareByteArray(provider.ExportParameters(false).Modulus, mod))
                            {
                                //If the public key is valid, try to verify the signature
                                RSAPKCS1SignatureDeformatter def = new RSAPKCS1SignatureDeformatter(provider);
                                def.SetHashAlgorithm("SHA1");
                                // The signature covers the stored hash bytes, and that hash
                                // already equals the recomputed one, so a valid signature binds
                                // the serialized License to the key.
                                if (def.VerifySignature(Convert.FromBase64String(license.Hash), Convert.FromBase64String(license.Signature)))
                                {
                                    return license;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception while checking, such as malformed key XML or Base64, counts as
                    // a failed license.
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// A null or empty rootAttribute uses the root name mapped on T, and any other value names
        /// the expected root element. Both callers here pass null.
        /// </summary>
        private static T Deserialize<T>(System.IO.Stream stream, string rootAttribute)
        {
            XmlSerializer xs = null;
            if (string.IsNullOrEmpty(rootAttribute))
            {
                xs = new XmlSerializer(typeof(T));
            }
            else
            {
                xs = new XmlSerializer(typeof(T), new XmlRootAttribute(rootAttribute));
            }
            return (T)xs.Deserialize(stream);
        }
        private static void Serialize(System.IO.Stream stream, object o, string rootAttribute)
        {
            XmlSerializer xs = null;
            if (string.IsNullOrEmpty(rootAttribute))
            {
                xs = new XmlSerializer(o.GetType());
            }
            else
            {
                xs = new XmlSerializer(o.GetType(), new XmlRootAttribute(rootAttribute));
            }
            XmlSerializerNamespaces xns = new XmlSerializerNamespaces();
            // Registering only the empty prefix keeps the default xsi and xsd declarations out of
            // the output, which changes the bytes hashed in FromStream.
            xns.Add("", "");
            xs.Serialize(stream, o, xns);
        }

        /// <summary>
        /// Null on either side or differing lengths give false. Otherwise bytes are compared in
        /// order, and the first mismatch gives false.
        /// </summary>
        private static bool CompareByteArray(byte[] buffer1, byte[] buffer2)
        {
            if (buffer1 == null || buffer2 == null)
                return false;
            if (buffer1.Length != buffer2.Length)
                return false;
            for (int a = 0; a < buffer1.Length && a < buffer2.Length; a++)
                if (buffer1[a] != buffer2[a])
                    return false;
            return true;
        }
    }
}
