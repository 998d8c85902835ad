/*
 * Parses a message of '#'-separated 'name~value' pairs into a dictionary and unescapes each value;
 * for example, 'EventType~A#LogonName~B' gives two entries. Segments without exactly one '~' are
 * dropped, and a repeated name throws from Dictionary.Add. GetEventFields parses EventType
 * case-insensitively and returns that type's field positions.
 */
using System;
using System.Collections.Generic;
using EllaVanLib;
using EllaVanLib.NOMBA;

sealed class EventSettings
{
    private Dictionary<string, string> fieldData = new Dictionary<string, string>();

    public EventSettings(string value)
    {
        string[] strs = value.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < strs.Length; i++)
        {
            string[] strs1 = strs[i].Split(new char[] { '~' });
            if (strs1.Length == 2)
            {
                fieldData.Add(strs1[0], AD_Utils.UnescapeString(strs1[1]));
            }
        }
    }

    public Dictionary<string, string> GetValues()
    {
        return fieldData;
    }

    public void SetValues(Dictionary<string, string> value)
    {
        fieldData = value;
    }

    public Dictionary<int, string> GetEventFields()
    {
        Type type = typeof(ChangeType);
        Dictionary<int, string> dataFields1 = EventFields.GetDataFields((ChangeType)Enum.Parse(type, fieldData["EventType"], true));
        return dataFields1;
    }
}
