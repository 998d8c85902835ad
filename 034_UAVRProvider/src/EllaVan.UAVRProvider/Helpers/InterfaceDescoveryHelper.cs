/*
 * Extension methods that test a client proxy for concrete types by runtime casting, reporting
 * success through a bool and an out value instead of throwing. TryGetProvider chains two tests:
 * the proxy itself must be a ProviderReference, and that reference's provider object must then be
 * a ChangeReporterProvider. The proxy2 overload of TryGetConfigurator reuses the first overload
 * after an as-cast.
 */
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;

namespace EllaVan.UAVRProvider.Helpers
{
    public static class InterfaceDescoveryHelper
    {
        /// <summary>
        /// The as-cast gives null both for a null value and for a value of another type, so either
        /// case returns false with result left null.
        /// </summary>
        static bool TryCast<T>(object value, out T result) where T : class { result = value as T; return result != null; }

        public static bool TryGetProviderReference(this IChangeReporterProviderClientProxy clientProxy, out ProviderReference providerReference)
        {
            return TryCast(clientProxy, out providerReference);
        }

        public static bool TryGetConfigurator(this IChangeReporterProviderClientProxy clientProxy, out ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
        {
            return TryCast(clientProxy.ChangeReporterConfigurator, out configurator);
        }

        public static bool TryGetConfigurator(this IChangeReporterProviderClientProxy2 clientProxy2, out ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
        {
            return TryGetConfigurator(clientProxy2 as IChangeReporterProviderClientProxy, out configurator);
        }

        public static bool TryGetProvider(this IChangeReporterProviderClientProxy clientProxy, out ChangeReporterProvider provider)
        {
            ProviderReference reference;
            if (TryGetProviderReference(clientProxy, out reference))
            {
                return TryCast(reference.ProviderInterfaces.Provider, out provider);
            }
            // The out parameter must be assigned on every path, so the failure path sets it to
            // null.
            provider = null;
            return false;
        }
    }
}
