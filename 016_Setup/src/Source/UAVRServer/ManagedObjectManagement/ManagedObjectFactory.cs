/*
 * Builds ManagedObject instances for a named configuration from dependencies supplied once to the
 * factory. Each CreateManagedObject call makes a new ComputerCollection for that name over the
 * shared computer registry. It restores the collection, then passes it to the ManagedObject
 * together with the scheduler, identity provider, resolver, lock policy, log writer and the
 * caller's unregister callback. Each result gets its own collection, while every other dependency
 * is shared by all objects the factory creates.
 */
using System;

using UavrServer.ManagedObjectManagement;
using UavrServer.ManagedObjectManagement.ComputerManagement;
using UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVRServer.ManagedObjectManagement.ComputerIdentification;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVR.Common;
using TaskLib;
using Ellavan.UAVR.ServerLib;
using Ellavan.UAVR.Common.EventLog;

namespace UAVRServer.ManagedObjectManagement
{
    internal class ManagedObjectFactory : IManagedObjectFactory
    {
        /// <summary>
        /// The constructor only stores its arguments; none of them is checked or used until
        /// CreateManagedObject runs.
        /// </summary>
        public ManagedObjectFactory(ILogger logger, IComputerRegistry groupListProvider, IDeferredTaskProcessor scheduler,
                                    IComputerIdentityProvider identityProvider, IAgentStatusByConfigResolver resolver,
                                    ILockPolicy lockPolicy,
                                    ILogWriter logWriter)
        {
            this.identityProvider = identityProvider;
            
            this.logger = logger;
            this.groupListProvider = groupListProvider;
            this.scheduler = scheduler;
            this.logWriter = logWriter;
            this.resolver = resolver;
            this.lockPolicy = lockPolicy;
        }

        #region IManagedObjectFactory Members

        public ManagedObject CreateManagedObject(string configName, Action unregisterer)
        {
            var computers = new ComputerCollection(configName, groupListProvider);
            // Restore runs before the collection is handed over, so the new ManagedObject receives
            // a collection that has already been restored.
            computers.Restore();
            // The unregisterer callback is passed through unchanged; the factory itself never
            // calls it.
            var result = new ManagedObject(logger, configName, computers, scheduler, identityProvider, resolver,
                                       unregisterer, lockPolicy, logWriter);

            logger.Debug("ManagedObject {0} is created", configName);

            return result;
        }

        #endregion

        #region Fields

        private readonly ILogger logger;
        private readonly IComputerRegistry groupListProvider;
        private readonly IDeferredTaskProcessor scheduler;

        private readonly IComputerIdentityProvider identityProvider;
        private readonly ILogWriter logWriter;
        private readonly IAgentStatusByConfigResolver resolver;
        private readonly ILockPolicy lockPolicy;
        #endregion
    }
}
