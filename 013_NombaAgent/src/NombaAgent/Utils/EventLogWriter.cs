/*
 * Writes audit events and warnings to the Windows event log under one fixed source. WriteEntry
 * parses an encoded message with EventSettings and orders its values by the field list for its
 * event type. It drops the event if an exclusion rule matches, resolves one identifier field
 * through DirectoryNameResolver (cached in sidList), and drops it if the exclusion policy pairs
 * the logon name with that resolved value. Otherwise it appends the resolved value and writes the
 * event with a template built in the constructor. Values given to Configure count only if set
 * before CreateLoggingSource first runs.
 */
using EllaVanLib.NOMBA;
using System;
using System.Collections.Generic;
using System.Diagnostics;

sealed class AuditLogger
{
    /// <summary>
    /// Set after the first CreateLoggingSource pass even if creating the source failed, so creation
    /// is tried once per instance.
    /// </summary>
    private bool loggingInitialized;
    private const string LogName = "ELLAVAN_EVENTLOG_AGE";
    private const string SourceName = "Ellavan Eventlog Auditor";
    private string eventLogResourceDll = String.Empty;
    private long eventLogResourceId = 0;
    /// <summary>
    /// One Information template for each non-negative ChangeType; the event id is the enum value
    /// and the category is 0.
    /// </summary>
    private Dictionary<ChangeType, EventInstance> eventTemplates;
    /// <summary>
    /// One Warning template for each NombaAgentWarning value.
    /// </summary>
    private Dictionary<NombaAgentWarning, EventInstance> eventWarningTemplates;
    /// <summary>
    /// Deadline after which GetSid replaces sidCache; set two hours ahead in the constructor and
    /// again after each replacement.
    /// </summary>
    private DateTime lastFileChange = DateTime.MinValue;
    private DirectoryNameResolver sidCache;
    /// <summary>
    /// Maps a looked-up identifier to its resolved value; only successful resolutions are stored,
    /// and the map is never cleared, not even when sidCache is replaced.
    /// </summary>
    private Dictionary<string, string> sidList;
    /// <summary>
    /// May be null, which turns off the logon-name/resolved-value check in WriteEntry.
    /// </summary>
    private ExclusionList exclusionPolicy;
    private List<ExclusionRule> exclusionRules;

    public List<ExclusionRule> GetExclusionRules()
    {
        return exclusionRules;
    }

    public void SetExclusionRules(List<ExclusionRule> value)
    {
        exclusionRules = value;
    }

    public ExclusionList GetExclusionPolicy()
    {
        return exclusionPolicy;
    }

    public void SetExclusionPolicy(ExclusionList value)
    {
        exclusionPolicy = value;
    }

    public AuditLogger()
    {
        sidCache = new DirectoryNameResolver();
        sidList = new Dictionary<string, string>();
        exclusionRules = new List<ExclusionRule>();
        lastFileChange = DateTime.Now.AddHours(2);
        eventTemplates = new Dictionary<ChangeType, EventInstance>();
        eventWarningTemplates = new Dictionary<NombaAgentWarning, EventInstance>();
        foreach (ChangeType type in Enum.GetValues(typeof(ChangeType)))
        {
            // Negative ChangeType values get no template, so writing an event of such a type
            // throws KeyNotFoundException.
            if ((int)type < 0)
            {
                continue;
            }
            EventInstance instance = new EventInstance((long)((int)type), 0, EventLogEntryType.Information);
            eventTemplates.Add(type, instance);
        }
        foreach (int warningType in Enum.GetValues(typeof(NombaAgentWarning)))
        {
            NombaAgentWarning warning = (NombaAgentWarning)warningType;
            EventInstance instance = new EventInstance((long)warningType, 0, EventLogEntryType.Warning);
            eventWarningTemplates.Add(warning, instance);
        }
    }

    public void Configure(string resourceDll, long resourceId)
    {
        eventLogResourceId = resourceId;
        eventLogResourceDll = resourceDll;
    }

    /// <summary>
    /// Returns without doing anything when either resource value is unset; registration errors are
    /// traced as warnings and otherwise ignored.
    /// </summary>
    private static void RegisterDisplayName(string logName, string resourceDll, long resourceId)
    {
        if (String.IsNullOrEmpty(resourceDll) || resourceId == 0)
        {
            return;
        }

        try
        {
            EventLog log = new EventLog(logName);
            log.RegisterDisplayName(resourceDll, resourceId);
        }
        catch (Exception ex)
        {
            Trace.TraceWarning(StringTable.Get(-2128899358) + logName + StringTable.Get(-2128899398) + ex.ToString());
        }
    }

    private void CreateLoggingSource()
    {
        if (loggingInitialized)
        {
            return;
        }

        // Without the custom log, the source is created under Application; otherwise it is created
        // under the custom log. Either way the display name is registered on that same log.
        if (!EventLog.Exists(LogName))
        {
            try
            {
                if (!EventLog.SourceExists(SourceName))
                {
                    EventLog.CreateEventSource(SourceName, "Application");
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Could not create event log source. Error: " + ex.ToString());
            }
            RegisterDisplayName("Application", eventLogResourceDll, eventLogResourceId);
            loggingInitialized = true;
        }
        else
        {
            // Create the source, if it does not already exist.
            try
            {
                if (!EventLog.SourceExists(SourceName))
                {
                    EventLog.CreateEventSource(SourceName, "ELLAVAN_EVENTLOG_AGE");
                }
            }
            catch (Exception ex)
            {
                // Do not stop the service on error
                Trace.TraceWarning("Could not create event log source. Error: " + ex.ToString());
            }

            RegisterDisplayName("ELLAVAN_EVENTLOG_AGE", eventLogResourceDll, eventLogResourceId);
            loggingInitialized = true;
        }
    }

    /// <summary>
    /// Ensures event log parameters are correct, especially event log retention parameters
    /// </summary>
    public void ConfigureLogSize()
    {
        CreateLoggingSource(); // create log resources if they don't exist yet
        EventLog myLog = null;
        string currEventLogRetention = String.Empty;

        try
        {
            myLog = new EventLog("ELLAVAN_EVENTLOG_AGE");
            currEventLogRetention = myLog.MinimumRetentionDays.ToString();
            Trace.TraceInformation("Log \"ELLAVAN_EVENTLOG_AGE\" exists, current retention = " + currEventLogRetention);
        }
        catch (Exception)
        {
            // Falls back to the Application log when reading the custom log's retention throws.
            myLog = new EventLog("Application");
            currEventLogRetention = myLog.MinimumRetentionDays.ToString();
            Trace.TraceInformation("Application Log exists, current retention = " + currEventLogRetention);
        }
        // Correct Overflow settings
        if (myLog.OverflowAction != OverflowAction.OverwriteAsNeeded)
        {
            // Keeps the current retention days and changes only the overflow action.
            myLog.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, myLog.MinimumRetentionDays);
        }
        // Correct event log size
        if (myLog.MaximumKilobytes != 1024000)
        {
            myLog.MaximumKilobytes = 1024000;
        }

        myLog.Close();
    }

    public void WriteEntry(string content)
    {
        // The instance lock keeps parsing, exclusion checks, resolver caching and writing from
        // interleaving between threads that share this logger.
        lock (this)
        {

            Dictionary<int, string> dataFields;
            List<string> data = new List<string>();
            EventSettings eventData = new EventSettings(content);

            // Maps positions 0..Count-1 to field names for the message's EventType; that key must
            // be present or this call throws.
            dataFields = eventData.GetEventFields();

            for (int i = 0; i < dataFields.Count; i++)
            {
                string value;
                try
                {
                    string fieldName = dataFields[i];
                    value = eventData.GetValues()[fieldName];
                }
                catch (Exception ex)
                {
                    if (ExchangeAgentService.GetTraceLevel() == 3)
                    {
                        Trace.TraceWarning("Parameter not found in message. Parameter: {0}. {1} Event message: {2}", dataFields[i], ex.Message, eventData.GetValues()["EventType"]);
                    }
                    // A field missing from the message becomes an empty string, so later positions
                    // do not shift; the warning is traced only at trace level 3.
                    value = String.Empty;
                }
                data.Add(value);
            }

            // LogonName must be present: the indexer throws otherwise, and WriteEntry does not
            // catch it.
            var logonName = eventData.GetValues()["LogonName"];

            // Excluded events return before the resolver or the event log is touched.
            if (IsExcluded(logonName, "LogonName"))
            {
                return;
            }

            string secondaryField = StringTable.Get(-2128899214);
            // This second field is checked only when the message contains it, against the rule
            // with the same name.
            if (eventData.GetValues().ContainsKey(secondaryField) && IsExcluded(eventData.GetValues()[secondaryField], secondaryField))
            {
                return;
            }

            String sid = GetSid(eventData.GetValues()[StringTable.Get(-2128899231)]);

            // Example: with a policy line 'svc=X', an event with LogonName 'SVC' and resolved
            // value 'x' is dropped, since both keys and values compare case-insensitively; an
            // empty resolved value never matches.
            if (!(String.IsNullOrEmpty(sid) || exclusionPolicy == null) && exclusionPolicy.Contains(logonName, sid))
            {
                return;
            }

            // The resolved value, possibly empty, is always the last insertion string, after all
            // event fields.
            data.Add(sid);
            this.CreateLoggingSource();
            ChangeType eventType = (ChangeType)Enum.Parse(typeof(ChangeType), eventData.GetValues()["EventType"], true);
            EventLog.WriteEvent(SourceName, eventTemplates[eventType], data.ToArray());
        }
    }

    /// <summary>
    /// Resolves an identifier through the directory
    /// </summary>
    /// <param name="user_name">identifier to resolve</param>
    /// <returns>the resolved value or an empty string if resolving failed</returns>
    private string GetSid(string user_name)
    {
        DateTime dt;
        string sid = String.Empty;
        try
        {
            // After the deadline a new resolver is created, but its controller list and translator
            // cache are static and carry over.
            if (this.lastFileChange < DateTime.Now)
            {
                // recreate resolver every 2 hours
                this.sidCache = new DirectoryNameResolver();
                dt = DateTime.Now;
                this.lastFileChange = dt.AddHours(2.0);

                if (ExchangeAgentService.GetTraceLevel() == 3)
                {
                    Trace.TraceInformation("GetSid: Creating SID-Cache");
                }
            }
            // A cache miss queries the directory; failures are not cached, so they are retried on
            // every later event with the same value.
            if (!this.sidList.TryGetValue(user_name, out sid))
            {
                bool isResolved = false;
                // ResolveName throws for input that is not a GUID string; the catch below turns
                // that into an empty result.
                sid = sidCache.ResolveName(user_name, DomainLocator.GetDomainName(), ref isResolved);
                sid = isResolved ? sid : String.Empty;
                if (isResolved)
                {
                    sidList.Add(user_name, sid);
                }
            }
        }
        catch (Exception ex)
        {
            Trace.TraceInformation("GetSID: Exception: " + ex.ToString());
            sid = String.Empty;
        }
        return sid;
    }

    /// <summary>
    /// Matches a value against the exclusion rule with the given pattern name
    /// </summary>
    /// <param name="value">string to check</param>
    /// <param name="patternName">name of the exclusion rule</param>
    /// <returns>Matchresult</returns>
    private bool IsExcluded(string value, string patternName)
    {
        // Only the first rule with a matching pattern name is consulted; when no rule has that
        // name, the value is not excluded.
        foreach (ExclusionRule rule in this.exclusionRules)
        {
            if (patternName == rule.GetPattern())
            {
                return rule.MatchesAnyName(value);
            }
        }
        return false;
    }

    /// <summary>
    /// Logs a warning to the event log
    /// </summary>
    /// <param name="warning">warning type</param>
    /// <param name="message">string containing the message</param>
    public void WriteWarning(NombaAgentWarning warning, string message)
    {
        lock (this)
        {
            this.CreateLoggingSource();
            // Insertion strings are fixed: the agent name, the current UTC time in a table format,
            // then the message.
            EventLog.WriteEvent(
                SourceName,
                eventWarningTemplates[warning],
                new string[] { "NombaAgent", DateTime.UtcNow.ToString(StringTable.Get(-2128899646)), message });
        }
    }
}
