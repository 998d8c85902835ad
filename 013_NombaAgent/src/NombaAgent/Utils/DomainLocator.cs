/*
 * Caches the computer's domain name from Domain.GetComputerDomain. While the name is empty, a
 * lookup runs at most once every 15 minutes, and the first call tries it immediately. Once a name
 * is found it is never queried again; failures are traced and leave it empty.
 */
using System;
using System.Diagnostics;
using System.DirectoryServices.ActiveDirectory;

static class DomainLocator
{
    private static DateTime lastAttempt = DateTime.MinValue;
    private static string domainName = string.Empty;

    public static string GetDomainName()
    {
        return LookupDomainName();
    }

    private static string LookupDomainName()
    {
        if (string.IsNullOrEmpty(domainName) && lastAttempt.AddMinutes(15d) < DateTime.Now)
        {
            try
            {
                // Stamped before the call, so a failed attempt also starts the 15-minute wait.
                lastAttempt = DateTime.Now;
                domainName = Domain.GetComputerDomain().Name;
            }
            catch (Exception ex)
            {
                Trace.TraceError(StringTable.Get(-2128898951), ex.Message);
            }
        }
        return domainName;
    }
}
