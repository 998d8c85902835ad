// Impersonation for the UAVR server (namespace Ellavan.UAVR.Common.Impersonation), missing from the tree: written from its
// callers in 016. It logs on through advapi32 LogonUser, which Windows alone has: on Linux the call throws
// (ImpersonationException). The long-term storage impersonator of an empty account keeps the service's own identity.
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using UAVR.Common.Impersonation;

namespace Ellavan.UAVR.Common.Impersonation
{
    public enum LogonUserLogonType
    {
        LOGON32_LOGON_INTERACTIVE = 2,
        LOGON32_LOGON_NETWORK = 3,
        LOGON32_LOGON_BATCH = 4,
        LOGON32_LOGON_SERVICE = 5,
        LOGON32_LOGON_NEW_CREDENTIALS = 9,
    }

    public interface IImpersonator : IDisposable
    {
        void Impersonate();
        void Undo();
    }

    public class Impersonator : IImpersonator
    {
        private readonly string domain;
        private readonly string user;
        private readonly SecureString password;
        private readonly LogonUserLogonType logonType;
        private WindowsIdentity identity;
        private WindowsImpersonationContext context;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string user, string domain, IntPtr password, int logonType, int provider, out IntPtr token);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);

        public Impersonator(string domain, string user, SecureString password, LogonUserLogonType logonType)
        {
            this.domain = domain;
            this.user = user;
            this.password = password;
            this.logonType = logonType;
        }

        public void Impersonate()
        {
            if (identity == null)
                identity = Logon();
            context = identity.Impersonate();
        }

        public void Undo()
        {
            context?.Undo();
            context = null;
        }

        /// <summary>Logs on again (the logon token of a long run expires).</summary>
        public void Refresh()
        {
            Undo();
            identity?.Dispose();
            identity = null;
        }

        public void Dispose()
        {
            Refresh();
        }

        private WindowsIdentity Logon()
        {
            IntPtr text = Marshal.SecureStringToGlobalAllocUnicode(password);
            try
            {
                IntPtr token;
                if (!LogonUser(user, domain, text, (int)logonType, 0, out token))
                    throw new ImpersonationException(string.Format("Failed impersonate {0}\\{1}.", domain, user), new Win32Exception(Marshal.GetLastWin32Error()));
                try
                {
                    return new WindowsIdentity(token);
                }
                finally
                {
                    CloseHandle(token);
                }
            }
            catch (ImpersonationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ImpersonationException(string.Format("Failed impersonate {0}\\{1}.", domain, user), ex);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(text);
            }
        }
    }

    public static class ImpersonatorFactory
    {
        /// <summary>The impersonator of the long-term storage account; with no account the service's own identity is kept.</summary>
        public static IImpersonator CreateLtsImpersonator(NetworkCredential account)
        {
            if (account == null || string.IsNullOrEmpty(account.UserName))
                return new SelfImpersonator();
            return new Impersonator(account.Domain, account.UserName, SecureStringServices.StringToSecureString(account.Password),
                LogonUserLogonType.LOGON32_LOGON_NEW_CREDENTIALS);
        }

        private class SelfImpersonator : IImpersonator
        {
            public void Impersonate()
            {
            }

            public void Undo()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
