namespace sessioninterfaces
{
    /// <summary>
    /// The encryption of secrets before the FIPS compliant one (TripleDES), kept for the settings that older
    /// providers read.
    /// </summary>
    public static class EllaVanLegacyEncryption
    {
        public static string Encrypt(string text)
        {
            return EllaVanEncription.Encrypt(text, EllaVanEncryptionAlgorithmTypes.TripleDES);
        }

        public static string Decrypt(string text)
        {
            return EllaVanEncription.Decrypt(text, EllaVanEncryptionAlgorithmTypes.TripleDES);
        }
    }
}
