/*
 * Collects names from every domain controller of the computer's domain. Each controller is
 * searched over LDAP with Kerberos, using a filter built by formatting entryDomain into a decoded
 * template. GetGroupMemberNames finds the controllers and CollectServerNames turns them into host
 * names. ResolveServers then queries each one through QueryServerForNames and merges the answers
 * without duplicates. GetDefaultNamingContext supplies the search base for each controller. A
 * controller that throws is traced and skipped, so the result may come from only some controllers,
 * or be empty.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.DirectoryServices.Protocols;
using System.Runtime.InteropServices;
using System.Text;
using FSCRLib;

internal sealed partial class DirectoryLookup {
    public List<string> GetGroupMemberNames(string entryDomain) {
        DirectoryContext dirCntx = new DirectoryContext(DirectoryContextType.Domain, Domain.GetComputerDomain().Name);
        DomainControllerCollection coll = DomainController.FindAll(dirCntx);
        return CollectServerNames(entryDomain, coll);
    }
    public List<string> CollectServerNames(string entryDomain, DomainControllerCollection coll) {
        List<string> lstDC = new List<string>();
        foreach (DomainController dc in coll) {
            lstDC.Add(dc.Name);
        }
        return ResolveServers(entryDomain, lstDC);
    }
    /// <summary>
    /// The dictionary serves as a set with case-insensitive keys. For example, "Alice" from one
    /// controller and "ALICE" from another give one entry, and the key keeps the casing first seen.
    /// </summary>
    public List<string> ResolveServers(string entryDomain, List<string> lstDomainControllers) {
        Dictionary<string, int> adUsers = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        foreach (string domainController in lstDomainControllers) {
            try {
                List<string> adUsersTmp = QueryServerForNames(entryDomain, domainController);
                foreach (string user in adUsersTmp) {
                    adUsers[user] = 1;
                }
            }
            catch (Exception ex) {
                // Any exception from one controller, whether from connecting, binding or
                // searching, is logged with that controller's name. The loop then moves on to the
                // next controller.
                Tracer.TraceFormatInfo(StringDecoder.DecodeString(1412866137), domainController, ex);
            }
        }
        return new List<string>(adUsers.Keys);
    }
    /// <summary>
    /// Runs one subtree search on a single controller and returns the first value of the single
    /// requested attribute for each entry found. Duplicates are kept here and removed by
    /// ResolveServers, and exceptions propagate to the caller.
    /// </summary>
    public List<string> QueryServerForNames(string entryDomain, string domainController) {
        List<string> adUsers = new List<string>();
        LdapConnection connection = new LdapConnection(domainController) {
            AuthType = AuthType.Kerberos
        };

        string filterName = string.Format(StringDecoder.DecodeString(1412874125), entryDomain);
        string[] attribsUsr = new string[] { StringDecoder.DecodeString(1412874190) };


        // The search base comes from a separate directory lookup against the same controller, so
        // each call contacts the controller twice.
        SearchRequest searchRequest = new SearchRequest(GetDefaultNamingContext(domainController), filterName, System.DirectoryServices.Protocols.SearchScope.Subtree, attribsUsr);
        SearchResponse searchResponse = (SearchResponse)connection.SendRequest(searchRequest);

        foreach (SearchResultEntry srEntry in searchResponse.Entries) {
            Tracer.TraceFormatInfo(Tracer.Level.Verbose, StringDecoder.DecodeString(1412874183), domainController, srEntry.DistinguishedName);

            DirectoryAttribute samAccount = srEntry.Attributes[StringDecoder.DecodeString(1412874190)];

            // Entries whose attribute has no values are skipped; when it has several values, only
            // the first is kept.
            if (samAccount.Count > 0) {
                adUsers.Add((string)samAccount.GetValues(typeof(string))[0]);
                Tracer.TraceFormatInfo(Tracer.Level.Verbose, StringDecoder.DecodeString(1412874027), entryDomain, adUsers[adUsers.Count - 1]);
            }
        }

        return adUsers;
    }
    /// <summary>
    /// Builds a directory path from the controller name with a decoded format, then returns one
    /// property of that entry as a string.
    /// </summary>
    private string GetDefaultNamingContext(string domainController) {
        DirectoryEntry rootDSE = new DirectoryEntry(string.Format(StringDecoder.DecodeString(1412874042), domainController));
        return (string)rootDSE.Properties[StringDecoder.DecodeString(1412873987)].Value;
    }
    [DllImport("secur32.dll", EntryPoint = "TranslateName", SetLastError = true)]
    private static extern int TranslateName(string accountName, NameFormat accountNameFormat, NameFormat desiredNameFormat, StringBuilder translatedName, ref int size);
    /// <summary>
    /// Converts a DNS domain name to a fully qualified distinguished name through TranslateName,
    /// using a 1024-character buffer. A zero return raises a Win32Exception that carries the last
    /// error code.
    /// </summary>
    private string TranslateToDistinguishedName(string domainName) {
        StringBuilder sb = new StringBuilder(0x400);
        int size = (int)sb.Capacity;

        if (TranslateName(domainName, NameFormat.NameDnsDomain, NameFormat.NameFullyQualifiedDN, sb, ref size) == 0) {
            throw new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
        }

        return sb.ToString();
    }
}
