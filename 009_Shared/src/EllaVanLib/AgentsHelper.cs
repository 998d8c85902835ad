using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace EllaVanLib.AgentsHelper
{
    /// <summary>
    /// Manages a product agent, a Windows service, on a remote server through its service control manager.
    /// </summary>
    public class InstallAgentHelper
    {
        private const uint SC_MANAGER_CONNECT = 0x0001;
        private const uint SERVICE_DELETE = 0x10000;

        private readonly string server;
        private readonly string serviceName;

        /// <param name="server">The server the agent runs on.</param>
        /// <param name="serviceName">The agent's service name.</param>
        /// <param name="displayName">The service's display name, to install it (none to manage an installed one).</param>
        /// <param name="binaryPath">The service program, to install it.</param>
        /// <param name="sourcePath">The folder the agent's files are copied from, to install it.</param>
        public InstallAgentHelper(string server, string serviceName, string displayName, string binaryPath, string sourcePath)
        {
            this.server = server;
            this.serviceName = serviceName;
        }

        public bool IsServiceInstalled()
        {
            return ServiceController.GetServices(server).Any(s => string.Equals(s.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Stops the agent's service and removes it from the server.</summary>
        public void Uninstall()
        {
            using (ServiceController service = new ServiceController(serviceName, server))
            {
                if (service.Status != ServiceControllerStatus.Stopped)
                {
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(1));
                }
            }

            IntPtr manager = OpenSCManager(server, null, SC_MANAGER_CONNECT);
            if (manager == IntPtr.Zero)
                throw new Win32Exception();
            try
            {
                IntPtr handle = OpenService(manager, serviceName, SERVICE_DELETE);
                if (handle == IntPtr.Zero)
                    throw new Win32Exception();
                try
                {
                    if (!DeleteService(handle))
                        throw new Win32Exception();
                }
                finally
                {
                    CloseServiceHandle(handle);
                }
            }
            finally
            {
                CloseServiceHandle(manager);
            }
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr OpenSCManager(string machineName, string databaseName, uint access);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr OpenService(IntPtr manager, string serviceName, uint access);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DeleteService(IntPtr service);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool CloseServiceHandle(IntPtr handle);
    }
}
