/*
 * Declares Win32 calls from advapi32 and kernel32 for building SIDs, checking token membership,
 * logging a user on and duplicating tokens, along with enums holding the numeric constants those
 * calls expect. A SID from AllocateAndInitializeSid must be released with FreeSid. Tokens from
 * LogonUser and DuplicateToken must be closed with CloseHandle.
 */
using System;
using System.Runtime.InteropServices;

namespace EllaVan.SnapInLib
{
    public static class NativeAPI
    {
        public struct SidIdentifierAuthority
        {
            /// <summary>
            /// Marshaled inline as a fixed six-byte array, the size of the Win32
            /// SID_IDENTIFIER_AUTHORITY structure.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.I1)] 
            public byte[] Value;
        }



        /// <summary>
        /// Values 0 to 3 follow declaration order and match SECURITY_IMPERSONATION_LEVEL; they are
        /// cast to int for DuplicateToken.
        /// </summary>
        public enum SecurityImpersonationLevel
        {
            SecurityAnonymous,
            SecurityIdentification,
            SecurityImpersonation,
            SecurityDelegation
        }



        public enum SidSubAuthority
        {
            /// <summary>
            /// 0x20 is 32 and 0x220 is 544. Under the NT authority, these two sub-authorities form
            /// the builtin Administrators group SID S-1-5-32-544.
            /// </summary>
            SECURITY_BUILTIN_DOMAIN_RID = 0x00000020,
            DOMAIN_ALIAS_RID_ADMINS = 0x00000220
        }



        public enum LogonType
        {
            /// <summary>
            /// The numbers are the Win32 LOGON32_* constants, passed as int in LogonUser's
            /// dwLogonType.
            /// </summary>
            LOGON32_LOGON_INTERACTIVE = 2,
            LOGON32_LOGON_NETWORK = 3,
            LOGON32_LOGON_BATCH = 4,
            LOGON32_LOGON_SERVICE = 5,
            LOGON32_LOGON_UNLOCK = 7,
            LOGON32_LOGON_NETWORK_CLEARTEXT = 8,
            LOGON32_LOGON_NEW_CREDENTIALS = 9
        }



        public enum LogonProvider
        {
            LOGON32_PROVIDER_DEFAULT = 0
        }


        public enum ErrorCode
        {
            /// <summary>
            /// Because SetLastError is true, this code can be read with Marshal.GetLastWin32Error
            /// after LogonUser fails because the account lacks the requested logon type.
            /// </summary>
            ERROR_LOGON_TYPE_NOT_GRANTED = 1385
        }



        /// <summary>
        /// All eight sub-authority slots are always passed, and nSubAuthorityCount says how many
        /// are used; for example, 2 for the builtin Administrators SID.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern
            bool AllocateAndInitializeSid(ref SidIdentifierAuthority pIdentifierAuthority,
                byte nSubAuthorityCount,
                int dwSubAuthority0,
                int dwSubAuthority1,
                int dwSubAuthority2,
                int dwSubAuthority3,
                int dwSubAuthority4,
                int dwSubAuthority5,
                int dwSubAuthority6,
                int dwSubAuthority7,
                out IntPtr pSid);



        [DllImport("advapi32.dll")]
        public static extern IntPtr FreeSid(IntPtr pSid);



        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CheckTokenMembership(IntPtr TokenHandle,
           IntPtr SidToCheck,
           out bool IsMember);



        /// <summary>
        /// CharSet.Unicode binds the wide-character LogonUserW. A successful call returns a token
        /// in phToken.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LogonUser(string lpszUsername,
            string lpszDomain,
            string lpszPassword,
            int dwLogonType,
            int dwLogonProvider,
            out IntPtr phToken);



        /// <summary>
        /// The impersonation level is passed as an int, for example a SecurityImpersonationLevel
        /// value cast to int.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool DuplicateToken(IntPtr ExistingTokenHandle,
            int SECURITY_IMPERSONATION_LEVEL,
            out IntPtr DuplicateTokenHandle);



        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hHandle);
    }
}
