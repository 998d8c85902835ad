/*
 * Builds ManagedObject instances, handing every one the same logger, computer registry, deferred
 * task processor and identity provider that the factory was given when it was constructed. Each
 * creation first builds a ComputerCollection under the requested name over the shared registry and
 * restores it. Only then is the managed object built around that collection.
 */
using TaskLib;
using UAVR.Common;
using UAVR.ManagedObjectManagement;
using UavrServer.ComputerRegistry;
using UavrServer.ManagedObjectManagement;
using UavrServer.ManagedObjectManagement.ComputerManagement;

namespace UAVR
{
    internal class ManagedObjectFactory : IManagedObjectFactory
    {
        #region ' Fields '

        private readonly ILogger xLogger;
        private readonly IComputerRegistry xComputerRegistry;
        private readonly IDeferredTaskProcessor xTaskProcessor;
        private readonly IComputerIdentityProvider xIdentityProvider;

        #endregion

        #region ' Construction '

        public ManagedObjectFactory(ILogger pLogger, IComputerRegistry pComputerRegistry, IDeferredTaskProcessor pTaskProcessor, IComputerIdentityProvider pIdentityProvider)
        {
            xIdentityProvider = pIdentityProvider;
            xLogger = pLogger;
            xComputerRegistry = pComputerRegistry;
            xTaskProcessor = pTaskProcessor;
        }

        #endregion

        #region ' IManagedObjectFactory '

        public ManagedObject CreateManagedObject(string pManagedObjectName)
        {
            var registry = new ComputerCollection(pManagedObjectName, xComputerRegistry);
            // Restore runs before the ManagedObject is constructed, so the collection it receives
            // already holds its saved computers.
            registry.Restore();

            var managedObject = new ManagedObject(xLogger, pManagedObjectName, registry, xTaskProcessor, xIdentityProvider);
            xLogger.Debug("Created managed object '{0}'", pManagedObjectName);
            return managedObject;
        }

        #endregion
    }
}
