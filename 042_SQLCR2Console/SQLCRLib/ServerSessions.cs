using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SQLCRLib.ServerSessions.Version1;

namespace SQLCRLib.ServerSessions.Version1
{
    /// <summary>One collection run on a server: when it started, its snapshot file, the trace version, its error.</summary>
    [Serializable]
    public class ServerSession : IComparable<ServerSession>, IComparable
    {
        public DateTime StartTime;
        public string Snapshot = string.Empty;
        public string Error = string.Empty;
        public TraceInfo ServerTrace = new TraceInfo();
        public List<NewTypesToFirstOmit> NewTypesToFirstOmit = new List<NewTypesToFirstOmit>();

        public int CompareTo(ServerSession other)
        {
            return other == null ? 1 : StartTime.CompareTo(other.StartTime);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as ServerSession);
        }
    }

    [Serializable]
    public class TraceInfo
    {
        public int Version;
    }

    /// <summary>An object type (and property, * for all) that a session collected for the first time.</summary>
    [Serializable]
    public class NewTypesToFirstOmit
    {
        public string Type = string.Empty;
        public string Property = "*";
    }
}

namespace SQLCRLib.ServerSessions
{
    public static class ServerSessionFunctions
    {
        private const string SessionsFile = "Sessions.xml";

        public static string GetServerSessionDir(string savePath, string managedObject, string server, EditionType edition)
        {
            return Path.Combine(Path.Combine(Path.Combine(savePath ?? string.Empty, Funcs.GetChangesName()), managedObject ?? string.Empty), server ?? string.Empty);
        }

        public static List<ServerSession> LoadSessions(string dir)
        {
            string file = Path.Combine(dir, SessionsFile);
            if (!File.Exists(file))
                return new List<ServerSession>();
            using (FileStream stream = File.OpenRead(file))
            {
                List<ServerSession> sessions = (List<ServerSession>)new XmlSerializer(typeof(List<ServerSession>)).Deserialize(stream);
                sessions.Sort();
                return sessions;
            }
        }

        private static void WriteSessions(string dir, List<ServerSession> sessions)
        {
            Funcs.CreateDirectory(dir);
            sessions.Sort();
            using (FileStream stream = File.Create(Path.Combine(dir, SessionsFile)))
                new XmlSerializer(typeof(List<ServerSession>)).Serialize(stream, sessions);
        }

        internal static void SaveServerSession(string dir, ServerSession session)
        {
            List<ServerSession> sessions = LoadSessions(dir);
            sessions.RemoveAll(s => s.StartTime == session.StartTime);
            sessions.Add(session);
            WriteSessions(dir, sessions);
        }

        public static List<ServerSession> GetExistingServerSessions(string savePath, string managedObject, string server, EditionType edition)
        {
            return LoadSessions(GetServerSessionDir(savePath, managedObject, server, edition));
        }

        /// <summary>The latest session before the one given whose snapshot file is there.</summary>
        public static ServerSession GetPreviousSessionWithSnapshot(string dir, ServerSession current)
        {
            ServerSession previous = null;
            foreach (ServerSession session in LoadSessions(dir))
            {
                if (current != null && session.StartTime >= current.StartTime)
                    break;
                if (!string.IsNullOrEmpty(session.Snapshot) && File.Exists(Path.Combine(dir, session.Snapshot)))
                    previous = session;
            }
            return previous;
        }

        /// <summary>The snapshot files of the sessions, oldest first; error sessions (they have none) are left out.</summary>
        public static List<string> GetSnapshotsBySessions(List<ServerSession> sessions)
        {
            List<ServerSession> sorted = new List<ServerSession>(sessions);
            sorted.Sort();
            List<string> snapshots = new List<string>();
            foreach (ServerSession session in sorted)
            {
                if (!string.IsNullOrEmpty(session.Snapshot) && string.IsNullOrEmpty(session.Error))
                    snapshots.Add(session.Snapshot);
            }
            return snapshots;
        }

        public static List<string> GetSnapshotsBySessions(ServerSession first, ServerSession second)
        {
            return GetSnapshotsBySessions(new List<ServerSession> { first, second });
        }

        /// <summary>The sessions that started between two local times, both included.</summary>
        public static List<ServerSession> CutSessionsByTime(List<ServerSession> sessions, DateTime start, DateTime end)
        {
            return sessions.FindAll(s => s.StartTime.ToLocalTime() >= start && s.StartTime.ToLocalTime() <= end);
        }

        /// <summary>
        /// Drops the sessions older than the days kept, with their files; with no history kept (0 days) only the last
        /// session that has a snapshot stays as the baseline of the next run.
        /// </summary>
        public static void ManageOldSessions(string dir, EditionType edition, int daysToKeep)
        {
            List<ServerSession> sessions = LoadSessions(dir);
            if (sessions.Count == 0)
                return;
            DateTime limit = DateTime.UtcNow.AddDays(-daysToKeep);
            ServerSession lastWithSnapshot = sessions.FindLast(s => string.IsNullOrEmpty(s.Error) && File.Exists(Path.Combine(dir, s.Snapshot)));
            List<ServerSession> kept = sessions.FindAll(s => s == lastWithSnapshot || (daysToKeep > 0 ? s.StartTime >= limit : s == sessions[sessions.Count - 1]));
            if (kept.Count == sessions.Count)
                return;
            WriteSessions(dir, kept);
            DeleteUnusedDumps(dir);
        }

        internal static void DeleteUnusedDumps(string dir)
        {
            if (!Directory.Exists(dir))
                return;
            HashSet<string> used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (ServerSession session in LoadSessions(dir))
                used.Add(Path.GetFileNameWithoutExtension(session.Snapshot ?? string.Empty));
            foreach (string file in Directory.GetFiles(dir))
            {
                string name = Path.GetFileName(file);
                if (name.Equals(SessionsFile, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (!used.Contains(Path.GetFileNameWithoutExtension(name)) && name.Contains("_"))
                    File.Delete(file);
            }
        }
    }

    /// <summary>The sessions of the servers of a managed object, read from their folders.</summary>
    public sealed class ServerSessionKeeper
    {
        private readonly string savePath;
        private readonly string managedObject;
        private readonly EditionType edition;

        public ServerSessionKeeper(string savePath, string managedObject, EditionType edition)
        {
            this.savePath = savePath;
            this.managedObject = managedObject;
            this.edition = edition;
        }

        public List<ServerSession> Get(string server)
        {
            return ServerSessionFunctions.GetExistingServerSessions(savePath, managedObject, server, edition);
        }
    }
}
