/*
 * Command input carrying only the provider proxy, named by ManagedObjectCreated and its alias
 * ProviderCreated.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class ManagedObjectCreatedParameter :
        ProviderCommandInputParameter
    {
        public ManagedObjectCreatedParameter(IChangeReporterProviderClientProxy providerProxy) :
            base(providerProxy)
        {
        }
    }
}
