using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace sessioninterfaces
{
    /// <summary>
    /// Encrypts the secrets (passwords) the products keep in their configuration.
    /// </summary>
    public static class EllaVanEncription
    {
        private const EllaVanEncryptionAlgorithmTypes DefaultAlgorithm = EllaVanEncryptionAlgorithmTypes.AES_FIPS;
        private const string Passphrase = "EllaVan.ChangeReporter";
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("EllaVanSalt2008");

        public static string Encrypt(string text)
        {
            return Encrypt(text, DefaultAlgorithm);
        }

        public static string Encrypt(string text, EllaVanEncryptionAlgorithmTypes algorithm)
        {
            byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            if (algorithm == EllaVanEncryptionAlgorithmTypes.Base64)
                return Convert.ToBase64String(data);
            using (SymmetricAlgorithm crypto = Create(algorithm))
            using (ICryptoTransform transform = crypto.CreateEncryptor())
            {
                return Convert.ToBase64String(Transform(transform, data));
            }
        }

        public static string Decrypt(string text)
        {
            return Decrypt(text, DefaultAlgorithm);
        }

        public static string Decrypt(string text, EllaVanEncryptionAlgorithmTypes algorithm)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            byte[] data = Convert.FromBase64String(text);
            if (algorithm == EllaVanEncryptionAlgorithmTypes.Base64)
                return Encoding.UTF8.GetString(data);
            using (SymmetricAlgorithm crypto = Create(algorithm))
            using (ICryptoTransform transform = crypto.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(Transform(transform, data));
            }
        }

        public static bool TryDecrypt(string text, EllaVanEncryptionAlgorithmTypes algorithm, out string result)
        {
            try
            {
                result = Decrypt(text, algorithm);
                return true;
            }
            catch (FormatException)
            {
            }
            catch (CryptographicException)
            {
            }
            result = null;
            return false;
        }

        private static SymmetricAlgorithm Create(EllaVanEncryptionAlgorithmTypes algorithm)
        {
            SymmetricAlgorithm crypto;
            switch (algorithm)
            {
                case EllaVanEncryptionAlgorithmTypes.Rijndael:
                    crypto = new RijndaelManaged();
                    break;
                case EllaVanEncryptionAlgorithmTypes.TripleDES:
                    crypto = new TripleDESCryptoServiceProvider();
                    break;
                default:
                    crypto = new AesCryptoServiceProvider();
                    break;
            }
            Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(Passphrase, Salt, 1000);
            crypto.Key = key.GetBytes(crypto.KeySize / 8);
            crypto.IV = key.GetBytes(crypto.BlockSize / 8);
            return crypto;
        }

        private static byte[] Transform(ICryptoTransform transform, byte[] data)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (CryptoStream crypto = new CryptoStream(stream, transform, CryptoStreamMode.Write))
                {
                    crypto.Write(data, 0, data.Length);
                }
                return stream.ToArray();
            }
        }
    }
}
