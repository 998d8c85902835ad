/*
 * Upgrades stored SMTP credentials so that the FIPS password field is filled in. When that field
 * is empty but an encrypted Base64 password exists, it is decrypted with TripleDES, unless the
 * FIPS algorithm policy forbids that. If the policy forbids it, the password is cleared and a
 * non-critical error is recorded on the configurator. When legacy providers are installed, the
 * plain password field is then filled in from the FIPS field.
 */
namespace EllaVan.ChangeReporterConfigurator
{
    using EllaVan.ChangeReporterConfigurator.Resources;
    using EllaVanLib;
    using sessioninterfaces;
    using System;

    internal static class PasswordUpgradeChecker
    {
        public static void Check(ChangeReporterConfigurator configurator, bool legacyProvidersInstalled)
        {
            CheckSMTPPassword(configurator, legacyProvidersInstalled);
        }

        private static void CheckSMTPPassword(ChangeReporterConfigurator configurator, bool legacyProvidersInstalled)
        {
            SMTPSettings sMTPSettings = configurator.Configuration.Settings.SMTPSettings;
            // A value made only of whitespace counts as empty in both checks.
            if (string.IsNullOrEmpty(sMTPSettings.FIPSUnencryptedUserPassword.Trim()) && !string.IsNullOrEmpty(sMTPSettings.Base64EncryptedSMTPPassword.Trim()))
            {
                // Seeds the FIPS field with the plain password. If decryption fails below, this
                // copy is the value that remains.
                sMTPSettings.FIPSUnencryptedUserPassword = sMTPSettings.UnencryptedUserPassword;
                string base64EncryptedData = sMTPSettings.Base64EncryptedSMTPPassword;
                if (EllaVanLib.GroupPolicySettingsManager.FipsAlgorithmPolicyUsed)
                {
                    // Under the FIPS policy, TripleDES decryption is not attempted at all. The
                    // password stays empty and the problem is reported as a non-critical error
                    // instead.
                    sMTPSettings.FIPSUnencryptedUserPassword = string.Empty;
                    configurator.NoCriticalErrors.Add(new NoCriticalError(new SMTPErrorException(ConfiguratorResource.CannotReadSMTPPasswordError, ConfiguratorResource.CannotReadSMTPPasswordDescription)));
                }
                else
                {
                    string result = string.Empty;
                    if (EllaVanEncription.TryDecrypt(base64EncryptedData, EllaVanEncryptionAlgorithmTypes.TripleDES, out result))
                    {
                        sMTPSettings.FIPSUnencryptedUserPassword = result;
                        sMTPSettings.UnencryptedUserPassword = result;
                    }
                }
            }
            // Runs whether or not the upgrade above happened. Legacy providers get a plain
            // password only when the FIPS field has one and the plain field is empty.
            if ((legacyProvidersInstalled && !string.IsNullOrEmpty(sMTPSettings.FIPSUnencryptedUserPassword.Trim())) && string.IsNullOrEmpty(sMTPSettings.UnencryptedUserPassword.Trim()))
            {
                sMTPSettings.UnencryptedUserPassword = sMTPSettings.FIPSUnencryptedUserPassword;
            }
        }
    }
}
