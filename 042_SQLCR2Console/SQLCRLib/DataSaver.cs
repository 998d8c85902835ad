using System;
using System.Collections.Generic;
using System.IO;
using EllaVanLib;
using SQLCRLib.DataObjects;
using SQLCRLib.ServerSessions;
using SQLCRLib.ServerSessions.Version1;

namespace SQLCRLib
{
    /// <summary>
    /// The files of one server's session: the snapshot ([time].sqd), its errors (.err), SQL history (.hst), server
    /// trace events (.trc) and DML audit rows (.dml), all in the server's folder, with the session list beside them.
    /// </summary>
    public sealed class DataSaver
    {
        public string ServerName;
        public ServerType ServerType = ServerType.Server2K5;
        public ServerSession Session;
        public string SaveToDir;
        public string SnapshotFullName = string.Empty;
        public int TraceLogVersion;
        public int Lcid = 1033;
        public string PathToLog = string.Empty;
        public DateTime StartTime;
        public EditionType Edition = Globals.Edition;
        internal List<string> PreviousTypes = new List<string>();

        public DataSaver(string serverName, string saveToDir)
        {
            ServerName = serverName;
            SaveToDir = saveToDir;
        }

        private string BaseName { get { return SnapshotFullName.Substring(0, SnapshotFullName.Length - Globals.DumpFileExt().Length); } }
        public string HistoryFullName { get { return BaseName + ".hst"; } }
        public string TraceLogFullName { get { return BaseName + ".trc"; } }
        public string ErrorFullName { get { return BaseName + ".err"; } }
        public string DmlFullName { get { return BaseName + ".dml"; } }

        /// <summary>Begins a session now: its snapshot is named by its start time.</summary>
        public void StartSession()
        {
            Funcs.CreateDirectory(SaveToDir);
            StartTime = DateTime.UtcNow;
            string name = AD_Utils.ConstructFileName(StartTime) + Globals.DumpFileExt();
            SnapshotFullName = Path.Combine(SaveToDir, name);
            Session = new ServerSession();
            Session.StartTime = StartTime;
            Session.Snapshot = name;
            Session.ServerTrace.Version = TraceLogVersion;
        }

        /// <summary>Writes the session into the server's session list; an error session keeps its error text (it has no snapshot).</summary>
        public void SaveSession(bool isError)
        {
            Session.ServerTrace.Version = TraceLogVersion;
            Session.Error = isError ? GetErrorText() : string.Empty;
            ServerSessionFunctions.SaveServerSession(SaveToDir, Session);
        }

        /// <summary>The errors written while the session ran; empty when there were none.</summary>
        public string GetErrorText()
        {
            try
            {
                return string.IsNullOrEmpty(SnapshotFullName) || !File.Exists(ErrorFullName) ? string.Empty : File.ReadAllText(ErrorFullName).Trim();
            }
            catch (IOException)
            {
                return string.Empty;
            }
        }
    }
}
