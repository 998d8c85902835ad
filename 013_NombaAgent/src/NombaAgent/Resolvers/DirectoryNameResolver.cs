/*
 * Turns a GUID string into a directory attribute value by searching domain controllers.
 * ResolveName formats the GUID bytes into a filter value and loads the domain's controller list
 * once per domain. It then tries each controller with each of two attribute names through FindName
 * and returns the first non-empty result. The controller list, its domain and the per-domain
 * translator cache are static, so every instance shares them. TryTranslate and GetTranslator form
 * a separate path that asks a cached SimpleNameTranslator for the domain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using System.Text;
using EllaVanLib;

public sealed class DirectoryNameResolver : ADChangeSecure
{
    private static object syncRoot = new object();
    /// <summary>
    /// Keyed by the upper-cased domain name, so "corp" and "CORP" share one translator.
    /// </summary>
    private static Dictionary<string, INameTranslator> translators = new Dictionary<string, INameTranslator>();
    /// <summary>
    /// The two attribute names tried, in this order, against every controller.
    /// </summary>
    private static IList<string> attributeNames = new List<string>(new string[] { StringTable.Get(-2128898317), StringTable.Get(-2128898405) });
    /// <summary>
    /// Null until the first ResolveName call; replaced whenever another domain is requested,
    /// compared case-insensitively with domainControllersDomain.
    /// </summary>
    private static IList<string> domainControllers = null;
    private static string domainControllersDomain = null;

    /// <summary>
    /// Returns false with an empty result when the translator yields null or empty text or throws;
    /// exceptions are traced, not rethrown.
    /// </summary>
    private bool TryTranslate(string name, string domain, out string result)
    {
        result = string.Empty;
        bool translated = false;
        try
        {
            INameTranslator translator = GetTranslator(domain);
            result = translator.Translate(name);
            translated = !string.IsNullOrEmpty(result);
        }
        catch (Exception ex)
        {
            Trace.TraceInformation(StringTable.Get(-2128898429) + ex.ToString());
        }
        return translated;
    }

    /// <summary>
    /// Creates a translator on first use of a domain and reuses it afterwards; lookup and insert
    /// run under one lock, so two threads cannot add the same key twice.
    /// </summary>
    private INameTranslator GetTranslator(string domain)
    {
        INameTranslator translator = null;
        lock (syncRoot)
        {
            // A null domain throws here, which TryTranslate catches and reports as not translated.
            string key = domain.ToUpper();
            if (translators.ContainsKey(key))
            {
                translator = translators[key];
            }
            else
            {
                translator = new SimpleNameTranslator(domain, false);
                translators.Add(key, translator);
            }
        }
        return translator;
    }

    /// <summary>
    /// isResolved becomes true only when a search returns a non-empty value; otherwise the input is
    /// returned unchanged, except that Guid.Empty returns a fixed table entry without any search.
    /// </summary>
    public string ResolveName(string name, string domain, ref bool isResolved)
    {
        isResolved = false;
        // Input that is not a GUID string throws FormatException (null throws
        // ArgumentNullException) before any search, and nothing in this method catches it.
        Guid guid = new Guid(name);
        Trace.TraceInformation(string.Format(StringTable.Get(-2128898398), name));
        if (guid == Guid.Empty)
        {
            return StringTable.Get(-2128898495);
        }

        string filterValue = ToFilterValue(guid);
        Trace.TraceInformation(string.Format(StringTable.Get(-2128898398), filterValue));
        if (domainControllers == null || !string.Equals(domainControllersDomain, domain, StringComparison.OrdinalIgnoreCase))
        {
            LoadDomainControllers(domain);
        }

        // Server-major order: every attribute is tried on the first controller before the next
        // one, and the first non-empty hit ends the search.
        foreach (string server in domainControllers)
        {
            foreach (string attribute in attributeNames)
            {
                try
                {
                    Trace.TraceInformation(string.Format(StringTable.Get(-2128898444), server, attribute));
                    string result = FindName(filterValue, attribute, server, name);
                    if (!string.IsNullOrEmpty(result))
                    {
                        isResolved = true;
                        Trace.TraceInformation(StringTable.Get(-2128898498));
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    // A failing server or attribute is traced and skipped, so one unreachable
                    // controller does not stop the rest from being tried.
                    Trace.TraceInformation(StringTable.Get(-2128898608), ex.ToString());
                }
            }
        }
        return name;
    }

    /// <summary>
    /// The list starts with the server from AD_Utils.GetDomainParameters, followed by each host
    /// name that a search on that server returns. The static fields are assigned only after the
    /// search completes, so if the search throws, the previous list stays in place.
    /// </summary>
    private static void LoadDomainControllers(string domain)
    {
        Trace.TraceInformation(string.Format(StringTable.Get(-2128898581), domain));
        // Repeats the caller's check so that a direct call for the cached domain does nothing.
        if (domainControllers != null && string.Equals(domainControllersDomain, domain, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        List<string> loaded = new List<string>();
        string server = string.Empty;
        string domainPath = string.Empty;
        AD_Utils.GetDomainParameters(domain, ref domainPath, ref server);
        loaded.Add(server);
        Trace.TraceInformation(string.Format(StringTable.Get(-2128898665), server));

        using (DirectoryEntry root = new DirectoryEntry(string.Format(StringTable.Get(-2128898645), server)))
        using (DirectorySearcher searcher = new DirectorySearcher(root, StringTable.Get(-2128898736)))
        using (SearchResultCollection results = searcher.FindAll())
        {
            foreach (SearchResult result in results)
            {
                try
                {
                    // Any failure reading this entry's host name is caught below and skips only
                    // that entry.
                    string hostName = result.Properties[StringTable.Get(-2128898698)][0].ToString();
                    if (!string.IsNullOrEmpty(hostName))
                    {
                        loaded.Add(hostName);
                        Trace.TraceInformation(string.Format(StringTable.Get(-2128898717), hostName));
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError(string.Format(StringTable.Get(-2128898810), ex, result.Path));
                }
            }
        }
        domainControllers = loaded;
        domainControllersDomain = domain;
    }

    /// <summary>
    /// Returns the first value of a fixed property from the one matching entry, or null when
    /// nothing matches. A search failure is traced and rethrown, wrapped in an exception whose
    /// message is built from the localized lookup text with the name, the server and the error
    /// text.
    /// </summary>
    private static string FindName(string filterValue, string attribute, string server, string name)
    {
        using (DirectoryEntry entry = new DirectoryEntry(string.Format(StringTable.Get(-2128898866), server)))
        using (DirectorySearcher searcher = new DirectorySearcher(entry, string.Format(StringTable.Get(-2128898819), attribute, filterValue)))
        {
            try
            {
                return searcher.FindOne()?.Properties?[StringTable.Get(-2128898928)][0] as string;
            }
            catch (Exception ex)
            {
                string message = string.Format(LocalizedMessages.GetLookupErrorMessage(), name, server, ex.Message);
                COMException comException = ex.InnerException as COMException;
                // For this one inner COM error code, the message takes the inner exception's text
                // instead of the outer one's.
                if (comException != null && comException.ErrorCode == -2147016646)
                {
                    message = string.Format(LocalizedMessages.GetLookupErrorMessage(), name, server, ex.InnerException.Message);
                }
                Trace.TraceWarning(StringTable.Get(-2128898931), name, server, ex);
                throw new Exception(message, ex);
            }
        }
    }

    /// <summary>
    /// Formats each of the 16 bytes from ToByteArray, in that array's order, with the same two
    /// table format strings and concatenates them; 50 is only the initial capacity.
    /// </summary>
    private static string ToFilterValue(Guid guid)
    {
        StringBuilder builder = new StringBuilder(50);
        foreach (byte value in guid.ToByteArray())
        {
            builder.AppendFormat(StringTable.Get(-2128898987), value.ToString(StringTable.Get(-2128899006)));
        }
        return builder.ToString();
    }
}
