/*
 * Tests the key and license helpers. They cover symmetric encryption with a generated IV and key,
 * and asymmetric encryption and signing of strings through extension methods on a disposable key.
 * They also cover the encrypted license file's encrypt, serialize and decrypt path, and hex
 * conversion in both directions.
 */
using System;
using System.IO;
using System.Linq;
using RENMETO.Util.License;
using RENMETO.Util.Security;
using Xunit;

namespace RENMETO.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void SymmetricRoundTrip()
        {
            byte[] iv, key;
            KcSymmetricHelper.GenerateKey(out iv, out key);
            byte[] data = Enumerable.Range(0, 100).Select(i => (byte)i).ToArray();
            byte[] encrypted = KcSymmetricHelper.Encrypt(iv, key, data);
            // Only the first 100 bytes are compared, so the check does not depend on the length of
            // the ciphertext.
            Assert.NotEqual(data, encrypted.Take(100));
            Assert.Equal(data, KcSymmetricHelper.Decrypt(iv, key, encrypted));
        }

        [Fact]
        public void AsymmetricEncryptDecryptSignAndVerify()
        {
            using (KcAsymmetricKey key = new KcAsymmetricKey())
            {
                string text = new string('x', key.MaxEncryptStringLen * 2) + "tail";
                string encrypted = text.Encrypt(key);
                // The text is 2 × MaxEncryptStringLen + 4 characters long, so it splits into three
                // chunks. Each chunk encrypts to KeySizeInBytes bytes, which gives 3 ×
                // KeySizeInBytes bytes after Base64 decoding.
                Assert.Equal(3 * key.KeySizeInBytes, Convert.FromBase64String(encrypted).Length);
                Assert.Equal(text, encrypted.Decrypt(key));
                // A surrogate pair across the first chunk boundary.
                string emoji = new string('x', key.MaxEncryptStringLen - 1) + "\U0001F600 tail";
                // The round trip has to keep the pair whole, or the decrypted string would not
                // match.
                Assert.Equal(emoji, emoji.Encrypt(key).Decrypt(key));

                string signature = text.Sign(key);
                Assert.True(text.Verify(signature, key));
                // Appending one character is enough to make the same signature fail.
                Assert.False((text + "!").Verify(signature, key));

                KcAsymmetricKey publicOnly = new KcAsymmetricKey(key.PublicKey);
                Assert.Equal(key.KeySize, publicOnly.KeySize);
                // A key built from the public part alone keeps the key size but cannot decrypt,
                // and trying throws ArgumentException.
                Assert.Throws<ArgumentException>(() => encrypted.Decrypt(publicOnly));
            }
        }

        [Fact]
        public void EncryptLicenseFileReplacesThePlainFile()
        {
            using (KcAsymmetricKey key = new KcAsymmetricKey())
            {
                string file = Path.Combine(TestFolder.Create(), "license.xml");
                // When no file is present, the call returns false instead of throwing.
                Assert.False(KcEncryptedLicenseFile.EncryptLicenseFile(file, "1.2", key.ToXmlString(false), key.ToXmlString(true)));

                File.WriteAllText(file, "<Licence>plain</Licence>");
                Assert.True(KcEncryptedLicenseFile.EncryptLicenseFile(file, "1.2", key.ToXmlString(false), key.ToXmlString(true)));
                KcEncryptedLicenseFile encrypted;
                using (FileStream stream = File.OpenRead(file))
                {
                    encrypted = KcEncryptedLicenseFile.Deserialize(stream);
                }
                Assert.Equal("1.2", encrypted.FileVersion);
                // The file now holds the serialized record rather than the plain XML, and the
                // stored data decrypts with the same key to the original text.
                Assert.Equal("<Licence>plain</Licence>", encrypted.EncryptedData.Decrypt(key));
            }
        }

        [Fact]
        public void DecryptLicenseFileRefusesAMissingFileAndAChangedOne()
        {
            using (KcAsymmetricKey key = new KcAsymmetricKey())
            {
                string file = Path.Combine(TestFolder.Create(), "license.xml");
                // The decrypt path throws for a missing file, unlike the encrypt path, which
                // returns false.
                Assert.Throws<ArgumentException>(() => KcEncryptedLicenseFile.DecryptLicenseFile(file, key.ToXmlString(false), key.ToXmlString(true)));

                string data = "licence".Encrypt(key);
                // The signature is made over data, but the record stores data with an x appended,
                // so signature verification rejects the file.
                KcEncryptedLicenseFile license = new KcEncryptedLicenseFile("1.0", data + "x");
                license.SignatureData = data.Sign(key);
                using (FileStream stream = File.Create(file))
                {
                    KcEncryptedLicenseFile.Serialize(stream, license);
                }
                ApplicationException e = Assert.Throws<ApplicationException>(() => KcEncryptedLicenseFile.DecryptLicenseFile(file, key.ToXmlString(false), key.ToXmlString(true)));
                Assert.Equal("License file signature data verify failed.", e.Message);
            }
        }

        [Fact]
        public void HexBothWays()
        {
            // Parsing accepts hex digits in either letter case.
            Assert.Equal(new byte[] { 0x0A, 0xFF }, KcHexHelper.FromString("0aFF"));
            // Output uses upper-case digits.
            Assert.Equal("0AFF", new byte[] { 0x0A, 0xFF }.HexToString());
            // An odd-length string drops its trailing digit, so ABC gives the single byte 0xAB.
            Assert.Equal(new byte[] { 0xAB }, "ABC".ToHex());
        }
    }
}
