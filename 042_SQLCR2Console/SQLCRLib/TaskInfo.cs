using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using System.Text;
using System.Threading;
using EllaVanLib;
using SQLCRLib.ServerSessions.Version1;

namespace SQLCRLib.ServerSessions.Version1
{
    /// <summary>The settings of a SQL change reporter task, read from its command line.</summary>
    [Serializable]
    public class CTaskInfo : ISMTPSettings
    {
        /// <summary>The error of the current run, reported at its end.</summary>
        public static string strError = string.Empty;

        public string strManagmentObjectName = string.Empty;
        public string LocalSavePath = string.Empty;
        public List<string> ServerList = new List<string>();
        public ArrayList lstAdminAddrs = new ArrayList();
        public bool bSaveHistory;
        public int iMonthsToSave = 12;
        public string strSmtpServer = string.Empty;
        public int nSmtpPort = 25;
        public string strSmtpFrom = string.Empty;
        public DMLConfiguration DMLConfig = new DMLConfiguration();
        public AdvancedConfiguration AdvancedConfig = new AdvancedConfiguration();
        private string smtpPass = string.Empty;

        public bool SmtpAuth { get; set; }
        public string SmtpUserName { get; set; } = string.Empty;
        public bool SmtpUseSSL { get; set; }
        public bool UseSSLImplicit { get; set; }
        public string SmtpPass { get { return smtpPass; } set { smtpPass = value ?? string.Empty; } }
        public string SmtpServer { get { return strSmtpServer; } }
        public int SmtpPort { get { return nSmtpPort; } }
        public string SmtpFrom { get { return strSmtpFrom; } }

        /// <summary>The settings of a task not configured yet: snapshots beside the program, no servers.</summary>
        public void DefaultLoad()
        {
            LocalSavePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Snapshots");
            ServerList = new List<string>();
            lstAdminAddrs = new ArrayList();
            strError = string.Empty;
        }

        /// <summary>A copy of the monitored servers.</summary>
        public List<string> GetServerList()
        {
            return new List<string>(ServerList);
        }

        /// <summary>Stops monitoring the servers given (those above the licensed count).</summary>
        public void RemoveOddServers(List<string> servers)
        {
            ServerList.RemoveAll(s => servers.Contains(s));
        }
    }

    /// <summary>The DML audit of table rows: whether it runs and who gets its report.</summary>
    [Serializable]
    public class DMLConfiguration
    {
        public bool Enabled;
        public ArrayList AdminAddrs = new ArrayList();
        public List<string> Tables = new List<string>();
    }

    [Serializable]
    public class AdvancedConfiguration
    {
        public ReportResultType ReportResultType = ReportResultType.IN_BODY;
        public bool IsArchiveAttach;
    }
}

namespace SQLCRLib
{
    /// <summary>
    /// The command line of a SQL change reporter task: "-name=value" options separated by spaces, values URI-escaped,
    /// lists joined by ";". False at the first option that is not one of the task's or whose value is wrong.
    /// </summary>
    public static class CmdLineParser
    {
        /// <summary>The command line of a task, as ParseParams reads it.</summary>
        public static string GenerateCmdLine(CTaskInfo ti)
        {
            StringBuilder line = new StringBuilder();
            Add(line, "servers", string.Join(";", ti.ServerList.ToArray()));
            Add(line, "savepath", ti.LocalSavePath);
            Add(line, "mo", ti.strManagmentObjectName);
            Add(line, "admins", string.Join(";", (string[])ti.lstAdminAddrs.ToArray(typeof(string))));
            Add(line, "smtpserver", ti.strSmtpServer);
            Add(line, "smtpport", ti.nSmtpPort.ToString());
            Add(line, "smtpfrom", ti.strSmtpFrom);
            Add(line, "smtpauth", ti.SmtpAuth.ToString());
            Add(line, "smtpuser", ti.SmtpUserName);
            Add(line, "smtppass", ti.SmtpPass);
            Add(line, "ssl", ti.SmtpUseSSL.ToString());
            Add(line, "sslimplicit", ti.UseSSLImplicit.ToString());
            Add(line, "savehistory", ti.bSaveHistory.ToString());
            Add(line, "months", ti.iMonthsToSave.ToString());
            Add(line, "csv", (ti.AdvancedConfig.ReportResultType == ReportResultType.IN_BODY_AND_CSV).ToString());
            return line.ToString();
        }

        private static void Add(StringBuilder line, string name, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            if (line.Length > 0)
                line.Append(' ');
            line.Append('-').Append(name).Append('=').Append(Uri.EscapeDataString(value));
        }

        public static bool ParseParams(string strParams, ref CTaskInfo ti)
        {
            if (string.IsNullOrEmpty(strParams))
                return false;
            foreach (string param in strParams.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = param.IndexOf('=');
                if (param[0] != '-' || eq < 2)
                    return false;
                if (!SetParam(param.Substring(1, eq - 1).ToLowerInvariant(), Uri.UnescapeDataString(param.Substring(eq + 1)), ti))
                    return false;
            }
            return true;
        }

        private static List<string> Split(string value)
        {
            return new List<string>(value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private static bool SetParam(string name, string value, CTaskInfo ti)
        {
            bool flag;
            switch (name)
            {
                case "servers": ti.ServerList = Split(value); break;
                case "savepath": ti.LocalSavePath = value; break;
                case "mo": ti.strManagmentObjectName = value; break;
                case "admins": ti.lstAdminAddrs = new ArrayList(Split(value)); break;
                case "smtpserver": ti.strSmtpServer = value; break;
                case "smtpport": return int.TryParse(value, out ti.nSmtpPort);
                case "smtpfrom": ti.strSmtpFrom = value; break;
                case "smtpuser": ti.SmtpUserName = value; break;
                case "smtppass": ti.SmtpPass = value; break;
                case "smtpauth": if (!bool.TryParse(value, out flag)) return false; ti.SmtpAuth = flag; break;
                case "ssl": if (!bool.TryParse(value, out flag)) return false; ti.SmtpUseSSL = flag; break;
                case "sslimplicit": if (!bool.TryParse(value, out flag)) return false; ti.UseSSLImplicit = flag; break;
                case "savehistory": return bool.TryParse(value, out ti.bSaveHistory);
                case "months": return int.TryParse(value, out ti.iMonthsToSave);
                case "csv": return bool.TryParse(value, out flag) && SetCsv(ti, flag);
                case "zip": return bool.TryParse(value, out ti.AdvancedConfig.IsArchiveAttach);
                case "dml": return bool.TryParse(value, out ti.DMLConfig.Enabled);
                case "dmladmins": ti.DMLConfig.AdminAddrs = new ArrayList(Split(value)); break;
                case "dmltables": ti.DMLConfig.Tables = Split(value); break;
                default: return false;
            }
            return true;
        }

        private static bool SetCsv(CTaskInfo ti, bool csv)
        {
            ti.AdvancedConfig.ReportResultType = csv ? ReportResultType.IN_BODY_AND_CSV : ReportResultType.IN_BODY;
            return true;
        }
    }

    /// <summary>The lists of the sessions of a run that the console shows: done, empty and failed ones.</summary>
    public static class SQLCRSessions
    {
        private const string ListFile = "SQLCRSessions.log";

        public static void SaveSessions(List<DataSaver> savers)
        {
            foreach (DataSaver saver in savers)
                Append(Path.GetDirectoryName(saver.SaveToDir), saver.ServerName + "\t" + saver.StartTime.ToString("o") + "\t" + saver.Session.Snapshot + "\t" + saver.GetErrorText());
        }

        public static void SaveEmptySessions(List<string> sessionPaths)
        {
            foreach (string path in sessionPaths)
                Append(Path.GetDirectoryName(path), Path.GetFileName(path) + "\t" + DateTime.UtcNow.ToString("o") + "\t\tno servers");
        }

        public static void SaveErrorSessions(CTaskInfo ti, string error, bool fullVersion)
        {
            Append(Funcs.Combine(Funcs.Combine(ti.LocalSavePath, Funcs.GetChangesName()), ti.strManagmentObjectName), "\t" + DateTime.UtcNow.ToString("o") + "\t\t" + error);
        }

        private static void Append(string dir, string line)
        {
            Funcs.CreateDirectory(dir);
            File.AppendAllText(Path.Combine(dir, ListFile), line.Replace("\r", " ").Replace("\n", " ") + Environment.NewLine);
        }
    }

    /// <summary>Where the Change Reporter keeps the data of the managed objects (full version).</summary>
    public static class Repository
    {
        public static string GetConfigurationRepositary(bool fullVersion)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EllaVan", "Change Reporter", "SQLCR");
        }
    }

    /// <summary>Packs a report file into a zip archive.</summary>
    public static class Zipper
    {
        public static void ZipFile(string source, string archive, string entryName)
        {
            using (ZipArchive zip = System.IO.Compression.ZipFile.Open(archive, ZipArchiveMode.Create))
                zip.CreateEntryFromFile(source, entryName);
        }
    }

    /// <summary>Watches a background run: a run that outlives its time limit is ended.</summary>
    public sealed class Watcher
    {
        private static Watcher watcher;
        private readonly TimeSpan timeOut = new TimeSpan(10, 0, 0);
        private Thread thread;
        public bool IsStarted;

        private Watcher()
        {
        }

        public static Watcher GetWatcher()
        {
            if (watcher == null)
                watcher = new Watcher();
            return watcher;
        }

        public void Start()
        {
            if (IsStarted)
                return;
            IsStarted = true;
            DateTime started = DateTime.Now;
            thread = new Thread(() =>
            {
                while (IsStarted)
                {
                    if (DateTime.Now - started > timeOut)
                    {
                        Trace.TraceError("The run exceeded " + timeOut + " and is ended.");
                        Environment.Exit(1);
                    }
                    Thread.Sleep(1000);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            IsStarted = false;
        }
    }
}
