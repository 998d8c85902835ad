/*
 * Serves remote agents as a remoting object and decides whether each agent may connect. An agent
 * is accepted only when its AgentID names a registered computer whose current owner is a managed
 * object in the collection. Before accepting, a pending registration is marked complete. A version
 * or edition mismatch with the server starts an upgrade and answers DowngradeRequired instead. For
 * accepted agents, the connection is recorded and the owner's deferred install updates are
 * committed on a pool thread.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Threading;
using UAVR.AgentStatuses;
using UAVR.Common;
using UAVR.Facades.Handlers;
using UAVR.ServerLib;
using UAVR.ServerLib.AgentStatuses;
using UavrAgent.Interfaces;
using UavrServer.ComputerRegistry;
using UavrServer.Interfaces;
using UavrServer.ManagedObjectManagement;
using UavrServer.ManagedObjectManagement.ComputerManagement;

namespace UAVR.Facades
{
    internal class UAVRServerHandler : BaseHandler, IUAVRServer
    {
        #region ' Fields '

        private readonly ManagedObjectCollection xManagedObjects;
        private readonly IComputerRegistry xComputerRegistry;
        private readonly ILogger xLogger;

        #endregion

        #region ' Construction '

        public UAVRServerHandler(ILogger pLogger, IComputerRegistry pComputerRegistry, ManagedObjectCollection pManagedObjects)
        {
            xLogger = pLogger;
            xComputerRegistry = pComputerRegistry;
            xManagedObjects = pManagedObjects;
        }

        #endregion

        #region ' BaseHandler '

        public override void Register()
        {
            // Publishes this single instance under the URI "UavrServer", so every client call
            // reaches this one object and its shared fields.
            RemotingServices.Marshal(this, "UavrServer", typeof(IUAVRServer));
        }

        #endregion

        #region ' IUAVRServer '

        // Proxied remoting object that is used to register computers for remote configuration tasks
        ServerConnectionResultEnum IUAVRServer.Connect(IUAVRRemoteAgent pRemoteAgent)
        {
            // A rejection or an unexpected exception both log the agent's channel URIs. Exceptions
            // are rethrown to the remoting caller, and the finally block logs completion in every
            // case.
            try
            {
                xLogger.Debug("Request received for remote agent {0}", pRemoteAgent.AgentID);
                var result = CanConnect(pRemoteAgent);
                if(result == ServerConnectionResultEnum.NotAccepted)
                {
                    LogChannelInfo(pRemoteAgent);
                    // Logs every registered computer to help explain why the agent was not
                    // recognised.
                    var allComputers = xComputerRegistry.GetFiltered(c => true);
                    LogComputers(allComputers);
                    xLogger.Warning("Failed to connect remote agent {0}", pRemoteAgent.AgentID);
                }
                return result;
            }
            catch(Exception e)
            {
                LogChannelInfo(pRemoteAgent);
                xLogger.Fatal("Unhandled exception during remote agent connect", e);
                throw;
            }
            finally
            {
                xLogger.Debug("Agent {0} connection handling complete", pRemoteAgent.AgentID);
            }
        }

        private ServerConnectionResultEnum CanConnect(IUAVRRemoteAgent pRemoteAgent)
        {
            // Three checks run in order, and each one rejects the agent: no computer has this ID,
            // the computer has no current owner, or the owner's name is not found among the
            // managed objects.
            var computer = xComputerRegistry.GetComputerByUniqID(pRemoteAgent.AgentID);

            if(computer == null)
            {
                xLogger.Debug("Init connect from unregistered computer {0}", pRemoteAgent.AgentID);
                return ServerConnectionResultEnum.NotAccepted;
            }

            if(computer.CurrentOwner == null)
            {
                xLogger.Debug("Init connect from owner-free computer {0}", pRemoteAgent.AgentID);
                return ServerConnectionResultEnum.NotAccepted;
            }

            var owner = xManagedObjects.Find(computer.CurrentOwner.OwnerName);
            
            if(owner == null)
            {
                xLogger.Debug("Init connect from unfamiliar owner for computer {0}, owner is {1}", pRemoteAgent.AgentID, computer.CurrentOwner.OwnerName);
                return ServerConnectionResultEnum.NotAccepted;
            }

            var state = computer.InstallInfo.State;
            var versionMismatch = CheckForVersionMismatch(pRemoteAgent);
            // Completes a Register operation whose status is not NotCompleted, but only when the
            // versions match; with a mismatch, the install info is left unchanged.
            if (!versionMismatch && state.Status != InstallationStatus.NotCompleted && state.Type == InstallationOperationType.Register)
            {
                computer.InstallInfo.Complete();
            }
            // Reads the state again because Complete may have changed it. An upgrade already
            // InProgress is not restarted, so such an agent falls through and is accepted.
            if (versionMismatch && computer.InstallInfo.State.Status != InstallationStatus.InProgress)
            {
                PerformUpgrade(pRemoteAgent, computer);
                return ServerConnectionResultEnum.DowngradeRequired;
            }
            computer.RegisterConnection();
            // Queued on the thread pool so the agent gets its answer without waiting for the
            // commit.
            ThreadPool.QueueUserWorkItem(arg => owner.CommitDeferredInstallInfoUpdates());
            return ServerConnectionResultEnum.Accepted;
        }

        private void LogChannelInfo(IUAVRRemoteAgent pRemoteAgent)
        {
            // The agent is a remoting proxy; its ObjRef carries the channel data that holds the
            // URIs it was reached through.
            var objRef = RemotingServices.GetObjRefForProxy((MarshalByRefObject)pRemoteAgent);
            foreach (var o in objRef.ChannelInfo.ChannelData)
            {
                var data = o as ChannelDataStore;
                if (data != null)
                {
                    foreach (var uri in data.ChannelUris)
                    {
                        xLogger.Debug("$$$REMOTING$$$ " + uri);
                    }
                }
            }
        }

        private void LogComputers(IComputer[] pComputers)
        {
            foreach (var computer in pComputers)
            {
                var comp = computer as SharedComputer;
                xLogger.Debug(comp.ToString());
            }
        }

        private bool CheckForVersionMismatch(IUAVRRemoteAgent pRemoteAgent)
        {
            var agentVersion = pRemoteAgent.Version; //Agent version
            var agentIsFullVersion = pRemoteAgent.IsFullVersion;
            var serverVersion = Assembly.GetExecutingAssembly().GetName().Version; //Server version that this assembly is a part of
            var serverIsFullVersion = ProductInfo.GetLicenseInfo().IsFull;

            xLogger.Debug("Server version: {2} ({3}), agent version: {0} ({1})", agentVersion, agentIsFullVersion, serverVersion, serverIsFullVersion);
            // && binds tighter than ||, so this reports a mismatch when the server is newer, or
            // when the server is the same or newer and the editions differ. For example, equal
            // versions with a full server and a non-full agent give true. An agent newer than the
            // server gives false whatever the editions.
            return serverVersion >= agentVersion && agentIsFullVersion != serverIsFullVersion ||
                serverVersion > agentVersion;
        }

        private void PerformUpgrade(IUAVRRemoteAgent pRemoteAgent, IComputer pComputer)
        {
            try
            {
                // Starts the upgrade with the current owner's data and commits it. Failures are
                // logged and swallowed, so CanConnect still answers DowngradeRequired.
                pComputer.InstallInfo.StartUpgrade(pComputer.CurrentOwner.Data);
                pComputer.Commit();
            }
            catch (Exception e)
            {
                xLogger.Fatal(string.Format("Couldn't complete installation for computer {0} on exceptions in database operations", pComputer.ComputerUniqID), e);
            }
        }

        #endregion
    }
}
