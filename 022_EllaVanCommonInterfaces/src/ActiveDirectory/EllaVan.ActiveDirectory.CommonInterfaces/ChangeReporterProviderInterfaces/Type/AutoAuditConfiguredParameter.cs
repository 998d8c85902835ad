/*
 * Command input holding one Enabled flag, set by the constructor and not changeable after it; the
 * provider proxy goes to the base class, and the ProviderAutoAuditConfigured command type names
 * this class.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class AutoAuditConfiguredParameter :
        ProviderCommandInputParameter
    {
        public AutoAuditConfiguredParameter(
            IChangeReporterProviderClientProxy providerProxy,
            bool enabled) :
            base(providerProxy)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }
    }
}
