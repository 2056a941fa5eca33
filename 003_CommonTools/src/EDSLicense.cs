using System;
using System.IO;
using System.Xml.Serialization;

namespace CommonTools
{
    /// <summary>
    /// What a licence covers: the request frmRegistration builds and the inner part of a licence file.
    /// </summary>
    [Serializable]
    public class EDSLicense
    {
        public string MachineName { get; set; }
        public string Domain { get; set; }
        public string Application { get; set; }
        public string Version { get; set; }
        public bool PerComputer { get; set; }
        public bool PerDatabase { get; set; }
    }

    /// <summary>
    /// A licence file after decryption: the licence, the Base64 SHA1 hash of it, the signature of that
    /// hash and the RSA public key (XML) it was signed with.
    /// </summary>
    [Serializable]
    public class EDSLicenseContainer
    {
        public EDSLicense License { get; set; }
        public string Hash { get; set; }
        public string Signature { get; set; }
        public string PublicKey { get; set; }

        /// <summary>
        /// Reads and checks a licence file; null unless it is signed with the assembly's own key.
        /// </summary>
        public static EDSLicenseContainer FromStream(Stream fileStream)
        {
            return LicenseHelper.FromStream(fileStream);
        }
    }
}
