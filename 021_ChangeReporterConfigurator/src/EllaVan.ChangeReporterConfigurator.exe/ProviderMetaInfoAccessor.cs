/*
 * Looks up a provider's meta information by name in the MetaProviders collection of the owning
 * configurator.
 */
namespace EllaVan.ChangeReporterConfigurator
{
    public static class ProviderMetaInfoAccessor
    {
        public static Provider MetaProviderInfo(ProviderReference providerReference)
        {
            // The stored configurator is converted with as, so it must be a
            // ChangeReporterConfigurator for the name lookup below to work.
            return MetaProviderInfo(providerReference.ProviderName, providerReference.ChangeReporterConfigurator as ChangeReporterConfigurator);
        }
        public static Provider MetaProviderInfo(string providerName, ChangeReporterConfigurator configurator)
        {
            Provider metaProviderInfo = configurator.MetaProviders[providerName];
            return metaProviderInfo;
        }
    }
}
