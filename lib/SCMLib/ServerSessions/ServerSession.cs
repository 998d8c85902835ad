using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SCMLib.TaskInfo.Version2;

namespace SCMLib.ServerSessions
{
    /// <summary>
    /// One collection session of a server: its folder under the server's folder of the repository
    /// ([repository]\[profile]\[server]\[session folder]) holds session.xml, the system snapshots and the changes files
    /// (their names are relative to the server's folder). A session is closed once it has an end time.
    /// </summary>
    public class ServerSession : IComparable<ServerSession>
    {
        public string ServerName;
        public string Folder;
        public DateTime StartTime;
        public DateTime? EndTime;
        public List<string> SystemSnapshots = new List<string>();
        public List<ChangesFile> Changes = new List<ChangesFile>();
        public List<Error> Errors = new List<Error>();

        public ServerSession()
        {
        }

        public ServerSession(string serverName, DateTime startTime)
        {
            ServerName = serverName;
            StartTime = startTime;
            Folder = startTime.ToString("yyyyMMddHHmmssfff");
        }

        [XmlIgnore]
        public bool IsClosed
        {
            get { return EndTime.HasValue; }
        }

        /// <summary>Names a new system snapshot file of this session.</summary>
        public string AddSnapshot()
        {
            string name = Path.Combine(Folder, "snapshot" + SystemSnapshots.Count + ".xml");
            SystemSnapshots.Add(name);
            return name;
        }

        /// <summary>The errors of this session that concern the profile (those of no profile concern every one).</summary>
        public List<Error> FilterErrors(string profileName)
        {
            return Errors.FindAll(e => string.IsNullOrEmpty(e.Profile) || string.Equals(e.Profile, profileName, StringComparison.OrdinalIgnoreCase));
        }

        public int CompareTo(ServerSession other)
        {
            return StartTime.CompareTo(other.StartTime);
        }
    }

    /// <summary>A file of changes found in a session (name relative to the server's folder).</summary>
    public class ChangesFile
    {
        public string FileName;

        public ChangesFile()
        {
        }

        public ChangesFile(string fileName)
        {
            FileName = fileName;
        }
    }

    public class Error
    {
        public string Profile;
        public string Server;
        public DateTime Time;
        public string Message;
    }

    /// <summary>The sessions of a repository, read from their files.</summary>
    public sealed class ServerSessionKeeper
    {
        private readonly EditionType edition;

        public string ReposPath { get; private set; }

        public ServerSessionKeeper(string reposPath, EditionType edition)
        {
            ReposPath = reposPath;
            this.edition = edition;
        }

        /// <summary>The sessions of a server in a profile, earliest first.</summary>
        public List<ServerSession> Get(string profile, string server)
        {
            List<ServerSession> sessions = new List<ServerSession>();
            string serverDir = ServerSessionHelper.GetServerSessionDir(ReposPath, profile, server, edition);
            if (!Directory.Exists(serverDir))
                return sessions;
            foreach (string dir in Directory.GetDirectories(serverDir))
            {
                string file = Path.Combine(dir, Version0.ServerSessionLoader.SessionFileName);
                if (File.Exists(file))
                {
                    try
                    {
                        sessions.Add(Version0.ServerSessionLoader.LoadFromFile(file));
                    }
                    catch (Exception ex)
                    {
                        Tracer.TraceFormatInfo("Session file {0} cannot be read: {1}", file, ex.Message);
                    }
                }
            }
            sessions.Sort();
            return sessions;
        }

        public static List<ServerSession> FilterClosed(List<ServerSession> sessions)
        {
            return sessions.FindAll(s => s.IsClosed);
        }
    }

    public static class ServerSessionHelper
    {
        public static string GetServerSessionDir(string reposPath, string taskName, string host, EditionType edition)
        {
            return Funcs.Combine(reposPath, taskName, host);
        }

        /// <summary>The servers that have a folder in the profile's folder of the repository.</summary>
        public static List<string> GetServers(string reposPath, string profileName, EditionType edition)
        {
            List<string> servers = new List<string>();
            string profileDir = Path.Combine(reposPath, profileName);
            if (Directory.Exists(profileDir))
                foreach (string dir in Directory.GetDirectories(profileDir))
                    servers.Add(Path.GetFileName(dir));
            return servers;
        }

        /// <summary>
        /// Moves a 3.0 repository, which kept a folder per server straight in the repository, under the profile's folder.
        /// </summary>
        public static void Upgrade30Repositary(CTaskInfo taskInfo, EditionType edition)
        {
            string reposPath = taskInfo.strLocalSavePath;
            if (string.IsNullOrEmpty(reposPath) || !Directory.Exists(reposPath))
                return;
            string profileDir = Path.Combine(reposPath, sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(taskInfo.profileName));
            foreach (string dir in Directory.GetDirectories(reposPath))
            {
                bool holdsSessions = Array.Exists(Directory.GetDirectories(dir), d => File.Exists(Path.Combine(d, Version0.ServerSessionLoader.SessionFileName)));
                if (!holdsSessions || string.Equals(dir, profileDir, StringComparison.OrdinalIgnoreCase))
                    continue;
                Directory.CreateDirectory(profileDir);
                Directory.Move(dir, Path.Combine(profileDir, Path.GetFileName(dir)));
                Tracer.TraceFormatInfo("Sessions of {0} moved into {1}", Path.GetFileName(dir), profileDir);
            }
        }
    }
}

namespace SCMLib.ServerSessions.Version0
{
    public static class ServerSessionLoader
    {
        public const string SessionFileName = "session.xml";
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ServerSession));

        /// <summary>Writes the session's file into its folder under the server's folder.</summary>
        public static void SaveToFile(ServerSession session, string serverDir)
        {
            string dir = Path.Combine(serverDir, session.Folder);
            Directory.CreateDirectory(dir);
            using (StreamWriter writer = new StreamWriter(Path.Combine(dir, SessionFileName)))
                serializer.Serialize(writer, session);
        }

        public static ServerSession LoadFromFile(string file)
        {
            using (StreamReader reader = new StreamReader(file))
                return (ServerSession)serializer.Deserialize(reader);
        }
    }
}
