/*
 * Loads a text file of key=value pairs into a map from each key to its set of values, and answers
 * whether a given pair is listed. Keys and values both compare ignoring case. Load runs only in
 * the constructor, so later edits to the file need a new instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

public sealed class ExclusionList
{
    private readonly IDictionary<string, IDictionary<string, bool>> entries;

    public ExclusionList(string fileName)
    {
        entries = Load(fileName);
    }

    public static string GetDefaultFileName()
    {
        return ResourceStrings2.GetString(261880138);
    }

    private static IDictionary<string, IDictionary<string, bool>> Load(string fileName)
    {
        Dictionary<string, IDictionary<string, bool>> result = new Dictionary<string, IDictionary<string, bool>>(StringComparer.OrdinalIgnoreCase);
        // A missing file is traced and yields an empty map, so every Contains call returns false.
        if (!File.Exists(fileName))
        {
            Trace.TraceError(string.Format(ResourceStrings2.GetString(261880170), fileName));
            return result;
        }

        using (StreamReader reader = new StreamReader(fileName))
        {
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                // Lines whose trimmed text starts with the prefix taken from resources are
                // skipped.
                if (line == null || line.Trim().StartsWith(ResourceStrings2.GetString(261880095)))
                {
                    continue;
                }

                string[] parts = line.Split(new char[] { '=' });
                // The split is on every '=', so a value that contains '=' gives more than two
                // parts and the line is rejected.
                if (parts.Length != 2)
                {
                    Trace.TraceError(string.Format(ResourceStrings2.GetString(261880087), fileName, line));
                    continue;
                }

                string key = parts[0].Trim();
                string value = parts[1].Trim();
                IDictionary<string, bool> values;
                // A repeated key adds to its existing set: "OU1 = PC1" followed by "ou1=pc2" gives
                // OU1 -> {PC1, pc2}, and Contains("ou1", "PC2") is true.
                if (!result.TryGetValue(key, out values))
                {
                    values = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
                    result.Add(key, values);
                }
                else
                {
                    Trace.TraceInformation(string.Format(ResourceStrings2.GetString(261880277), value, key, fileName));
                }

                // A pair that is already present is kept once and traced as a warning.
                if (!values.ContainsKey(value))
                {
                    values.Add(value, true);
                }
                else
                {
                    Trace.TraceWarning(string.Format(ResourceStrings2.GetString(261880210), key, value, fileName));
                }
            }
        }
        return result;
    }

    public bool Contains(string key, string value)
    {
        IDictionary<string, bool> values = null;
        bool found = entries.TryGetValue(key, out values);
        if (found)
        {
            found = values.ContainsKey(value);
        }
        return found;
    }
}
