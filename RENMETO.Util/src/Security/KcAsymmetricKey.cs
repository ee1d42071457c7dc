#region

using System;
using System.Configuration;
using System.Security.Cryptography;

#endregion

namespace RENMETO.Util.Security
{
    /// <summary>
    /// Holds public key bytes plus the name of a key container that holds the private key.
    /// Disposing or finalizing deletes that container.
    /// </summary>
    public class KcAsymmetricKey : IDisposable
    {
        #region Constructions

        // Quote [When using RSACryptoServiceProvider in conjunction with CspParameters, 
        //        the key size cannot be set using the RSACryptoServiceProvider(Int32) 
        //        constructor if the specified Int32 is not evenly divisible by 8. 
        //        Therefore, when the key size is calculated, one extra byte of data is reserved 
        //        with the intent of providing this extra byte to the CAPI offset in the CAPI 
        //        cryptographic service provider (CSP). 
        //        This additional byte allows the CSP to provide, after all bits are extracted
        //        from the byte stream to fill the requested key size, a byte that contains 
        //        the remainder-bit from the requested key size divided by 8. 
        //       For example: If the requested bit size is 500, the key size is calculated as 504 
        //        (500/8 + 1) * 8 and an extra byte is added for the CAPI offset.
        //        But, the remainder bits in the 8th byte can be used and only the extra byte is truncated.
        //         ]
        //   So, the size of the key we could specified must be multi times of (8 * 8 = 512) Bits ~ 64 Bytes. 
        static KcAsymmetricKey()
        {
            // AppSettings "KeySize" replaces 1024 only when it parses as an integer that is a
            // multiple of 512 (sizeof(byte) * 512). For example, 2048 is used and 1000 is ignored.
            defaultKeySize = 1024; // Default key size is 1024 Bits.

            String str = ConfigurationManager.AppSettings["KeySize"];
            int    size;
            if (!String.IsNullOrEmpty(str) 
                && int.TryParse(str, out size) 
                && (size%(sizeof(byte) * 512) == 0))
            {
                defaultKeySize = size;
            }
        }

        private string privateKeyContainerName = string.Empty;

        /// <summary>
        /// Generates a new pair whose private key container lives until Dispose.
        /// </summary>
        public KcAsymmetricKey()
        {
            KcAsymmetricHelper.GenerateKeyPair(defaultKeySize, out publicKey, out privateKeyContainerName);
            keySize = defaultKeySize;
        }

        /// <summary>
        /// Throws ArgumentException unless keySize is a multiple of 512.
        /// </summary>
        public KcAsymmetricKey(int keySize)
        {
            if (keySize%(sizeof (byte) * 512) != 0)
            {
                throw new ArgumentException("Key size should be multi times of 512", "keySize");
            }

            KcAsymmetricHelper.GenerateKeyPair(keySize, out publicKey, out privateKeyContainerName);
            this.keySize = keySize;
        }

        public KcAsymmetricKey(byte[] publicKey)
            : this(publicKey, string.Empty)
        {
        }

        /// <summary>
        /// Key size comes from the public key if given, else from the container. With neither,
        /// KeySize stays 0.
        /// </summary>
        public KcAsymmetricKey(byte[] publickey, string privateKeyName)
        {
            publicKey = publickey;
            privateKeyContainerName = privateKeyName;
            if (publicKey != null)
            {
                keySize = KcAsymmetricHelper.GetKeySize(publicKey);
            }
            else if (!string.IsNullOrEmpty(privateKeyName))
            {
                keySize = KcAsymmetricHelper.GetKeySize(privateKeyName);
            }
        }

        /// <summary>
        /// With bHavePrivateKey the XML is imported into a key container, which Dispose will
        /// delete.
        /// </summary>
        public KcAsymmetricKey(string xmlKeyString, bool bHavePrivateKey)
        {
            // Contains the private key
            if (bHavePrivateKey)
            {
                keySize = KcAsymmetricHelper.ImportKey(xmlKeyString, out publicKey, out privateKeyContainerName);
            }
            else
            {
                keySize = KcAsymmetricHelper.ImportKey(xmlKeyString, out publicKey);
            }
        }

        /// <summary>
        /// Deletes the key container when Dispose was never called.
        /// </summary>
        ~KcAsymmetricKey() // destructor
        {
            Dispose(false);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns an empty string when the requested part is absent, rather than throwing.
        /// </summary>
        public string ToXmlString(bool bNeedPrivateKey)
        {
            if (bNeedPrivateKey)
            {
                return !string.IsNullOrEmpty(privateKeyContainerName) ? KcAsymmetricHelper.ExportKeyToXml(privateKeyContainerName, true) : string.Empty;
            }

            return publicKey != null ? KcAsymmetricHelper.ExportKeyToXml(publicKey) : string.Empty;
        }

        #endregion

        #region private

        private static int defaultKeySize;

        private int keySize;

        private byte[] publicKey;

        private bool disposed;

        #endregion

        #region private and internal methods

        /// <summary>
        /// Key bytes minus 42, e.g. 1024 bits gives 128 - 42 = 86 bytes and 2048 bits gives 214.
        /// </summary>
        private int GetMaxDataLen(int keysize)
        {
            return GetKeySizeInBytes(keysize) - 2 - 40;
        }

        /// <summary>
        /// Half of MaxEncryptDataLen, rounded down, e.g. 86 / 2 = 43 for 1024 bits.
        /// </summary>
        private int GetMaxStringLen(int keysize)
        {
            return GetMaxDataLen(keysize) / 2;
        }

        private int GetKeySizeInBytes(int keysize)
        {
            return keysize / 8;
        }

        #endregion

        #region Properties

        public int KeySize
        {
            get { return keySize; }
        }

        public int KeySizeInBytes
        {
            get { return GetKeySizeInBytes(keySize); }
        }

        public int MaxEncryptDataLen
        {
            get { return GetMaxDataLen(keySize); }
        }

        public int MaxEncryptStringLen
        {
            get { return GetMaxStringLen(keySize); }
        }


        /// <summary>
        /// Setting this does not recompute KeySize.
        /// </summary>
        public byte[] PublicKey
        {
            get { return publicKey; }
            set { publicKey = value; }
        }

        /// <summary>
        /// Any container name assigned here will be deleted on Dispose.
        /// </summary>
        public string PrivateKeyName
        {
            get { return privateKeyContainerName; }
            set { privateKeyContainerName = value; }
        }

        #endregion

        #region Release Resources

        /// <summary>
        /// Implement IDisposable.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    keySize = 0;
                    publicKey = null;
                }

                // Runs on both the Dispose and finalizer paths, because the container persists
                // under its name outside this object. Clearing the name stops a second delete.
                if (!string.IsNullOrEmpty(privateKeyContainerName))
                {
                    KcAsymmetricHelper.DeleteKey(privateKeyContainerName);
                    privateKeyContainerName = string.Empty;
                }

                disposed = true;
            }
        }

        #endregion
    }
}
