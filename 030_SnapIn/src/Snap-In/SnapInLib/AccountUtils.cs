using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EllaVan.SnapInLib
{
    /// <summary>
    /// Checks an account that the product's tasks run under: it must log on as a batch job
    /// and be a member of the local Administrators group.
    /// </summary>
    public static class AccountUtils
    {
        private const int MaxAccountNameLength = 255;
        private const int MaxPasswordLength = 40;

        /// <summary>
        /// Logs the account on as a batch job and checks that it is a local administrator.
        /// </summary>
        /// <param name="accountName">DOMAIN\user or user</param>
        /// <param name="password">the account's password</param>
        /// <param name="owner">owner of the message shown when the logon fails</param>
        /// <returns>true when the name or password is wrong (the user has been told); false when the account is fit</returns>
        /// <exception cref="FormatException">the name or the password is too long</exception>
        /// <exception cref="AccountWarningsException">the account logs on, but lacks the batch logon right or is not a local administrator</exception>
        public static bool IsWrongParameters(string accountName, string password, IWin32Window owner)
        {
            if (accountName.Length > MaxAccountNameLength || password.Length > MaxPasswordLength)
            {
                throw new FormatException(String.Format("Specify a username length of not more than {0} characters and a password length of not more than {1} characters.", MaxAccountNameLength, MaxPasswordLength));
            }

            string domain = null;
            string userName = accountName;
            int separator = accountName.IndexOf('\\');
            if (separator >= 0)
            {
                domain = accountName.Substring(0, separator);
                userName = accountName.Substring(separator + 1);
            }

            IntPtr token;
            if (!NativeAPI.LogonUser(userName, domain, password, (int)NativeAPI.LogonType.LOGON32_LOGON_BATCH, (int)NativeAPI.LogonProvider.LOGON32_PROVIDER_DEFAULT, out token))
            {
                int error = Marshal.GetLastWin32Error();
                string originalError = new Win32Exception(error).Message;
                if (error == (int)NativeAPI.ErrorCode.ERROR_LOGON_TYPE_NOT_GRANTED)
                {
                    throw new AccountWarningsException(AccountWarningReason.LogonAsBatchJobIssue,
                        String.Format("The account {0} does not have the 'Log on as a batch job' right on this computer ({1}). Do you want to use it anyway?", accountName, originalError),
                        originalError);
                }
                MessageBox.Show(owner, String.Format("Cannot log on as {0}: {1}", accountName, originalError), "EllaVan", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }

            try
            {
                if (!IsLocalAdmin(token))
                {
                    string originalError = String.Format("The account {0} is not a member of the local Administrators group.", accountName);
                    throw new AccountWarningsException(AccountWarningReason.LocalAdminIssue, originalError + " Do you want to use it anyway?", originalError);
                }
            }
            finally
            {
                NativeAPI.CloseHandle(token);
            }
            return false;
        }

        /// <summary>
        /// Whether the logged on account is a member of BUILTIN\Administrators.
        /// </summary>
        private static bool IsLocalAdmin(IntPtr token)
        {
            IntPtr duplicateToken;
            if (!NativeAPI.DuplicateToken(token, (int)NativeAPI.SecurityImpersonationLevel.SecurityIdentification, out duplicateToken))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            IntPtr adminsSid = IntPtr.Zero;
            try
            {
                NativeAPI.SidIdentifierAuthority ntAuthority = new NativeAPI.SidIdentifierAuthority();
                ntAuthority.Value = new byte[] { 0, 0, 0, 0, 0, 5 };
                if (!NativeAPI.AllocateAndInitializeSid(ref ntAuthority, 2,
                    (int)NativeAPI.SidSubAuthority.SECURITY_BUILTIN_DOMAIN_RID, (int)NativeAPI.SidSubAuthority.DOMAIN_ALIAS_RID_ADMINS,
                    0, 0, 0, 0, 0, 0, out adminsSid))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                bool isMember;
                if (!NativeAPI.CheckTokenMembership(duplicateToken, adminsSid, out isMember))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                return isMember;
            }
            finally
            {
                if (adminsSid != IntPtr.Zero)
                {
                    NativeAPI.FreeSid(adminsSid);
                }
                NativeAPI.CloseHandle(duplicateToken);
            }
        }
    }
}
