using System.Collections.Generic;

/// <summary>
/// The decoder of the form's literals, which the obfuscator left as ids: a lookup in the table of their texts.
/// </summary>
internal static class StringLookup
{
    private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
    {
        { -1852544143, "Segoe UI" },
        { -1852545585, "The import of the sessions was cancelled" },
        { -1852545602, "OmitReportList.txt" },
        { -1852545623, "The omit list {0} cannot be read: {1}" },
        { -1852545574, "Temp" },
        { -1852545557, "The temporary folder {0} cannot be deleted: {1}" },
        { -1852544960, @"Server Configuration Change Reporter" },
        { -1852546423, "SCCR_DB.sql" },
    };

    internal static string LookupString(int id)
    {
        return Strings[id];
    }
}
