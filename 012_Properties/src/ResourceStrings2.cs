using System.Collections.Generic;

/// <summary>
/// The string table of the obfuscated code of the agent's 012 version: every literal is read through GetString(id).
/// </summary>
internal static class ResourceStrings2
{
    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
    {
        { 261875995, "NombaAgent.Properties.Resources" },
        { 261876014, "FirstMessage" },
        { 261876120, "FourthMessage" },
        { 261876175, "SecondMessage" },
        { 261876184, "ThirdMessage" },
        { 261876223, "LookupErrorFormat" },
        { 261879891, "dn" },
        { 261880456, "ELLAVAN_EVENTLOG_AGE" },
        { 261880509, "Log \"ELLAVAN_EVENTLOG_AGE\" exists, current retention = " },
        { 261880803, "LogonName" },
        { 261880879, ": " },
        { 261880888, "Could not create event log source. Error: " },
        { 261880924, "GetOUByID: Exception: " },
        { 261880951, "Cannot register the display name of the log " },
        { 261881082, "Could not create event log source. Error: " },
        { 261881093, "Application Log exists, current retention = " },
        { 261881151, "Parameter not found in message. Parameter: {0}. {1} Event message: {2}" },
        { 261881209, "Application" },
        { 261881227, "Ellavan Eventlog Auditor" },
        { 261881273, "GetOUByID: Creating the directory cache" },
        { 261881298, "EventType" },
        { 261881319, "MailboxOwner" },
        { 261881332, "MailboxGuid" },
        { 261881669, "NombaAgent" },
        { 261881687, "yyyy-MM-dd HH:mm:ss" },
    };

    public static string GetString(int id)
    {
        return strings[id];
    }
}
