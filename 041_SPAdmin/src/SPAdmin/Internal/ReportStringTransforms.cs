/*
 * Post-processes collections of ReportString change entries before display. Entries that compare
 * equal are merged, and entries with nothing to show are dropped. Other steps copy entries with
 * True/False values swapped for localized labels and a bracketed suffix stripped from names and
 * paths. Each step takes and returns a collection, and the last two build new entries rather than
 * changing the input ones.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using EllaVanLib;
using EllaVanLib.DataBase;
using EllaVanLib.DataBase.SP;


static class ReportStringTransforms
{
    /// <summary>
    /// Matches a space followed by a one-letter marker in square brackets; for example, "Name [c]"
    /// becomes "Name".
    /// </summary>
    private static readonly Regex SuffixPattern = new Regex(@" \[(С|c)\]");


    /// <summary>
    /// Entries that are equal under ReportString's own equality collapse into the first one seen.
    /// Its Properties list is changed in place to take the later entries' properties, with
    /// duplicates removed. Output order follows the dictionary's Values.
    /// </summary>
    public static ICollection<ReportString> MergeDuplicates(ICollection<ReportString> raw)
    {
        var result = new Dictionary<ReportString, ReportString>(); 
        foreach(var s in raw)
        {
            if (!result.ContainsKey(s))
            {
                result.Add(s, s);
            }
            else
            {
                var path = result[s];
                path.Properties.AddRange(s.Properties);
                RemoveDuplicateProperties(path.Properties);
            }
        }
        return result.Values;
    }

    /// <summary>
    /// Deduplicates using ReportProperty equality; the list is rebuilt from the set, so its order
    /// may change.
    /// </summary>
    private static void RemoveDuplicateProperties(List<ReportProperty> properties)
    {
        var props = new HashSet<ReportProperty>();
        foreach (var p in properties)
        {
            props.Add(p);
        }
        properties.Clear();
        properties.AddRange(props);
    }

    public static ICollection<ReportString> FilterValidChanges(ICollection<ReportString> raw)
    {
        var brw = new List<ReportString>();
        foreach (var s in raw)
        {
            // Keeps an entry only if Server and ResourcePath are set and at least one property has
            // a display name plus a From or To value; the break stops the same entry being added
            // twice.
            if (string.IsNullOrEmpty(s.Server) || string.IsNullOrEmpty(s.ResourcePath))
                continue;
            if (s.Properties.Count == 0)
                continue;
            foreach (var property in s.Properties)
            {
                if(!(string.IsNullOrEmpty(property.To) && string.IsNullOrEmpty(property.From)))
                {
                    if (!string.IsNullOrEmpty(property.DisplayName))
                    {
                        brw.Add(s);
                        break;
                    }            
                }
                    
            }
        }
        return brw;
    }

    public static ICollection<ReportString> CloneWithTransformedValues(ICollection<ReportString> raw)
    {
        ICollection<ReportString> tmr = new List<ReportString>();
        foreach (var d in raw)
        {
            var newReportProperties = new List<ReportProperty>(d.Properties.Count);
            foreach (var p in d.Properties)
            {
                newReportProperties.Add(new ReportProperty(p.DisplayName, LocalizeBoolean(p.From), LocalizeBoolean(p.To)));
            }
            // Each entry is cloned, and its properties are replaced by copies whose From and To
            // pass through LocalizeBoolean, so the input entries' property objects are not reused.
            var rs = d.Clone();
            rs.Properties.Clear();
            rs.Properties.AddRange(newReportProperties);
            tmr.Add(rs);
        }
        return tmr;
    }

  

    public static ICollection<ReportString> StripResourceSuffixes(ICollection<ReportString> raw)
    {
        ICollection<ReportString> tmr = new List<ReportString>();
        foreach (var d in raw)
        {
            var newReportProperties = new List<ReportProperty>(d.Properties.Count);
            foreach (var p in d.Properties)
            {
                var tmp = p.DisplayName;
                var name = SuffixPattern.Replace(tmp, string.Empty);
                newReportProperties.Add(new ReportProperty(name, LocalizeBoolean(p.From), LocalizeBoolean(p.To)));
            }
            // Builds a fresh entry that keeps Type and Server, with the suffix removed from
            // ResourcePath and from each DisplayName and the values localized; Regex.Replace
            // throws on a null path or name.
            var rs = SuffixPattern.Replace(d.ResourcePath, string.Empty);
            var tr = new ReportString(d.Type, d.Server, rs);
            tr.Properties.Clear();
            tr.Properties.AddRange(newReportProperties);
            tmr.Add(tr);
        }
        return tmr;
    }

    private static string LocalizeBoolean(string s)
    {
        var t = s;
        // Only the exact strings "False" and "True" are replaced; "true", other text and null come
        // back unchanged.
        switch (t)
        {
            case "False":
                return "Отключено";
            case "True":
                return "Включено";
            default:
                return s;
        }

    }

    private static ReportString CompareProperties(ReportString old, ReportString nmw)
    {
        var nr = new ReportString(ChangeType.Changed, nmw.Server, nmw.ResourcePath);

        var onw = new Dictionary<string, string>();
        foreach (var r in old.Properties)
        {
            onw.Add(r.DisplayName, r.From);
        }

        var cnw = new Dictionary<string, string>();
        foreach (var r in nmw.Properties)
        {
            cnw.Add(r.DisplayName, r.From);
        }

        foreach (var r in cnw)
        {
            if (onw.ContainsKey(r.Key))
            {
                var c = onw[r.Key];
                nr.Properties.Add(new ReportProperty(r.Key, c, r.Value));
            }
            else
            {
                nr.Properties.Add(new ReportProperty(r.Key, string.Empty, r.Value));
            }
        }

        foreach (var r in onw)
        {
            if (!cnw.ContainsKey(r.Key))
            {
                nr.Properties.Add(new ReportProperty(r.Key, r.Value, string.Empty));
            }
        }

        return nr;
    }
}
