using System.Collections.Generic;

/// <summary>
/// The decoder of the setup action's literals, which the obfuscator left as ids: a lookup in the table of their texts.
/// </summary>
internal static class StringResolver
{
    private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
    {
        // Task names and parameters: a copy of a task is saved with the suffix " -0"; a task's parameters name its
        // managed object (/mo:<encoded name>), the report maintenance task's start with /maintain.
        { -1863222470, " -0" },
        { -1863224533, "/mo:" },
        { -1863224331, "/maintain /mo:" },
        { -1863224461, "/maintain" },
        { -1863224477, " (backup)" },
        { -1863224376, " - Report Maintenance" },
        { -1863224691, "{0}" },
        { -1863223746, @"/mo:(\S+)" },
        { -1863223582, "Server%20Configuration%20Change%20Reporter" },
        { -1863223808, "Default" },
        { -1863223576, @"\" },
        { -1863223921, @"EllaVan\Server Configuration Change Reporter" },
        // Traces.
        { -1863221316, "Error : updating the report maintenance task {0}, CAUSE: {1}" },
        { -1863221396, "Configuration is not converted from XML" },
        { -1863221520, "The account of {0} cannot log on; asking for another" },
        { -1863221574, "Failed to close the task: {0}" },
        { -1863221933, " --> NO TRIGGERS for this task were found: [{0}], created by default." },
        { -1863223082, "The managed object {0} already has the provider" },
        { -1863223286, "The managed object name {0} is taken" },
        { -1863223179, " Error : Save task {0}, CAUSE: {1}" },
        { -1863223213, " --> Rename the Cached Task : " },
        { -1863224120, "Save history: {0}" },
        { -1863224171, "Months to save: {0}" },
        { -1863224221, "SMTP port: {0}" },
        { -1863224237, "SMTP server: {0}" },
        { -1863224318, "SMTP from: {0}" },
        { -1863226447, "SMTP SSL: {0}" },
        { -1863226431, "SMTP implicit SSL: {0}" },
        { -1863226603, "SMTP user name set" },
        { -1863226591, "SMTP password set" },
        { -1863226503, "SMTP authentication: {0}" },
        { -1863224388, "Storing the synchronization configuration of {0}" },
        { -1863224481, "Task {0} parameters set to {1}" },
        { -1863224763, "Error checking the task {0}: {1}" },
        { -1863224806, "Task {0} deleted: it names no managed object" },
        { -1863224857, "Error setting the real-time trigger of {0}: {1}" },
        { -1863224875, "Real-time trigger set for {0}" },
        { -1863224952, "The task {0} already has the real-time trigger" },
        { -1863225020, "Error opening the task {0}: {1}" },
        { -1863225043, "The task {0} has no triggers" },
    };

    internal static string ResolveString(int id)
    {
        return Strings[id];
    }
}
