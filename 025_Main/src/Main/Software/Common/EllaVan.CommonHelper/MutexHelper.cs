/*
 * Builds names and access rules for mutexes shared across sessions and accounts.
 */
using System.Security.AccessControl;
using System.Security.Principal;

namespace EllaVan.CommonHelper
{
    public static class MutexHelper
    {
        public static string CreateGlobalMutexName(string mutexName)
        {
            // Global\ puts the name in the kernel namespace shared by all sessions.
            return string.Format(@"Global\{0}", mutexName);
        }

        public static MutexAccessRule CreateAllowEveryoneMutexAccessRule()
        {
            // WorldSid means Everyone.
            return new System.Security.AccessControl.MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow);
        }
    }
}
