using System.Collections.Generic;
using System.IO;

/// <summary>
/// The string table of the obfuscated SPAdmin code: its literals are read through ao.ur(id) and ResourceStrings.ur(id),
/// which share one pool of ids. Paths use this system's directory separator.
/// </summary>
internal static class ao
{
    private static readonly string Sep = Path.DirectorySeparatorChar.ToString();

    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
    {
        // Program
        { 2107458288, "SPAdmin" },
        { 2107458075, Sep + "Data" },
        { 2107458090, "ALLUSERSPROFILE" },
        { 2107458107, "Examplesoft Security in SharePoint" },
        { 2107458148, "SPAdmin collection" },
        { 2107458445, "SPADMIN" },
        { 2107457694, "SPAdmin started" },
        { 2107457707, "Licence checked" },
        { 2107457756, "Unknown start mode: " },
        { 2107457789, "Error: " },
        { 2107457637, "Finished in {0} min {1} s" },
        { 2107457942, "local" },
        { 2107457946, "Snapshots" + Sep + "{0}" },
        { 2107458997, "catalog.xml" },
        { 2107458000, "FarmSchema.xml" },
        { 2107458036, "Licence check: " },
        { 2107457800, "The licence is valid" },
        { 2107457832, "Checking for updates" },
        { 2107457890, "/data:" },
        { 2107457906, "/" },
        { 2107458180, " " },
        { 2107458188, "%20" },
        { 2107458198, "spadmin.exe" },
        { 2107458220, "/agent" },
        { 2107458233, "/silent" },
        { 2107458263, "SPCR" },
        { 2107458285, "" },
        { 2107458266, "Free" },
        // ReportBuilder
        { 2107464865, "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>SharePoint farm changes</title><style>{0}</style></head><body>{1}</body></html>" },
        { 2107464749, "body{font-family:Arial,sans-serif;font-size:10pt} table{border-collapse:collapse} th,td{border:1px solid #999;padding:3px;vertical-align:top} tr.odd{background:#eef} p.warning{color:#a00}" },
        { 2107458338, "<h2>SharePoint farm configuration changes</h2>" },
        { 2107458393, "<p>Domain: {0}</p>" },
        { 2107464913, "<p>These changes were found between the two snapshots.</p>" },
        { 2107464711, "<p class=\"nochanges\">No changes were found between the two snapshots.</p>" },
        { 2107465292, "<tr><th>{0}</th><th>{1}</th><th>{2}</th><th>{3}</th></tr>" },
        { 2107465486, "<tr class=\"{0}\"><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td></tr>\n" },
        { 2107463856, "<table>{0}</table>" },
        { 2107463687, "<p>Added: {0}, modified: {1}, removed: {2}</p>" },
        { 2107464356, "<span class=\"modified\">{0}</span>" },
        { 2107464385, "<span class=\"added\">{0}</span>" },
        { 2107464430, "<span class=\"removed\">{0}</span>" },
        { 2107464208, "<br/>{0}: {1}" },
        { 2107464240, "<p class=\"warning\">{0}</p>" },
        { 2107458476, "Farm" },
        { 2107458491, "odd" },
        { 2107458481, "even" },
        { 2107458509, "<b>" },
        { 2107458529, "</b> " },
        { 2107458538, "<br/>" },
        { 2107458557, "[b]" },
        { 2107458310, "<b>" },
        { 2107458318, "[/b]" },
        { 2107458327, "</b>" },
        { 2107458335, "\n" },
        { 2107460096, ": " },
        // MailNotifier, MailSender, DefaultValues
        { 2107458713, Sep },
        { 2107458737, Sep + "Logs" },
        { 2107458774, Sep + "ReportFilter.xml" },
        { 2107458721, Sep + "Snapshots" },
        { 2107458793, "USERDNSDOMAIN" },
        { 2107458565, "@" },
        { 2107458573, "spadmin@localhost" },
        { 2107460368, @"HKEY_LOCAL_MACHINE\SOFTWARE\EllaVan\SPAdmin" },
        { 2107460446, "RequiredUpdates" },
        { 2107460462, @"SOFTWARE\EllaVan\SPAdmin" },
        { 2107458597, @"HKEY_LOCAL_MACHINE\SOFTWARE\EllaVan\SPAdmin" },
        { 2107458684, "Domain" },
        { 2107462514, "Error" },
        { 2107472357, "Not set" },
        // ConfigNode: the report filter's attributes and the references of its ids
        { 2107459341, "General" },
        { 2107458940, "id" },
        { 2107459220, "inspectChildren" },
        { 2107459240, "type" },
        { 2107459346, "%[^%]+%" },
        { 2107459431, @"^\(\d+\)" },
        { 2107459076, "{parent}" },
        { 2107459081, "%" },
        { 2107459089, ".." },
        { 2107459251, "Cannot create the node: " },
        { 2107459301, "Cannot read the property: " },
        { 2107459108, "Cannot compare the nodes: " },
        { 2107459137, " Stack trace: " },
        { 2107459465, "Cannot read the property of the filter: " },
        { 2107459557, "Cannot invoke the method of the filter: " },
    };

    public static string ur(int id)
    {
        return strings[id];
    }
}

/// <summary>The second reader of the same string pool.</summary>
internal static class ResourceStrings
{
    public static string ur(int id)
    {
        return ao.ur(id);
    }
}

/// <summary>The element and attribute of the report filter that name the items of a collection by their type.</summary>
internal static class el
{
    public const string ah = "Item";
    public const string bi = "type";
}
