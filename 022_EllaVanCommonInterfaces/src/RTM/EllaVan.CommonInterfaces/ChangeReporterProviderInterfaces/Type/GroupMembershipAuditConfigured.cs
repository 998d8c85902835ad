/*
 * Command input holding one Enabled flag, set at construction, with the proxy passed to the base
 * class. The ProviderGroupMembershipAuditConfigured command type names this class.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class GroupMembershipAuditConfigured :
        ProviderCommandInputParameter
    {
        public GroupMembershipAuditConfigured(
            IChangeReporterProviderClientProxy providerProxy,
            bool enabled) :
            base(providerProxy)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }
    }
}
