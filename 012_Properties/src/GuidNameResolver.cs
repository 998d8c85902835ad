/*
 * Resolves a GUID string to a name by searching a domain's directory servers for an object whose
 * GUID attribute holds that value. ResolveName turns the GUID into an octet string built byte by
 * byte. It reloads the static server list when the domain changes, then asks each server for each
 * of two attributes through FindName until one returns a name. Translators are kept in a static
 * per-server map under a lock, and all static state is shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using System.Text;
using EllaVanLib;

public sealed class GuidNameResolver : ADChangeSecure
{
    private static object translatorsLock = new object();
    private static Dictionary<string, NameTranslatorBase> translators = new Dictionary<string, NameTranslatorBase>();
    private static IList<string> guidAttributes = new List<string>(new string[] { ResourceStrings2.GetString(261879910), ResourceStrings2.GetString(261879822) });
    /// <summary>
    /// Holds the server list and the domain it was loaded for; null until the first lookup, and
    /// replaced as a whole when another domain is asked for.
    /// </summary>
    private static IList<string> servers = null;
    private static string serversDomain = null;

    /// <summary>
    /// Returns true only for a non-empty translation; any exception is traced and gives false with
    /// an empty result.
    /// </summary>
    private bool TryTranslate(string name, string server, out string result)
    {
        result = string.Empty;
        bool translated = false;
        try
        {
            NameTranslatorBase translator = GetTranslator(server);
            result = translator.Translate(name);
            translated = !string.IsNullOrEmpty(result);
        }
        catch (Exception ex)
        {
            Trace.TraceInformation(ResourceStrings2.GetString(261879830) + ex.ToString());
        }
        return translated;
    }

    private NameTranslatorBase GetTranslator(string server)
    {
        NameTranslatorBase translator = null;
        lock (translatorsLock)
        {
            // Keys are upper-cased, so server names that differ only in case share one translator,
            // which is created with its own cache turned off.
            string key = server.ToUpper();
            if (translators.ContainsKey(key))
            {
                translator = translators[key];
            }
            else
            {
                translator = new DirectoryNameTranslator(server, false);
                translators.Add(key, translator);
            }
        }
        return translator;
    }

    public string ResolveName(string id, string domain, ref bool found)
    {
        found = false;
        // A string that is not a GUID makes the constructor throw FormatException before anything
        // is searched.
        Guid guid = new Guid(id);
        Trace.TraceInformation(string.Format(ResourceStrings2.GetString(261879863), id));
        // The all-zero GUID returns a fixed resource string without searching, and found stays
        // false.
        if (guid == Guid.Empty)
        {
            return ResourceStrings2.GetString(261880020);
        }

        string octetGuid = ToOctetString(guid);
        Trace.TraceInformation(string.Format(ResourceStrings2.GetString(261879863), octetGuid));
        if (servers == null || !string.Equals(serversDomain, domain, StringComparison.OrdinalIgnoreCase))
        {
            LoadServers(domain);
        }

        // Servers are tried in list order, and both attributes on each; an exception on one
        // attempt is traced and the next attempt goes ahead, so two servers give up to four
        // searches, stopping at the first non-empty name.
        foreach (string server in servers)
        {
            foreach (string attribute in guidAttributes)
            {
                try
                {
                    Trace.TraceInformation(string.Format(ResourceStrings2.GetString(261880033), server, attribute));
                    string name = FindName(octetGuid, attribute, server, id);
                    if (!string.IsNullOrEmpty(name))
                    {
                        found = true;
                        Trace.TraceInformation(ResourceStrings2.GetString(261879979));
                        return name;
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceInformation(ResourceStrings2.GetString(261880645), new object[] { ex.ToString() });
                }
            }
        }
        // With no match the id itself is returned with found false, so callers must check found
        // rather than the return value.
        return id;
    }

    private static void LoadServers(string domain)
    {
        Trace.TraceInformation(string.Format(ResourceStrings2.GetString(261880702), domain));
        if (servers != null && string.Equals(serversDomain, domain, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        // The domain's DNS name is tried first, then each server name the search returns; a result
        // that lacks the property is traced and skipped.
        List<string> loaded = new List<string>();
        string dnsName = string.Empty;
        string netbiosName = string.Empty;
        AD_Utils.GetDomainParameters(domain, ref netbiosName, ref dnsName);
        loaded.Add(dnsName);
        Trace.TraceInformation(string.Format(ResourceStrings2.GetString(261880578), dnsName));

        using (DirectoryEntry root = new DirectoryEntry(string.Format(ResourceStrings2.GetString(261880638), dnsName)))
        using (DirectorySearcher searcher = new DirectorySearcher(root, ResourceStrings2.GetString(261880773)))
        using (SearchResultCollection results = searcher.FindAll())
        {
            foreach (SearchResult searchResult in results)
            {
                try
                {
                    string serverName = searchResult.Properties[ResourceStrings2.GetString(261880803)][0].ToString();
                    if (!string.IsNullOrEmpty(serverName))
                    {
                        loaded.Add(serverName);
                        Trace.TraceInformation(string.Format(ResourceStrings2.GetString(261880822), serverName));
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError(string.Format(ResourceStrings2.GetString(261880723), ex, searchResult.Path));
                }
            }
        }
        // Both fields change only after the search completes, so a failing search leaves the
        // earlier list in place.
        servers = loaded;
        serversDomain = domain;
    }

    private static string FindName(string octetGuid, string attribute, string server, string id)
    {
        using (DirectoryEntry entry = new DirectoryEntry(string.Format(ResourceStrings2.GetString(261880411), server)))
        using (DirectorySearcher searcher = new DirectorySearcher(entry, string.Format(ResourceStrings2.GetString(261880424), attribute, octetGuid)))
        {
            try
            {
                // When the search finds nothing, the null-conditional chain gives null, which
                // ResolveName treats as not found.
                return searcher.FindOne()?.Properties?[ResourceStrings2.GetString(261880325)][0] as string;
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a new Exception with a message built from the
                // lookup-error format; for one specific COM error code, the inner exception's
                // message replaces the outer one.
                string message = string.Format(ResourceStrings.GetLookupErrorFormat(), id, server, ex.Message);
                COMException comException = ex.InnerException as COMException;
                if (comException != null && comException.ErrorCode == -2147016646)
                {
                    message = string.Format(ResourceStrings.GetLookupErrorFormat(), id, server, ex.InnerException.Message);
                }
                Trace.TraceWarning(ResourceStrings2.GetString(261880344), new object[] { id, server, ex });
                throw new Exception(message, ex);
            }
        }
    }

    private static string ToOctetString(Guid guid)
    {
        StringBuilder builder = new StringBuilder(50);
        // Guid.ToByteArray puts the first three GUID fields in little-endian order, so the string
        // follows that byte order, not the textual order of id.
        foreach (byte value in guid.ToByteArray())
        {
            builder.AppendFormat(ResourceStrings2.GetString(261880512), value.ToString(ResourceStrings2.GetString(261880535)));
        }
        return builder.ToString();
    }
}
