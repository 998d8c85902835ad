using System.Security.Cryptography;
using System.Text;

namespace EllaVanLib.Crypto
{
    /// <summary>
    /// Hashes of texts, as hexadecimal strings (names of stored secrets).
    /// </summary>
    public static class Hash
    {
        public static string SHA256(string text)
        {
            using (SHA256Managed sha = new SHA256Managed())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                StringBuilder result = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    result.Append(b.ToString("X2"));
                return result.ToString();
            }
        }
    }
}
