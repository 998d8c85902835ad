using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace EllaVanLib
{
    /// <summary>
    /// Windows calls the products make about accounts.
    /// </summary>
    public static class Win32SDK
    {
        private const int LOGON32_LOGON_BATCH = 4;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Checks that the account can run scheduled tasks: a batch logon with its password. On failure the Windows
        /// error text goes to <paramref name="error"/>.
        /// </summary>
        public static bool CheckSchedTaskAccount(string domain, string user, string password, ref string error)
        {
            IntPtr token;
            if (!LogonUser(user, string.IsNullOrEmpty(domain) ? null : domain, password, LOGON32_LOGON_BATCH, LOGON32_PROVIDER_DEFAULT, out token))
            {
                error = new Win32Exception(Marshal.GetLastWin32Error()).Message;
                return false;
            }
            CloseHandle(token);
            return true;
        }
    }
}
