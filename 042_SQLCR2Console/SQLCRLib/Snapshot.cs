using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using EllaVanLib;
using EllaVanLib.DataBase;
using EllaVanLib.DataBase.SQLCR;

namespace SQLCRLib
{
    /// <summary>
    /// One object of a snapshot, read from its line "[guid];ObjectType=[type];ObjectPath=[server:path];[name]=[value];…"
    /// (values escaped by AD_Utils.EscapeString). The guid is the object's place in the server's tree, so the objects
    /// inside another one sort right after it and start with its guid.
    /// </summary>
    public class ObjectChangeSet
    {
        /// <summary>Set when the comparer has read the exclusion patterns of a run.</summary>
        public static bool ExclusionsLoaded;

        private readonly string line;
        private Dictionary<string, string> properties;

        public string ObjectGuid;
        public string ObjectType = string.Empty;
        public string ObjectPath = string.Empty;
        public string ObjectId = string.Empty;

        public ObjectChangeSet(string line)
        {
            this.line = line ?? string.Empty;
            int end = this.line.IndexOf(';');
            ObjectGuid = AD_Utils.UnescapeString(end < 0 ? this.line : this.line.Substring(0, end));
            ParseSpec();
        }

        /// <summary>Reads the object's properties from its line.</summary>
        public void ParseSpec()
        {
            properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string[] parts = line.Split(';');
            for (int i = 1; i < parts.Length; i++)
            {
                int eq = parts[i].IndexOf('=');
                if (eq <= 0)
                    continue;
                string name = AD_Utils.UnescapeString(parts[i].Substring(0, eq));
                string value = AD_Utils.UnescapeString(parts[i].Substring(eq + 1));
                if (name == "ObjectType")
                    ObjectType = value;
                else if (name == "ObjectPath")
                    ObjectPath = value;
                else if (name == "ObjectId")
                    ObjectId = value;
                else
                    properties[name] = value;
            }
        }

        /// <summary>Drops the parsed properties of an object kept only by its name.</summary>
        public void Reset()
        {
            properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public string GetWhenChanged()
        {
            string value;
            return properties.TryGetValue("modify_date", out value) ? value : string.Empty;
        }

        public string GetSecurityDescriptor()
        {
            string value;
            return properties.TryGetValue("permissions", out value) ? value : string.Empty;
        }

        /// <summary>Adds the properties that differ between this object (of the newer snapshot) and the other one.</summary>
        public void AppendChanges(ObjectChangeSet older, SQLChanges dif)
        {
            SQLChangeElem elem = new SQLChangeElem();
            elem.ctChangeType = ChangeType.ctGeneric;
            elem.strObjectGuid = ObjectGuid;
            elem.strObjectPath = ObjectPath;
            elem.strObjectType = ObjectType;
            elem.ObjectId = ObjectId;
            elem.WhenChanged = GetWhenChanged();
            elem.SecurityDescriptor = GetSecurityDescriptor();
            SortedSet<string> names = new SortedSet<string>(properties.Keys, StringComparer.OrdinalIgnoreCase);
            names.UnionWith(older.properties.Keys);
            foreach (string name in names)
            {
                if (name.Equals("modify_date", StringComparison.OrdinalIgnoreCase))
                    continue;
                string newValue, oldValue;
                properties.TryGetValue(name, out newValue);
                older.properties.TryGetValue(name, out oldValue);
                if (string.Equals(newValue ?? string.Empty, oldValue ?? string.Empty, StringComparison.Ordinal))
                    continue;
                SQLChangeDetails details = new SQLChangeDetails();
                details.strPropName = name;
                details.strOldVal = oldValue ?? string.Empty;
                details.strNewVal = newValue ?? string.Empty;
                details.ReportChangeType = newValue == null ? ReportChangeType.Delete : oldValue == null ? ReportChangeType.Add : ReportChangeType.Modify;
                elem.arrDetails.Add(details);
            }
            if (elem.arrDetails.Count > 0)
                dif.changes.Add(elem);
        }
    }

    /// <summary>A snapshot file that may be kept gzip-compressed: BeginUsing gives a plain copy to read, StopUsing drops it.</summary>
    public class CompressedFile
    {
        private readonly string file;
        private string plain;

        public CompressedFile(string file)
        {
            this.file = file;
        }

        public string BeginUsing()
        {
            byte[] head = new byte[2];
            using (FileStream stream = File.OpenRead(file))
            {
                if (stream.Read(head, 0, 2) < 2 || head[0] != 0x1F || head[1] != 0x8B)
                    return file;
            }
            plain = Path.GetTempFileName();
            using (GZipStream input = new GZipStream(File.OpenRead(file), CompressionMode.Decompress))
            using (FileStream output = File.Create(plain))
                input.CopyTo(output);
            return plain;
        }

        public void StopUsing()
        {
            if (plain != null && File.Exists(plain))
                File.Delete(plain);
            plain = null;
        }
    }

    /// <summary>Orders changes by kind, then by the object's place in the tree (a parent before the objects in it).</summary>
    public class SQLChangeCompare : IComparer<SQLChangeElem>
    {
        public int Compare(SQLChangeElem x, SQLChangeElem y)
        {
            int result = x.ctChangeType.CompareTo(y.ctChangeType);
            return result != 0 ? result : string.CompareOrdinal(x.strObjectGuid, y.strObjectGuid);
        }
    }

    /// <summary>The order of a report: by object type, then path, then kind of change.</summary>
    public class SQLChangeCompareToReport : IComparer<SQLChangeElem>
    {
        public int Compare(SQLChangeElem x, SQLChangeElem y)
        {
            int result = string.Compare(x.strObjectType, y.strObjectType, StringComparison.OrdinalIgnoreCase);
            if (result == 0)
                result = string.Compare(x.strObjectPath, y.strObjectPath, StringComparison.OrdinalIgnoreCase);
            return result != 0 ? result : x.ctChangeType.CompareTo(y.ctChangeType);
        }
    }

    public static class SqlSnapshotFunction
    {
        /// <summary>The snapshots of the server's folder taken after the previous one up to the last, oldest first.</summary>
        public static List<string> GetDumpsList(string lastSnapshot, string prevSnapshot, string server)
        {
            return GetDumpsList(lastSnapshot, prevSnapshot, server, true);
        }

        public static List<string> GetDumpsList(string lastSnapshot, string prevSnapshot, string server, bool includeLast)
        {
            List<string> result = new List<string>();
            if (string.IsNullOrEmpty(lastSnapshot) || !Directory.Exists(Path.GetDirectoryName(lastSnapshot)))
                return result;
            DateTime from = string.IsNullOrEmpty(prevSnapshot) ? DateTime.MinValue : ParseDateTime(Path.GetFileName(prevSnapshot));
            DateTime to = ParseDateTime(Path.GetFileName(lastSnapshot));
            List<string> files = new List<string>(Directory.GetFiles(Path.GetDirectoryName(lastSnapshot), "*" + Globals.DumpFileExt()));
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                DateTime time = ParseDateTime(Path.GetFileName(file));
                if (time > from && (time < to || (includeLast && time == to)))
                    result.Add(file);
            }
            return result;
        }

        /// <summary>The UTC start time a snapshot's name holds.</summary>
        public static DateTime ParseDateTime(string name)
        {
            return DateTime.SpecifyKind(AD_Utils.ParseDateTime(name, string.Empty), DateTimeKind.Utc);
        }

        /// <summary>Whether the server is one whose changes are not audited (no trace is set up on it).</summary>
        public static bool IsOmitTraceServer(string server)
        {
            return Globals.RegistryConfiguration.OmitTraceServers.Exists(s => s.Equals(server, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The servers that have a snapshot folder under the managed object.</summary>
        public static List<string> GetAvailableSnapshotServer(string savePath, string managedObject)
        {
            List<string> servers = new List<string>();
            string dir = Path.Combine(Path.Combine(savePath ?? string.Empty, Funcs.GetChangesName()), managedObject ?? string.Empty);
            if (Directory.Exists(dir))
            {
                foreach (string server in Directory.GetDirectories(dir))
                    servers.Add(Path.GetFileName(server));
            }
            servers.Sort(StringComparer.OrdinalIgnoreCase);
            return servers;
        }

        public static List<string> GetAvailableSnapshotsByMO(string savePath, string managedObject, string server)
        {
            string dir = ServerSessions.ServerSessionFunctions.GetServerSessionDir(savePath, managedObject, server, Globals.Edition);
            List<string> files = Directory.Exists(dir) ? new List<string>(Directory.GetFiles(dir, "*" + Globals.DumpFileExt())) : new List<string>();
            files.Sort(StringComparer.Ordinal);
            return files;
        }

        /// <summary>The object types of the newest snapshot of a server's folder.</summary>
        internal static List<string> GetDumpTypes(string dir)
        {
            List<string> types = new List<string>();
            if (!Directory.Exists(dir))
                return types;
            string[] files = Directory.GetFiles(dir, "*" + Globals.DumpFileExt());
            if (files.Length == 0)
                return types;
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string line in File.ReadAllLines(files[files.Length - 1]))
            {
                ObjectChangeSet item = new ObjectChangeSet(line);
                if (!types.Contains(item.ObjectType))
                    types.Add(item.ObjectType);
            }
            return types;
        }
    }
}

namespace SQLCRLib.SQLSnapshot
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Writes a server's snapshot: the details of each collector become lines, sorted by guid into the snapshot file
    /// (UTF-8 with its mark, CR LF ends, as the comparer counts them); swErr takes the session's errors.
    /// </summary>
    public class SqlDumper
    {
        private readonly DataSaver saver;
        private readonly List<string> lines = new List<string>();
        public StreamWriter swErr;
        public string traceName = string.Empty;
        public string traceFilterName = string.Empty;
        public string traceFilterStmtName = string.Empty;
        public int traceFileCount;

        public SqlDumper(DataSaver saver)
        {
            this.saver = saver;
            Funcs.CreateDirectory(saver.SaveToDir);
            swErr = new StreamWriter(saver.ErrorFullName, true);
        }

        public void SaveDump<T>(List<T> details) where T : Info.DumpDetails
        {
            foreach (T item in details)
            {
                if (!item.isInvalid)
                    lines.Add(item.ToDumpLine());
            }
        }

        public void SortDump()
        {
            lines.Sort(StringComparer.Ordinal);
            using (StreamWriter writer = new StreamWriter(saver.SnapshotFullName, false, new UTF8Encoding(true)))
            {
                writer.NewLine = "\r\n";
                foreach (string line in lines)
                    writer.WriteLine(line);
            }
        }

        /// <summary>The collection failed: no snapshot of this session stays, its errors mark it.</summary>
        public void ErrorDump()
        {
            swErr.Flush();
            if (File.Exists(saver.SnapshotFullName))
                File.Delete(saver.SnapshotFullName);
            saver.SaveSession(true);
        }

        public void CloseDump()
        {
            if (swErr == null)
                return;
            swErr.Close();
            swErr = null;
            FileInfo err = new FileInfo(saver.ErrorFullName);
            if (err.Exists && err.Length == 0)
                err.Delete();
        }
    }
}

namespace SQLCRLib.ReportBuilding
{
    /// <summary>A CSV file written value by value: values are quoted, a line ends with InsertNewLine.</summary>
    public class CsvBuilder : IDisposable
    {
        private StreamWriter writer;
        private bool lineStarted;
        public bool isHeaderAdded;

        public CsvBuilder(string fileName)
        {
            writer = new StreamWriter(fileName, false, new UTF8Encoding(true));
        }

        public void AppendValue(string value)
        {
            if (lineStarted)
                writer.Write(',');
            writer.Write('"' + (value ?? string.Empty).Replace("\"", "\"\"") + '"');
            lineStarted = true;
        }

        public void InsertNewLine()
        {
            writer.Write("\r\n");
            lineStarted = false;
        }

        public void Dispose()
        {
            if (writer != null)
                writer.Dispose();
            writer = null;
        }
    }
}
