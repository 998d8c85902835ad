using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.ServiceModel.Channels;
using System.Threading;
using Ellavan.UAVR.Common;
using Ellavan.UAVR.Server.Interfaces;
using Ellavan.UAVR.ServerLib;
using UAVR.AgentStatuses;
using UAVR.Common;
using UAVR.Facades.Handlers;
using UAVR.ServerLib;
using UavrServer.ManagedObjectManagement;
using UAVRServer.AgentInstallation;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces;
using static UAVR.TraceService;

namespace UAVRServer.Facades.Handlers
{
    internal class UavrWCFServerHandler : BaseHandler, IUAVRServer
    {
        #region Fields
        private static ILogger _logger;
        private static ManagedObjectCollection _managedObjectColletion;
        private static IComputerRegistry _computerRegistry;
        #endregion

        #region Constructor
        public UavrWCFServerHandler()
        {
        }

        public UavrWCFServerHandler(ILogger logger, IComputerRegistry computerRegistry,
            ManagedObjectCollection managedObjectColletion)
        {
            _logger = logger;
            _computerRegistry = computerRegistry;
            _managedObjectColletion = managedObjectColletion;
        }
        #endregion


        private static readonly HashSet<string> ConnectionSet = new HashSet<string>();
        private static ServiceHost _host = null;

        /// <inheritdoc />
        public override void Register()
        {
            NetTcpBinding binding = new NetTcpBinding();
            binding.Security.Mode = SecurityMode.None;

            Uri address = new Uri($"net.tcp://localhost:{ServerSettings.ServerPort}/UAVRServer/");

            _host = new ServiceHost(typeof(UavrWCFServerHandler), address);
            _host.AddServiceEndpoint(typeof(IUAVRServer), binding, string.Empty);
            _host.Open();

            UAVR.TraceService.CommonLogger.Info("UAVR Server Agents Listener started");
        }

        /// <inheritdoc />
        public override void UnRegister()
        {
            if (_host != null)
            {
                _host.Close();
                _host = null;
            }
        }


        /// <inheritdoc cref="Ellavan.UAVR.Server.Interfaces.IUAVRServer.Connect" />
        public void Connect(string uniqId, int port)
        {
            try
            {
                _logger.Debug("<< Connect uniqId = {0}, port = {1}", uniqId, port);
                ServerConnect(uniqId, port);
            }
            catch (Exception e)
            {
                _logger.FatalInner("Unhandled exception in Connect", e);
                throw;
            }
            finally
            {
                _logger.Debug("Connect:>> uniqId = {0}", uniqId);
            }
        }

        private ServerConnectionResultEnum ServerConnect(string uniqId, int port)
        {
            var comp = _computerRegistry.GetComputerByUniqId(uniqId);
            if (comp == null)
            {
                _logger.Warning("Unknown computer {0}", uniqId);
                return ServerConnectionResultEnum.Unknown;
            }
            if (comp.CurrentOwner == null)
            {
                _logger.Warning("No owner configured for Computer {0}", uniqId);
                return ServerConnectionResultEnum.Unknown;
            }
            if (comp.CurrentOwner.Data == null)
            {
                _logger.Warning("No owner Data for Computer {0}", uniqId);
                return ServerConnectionResultEnum.Unknown;
            }

            var managedObject = _managedObjectColletion.Find(comp.CurrentOwner.OwnerName);
            if (managedObject == null)
            {
                _logger.Warning("Owner Managed Object {0} not found for Computer {1}", uniqId, comp.CurrentOwner.OwnerName);
                return ServerConnectionResultEnum.Unknown;
            }

            var hostName = comp.CurrentOwner.Data.ComputerName;

            var wcf = new ServerWcfClient(hostName, port);

            comp.RegisterConnection();

            lock (ConnectionSet)
            {
                if (ConnectionSet.Contains(uniqId))
                {
                    _logger.Info("Another connetion chanel already exists for computer {0}", uniqId);
                    return ServerConnectionResultEnum.Connected;
                }

                ConnectionSet.Add(uniqId);
            }

            try
            {
                wcf.Open(true, comp.CurrentOwner.Data.Account);
                var installationState = comp.InstallInfo.State;


                var changed = CheckAgentVersion(wcf);

                if (!changed && installationState.Status != InstallationStatus.Completed && installationState.Type == InstallationOperationType.Upgrade)
                {
                    comp.InstallInfo.Complete();
                }

                if (changed && comp.InstallInfo.State.Status != InstallationStatus.Progress)
                {
                    CloseProxyAndRemoveFromSet(uniqId, wcf);
                    StartUpgrade(comp);
                    return ServerConnectionResultEnum.Connected;
                }

                comp.RegisterConnection();

            }
            catch (Exception e)
            {
                CloseProxyAndRemoveFromSet(uniqId, wcf);
                if (e is EndpointNotFoundException || e is SecurityNegotiationException)
                {
                    _logger.ErrorInner($"Attempt to connect to agent host {uniqId}:{hostName}:{port} failed", e);
                    //Channel faulted, disconnect
                    return ServerConnectionResultEnum.Unreachable;
                }
                throw;
            }

            ThreadPool.QueueUserWorkItem(_ => { wcf.PollDataLoop(managedObject.AgentRequestProcessor, comp); CloseProxyAndRemoveFromSet(uniqId, wcf); });
            return ServerConnectionResultEnum.Connected;
        }


        private void CloseProxyAndRemoveFromSet(string key, ServerWcfClient proxy)
        {
            proxy.Close();
            lock (ConnectionSet)
            {
                ConnectionSet.Remove(key);
            }
        }

        private bool CheckAgentVersion(ServerWcfClient proxy)
        {
            var agentVersion = proxy.Version;
            Version serverVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            var path  = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (path == null)
            {
                throw new NullReferenceException("path");
            }

            var agentPackageHolder = new SupportedAgentVersionHolder( _logger, Path.Combine(path, RemoteConstants.AgentInstallerFilesFolder) );
            _logger.Debug("Check Agent Version for Major.Minor ( {0} , {1} )", agentVersion, serverVersion);
            if (agentPackageHolder.IsVersionSupported(agentVersion, serverVersion))
            {
                return false;
            }
            return true;
        }

        private void StartUpgrade(IComputer computer)
        {
            try
            {
                computer.InstallInfo.StartUpgrade(computer.CurrentOwner.Data);	
                computer.Commit();
            }
            catch (Exception e)
            {
                _logger.Fatal($"StartAgentUpdate Failed for {computer.ComputerUniqId}", e);
            }
        }
    }
}
