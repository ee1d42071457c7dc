/*
 * Encrypts, decrypts, signs and verifies text and bytes with RSA through RSACryptoServiceProvider.
 * Keys are held as a public-key CSP blob and as the name of a private-key container in the machine
 * key store. String methods turn text into UTF-16 bytes and return results as Base64, then call
 * the byte overloads. Those overloads pass the PublicKey or PrivateKeyName of a KcAsymmetricKey to
 * the static *Data methods, and each of these creates a provider, uses it once and clears it in
 * finally. GenerateKeyPair and the private-key ImportKey create containers under a new GUID name,
 * and DeleteKey removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace RENMETO.Util.Security
{
    /// <summary>
    /// Most members are extension methods on string and byte[], so calls chain as text.Encrypt(key)
    /// or bytes.Verify(signature, key).
    /// </summary>
    public static class KcAsymmetricHelper
    {
        #region encoding
        /// <summary>
        /// Encoding.Unicode is UTF-16 little-endian with two bytes per char, so n chars give 2n
        /// bytes; Encrypt's chunk offsets rely on this.
        /// </summary>
        public static byte[] ToUnicode(this string source)
        {
            return Encoding.Unicode.GetBytes(source);
        }

        public static string UnicodeToString(this byte[] source)
        {
            return Encoding.Unicode.GetString(source);
        }

        /// <summary>
        /// Decodes Base64 text into bytes; text that is not valid Base64 makes Convert throw a
        /// FormatException.
        /// </summary>
        public static byte[] ToBase64(this string source)
        {
            return Convert.FromBase64String(source);
        }

        /// <summary>
        /// Encodes bytes as Base64 text, the form in which Encrypt and Sign return ciphertext and
        /// signatures.
        /// </summary>
        public static string Base64ToString(this byte[] source)
        {
            return Convert.ToBase64String(source);
        }
        #endregion

        /// <summary>
        /// Splits the UTF-16 bytes of long text into chunks of MaxEncryptStringLen characters,
        /// encrypts each and joins the ciphertexts into one Base64 string.
        /// </summary>
        public static string Encrypt(this string source, KcAsymmetricKey key)
        {
            int maxSourceStrLength = key.MaxEncryptStringLen;

            // source text data to base64 string
            if (source.Length <= maxSourceStrLength)
            {
                // Text of at most MaxEncryptStringLen chars fits one RSA call, so the result is a
                // single ciphertext block.
                byte[] bytes = source.ToUnicode();
                byte[] encrypted = bytes.Encrypt(key);
                return encrypted.Base64ToString();
            }

            /////////////////////////////////
            // 
            // length > maxSourceStrLength
            //
            /////////////////////////////////
            int count = source.Length / maxSourceStrLength;
            int remain = source.Length % maxSourceStrLength;
            int length = 0;
            if (remain > 0)
            {
                // Example: with MaxEncryptStringLen 50 and a 120-char string, count is 2 and
                // remain is 20, so three blocks are reserved; with a 128-byte key the buffer is
                // 384 bytes.
                length = (count + 1) * key.KeySizeInBytes;
            }
            else
            {
                length = count * key.KeySizeInBytes;
            }
            // The size assumes every ciphertext is exactly KeySizeInBytes long, which is also how
            // Decrypt slices the input back into blocks.
            byte[] encryptBytes = new byte[length];
            // The chunks are cut from the bytes of the whole text, so a surrogate pair that falls on
            // a chunk boundary keeps both halves.
            byte[] sourceBytes = source.ToUnicode();
            byte[] bOriginalString;
            byte[] bEncrypted;
            for (int i = 0; i < count; ++i)
            {
                // Chunk i starts at byte 2 * MaxEncryptStringLen * i; in the example, chunk 1 is
                // bytes 100 to 199.
                bOriginalString = sourceBytes.Skip(maxSourceStrLength * 2 * i).Take(maxSourceStrLength * 2).ToArray();
                bEncrypted = bOriginalString.Encrypt(key);
                // Blocks are placed end to end in chunk order, and Decrypt joins its plaintexts in
                // that same order.
                Array.Copy(bEncrypted, 0, encryptBytes, i * bEncrypted.Length, bEncrypted.Length);
            }

            if (remain > 0)
            {
                // The last chunk takes all bytes left; in the example that is 40 bytes, the final
                // 20 chars.
                bOriginalString = sourceBytes.Skip(maxSourceStrLength * 2 * count).ToArray();
                bEncrypted = bOriginalString.Encrypt(key);
                Array.Copy(bEncrypted, 0, encryptBytes, count * bEncrypted.Length, bEncrypted.Length);
            }

            return encryptBytes.Base64ToString();
        }

        /// <summary>
        /// Reverses Encrypt(string): each KeySizeInBytes slice of the Base64-decoded input is
        /// decrypted on its own and the bytes are joined in order, then read as UTF-16.
        /// </summary>
        public static string Decrypt(this string source, KcAsymmetricKey key)
        {
            // Checked before decoding, because the byte overload opens the private-key container
            // by this name.
            if (string.IsNullOrEmpty(key.PrivateKeyName))
            {
                throw new ArgumentException("private key name can not be null or empty.", "privateKeyContainerName");
            }

            int decryptedBlockSize = key.KeySizeInBytes;

            // The input is expected to be Base64 output of Encrypt(string), a whole number of
            // KeySizeInBytes blocks.
            byte[] sourceBytes = source.ToBase64();

            // 原始密文
            if (sourceBytes.Length == decryptedBlockSize)
            {
                // A single block is decrypted directly; the loop below would give the same text.
                byte[] decrypted = sourceBytes.Decrypt(key);
                return decrypted.UnicodeToString();
            }

            List<byte> decryptedBytes = new List<byte>();
            // Example: 384 decoded bytes with 128-byte blocks give three iterations.
            int groupCount = sourceBytes.Length / decryptedBlockSize;
            // One buffer is reused for every block; only the plaintext from each Decrypt call is
            // kept.
            byte[] bEncryptedBuffer = new byte[decryptedBlockSize];
            for (int i = 0; i < groupCount; i++)
            {
                Array.Copy(sourceBytes, i * decryptedBlockSize, bEncryptedBuffer, 0, decryptedBlockSize);
                // A block may end inside a surrogate pair, so the text is read only once all the
                // blocks are joined.
                decryptedBytes.AddRange(bEncryptedBuffer.Decrypt(key));
            }

            return decryptedBytes.ToArray().UnicodeToString();
        }

        public static byte[] Encrypt(this byte[] source, KcAsymmetricKey key)
        {
            // Needs only the public blob, so any holder of PublicKey can encrypt.
            return KcAsymmetricHelper.EncryptData(source, key.PublicKey);
        }

        public static byte[] Decrypt(this byte[] source, KcAsymmetricKey key)
        {
            // Needs the private-key container named in PrivateKeyName on this machine.
            return KcAsymmetricHelper.DecryptData(source, key.PrivateKeyName);
        }

        public static string Sign(this string source, KcAsymmetricKey key)
        {
            // The signature covers the UTF-16 bytes of the text, so Verify must encode the same
            // text the same way.
            byte[] bOriginalString = source.ToUnicode();
            byte[] bEncrypted = bOriginalString.Sign(key);
            return bEncrypted.Base64ToString();
        }

        public static bool Verify(this string source, string signature, KcAsymmetricKey key)
        {
            byte[] bSourceString = source.ToUnicode();
            // The Base64 signature from Sign is decoded back to bytes before it is checked against
            // the UTF-16 bytes of the text.
            return bSourceString.Verify(signature.ToBase64(), key);
        }

        public static byte[] Sign(this byte[] source, KcAsymmetricKey key)
        {
            return KcAsymmetricHelper.SignData(source, key.PrivateKeyName);
        }

        public static bool Verify(this byte[] source, byte[] signature, KcAsymmetricKey key)
        {
            return KcAsymmetricHelper.VerifyData(source, signature, key.PublicKey);
        }

        /// <summary>
        /// The true argument to Encrypt selects OAEP padding. OAEP with SHA-1 allows at most the
        /// key size in bytes minus 42 bytes of input, so every chunk Encrypt(string) passes must
        /// fit that limit.
        /// </summary>
        public static byte[] EncryptData(byte[] dataToEncrypt, byte[] publicKey)
        {
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;

            RSACryptoServiceProvider rsaProvider = null;
            try
            {
                rsaProvider = new RSACryptoServiceProvider(cspParameters);
                // The imported blob replaces the provider's key with the caller's public key.
                rsaProvider.ImportCspBlob(publicKey);
                return rsaProvider.Encrypt(dataToEncrypt, true);
            }
            finally
            {
                if (rsaProvider != null)
                {
                    rsaProvider.Clear();
                }
            }
        }

        public static byte[] DecryptData(byte[] dataToDecrypt, string privateKeyContainerName)
        {
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
            // If no container has this name, the provider constructor creates one with a new key,
            // and decrypting with that key throws a CryptographicException.
            cspParameters.KeyContainerName = privateKeyContainerName;

            RSACryptoServiceProvider rsaProvider = null;
            try
            {
                rsaProvider = new RSACryptoServiceProvider(cspParameters);
                // OAEP here must match the padding used in EncryptData.
                return rsaProvider.Decrypt(dataToDecrypt, true);
            }
            finally
            {
                if (rsaProvider != null)
                {
                    // With a named container PersistKeyInCsp stays true, so Clear releases the
                    // provider but leaves the stored key in place.
                    rsaProvider.Clear();
                }
            }
        }

        public static byte[] SignData(byte[] dataToSign, string privateKeyContainerName)
        {
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
            cspParameters.KeyContainerName = privateKeyContainerName;

            RSACryptoServiceProvider rsaProvider = null;
            try
            {
                rsaProvider = new RSACryptoServiceProvider(cspParameters);
                // The data is hashed with SHA-1 and signed with the container's private key;
                // VerifyData must use the same hash.
                return rsaProvider.SignData(dataToSign, new SHA1CryptoServiceProvider());
            }
            finally
            {
                if (rsaProvider != null)
                {
                    rsaProvider.Clear();
                }
            }
        }

        public static bool VerifyData(byte[] dataToVerify, byte[] signature, byte[] publicKey)
        {
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;

            RSACryptoServiceProvider rsaProvider = null;
            try
            {
                rsaProvider = new RSACryptoServiceProvider(cspParameters);
                rsaProvider.ImportCspBlob(publicKey);
                // Returns false on a mismatched signature instead of throwing.
                return rsaProvider.VerifyData(dataToVerify, new SHA1CryptoServiceProvider(), signature);
            }
            finally
            {
                if (rsaProvider != null)
                {
                    rsaProvider.Clear();
                }
            }
        }

        public static void DeleteKey(string privateKeyContainerName)
        {
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
            cspParameters.KeyContainerName = privateKeyContainerName;

            RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider(cspParameters);
            // Turning persistence off before Clear removes the key from the container. A name with
            // no container is first created by the constructor and then removed at once.
            rsaProvider.PersistKeyInCsp = false;
            rsaProvider.Clear();
        }

        /// <summary>
        /// Loads a public key from XML and gives it back as a CSP blob; the return value is the key
        /// size in bits.
        /// </summary>
        public static int ImportKey(string publicKeyXmlString, out byte[] publicKey)
        {
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;

            RSACryptoServiceProvider rsaProvider = null;
            try
            {
                rsaProvider = new RSACryptoServiceProvider(cspParameters);
                rsaProvider.FromXmlString(publicKeyXmlString);
                publicKey = rsaProvider.ExportCspBlob(false);
                return rsaProvider.KeySize;
            }
            finally
            {
                if (rsaProvider != null)
                {
                    rsaProvider.Clear();
                }
            }
        }

        public static int ImportKey(string privateKeyXmlString, out byte[] publicKey, out string privateKeyName)
        {
            RSACryptoServiceProvider rsaProvider = null;
            try
            {
                CspParameters cspParameters = new CspParameters();
                cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
                // using unique identifier guid to be key container name to save multi-user key.
                cspParameters.KeyContainerName = Guid.NewGuid().ToString();
                rsaProvider = new RSACryptoServiceProvider(cspParameters);
                // Imports the key pair into the new container, which persists after Clear. The
                // returned name lets DecryptData and SignData use the private key later and
                // DeleteKey remove it.
                rsaProvider.FromXmlString(privateKeyXmlString);

                // false exports only the public part, so the blob can be shared without exposing
                // the private key.
                publicKey = rsaProvider.ExportCspBlob(false);
                privateKeyName = cspParameters.KeyContainerName;
                return rsaProvider.KeySize;
            }
            finally
            {
                if (rsaProvider != null)
                {
                    rsaProvider.Clear();
                }
            }
        }

        /// <summary>
        /// Gets the size of the key.
        /// </summary>
        public static int GetKeySize(byte[] publicKey)
        {
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;

            RSACryptoServiceProvider rsaProvider = null;
            try
            {
                rsaProvider = new RSACryptoServiceProvider(cspParameters);
                rsaProvider.ImportCspBlob(publicKey);
                // KeySize is in bits, read from the imported blob.
                return rsaProvider.KeySize;
            }
            finally
            {
                if (rsaProvider != null)
                {
                    rsaProvider.Clear();
                }
            }
        }

        public static int GetKeySize(string privateKeyName)
        {
            RSACryptoServiceProvider rsaProvider = null;
            try
            {
                CspParameters cspParameters = new CspParameters();
                cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
                cspParameters.KeyContainerName = privateKeyName;
                rsaProvider = new RSACryptoServiceProvider(cspParameters);
                // Opening a name with no container creates one with a new key, so the size
                // returned is that new key's size.
                return rsaProvider.KeySize;
            }
            finally
            {
                if (rsaProvider != null)
                {
                    rsaProvider.Clear();
                }
            }
        }

        public static string ExportKeyToXml(byte[] publicKey)
        {
            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;

            RSACryptoServiceProvider rsaProvider = null;
            try
            {
                rsaProvider = new RSACryptoServiceProvider(cspParameters);
                rsaProvider.ImportCspBlob(publicKey);
                // false writes only the public parameters, modulus and exponent.
                return rsaProvider.ToXmlString(false);
            }
            finally
            {
                if (rsaProvider != null)
                {
                    rsaProvider.Clear();
                }
            }
        }

        public static string ExportKeyToXml(string privateKeyName, bool bNeedPrivateKey)
        {
            RSACryptoServiceProvider rsaProvider = null;
            try
            {
                CspParameters cspParameters = new CspParameters();
                cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
                cspParameters.KeyContainerName = privateKeyName;
                rsaProvider = new RSACryptoServiceProvider(cspParameters);
                // With bNeedPrivateKey true the XML also carries the private parameters, so it can
                // be fed to the private-key ImportKey.
                return rsaProvider.ToXmlString(bNeedPrivateKey);
            }
            finally
            {
                if (rsaProvider != null)
                {
                    rsaProvider.Clear();
                }
            }
        }

        public static void GenerateKeyPair(int keysize, out byte[] publicKey, out string privateKeyContainerName)
        {
            // using unique identifier guid to be key container name to save multi-user key.
            privateKeyContainerName = Guid.NewGuid().ToString();

            CspParameters cspParameters = new CspParameters();
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
            cspParameters.KeyContainerName = privateKeyContainerName;

            RSACryptoServiceProvider rsaProvider = null;
            try
            {
                // Creates a new key pair of keysize bits in the named container, where it persists
                // after Clear; callers keep the name and public blob to reach it later.
                rsaProvider = new RSACryptoServiceProvider(keysize, cspParameters);

                publicKey = rsaProvider.ExportCspBlob(false);
            }
            finally
            {
                if (rsaProvider != null)
                {
                    rsaProvider.Clear();
                }
            }
        }

    }
}
