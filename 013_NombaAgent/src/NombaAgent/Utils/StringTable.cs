using System.Collections.Generic;

/// <summary>
/// The string table of the obfuscated NOMBA agent code: every literal is read through Get(id).
/// </summary>
internal static class StringTable
{
    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
    {
        { -2128898049, "The exclusion list {0} does not exist." },
        { -2128898081, "NombaExclusions.txt" },
        { -2128898166, "#" },
        { -2128898174, "The exclusion list {0} has a line that is not key=value: {1}" },
        { -2128898240, "Another value {0} for {1} in the exclusion list {2}." },
        { -2128898297, "{0}={1} stands twice in the exclusion list {2}." },
        { -2128898317, "objectGUID" },
        { -2128898398, "Resolving {0}" },
        { -2128898405, "msExchMailboxGuid" },
        { -2128898429, "Cannot translate the name: " },
        { -2128898444, "Looking up on {0} by {1}" },
        { -2128898495, "" },
        { -2128898498, "The name is resolved." },
        { -2128898581, "Listing the domain controllers of {0}" },
        { -2128898608, "The lookup failed: {0}" },
        { -2128898645, "LDAP://{0}" },
        { -2128898665, "Domain controller: {0}" },
        { -2128898698, "dNSHostName" },
        { -2128898717, "Domain controller found: {0}" },
        { -2128898736, "(&(objectCategory=computer)(userAccountControl:1.2.840.113556.1.4.803:=8192))" },
        { -2128898810, "Cannot read the domain controller {1}: {0}" },
        { -2128898819, "({0}={1})" },
        { -2128898866, "LDAP://{0}" },
        { -2128898928, "sAMAccountName" },
        { -2128898931, "Cannot look up {0} on {1}: {2}" },
        { -2128898951, "Cannot find the domain of this computer: {0}" },
        { -2128898987, "\\{0}" },
        { -2128899006, "x2" },
        { -2128899214, "MailboxOwner" },
        { -2128899231, "MailboxGuid" },
        { -2128899358, "Cannot register the display name of the log " },
        { -2128899398, ": " },
        { -2128899604, "Cannot read the exclusion rule file: {0}" },
        { -2128899646, "yyyy-MM-dd HH:mm:ss" },
    };

    public static string Get(int id)
    {
        return strings[id];
    }
}
