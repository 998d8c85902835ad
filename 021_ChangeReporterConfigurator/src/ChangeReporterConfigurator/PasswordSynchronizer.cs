/*
 * Decides at startup whether SMTP passwords need mirroring. Initialize scans the configurator's
 * providers for one that does not implement IProductVersion and passes that flag to
 * PasswordUpgradeChecker. Only when such a provider exists does it subscribe to the SMTP settings'
 * PasswordChangedEvent. From then on, each change copies FIPSUnencryptedUserPassword into
 * UnencryptedUserPassword.
 */
namespace EllaVan.ChangeReporterConfigurator
{
    internal class PasswordSynchronizer
    {
        public void Initialize(ChangeReporterConfigurator configurator)
        {
            bool legacyProvidersInstalled = this.CheckLegacyProviders(configurator);

            this.CheckUpgradePasswords(configurator, legacyProvidersInstalled);
            
            if(!legacyProvidersInstalled)
            {
                return;
            }
            
            this.SynchronizeSMTPPassword(configurator.Configuration.Settings.SMTPSettings);
        }

        private void CheckUpgradePasswords(ChangeReporterConfigurator configurator, bool legacyProvidersInstalled)
        {
            PasswordUpgradeChecker.Check(configurator, legacyProvidersInstalled);
        }

        /// <summary>
        /// Returns true as soon as one provider lacks IProductVersion. An empty provider
        /// collection, or one where every provider implements it, yields false.
        /// </summary>
        private bool CheckLegacyProviders(ChangeReporterConfigurator configurator)
        {
            bool readyToSyncPasswords = false;

            foreach (var providerInterface in configurator.ChangeReporterProviders.Values)
            {
                var conv = providerInterface as ChangeReporterProviderInterfaces.IProductVersion;
                if (conv == null)
                {                    
                    readyToSyncPasswords = true;
                    break;
                }
            }

            return readyToSyncPasswords;
        }

        private void SynchronizeSMTPPassword(SMTPSettings settings)
        {
            // Each call to Initialize adds another subscription. The handler only copies one
            // property into another, so repeated runs give the same result.
            settings.PasswordChangedEvent += this.OnSMTPPasswordChangedHandler;
        }

        private void OnSMTPPasswordChangedHandler(SMTPSettings settings)
        {
            this.Synchronize(settings);
        }

        private void Synchronize(SMTPSettings settings)
        {
            // The copy runs after every password change, so UnencryptedUserPassword always ends up
            // holding the FIPSUnencryptedUserPassword value.
            settings.UnencryptedUserPassword = settings.FIPSUnencryptedUserPassword;
        }
    }
}
