using System;
using Microsoft.Win32;

namespace EllaVanLib
{
    /// <summary>
    /// The security policies (group policy) of this computer that the products follow, read from the registry.
    /// </summary>
    public static class GroupPolicySettingsManager
    {
        private const string LsaKey = @"SYSTEM\CurrentControlSet\Control\Lsa";
        private const string FipsPolicyKey = @"SYSTEM\CurrentControlSet\Control\Lsa\FipsAlgorithmPolicy";

        /// <summary>
        /// "System cryptography: Use FIPS compliant algorithms for encryption, hashing, and signing".
        /// </summary>
        public static bool FipsAlgorithmPolicyUsed
        {
            get { return ReadFlag(FipsPolicyKey, "Enabled") || ReadFlag(LsaKey, "FIPSAlgorithmPolicy"); }
        }

        /// <summary>
        /// "Network access: Do not allow storage of passwords and credentials for network authentication".
        /// </summary>
        public static bool DoNotAllowStorageOfPasswordsAndCredentials
        {
            get { return ReadFlag(LsaKey, "DisableDomainCreds"); }
        }

        private static bool ReadFlag(string keyName, string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                object value = key == null ? null : key.GetValue(valueName);
                return value != null && Convert.ToInt32(value) != 0;
            }
        }
    }
}
