using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace SCMLib
{
    /// <summary>A service of the Windows service control manager, opened from its handle.</summary>
    public sealed class Service : IDisposable
    {
        private const int SERVICE_NO_CHANGE = -1;
        internal readonly SafeHandle Handle;

        public Service(SafeHandle handle)
        {
            Handle = handle;
        }

        public void SetDisplayName(string displayName)
        {
            if (!NativeMethods.ChangeServiceConfig(Handle, SERVICE_NO_CHANGE, SERVICE_NO_CHANGE, SERVICE_NO_CHANGE, null, null, IntPtr.Zero, null, null, null, displayName))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>The program file the service runs.</summary>
        public string BinaryPath
        {
            get
            {
                int needed;
                NativeMethods.QueryServiceConfig(Handle, IntPtr.Zero, 0, out needed);
                IntPtr buffer = Marshal.AllocHGlobal(needed);
                try
                {
                    if (!NativeMethods.QueryServiceConfig(Handle, buffer, needed, out needed))
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    return Marshal.PtrToStringUni(Marshal.ReadIntPtr(buffer, IntPtr.Size == 8 ? 16 : 12)).Trim('"');
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Registers, updates and removes the agent's Windows service through the service control manager.</summary>
    public sealed class InstallHelper
    {
        private const int SC_MANAGER_ALL_ACCESS = 0xF003F;
        private const int SERVICE_ALL_ACCESS = 0xF01FF;
        private const int SERVICE_WIN32_OWN_PROCESS = 0x10;
        private const int SERVICE_AUTO_START = 2;
        private const int SERVICE_ERROR_NORMAL = 1;
        private const int SERVICE_NO_CHANGE = -1;

        /// <summary>The service names of the agent before version 4.0.</summary>
        public static readonly List<string> SccrPre40ServiceNames = new List<string> { "SCCRAgent", "SCCR Agent", "EllaVan SCCR Agent" };

        /// <summary>The folder, under the agent's data path, of the configuration data of the 3.0 agent.</summary>
        public static readonly string Sccr30AgentStorage = "Sccr30Storage";

        public void RegisterService(string binaryPath)
        {
            RegisterService(binaryPath, Globals.AgentServiceDisplayName);
        }

        public void RegisterService(string binaryPath, string displayName)
        {
            using (SafeServiceHandle manager = OpenManager())
            using (SafeServiceHandle service = NativeMethods.CreateService(manager, Globals.AgentServiceName, displayName, SERVICE_ALL_ACCESS,
                SERVICE_WIN32_OWN_PROCESS, SERVICE_AUTO_START, SERVICE_ERROR_NORMAL, "\"" + binaryPath + "\"", null, IntPtr.Zero, null, null, null))
            {
                if (service.IsInvalid)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        public void UpdateService(Service service, string binaryPath)
        {
            UpdateService(service, binaryPath, Globals.AgentServiceDisplayName);
        }

        public void UpdateService(Service service, string binaryPath, string displayName)
        {
            if (!NativeMethods.ChangeServiceConfig(service.Handle, SERVICE_WIN32_OWN_PROCESS, SERVICE_AUTO_START, SERVICE_NO_CHANGE,
                "\"" + binaryPath + "\"", null, IntPtr.Zero, null, null, null, displayName))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        public void UnregisterService(Service service)
        {
            if (!NativeMethods.DeleteService(service.Handle))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>Deletes the folder of the service's program.</summary>
        public void CleanServiceDir(Service service)
        {
            string dir = Path.GetDirectoryName(service.BinaryPath);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private static SafeServiceHandle OpenManager()
        {
            SafeServiceHandle manager = NativeMethods.OpenSCManager(null, null, SC_MANAGER_ALL_ACCESS);
            if (manager.IsInvalid)
                throw new Win32Exception(Marshal.GetLastWin32Error());
            return manager;
        }
    }

    internal sealed class SafeServiceHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
    {
        private SafeServiceHandle() : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseServiceHandle(handle);
        }
    }

    internal static class NativeMethods
    {
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern SafeServiceHandle OpenSCManager(string machine, string database, int access);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern SafeServiceHandle CreateService(SafeServiceHandle manager, string name, string displayName, int access, int type,
            int start, int errorControl, string binaryPath, string loadOrderGroup, IntPtr tagId, string dependencies, string account, string password);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool ChangeServiceConfig(SafeHandle service, int type, int start, int errorControl, string binaryPath,
            string loadOrderGroup, IntPtr tagId, string dependencies, string account, string password, string displayName);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool QueryServiceConfig(SafeHandle service, IntPtr buffer, int size, out int needed);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool DeleteService(SafeHandle service);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool CloseServiceHandle(IntPtr handle);
    }
}
