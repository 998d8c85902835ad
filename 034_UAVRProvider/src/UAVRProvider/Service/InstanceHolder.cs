using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceProcess;
using Microsoft.Win32;
using UAVR.ServerLib;
using UAVR.ServerLib.AgentStatuses;

/// <summary>
/// The UAVR server as the console reaches it: the state of its Windows service, its agents at the server's named pipe
/// (WCF), and its agent commands through .NET Remoting (tcp://[ServerName]:[ServerPort]/IServerToolboxFacade; the values
/// are read from HKLM\SOFTWARE\EllaVan\User Activity Video Reporter, by default this computer and port 8095).
/// </summary>
internal sealed class InstanceHolder
{
    internal const string ServiceName = "UAVRServer";
    internal const string ManagedAgentsAddress = "net.pipe://localhost/UAVRServer/ManagedAgents";
    internal const string ToolboxUri = "IServerToolboxFacade";

    private static readonly InstanceHolder instance = new InstanceHolder();
    private static readonly ServerClient client = new ServerClient();

    internal static InstanceHolder GetInstance()
    {
        return instance;
    }

    /// <summary>The UAVR server's agents.</summary>
    internal static ServerClient GetServerClient()
    {
        return client;
    }

    internal ServiceControllerStatus GetServiceState()
    {
        using (var controller = new ServiceController(ServiceName))
            return controller.Status;
    }

    internal sealed class ServerClient
    {
        private static string Url(string uri)
        {
            string server = "localhost";
            int port = 8095;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EllaVan\" + DisplayResources.DisplayText05()))
            {
                if (key != null)
                {
                    server = Convert.ToString(key.GetValue("ServerName", server));
                    port = Convert.ToInt32(key.GetValue("ServerPort", port));
                }
            }
            return string.Format("tcp://{0}:{1}/{2}", server, port, uri);
        }

        /// <summary>The agents of a managed object and their states.</summary>
        internal IEnumerable<AgentStatusDto> GetAgents(string managedObjectName)
        {
            var factory = new ChannelFactory<IManagedAgents>(new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), ManagedAgentsAddress);
            try
            {
                return factory.CreateChannel().GetAgentCollection(managedObjectName);
            }
            finally
            {
                factory.Abort();
            }
        }

        /// <summary>Removes (uninstalls) the agent of a computer.</summary>
        internal void ForceRemoveAgent(string managedObjectName, string uniqID)
        {
            ((IServerToolboxFacade)Activator.GetObject(typeof(IServerToolboxFacade), Url(ToolboxUri))).ForceRemoveAgent(managedObjectName, uniqID);
        }

        /// <summary>Installs the agent of a computer again.</summary>
        internal void RetryInstallation(string managedObjectName, string uniqID)
        {
            ((IServerToolboxFacade)Activator.GetObject(typeof(IServerToolboxFacade), Url(ToolboxUri))).RetryInstallation(managedObjectName, uniqID);
        }
    }
}
