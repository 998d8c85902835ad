/*
 * Serves agent status queries and configuration reloads to other processes over a WCF named pipe,
 * hosting this one instance. Register opens the host kept in a static field, and UnRegister closes
 * and clears it. Queries resolve a managed object by name from the shared collection and return
 * its status snapshot, while reloads go to the configuration tracker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Security;
using UAVR.Common;
using UAVR.ServerLib;
using Ellavan.UAVR.ServerLib.Configuration.Tracker;
using Ellavan.UAVR.Server.Interfaces;
using UavrServer.ManagedObjectManagement;
using UAVR.ServerLib.AgentStatuses;
using Ellavan.UAVR.ServerLib.Configuration;

namespace UAVR.Facades.Handlers
{
    /// <summary>
    /// Single instance mode is required because ServiceHost is given this already-built object
    /// rather than a type.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    class ManagedAgentsHandler : BaseHandler, IManagedAgents
    {
        private readonly ManagedObjectCollection _managedObjects;
        private readonly ILogger _logger;
        private readonly ConfigurationTracker<UavrServerConfiguration> _configurationTracker;
        static ServiceHost _host;
        
        public ManagedAgentsHandler(ILogger logger, ManagedObjectCollection managedObjects, ConfigurationTracker<UavrServerConfiguration> configurationTracker)
		{
			_logger = logger;
			_managedObjects = managedObjects;
            _configurationTracker = configurationTracker;
		}

        #region IServerFacadeHandler Members

        public override void Register()
        {
            
            NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);

            _host = new ServiceHost(this);

             _host.AddServiceEndpoint(
                 typeof(IManagedAgents),
                 binding,
                 Loc.pce);

            _host.Open();

             TraceService.CommonLogger.Info(Loc.cbe);
        }

        public override void UnRegister()
        {
            // The null check makes repeated or pre-Register calls a no-op; the base remoting
            // disconnect is not called here.
            if (_host != null)
            {
                _host.Close();
                _host = null;
            }
        }

        #endregion

        public IEnumerable<AgentStatusDto> GetAgentCollection(string managedObjName)
        {
			_logger.Debug(Loc.cfe, managedObjName);
			var managedObject = _managedObjects.Find(managedObjName);
			// Unknown names are logged and rejected with ArgumentException, whose message shows
			// the name converted to its normal form.
			if (managedObject == null)
			{
				_logger.Warning(Loc.cge, managedObjName);
				throw new ArgumentException(string.Format(Loc.che, sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(managedObjName)));
			}
			var result = managedObject.GetAgentStatusSnapshot();
			
			_logger.Debug(Loc.cde, result.Count, managedObjName);

            return result;
        }

        public void UpdateConfiguration()
        {
            _configurationTracker.TryReadConfiguration();
        }
    }
}
