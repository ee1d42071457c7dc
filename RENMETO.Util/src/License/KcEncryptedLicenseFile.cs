/*
 * Wraps a license file in an XML envelope with a Version attribute, an encrypted payload and a
 * signature over that payload, using XmlSerializer for the file format. EncryptLicenseFile reads a
 * plain text file, encrypts its whole content with a public key, signs the resulting ciphertext
 * with a private key, and replaces the file with the serialized envelope. DecryptLicenseFile
 * reverses this: it deserializes the envelope and checks the signature with a public key before
 * any decryption with a private key. Encryption comes before signing, and verification before
 * decryption. Both methods dispose every key they create.
 */
#region
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

using RENMETO.Util.Security;

#endregion

namespace RENMETO.Util.License
{
    /// <summary>
    /// XmlSerializer writes a License root element with a Version attribute and EncryptedData and
    /// SignatureData child elements, and it needs the parameterless constructor below.
    /// </summary>
    [XmlRoot("License")]
	public class KcEncryptedLicenseFile
    {
        public KcEncryptedLicenseFile()
        {
            version = new Version(0, 0, 0, 0);
            encryptedData = string.Empty;
            // This static flag affects the whole process: RSA providers created after it use the
            // machine key store rather than the user's store. Only this constructor sets it.
            RSACryptoServiceProvider.UseMachineKeyStore = true;
        }

        public KcEncryptedLicenseFile(string version, string data)
        {
            this.version = new Version(version);
            encryptedData = data;
        }

        public KcEncryptedLicenseFile(Version version, string data)
        {
            this.version = version;
            encryptedData = data;
        }

        [XmlAttribute("Version")]
        public string FileVersion
        {
            get { return version.ToString(); }
            set
            {
                // An empty Version attribute maps to 0.0.0.0. If the attribute is absent, the
                // setter never runs and the constructor default stays. Any other text is parsed
                // and can throw.
                if (string.IsNullOrEmpty(value))
                {
                    version = new Version(0, 0, 0, 0);
                }
                else
                {
                    version = new Version(value);
                }
            }
        }

        [XmlElement("EncryptedData")]
        public string EncryptedData
        {
            get { return encryptedData; }
            set { encryptedData = value; }
        }

        [XmlElement("SignatureData")]
        public string SignatureData
        {
            get { return signatureData; }
            set { signatureData = value; }
        }

        /// <summary>
        /// Writes at the stream's current position and leaves the stream open; the caller owns it.
        /// </summary>
        public static void Serialize(Stream stream, KcEncryptedLicenseFile file)
        {
            XmlSerializer serializer = new XmlSerializer(typeof (KcEncryptedLicenseFile));
            serializer.Serialize(stream, file);
        }

        public static KcEncryptedLicenseFile Deserialize(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof (KcEncryptedLicenseFile));
            // Malformed XML makes XmlSerializer throw InvalidOperationException; the as-cast only
            // yields null for a non-matching object.
            return serializer.Deserialize(stream) as KcEncryptedLicenseFile;
        }

        /// <summary>
        /// Returns true only after the encrypted envelope has been written. Any exception,
        /// including the missing-file case just below, is caught and turned into false.
        /// </summary>
        public static bool EncryptLicenseFile(string licenseFilePath, string fileVersion, string encryptPublicKey, string signPrivateKey)
        {
            KcAsymmetricKey encryptKey = null;
            KcAsymmetricKey signKey = null;
            try
            {
                // This exception is caught by the method's own catch block, so callers see false
                // rather than an exception.
                if (string.IsNullOrEmpty(licenseFilePath) || !File.Exists(licenseFilePath))
                {
                    // The plain license file does not exists.
                    throw new ApplicationException("License xml file does not exists.");
                }

                KcEncryptedLicenseFile file = null;
                using (FileStream srcFileStream = File.OpenRead(licenseFilePath))
                {
                    using (StreamReader reader = new StreamReader(srcFileStream))
                    {
                        // read all content from file
                        string fileContent = reader.ReadToEnd();

                        // encrypt the content
                        encryptKey = new KcAsymmetricKey(encryptPublicKey, false);
                        file = new KcEncryptedLicenseFile();
                        file.FileVersion = fileVersion;
                        // Encrypting with the public key means only the holder of the matching
                        // private key can recover the text.
                        file.EncryptedData = KcAsymmetricHelper.Encrypt(fileContent, encryptKey);

                        // Sign the encrypted data
                        signKey = new KcAsymmetricKey(signPrivateKey, true);
                        // The signature covers the ciphertext string, not the plain text, so
                        // DecryptLicenseFile can check it without decrypting.
                        file.SignatureData = KcAsymmetricHelper.Sign(file.EncryptedData, signKey);
                    }
                }

                // overwrite the original plain license file with the encrypted file content
                File.Delete(licenseFilePath);
                // The file is deleted first because File.OpenWrite does not truncate an existing
                // file. Without the delete, bytes of a longer plain text could remain after the
                // XML.
                using (FileStream dstFileStream = File.OpenWrite(licenseFilePath))
                {
                    KcEncryptedLicenseFile.Serialize(dstFileStream, file);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Runs on success and on failure. The null checks cover an exception raised before
                // a key was created.
                if (encryptKey != null)
                {
                    encryptKey.Dispose();
                }

                if (signKey != null)
                {
                    signKey.Dispose();
                }
            }
        }

		/// <summary>
		/// Unlike EncryptLicenseFile, this lets exceptions propagate. It returns the decrypted
		/// plain text only when the signature matches.
		/// </summary>
		public static string DecryptLicenseFile(string licenseFilePath, string signaturePublicKey, string decryptPrivateKey)
        {
            if (!File.Exists(licenseFilePath))
            {
                throw new ArgumentException("License file does not exists.", "path");
            }

            KcAsymmetricKey verificationKey = null;
            KcAsymmetricKey decryptKey = null;
            try
            {
                using (FileStream stream = File.OpenRead(licenseFilePath))
                {
                    KcEncryptedLicenseFile file = Deserialize(stream);
                    verificationKey = new KcAsymmetricKey(signaturePublicKey, false);
                    // A changed payload or signature, or a non-matching public key, stops here
                    // with an ApplicationException, so no decryption is attempted.
                    if (!KcAsymmetricHelper.Verify(file.EncryptedData, file.SignatureData, verificationKey))
                    {
                        throw new ApplicationException("License file signature data verify failed.");
                    }

                    // Using decrypt key to decrypt
                    decryptKey = new KcAsymmetricKey(decryptPrivateKey, true);
                    return KcAsymmetricHelper.Decrypt(file.EncryptedData, decryptKey);
                }
            }
            finally
            {
                // Keys are disposed even when verification or decryption throws.
                if (verificationKey != null)
                {
                    verificationKey.Dispose();
                }

                if (decryptKey != null)
                {
                    decryptKey.Dispose();
                }
            }
        }

        #region

        /// <summary>
        /// Backing fields for the serialized properties. signatureData starts empty so an envelope
        /// without a SignatureData element still has a non-null value.
        /// </summary>
        private string encryptedData;
        private Version version;
        private string signatureData = string.Empty;

        #endregion
    }
}
