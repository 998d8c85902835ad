/*
 * Turns delimited change-event text into Windows event log entries, and writes agent warnings to
 * the same event source. The constructor builds one EventInstance per enum value ahead of time.
 * InitDiagnostics registers the event source once, before the first write, and falls back to a
 * second log when the first log is absent. ProcessChange fills the insertion strings from the
 * parsed fields and drops events whose sender or optional second field matches a log rule. For the
 * rest it resolves a computer OU through a directory resolver that is rebuilt every two hours, and
 * writes unless the exclusion list holds that sender/computer pair. ProcessChange and WriteWarning
 * lock the instance, so concurrent writes happen one at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using EllaVanLib.NOMBA;

sealed class AgentEventLogger
{
    #region ctor

    /// <summary>
    /// Creates new instance of NOMBA agent Diagnostics.
    /// </summary>
    public AgentEventLogger()
    {
        eventSourceName = string.Empty;
        changeTypeEvents = new Dictionary<ChangeType, EventInstance>();
        warningEvents = new Dictionary<NombaAgentWarning, EventInstance>();
        // The MinValue set here is replaced further down: the first resolver refresh falls due two
        // hours after construction.
        dcListRefreshedTime = DateTime.MinValue;
        adCache = new DirectoryNameResolver();
        groupIdToName = new Dictionary<string, string>();
        nombaLogRules = new List<ExclusionRule>();

        // initialize next dc list refresh time
        dcListRefreshedTime = DateTime.Now.AddHours(2);

        // initialize event log events
        // * change detected events
        foreach (int enumValue in Enum.GetValues(typeof(ChangeType)))
        {
            // Negative values get no event, so a negative change type has no entry and the lookup
            // in ProcessChange throws for it.
            if (enumValue < 0)
                continue; // skip unknown event type
            ChangeType changeTypeEnum = (ChangeType)enumValue;
            
            // The enum value is also the event ID, so renumbering ChangeType changes the IDs
            // written to the log.
            EventInstance changeDetectedEvent = new EventInstance(
                enumValue, // even type
                0, // category = None
                EventLogEntryType.Information);
            
            // Two enum names that share one value would make Add throw here.
            changeTypeEvents.Add(changeTypeEnum, changeDetectedEvent);
        }

        // * agent warning events
        foreach (int enumValue in Enum.GetValues(typeof(NombaAgentWarning)))
        {
            NombaAgentWarning warningTypeEnum = (NombaAgentWarning)enumValue;

            // Warnings cover every value, negative ones included, each using its value as the
            // event ID with Warning severity.
            EventInstance warning = new EventInstance(
                enumValue, // even type
                0, // category = None
                EventLogEntryType.Warning);

            warningEvents.Add(warningTypeEnum, warning);
        }
    }

    #endregion

    #region Private fields

    /// <summary>
    /// Set by InitDiagnostics after its first pass even if source creation failed, so registration
    /// is never retried.
    /// </summary>
    private bool logInitialized;
    /// <summary>
    /// Passed to LogMessage as the resource ID for display-name registration; zero makes LogMessage
    /// skip registration.
    /// </summary>
    private long eventLogMaximumKiloBytes;
    /// <summary>
    /// Null until SetExclusions is called; while null, ProcessChange writes without any exclusion
    /// check.
    /// </summary>
    private ExclusionList exclusions;

    private string eventSourceName;

    private Dictionary<ChangeType, EventInstance> changeTypeEvents;
    private Dictionary<NombaAgentWarning, EventInstance> warningEvents;

    private DateTime dcListRefreshedTime;

    // contains mapping of id => name
    private DirectoryNameResolver adCache;
    /// <summary>
    /// Holds only successful lookups by id and survives the periodic resolver rebuild; ids that
    /// failed are looked up again each time.
    /// </summary>
    private Dictionary<string, string> groupIdToName;

    /// <summary>
    /// Starts empty, so no event is dropped by a rule until SetRules supplies some.
    /// </summary>
    private List<ExclusionRule> nombaLogRules;

    #endregion

    #region Public methods

    public List<ExclusionRule> GetRules() { return nombaLogRules; }

    public void SetRules(List<ExclusionRule> logRules)
    {
        // Stores the caller's list reference; a null list makes CheckLogRuleMatch throw on the
        // next ProcessChange.
        this.nombaLogRules = logRules;
    }

    public ExclusionList GetExclusions() { return exclusions; }

    public void SetExclusions(ExclusionList exclusions)
    {
        this.exclusions = exclusions;
    }

    /// <summary>
    /// Takes effect only before the first InitDiagnostics run, because registration happens once
    /// per instance.
    /// </summary>
    public void SetEventSource(string eventSourceName, long eventLogMaximumKiloBytes)
    {
        this.eventLogMaximumKiloBytes = eventLogMaximumKiloBytes;
        this.eventSourceName = eventSourceName;
    }

    /// <summary>
    /// Creates new instance of Event Log with specified Name. Also initializes event log parameters.
    /// </summary>
    public void ConfigureEventLog()
    {
        InitDiagnostics();

        EventLog eventLog = null;
        string eventLogRetentionDays = string.Empty;

        // If opening or reading the first log throws, the second log is used instead, the same
        // fallback InitDiagnostics uses when the first log does not exist.
        try
        {
            // Only created for extracting configuration settings such as MaximumKilobytes
            eventLog = new EventLog(ResourceStrings2.GetString(261880456));
            eventLogRetentionDays = eventLog.MinimumRetentionDays.ToString();

            Trace.TraceInformation(ResourceStrings2.GetString(261880509) + eventLogRetentionDays);
        }
        catch (Exception)
        {
            eventLog = new EventLog(ResourceStrings2.GetString(261881209));
            eventLogRetentionDays = eventLog.MinimumRetentionDays.ToString();

            Trace.TraceInformation(ResourceStrings2.GetString(261881093) + eventLogRetentionDays);
        }

        // The log keeps its current minimum retention days; only the handling of a full log
        // changes.
        if (eventLog.OverflowAction != OverflowAction.OverwriteAsNeeded)
            eventLog.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, eventLog.MinimumRetentionDays);

        // The fixed 1024000 KB limit is applied here; the size given to SetEventSource is not used
        // for it.
        if (eventLog.MaximumKilobytes != 1024000L)
            eventLog.MaximumKilobytes = 1024000L;

        eventLog.Close();
    }

    /// <summary>
    /// Parses text with specified delimiters and writes it to event log.
    /// </summary>
    public void ProcessChange(string eventText)
    {
        lock (this)
        {
            EventSettings fields = new EventSettings(eventText);
            Dictionary<int, string> dataFields = fields.GetEventFields();
    
            // collect data field values
            List<string> replacedFields = new List<string>();
            // Fields are read by index from 0 upward, so insertion strings follow the numbering
            // from GetEventFields; a key with no value becomes an empty string instead of shifting
            // the later fields.
            for (int index = 0; index < dataFields.Count; index++)
            {
                string value;
                try
                {
                    string key = dataFields[index];
                    value = fields.GetValues()[key];
                }
                catch (Exception e)
                {
                    // The detailed warning is traced only at trace level 3.
                    if (ExchangeAgentService.GetTraceLevel() == 3)
                    {
                        Trace.TraceWarning(ResourceStrings2.GetString(261881151), new object[3]
                        {
                            dataFields[index],
                            e.Message,
                            fields.GetValues()[ResourceStrings2.GetString(261881298)]
                        });
                    }
                    value = string.Empty;
                }
                replacedFields.Add(value);
            }

            // Read outside the try block, so event text lacking this field throws out of
            // ProcessChange and nothing is written.
            string senderOu = fields.GetValues()[ResourceStrings2.GetString(261880803)];

            // Log rules act as filters: the event is dropped when the sender value matches, or
            // when the optional second field is present and matches its rule.
            if (!CheckLogRuleMatch(senderOu, ResourceStrings2.GetString(261880803))
                && (!fields.GetValues().ContainsKey(ResourceStrings2.GetString(261881319)) 
                    || !CheckLogRuleMatch(fields.GetValues()[ResourceStrings2.GetString(261881319)], ResourceStrings2.GetString(261881319))))
            {
                // add computer ou
                string computerOu = GetOUByID(fields.GetValues()[ResourceStrings2.GetString(261881332)]);
                // An empty OU, which includes a failed lookup, or a missing exclusion list lets
                // the event through; otherwise it is written only if the sender/computer pair is
                // not listed.
                if (string.IsNullOrEmpty(computerOu) || exclusions == null || !exclusions.Contains(senderOu, computerOu))
                {
                    // The computer OU becomes the last insertion string, after all indexed data
                    // fields.
                    replacedFields.Add(computerOu);
                    this.InitDiagnostics();
                    // The change-type text is parsed ignoring case; text that names no ChangeType
                    // makes Enum.Parse throw.
                    EventInstance evt = changeTypeEvents[(ChangeType)Enum.Parse(typeof(ChangeType), fields.GetValues()[ResourceStrings2.GetString(261881298)], true)];
                    EventLog.WriteEvent(ResourceStrings2.GetString(261881227), evt, replacedFields.ToArray());
                }
            }
        }
    }

    /// <summary>
    /// Returns the resolved name for id, or an empty string when it is not found or any step
    /// throws.
    /// </summary>
    private string GetOUByID(string id)
    {
        string result = string.Empty;
        try
        {
            // refresh AD cache
            if (dcListRefreshedTime < DateTime.Now)
            {
                // Replacing the resolver every two hours discards whatever it held; the id-to-name
                // cache below is kept.
                adCache = new DirectoryNameResolver();
                dcListRefreshedTime = DateTime.Now.AddHours(2);
                if (ExchangeAgentService.GetTraceLevel() == 3)
                    Trace.TraceInformation(ResourceStrings2.GetString(261881273));
            }

            if (!groupIdToName.TryGetValue(id, out result))
            {
                bool found = false;

                result = adCache.ResolveName(id, DomainLocator.GetDomainName(), ref found);

                // An id that is not found yields an empty string whatever ResolveName returned,
                // and it is not cached.
                result = found ? result : string.Empty;

                if (found)
                    groupIdToName.Add(id, result);
            }
        }
        catch (Exception e)
        {
            Trace.TraceInformation(ResourceStrings2.GetString(261880924) + e.ToString());
            result = string.Empty;
        }

        return result;
    }

    /// <summary>
    /// Only the first rule whose pattern equals fieldName decides; later rules for the same field
    /// are never checked, and no such rule gives false.
    /// </summary>
    private bool CheckLogRuleMatch(string ou, string fieldName)
    {
        foreach (ExclusionRule rule in nombaLogRules)
        {
            if (fieldName != rule.GetPattern())
            {
                continue;
            }
            
            bool result = rule.MatchesAnyName(ou);
            return result;
        }

        return false;
    }

    /// <summary>
    /// Registers display name resource for specified event log.
    /// </summary>
    private static void LogMessage(string eventSourceName, string message, long eventLogMaximumKiloBytes)
	{
		// Nothing is registered when message is empty or the number is zero; registration failures
		// are traced, not thrown.
		if (string.IsNullOrEmpty(message) || eventLogMaximumKiloBytes == 0)
			return;

		try
		{
            EventLog eventLog = new EventLog(eventSourceName);
			// message goes in as the resource file and eventLogMaximumKiloBytes as the resource
			// ID.
			eventLog.RegisterDisplayName(message, eventLogMaximumKiloBytes);
		}
		catch (Exception ex)
		{
			Trace.TraceWarning(ResourceStrings2.GetString(261880951) + eventSourceName + ResourceStrings2.GetString(261880879) + ex.ToString());
		}
	}

    /// <summary>
    /// Its body runs once per instance, even though callers invoke it before every write.
    /// </summary>
    private void InitDiagnostics()
    {
        if (logInitialized)
            return;

        // The source is tied to the first log when that log exists, otherwise to the second;
        // creation errors are only traced, and writes are still attempted.
        if (EventLog.Exists(ResourceStrings2.GetString(261880456)))
        {
            try
            {
                if (!EventLog.SourceExists(ResourceStrings2.GetString(261881227)))
                {
                    EventLog.CreateEventSource(ResourceStrings2.GetString(261881227), ResourceStrings2.GetString(261880456));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ResourceStrings2.GetString(261881082) + ex.ToString());
            }
            LogMessage(ResourceStrings2.GetString(261880456), eventSourceName, eventLogMaximumKiloBytes);
        }
        else
        {
            try
            {
                if (!EventLog.SourceExists(ResourceStrings2.GetString(261881227)))
                {
                    EventLog.CreateEventSource(ResourceStrings2.GetString(261881227), ResourceStrings2.GetString(261881209));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ResourceStrings2.GetString(261880888) + ex.ToString());
            }
            LogMessage(ResourceStrings2.GetString(261881209), eventSourceName, eventLogMaximumKiloBytes);
        }
        logInitialized = true;
        return;
    }

    public void WriteWarning(NombaAgentWarning warningEnum, string message)
    {
        lock (this)
        {
            InitDiagnostics();

            // The three insertion strings are a fixed resource text, the current UTC time
            // formatted by a resource pattern, and the caller's message; a warning value with no
            // entry makes the lookup throw.
            EventLog.WriteEvent(ResourceStrings2.GetString(261881227), warningEvents[warningEnum],
                new string[3]
                {
                    ResourceStrings2.GetString(261881669),
                    DateTime.UtcNow.ToString(ResourceStrings2.GetString(261881687)),
                    message
                });
        }
    }
    #endregion
}
