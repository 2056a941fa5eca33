using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using CommonTools;
using CommonTools.Collections;
using CommonTools.DataTypes;
using Xunit;

namespace Enterprise.Tests
{
    public class CommonToolsTests
    {
        [Fact]
        public void ByteArrayBitOperations()
        {
            CByteArray a = new CByteArray(new byte[] { 0x00, 0x00 });
            a.SetBit(9, true);
            a.SetBitRange(0, 4, true);
            Assert.True(a.GetBit(9));
            Assert.Equal("[0F][02]", a.ToString());
            // Index 0 is the least significant byte: bits carry from byte 0 into byte 1 and back.
            a.BitShiftTowardMSB(6);
            Assert.Equal("[C0][83]", a.ToString());
            a.BitShiftTowardLSB(6);
            Assert.Equal("[0F][02]", a.ToString());
            a.ReverseBits();
            Assert.Equal("[40][F0]", a.ToString());
        }

        [Fact]
        public void ByteArrayRangeOperations()
        {
            CByteArray a = new CByteArray(new byte[] { 1, 2, 3, 4, 5 });
            a.InsertRange(1, new byte[] { 9, 9 });
            a.RemoveRange(4, 2);
            Assert.Equal(new byte[] { 1, 9, 9, 2, 5 }, a.ToArray());
            Assert.Equal(new byte[] { 9, 2 }, a.GetRange(2, 2).ToArray());
            a.ByteShiftTowardLSB(2);
            Assert.Equal(new byte[] { 9, 2, 5, 0, 0 }, a.ToArray());
            Assert.Throws<ArgumentOutOfRangeException>(() => a.RemoveRange(4, 2));
        }

        [Fact]
        public void CastValueConvertsAFractionalNumberToIntAndUnsignedByte()
        {
            Assert.Equal((object)4, CSimpleDataType.CastValue(3.5, "int"));
            Assert.Equal((object)(byte)4, CSimpleDataType.CastValue(3.5f, "unsignedByte"));
        }

        [Fact]
        public void LicenceNotSignedWithTheAssemblysKeyIsRefused()
        {
            EDSLicense license = new EDSLicense { Application = "EDUI", MachineName = Environment.MachineName, Version = "1.0", PerComputer = true };
            MemoryStream inner = new MemoryStream();
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            new XmlSerializer(typeof(EDSLicense)).Serialize(inner, license, ns);

            // A well-formed licence, signed with a key of its own that it carries along.
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
            {
                byte[] hash = SHA1.Create().ComputeHash(inner.ToArray());
                RSAPKCS1SignatureFormatter signer = new RSAPKCS1SignatureFormatter(rsa);
                signer.SetHashAlgorithm("SHA1");
                EDSLicenseContainer container = new EDSLicenseContainer
                {
                    License = license,
                    Hash = Convert.ToBase64String(hash),
                    Signature = Convert.ToBase64String(signer.CreateSignature(Convert.FromBase64String(Convert.ToBase64String(hash)))),
                    PublicKey = rsa.ToXmlString(false),
                };
                MemoryStream plain = new MemoryStream();
                new XmlSerializer(typeof(EDSLicenseContainer)).Serialize(plain, container);
                plain.Seek(0, SeekOrigin.Begin);
                MemoryStream encrypted = new MemoryStream();
                EncryptFile.Encrypt(plain, encrypted, "<LICENSE_FILE_PASSWORD>");
                byte[] file = System.Text.Encoding.ASCII.GetBytes(Convert.ToBase64String(encrypted.ToArray()));

                Assert.Null(EDSLicenseContainer.FromStream(new MemoryStream(file)));
            }
        }
    }
}
