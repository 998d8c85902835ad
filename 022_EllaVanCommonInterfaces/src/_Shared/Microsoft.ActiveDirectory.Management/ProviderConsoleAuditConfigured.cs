/*
 * Command input carrying only the provider proxy, named by the ProviderConsoleAuditConfigured
 * command type.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class ProviderConsoleAuditConfigured :
        ProviderCommandInputParameter
    {
        public ProviderConsoleAuditConfigured(
            IChangeReporterProviderClientProxy providerProxy) :
            base(providerProxy)
        {
        }
    }
}
