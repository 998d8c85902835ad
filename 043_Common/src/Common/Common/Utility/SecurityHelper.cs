/*
 * Looks up the account names of well-known Windows security identifiers by translating the SID
 * rather than using fixed names, so each result is the name the system itself uses. Covers the
 * built-in Administrators group, Local System and Everyone. Each property translates again on
 * every read, and Translate throws when a SID cannot be mapped.
 */
using System.Security.Principal;



namespace UAVR.Common.Helpers
{
    public static class SecurityHelper
    {
        public static string AdministratorsGroupName
        {
            get 
            {
                SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid,  null);
                NTAccount account = (NTAccount)sid.Translate(typeof(NTAccount));
                return account.Value;
            }
        }

        public static string LocalSystemName
        {
            get 
            {
                SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.LocalSystemSid,  null);
                NTAccount account = (NTAccount)sid.Translate(typeof(NTAccount));
                return account.Value;
            }
        }
        

        public static string EveryoneGroupName
        {
            get 
            {
                SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                NTAccount account = (NTAccount)sid.Translate(typeof(NTAccount));
                return account.Value;
            }
        }
    }
}
