/*
 * Command input with no data of its own beyond the provider proxy given to its base class, named
 * by ManagedObjectProvidersChanged.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class ManagedObjectProvidersChangedParameter :
        ProviderCommandInputParameter
    {
        public ManagedObjectProvidersChangedParameter(
            IChangeReporterProviderClientProxy providerProxy) :
            base(providerProxy)
        {
        }
    }
}
