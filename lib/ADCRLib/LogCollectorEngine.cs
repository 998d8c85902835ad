using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Threading;

/// <summary>How the events of a domain controller are collected.</summary>
public enum CollectionMode
{
    asAgent,
    asRemote,
    asSkip,
    asSkipSilent
}

/// <summary>The collection options of one domain controller: its mode, and whether its errors are kept out of the error log.</summary>
public class ServerOptions
{
    private CollectionMode m_mode = CollectionMode.asRemote;
    private bool m_bSuppressed;

    public CollectionMode GetMode() { return m_mode; }
    public void SetMode(CollectionMode mode) { m_mode = mode; }
    public bool IsSuppressed() { return m_bSuppressed; }
    public void SetSuppressed(bool suppressed) { m_bSuppressed = suppressed; }
}

/// <summary>A domain controller to collect from, with its options.</summary>
public class DomainEntry
{
    private string m_sName = string.Empty;
    private ServerOptions m_options = new ServerOptions();

    public string GetName() { return m_sName; }
    public void SetName(string name) { m_sName = name; }
    public ServerOptions GetOptions() { return m_options; }
    public void SetOptions(ServerOptions options) { m_options = options; }
}

/// <summary>
/// The collection progress of a domain: the latest time stamp of each log the domain controllers reported. Lock/Unlock
/// bracket one job's updates (jobs run on several threads); Save saves the progress file "ADTimeStamps.txt" in the
/// collector's folder, one "log=yyyyMMddHHmmss" line each, merged with the file already there when asked to.
/// </summary>
public class ProgressTracker
{
    public const string ProgressFileName = "ADTimeStamps.txt";
    private const string TimeFormat = "yyyyMMddHHmmss";

    private readonly bool m_bMerge;
    private readonly object m_lock = new object();
    private readonly Dictionary<string, DateTime> m_stamps = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
    private readonly List<string> m_errors = new List<string>();

    public ProgressTracker(bool bMerge)
    {
        m_bMerge = bMerge;
    }

    public void Lock() { Monitor.Enter(m_lock); }

    public void Unlock() { Monitor.Exit(m_lock); }

    /// <summary>Records the time stamp of a log; an earlier one than that already recorded is left out.</summary>
    public void AddTimeStamp(string log, DateTime time)
    {
        DateTime known;
        if (!m_stamps.TryGetValue(log, out known) || time > known)
            m_stamps[log] = time;
    }

    /// <summary>The errors met saving the progress.</summary>
    public List<string> GetErrors() { return m_errors; }

    public void Save(string location)
    {
        string path = Path.Combine(location ?? string.Empty, ProgressFileName);
        try
        {
            if (m_bMerge && File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('=');
                    DateTime time;
                    if (parts.Length == 2 && DateTime.TryParseExact(parts[1], TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                        AddTimeStamp(parts[0], time);
                }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, DateTime> stamp in m_stamps)
                lines.Add(stamp.Key + "=" + stamp.Value.ToString(TimeFormat, CultureInfo.InvariantCulture));
            File.WriteAllLines(path, lines.ToArray());
        }
        catch (Exception e)
        {
            Trace.TraceError("Cannot save the progress to {0}: {1}", path, e);
            m_errors.Add(string.Format("Cannot save the collection progress to {0}: {1}", path, e.Message));
        }
    }
}

namespace ADCRLib
{
    public static class ADSnapshot
    {
        public static ADDUMPLib.IADDumper CreateADDumper()
        {
            return new ADDUMPLib.ADDumper();
        }
    }

    /// <summary>The keys that start each kind of error in the error string of the AD dumper.</summary>
    public class ADErrorStringParser
    {
        public string ErrorTypeToKey(sessioninterfaces.ErrorProcessing.ErrorTypes et)
        {
            switch (et)
            {
                case sessioninterfaces.ErrorProcessing.ErrorTypes.Connection: return "Connection error:";
                case sessioninterfaces.ErrorProcessing.ErrorTypes.AccessDenied: return "Access denied:";
                case sessioninterfaces.ErrorProcessing.ErrorTypes.EventLog: return "Event log error:";
                case sessioninterfaces.ErrorProcessing.ErrorTypes.TimeStamps: return "Time stamp error:";
                default: return string.Empty;
            }
        }
    }

    /// <summary>
    /// A file the dumper may have written gzip-compressed: BeginUsing gives the path of its plain text (a temporary
    /// copy when it is compressed, the file itself otherwise), StopUsing deletes the temporary copy.
    /// </summary>
    public class CompressedFile
    {
        private readonly string m_sPath;
        private string m_sPlainPath;

        public CompressedFile(string path)
        {
            m_sPath = path;
        }

        public string BeginUsing()
        {
            using (FileStream file = File.OpenRead(m_sPath))
            {
                if (file.ReadByte() != 0x1f || file.ReadByte() != 0x8b)
                    return m_sPlainPath = m_sPath;
                file.Position = 0;
                m_sPlainPath = Path.GetTempFileName();
                using (GZipStream gzip = new GZipStream(file, CompressionMode.Decompress))
                using (FileStream plain = File.Create(m_sPlainPath))
                    gzip.CopyTo(plain);
                return m_sPlainPath;
            }
        }

        public void StopUsing()
        {
            if (m_sPlainPath != null && m_sPlainPath != m_sPath)
                File.Delete(m_sPlainPath);
            m_sPlainPath = null;
        }
    }
}

namespace ADCRLib.EventCollectorEngine
{
    /// <summary>The log collector's command line: "-name=value" arguments, names in any case.</summary>
    public class LogCollectorArgs
    {
        public readonly Dictionary<string, string> Arguments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public LogCollectorArgs(string[] args)
        {
            foreach (string arg in args)
            {
                int separator = arg.IndexOf('=');
                if (arg.StartsWith("-") && separator > 1)
                    Arguments[arg.Substring(1, separator - 1)] = arg.Substring(separator + 1);
            }
        }
    }
}

namespace ADCRLib.ErrorLog
{
    /// <summary>Writes the collected errors, one a line, to the error log "ADCRLogCollectorErrors.txt" in a folder.</summary>
    public class ErrorLogWriter
    {
        public const string ErrorLogFileName = "ADCRLogCollectorErrors.txt";

        public void WriteToErrorLog(string location, List<string> messages)
        {
            Directory.CreateDirectory(location);
            File.WriteAllLines(Path.Combine(location, ErrorLogFileName), messages.ToArray());
        }
    }
}

namespace sessioninterfaces.ErrorProcessing
{
    /// <summary>The kinds of errors a collector reports.</summary>
    public enum ErrorTypes
    {
        None,
        Connection,
        AccessDenied,
        EventLog,
        TimeStamps
    }
}

namespace sessioninterfaces.Common
{
    /// <summary>The one instance of T in this process.</summary>
    public static class Singleton<T> where T : new()
    {
        public static readonly T Instance = new T();
    }
}
