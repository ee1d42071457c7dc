/*
 * Wraps the runtime's default symmetric algorithm to generate a key and IV and to encrypt or
 * decrypt byte arrays through a CryptoStream. Encrypt and Decrypt need a key and IV of sizes that
 * algorithm accepts, such as those produced by GenerateKey. Each call creates and clears its own
 * algorithm instance, so no state is shared between calls.
 */
#region

using System.IO;
using System.Security.Cryptography;
using System.Text;

#endregion

namespace RENMETO.Util.Security
{
	public class KcSymmetricHelper
	{
        public static SymmetricAlgorithm CreateEncryptAlgorithm()
        {
            // With no name given, SymmetricAlgorithm.Create returns the runtime's configured
            // default algorithm, and key and IV sizes follow from it.
            return SymmetricAlgorithm.Create();
        }

	    public static int GenerateRandomNumber()
	    {
	        using (var rnd = new RNGCryptoServiceProvider())
	        {
	            byte[] result = new byte[2];
	            rnd.GetBytes(result);
	            // The result is the product of two random bytes, ranging from 0 to 65025 (255 ×
	            // 255).
	            return result[0]*result[1];
	        }
	    }

	    public static byte[] Encrypt(byte[] iv, byte[] key, byte[] encryptData)
        {
            SymmetricAlgorithm algorithm = null;
            ICryptoTransform encryptor = null;
            try
            {
                algorithm = CreateEncryptAlgorithm();
                // CreateEncryptor throws if the key or IV length does not suit the algorithm; the
                // finally block still cleans up.
                encryptor = algorithm.CreateEncryptor(key, iv);
                return Transform(encryptData, encryptor);
            }
            finally
            {
                if (algorithm != null)
                {
                    // Clear releases the algorithm's resources even when CreateEncryptor or
                    // Transform throws.
                    algorithm.Clear();
                }

                if (encryptor != null)
                {
                    encryptor.Dispose();
                }
            }
        }

        public static byte[] Decrypt(byte[] iv, byte[] key, byte[] decryptData)
        {
            SymmetricAlgorithm algorithm = null;
            ICryptoTransform decryptor = null;
            try
            {
                algorithm = CreateEncryptAlgorithm();
                decryptor = algorithm.CreateDecryptor(key, iv);
                return Transform(decryptData, decryptor);
            }
            finally
            {
                if (algorithm != null)
                {
                    algorithm.Clear();
                }

                if (decryptor != null)
                {
                    decryptor.Dispose();
                }
            }
        }

        private static byte[] Transform(byte[] buff, ICryptoTransform transform)
        {
            byte[] outByte = null;

            using (MemoryStream msout = new MemoryStream())
            {
                using (CryptoStream csout = new CryptoStream(msout, transform, CryptoStreamMode.Write))
                {
                    csout.Write(buff, 0, buff.Length);
                    // FlushFinalBlock writes the padded last block; without it, the output would
                    // miss its final block. During decryption, a wrong key or bad padding throws
                    // CryptographicException here.
                    csout.FlushFinalBlock();

                    outByte = msout.ToArray();
                }
            }

            return outByte;
        }

        public static void GenerateKey(out byte[] iv, out byte[] key)
        {
            SymmetricAlgorithm algorithm = null;
            try
            {
                algorithm = CreateEncryptAlgorithm();
                algorithm.GenerateIV();
                algorithm.GenerateKey();
                // IV and Key are read before Clear runs in the finally block.
                iv = algorithm.IV;
                key = algorithm.Key;
            }
            finally
            {
                if (algorithm != null)
                {
                    algorithm.Clear();
                }
            }
        }

        public static void GenerateKey(out string iv, out string key)
        {
            byte[] binIV, binKey;
            GenerateKey(out binIV, out binKey);

            // Empty strings are returned for both if either array is missing; otherwise each
            // becomes hex, for example a 16-byte IV gives 32 characters.
            if (binIV == null || binIV.Length == 0 || binKey == null || binKey.Length == 0)
            {
                iv = string.Empty;
                key = string.Empty;
            }
            else
            {
                iv = binIV.HexToString();
                key = binKey.HexToString();
            }
        }
	}
}
