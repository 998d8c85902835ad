using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using SQLCRLib.RegistryManagment;
using SQLCRLib.ServerSessions;

namespace SQLCRLib
{
    public static class Globals
    {
        public static bool m_bFullVersion;
        public static EditionType Edition = EditionType.Standard;
        public static readonly DataKeeper DataKeeper = new DataKeeper();
        public static readonly RegistryConfiguration RegistryConfiguration = new RegistryConfiguration();

        /// <summary>The extension of a snapshot file.</summary>
        public static string DumpFileExt()
        {
            return ".sqd";
        }
    }

    public static class Funcs
    {
        public static FileVersionInfo GetVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>The managed object a snapshot belongs to: [save path]\[changes]\[managed object]\[server]\[snapshot].</summary>
        public static string GetMONameByDump(string dump)
        {
            if (string.IsNullOrEmpty(dump))
                return string.Empty;
            string serverDir = Path.GetDirectoryName(dump);
            return string.IsNullOrEmpty(serverDir) ? string.Empty : Path.GetFileName(Path.GetDirectoryName(serverDir)) ?? string.Empty;
        }

        public static void CreateDirectory(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        public static string Combine(string path1, string path2)
        {
            return Path.Combine(path1 ?? string.Empty, path2 ?? string.Empty);
        }

        /// <summary>The folder of the snapshots under the save path.</summary>
        public static string GetChangesName()
        {
            return "SQLChanges";
        }
    }

    /// <summary>The snapshot writers of the servers of a run, by server name.</summary>
    public sealed class DataKeeper
    {
        private readonly SortedDictionary<string, DataSaver> savers = new SortedDictionary<string, DataSaver>(StringComparer.OrdinalIgnoreCase);

        public ICollection<string> Keys { get { return savers.Keys; } }
        public ICollection<DataSaver> Values { get { return savers.Values; } }
        public int Count { get { return savers.Count; } }

        public void AddRange(List<string> servers, string savePath, string managedObject)
        {
            foreach (string server in servers)
                GetOrCreateDataServerByServer(server, savePath, managedObject);
        }

        public DataSaver GetOrCreateDataServerByServer(string server, string savePath, string managedObject)
        {
            DataSaver saver;
            if (!savers.TryGetValue(server, out saver))
            {
                saver = new DataSaver(server, ServerSessionFunctions.GetServerSessionDir(savePath, managedObject, server, Globals.Edition));
                savers[server] = saver;
            }
            return saver;
        }

        /// <summary>Makes the folder of each server and drops the servers whose name is empty.</summary>
        public void CheckServersOnSessions()
        {
            foreach (string server in new List<string>(savers.Keys))
            {
                if (server.Trim().Length == 0)
                    savers.Remove(server);
                else
                    Funcs.CreateDirectory(savers[server].SaveToDir);
            }
        }

        /// <summary>
        /// Object types that the previous session of a server did not collect (its snapshot has none of them): their
        /// first appearance is no change, so the report omits them once.
        /// </summary>
        public void FillNewTypesToFirstOmit()
        {
            foreach (DataSaver saver in savers.Values)
                saver.PreviousTypes = SqlSnapshotFunction.GetDumpTypes(saver.SaveToDir);
        }

        public void CleanNewTypesToFirstOmit()
        {
            foreach (DataSaver saver in savers.Values)
            {
                if (saver.Session != null)
                    saver.Session.NewTypesToFirstOmit.Clear();
            }
        }

        /// <summary>Deletes the snapshot files of a server that none of its sessions names.</summary>
        public void ManageDumpFiles()
        {
            foreach (DataSaver saver in savers.Values)
                ServerSessionFunctions.DeleteUnusedDumps(saver.SaveToDir);
        }

        public void SaveAll()
        {
            foreach (DataSaver saver in savers.Values)
            {
                if (saver.Session != null)
                    saver.SaveSession(!string.IsNullOrEmpty(saver.GetErrorText()));
            }
        }
    }
}

namespace SQLCRLib.RegistryManagment
{
    using System.Collections.Generic;

    /// <summary>The product's settings kept beside the task: whether the server trace (LSS) is set up, servers not audited.</summary>
    public sealed class RegistryConfiguration
    {
        public bool LSSEnabled = true;
        public List<string> OmitTraceServers = new List<string>();
    }
}
