/*
 * Serves toolbox requests from local tools over Remoting. Register publishes this single instance
 * under the URI IServerToolboxFacade. ForceRemoveAgent forwards to the managed object found by id.
 * RetryInstallation restarts a failed install or uninstall only when the computer and the managed
 * object both exist and the computer is owned by that managed object. A request that fails these
 * checks is logged as an error and ignored.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using UAVR.AgentStatuses;
using UAVR.Common;
using UAVR.Facades.Handlers;
using UAVR.ServerLib;
using UAVR.ServerLib.AgentStatuses;
using UavrServer.ComputerRegistry;
using UavrServer.ManagedObjectManagement;

namespace UAVR.Facades
{
    class ServerToolboxHandler : BaseHandler, IServerToolboxFacade
    {
        private readonly ManagedObjectCollection managedObjects;
        private readonly IComputerRegistry computerRegistry;
        private readonly ILogger logger;

        public ServerToolboxHandler(ILogger logger, IComputerRegistry computerRegistry, ManagedObjectCollection managedObjects)
        {
            this.logger = logger;
            this.computerRegistry = computerRegistry;
            this.managedObjects = managedObjects;
        }

        public override void Register()
        {
            // Marshal publishes this existing instance, so every client call is served by it and
            // shares its logger, registry and collection.
            RemotingServices.Marshal(this, "IServerToolboxFacade", GetType());
        }

        public void ForceRemoveAgent(string moID, string remoteMachineName)
        {
            logger.Debug("Requested by to force remove agent {0} from system allocation", remoteMachineName, moID);
            var mo = managedObjects.Find(moID);
            // An unknown id is logged, and the request ends without an exception reaching the
            // caller.
            if (mo == null)
            {
                logger.Error(string.Format("Requested to force remove agent {0}, but it isn't found in the instance of server", moID));
                return;
            }
            mo.ForceRemove(remoteMachineName);
        }

        public void RetryInstallation(string moID, string computerUniqId)
        {
            var computer = computerRegistry.GetComputerByUniqID(computerUniqId);
            if (computer == null)
            {
                logger.Error(string.Format("Requested to retry installation for computer {0}, but it isn't found in the instance of server", computerUniqId));
                return;
            }

            var mo = managedObjects.Find(moID);
            if (mo == null)
            {
                logger.Error(string.Format("Requested to retry installation with id {0}, but it isn't found in the instance of server", moID));
                return;
            }

            // Ownership is compared by name: the computer's current owner must carry the managed
            // object's Name.
            if (computer.CurrentOwner.OwnerName != mo.Name)
            {
                logger.Error(string.Format("Requested to retry installation for {0}, but it allocated for {1} in fact", moID, computerUniqId));
                return;
            }

            InstallationState state = computer.InstallInfo.State;
            // Only a Failed state is retried; any other status is left alone without a log entry,
            // and operation types other than install and uninstall match no case in the switch.
            if (state.Status == InstallationStatus.Failed)
            {
                switch (state.Type)
                {
                    case InstallationOperationType.Install:
                        // The retry passes the current owner's stored data, the same source used
                        // for both operation types.
                        computer.InstallInfo.StartInstallation(computer.CurrentOwner.Data);
                        break;
                    case InstallationOperationType.UnInstall:
                        computer.InstallInfo.StartUnInstallation(computer.CurrentOwner.Data);
                        break;
                }
            }
        }
    }
}
