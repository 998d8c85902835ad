/*
 * Parses event text made of '#'-separated key~value entries into a dictionary, and maps its
 * change-type entry to that type's data-field list.
 */
using System;
using System.Collections.Generic;
using EllaVanLib;
using EllaVanLib.NOMBA;

internal sealed class EventConfig
{
    private Dictionary<string, string> settings = new Dictionary<string, string>();

    public EventConfig(string eventText)
    {
        foreach (string pair in eventText.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = pair.Split(new char[] { '~' });
            // Entries with a missing or extra '~' are dropped, so "a~1#b~x~y" keeps only a; a
            // repeated key makes Add throw.
            if (parts.Length == 2)
            {
                settings.Add(parts[0], AD_Utils.UnescapeString(parts[1]));
            }
        }
    }

    public Dictionary<string, string> GetSettings()
    {
        return settings;
    }

    public void SetSettings(Dictionary<string, string> value)
    {
        settings = value;
    }

    public Dictionary<int, string> GetDataFields()
    {
        ChangeType changeType = (ChangeType)Enum.Parse(typeof(ChangeType), settings[ResourceStrings2.GetString(261881298)], true);
        return EventFields.GetDataFields(changeType);
    }
}
