using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// The snapshots of the VMware servers: a folder a server in the save path, a file a snapshot, named after the time
/// (UTC) it was taken; the exported events lie beside them.
/// </summary>
internal static class SnapshotRepository
{
    private const string DateFormat = "yyyy_MM_dd_HH_mm_ss";
    private const string SnapshotExtension = ".snapshot";

    /// <summary>The times of a server's snapshots, oldest first.</summary>
    public static List<DateTime> GetSnapshotDates(string savePath, string serverName)
    {
        List<DateTime> dates = new List<DateTime>();
        string folder = GetSnapshotFolder(savePath, EllaVanLib.AD_Utils.GetUnicName(serverName));
        if (!Directory.Exists(folder))
            return dates;
        foreach (string file in Directory.GetFiles(folder, "*" + SnapshotExtension))
        {
            DateTime date;
            if (DateTime.TryParseExact(Path.GetFileNameWithoutExtension(file), DateFormat, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date))
                dates.Add(date);
        }
        dates.Sort();
        return dates;
    }

    public static string GetSnapshotFolder(string savePath, string unicName)
    {
        return Path.Combine(savePath, sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(unicName));
    }

    public static string GetSnapshotFileName(DateTime date)
    {
        return GetString(date) + SnapshotExtension;
    }

    /// <summary>A time as the snapshot names and the exported events write it: UTC, sortable.</summary>
    public static string GetString(DateTime date)
    {
        return date.ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture);
    }
}
