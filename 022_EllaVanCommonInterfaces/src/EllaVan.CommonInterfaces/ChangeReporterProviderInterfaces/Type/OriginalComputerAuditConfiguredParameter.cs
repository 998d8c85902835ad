/*
 * Command input holding one Enabled flag, set by the constructor and read-only after it, beside
 * the provider proxy given to the base class. The ProviderOriginalComputerAuditConfigured command
 * type names this class.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class OriginalComputerAuditConfiguredParameter:
        ProviderCommandInputParameter
    {
        public OriginalComputerAuditConfiguredParameter(
            IChangeReporterProviderClientProxy providerProxy,
            bool enabled) :
            base(providerProxy)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }
    }
}
