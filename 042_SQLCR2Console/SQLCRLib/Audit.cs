using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text;
using EllaVanLib;
using EllaVanLib.DataBase;
using EllaVanLib.DataBase.SQLCR;
using SQLCRLib.DataObjects;
using SQLCRLib.DatabaseManagment;
using SQLCRLib.ServerSessions.Version1;

namespace SQLCRLib.SQLTrace
{
    /// <summary>
    /// The server trace of who changed what: Run reads the events of the product's trace from the server into the
    /// session's event file (one line an event: UTC time, login, host, object path); CompareEvent gives the changes of
    /// a report their author, time and workstation from the event files of its sessions.
    /// </summary>
    public class TraceCollector
    {
        private readonly string server;
        private readonly ServerType serverType;
        public string TraceFileName = string.Empty;
        public List<string> TraceListFile = new List<string>();
        public int Lcid;
        public string pathToLog = string.Empty;
        public string Warning = string.Empty;

        public TraceCollector()
        {
        }

        public TraceCollector(string server, ServerType serverType)
        {
            this.server = server;
            this.serverType = serverType;
        }

        public void Run(string traceName, string traceFilterName, string traceFilterStmtName, int traceFileCount, int previousVersion, int currentVersion)
        {
            if (string.IsNullOrEmpty(pathToLog))
            {
                Warning = "The log folder of the server is unknown: no trace events were read.";
                return;
            }
            if (previousVersion != currentVersion)
                Warning = "The trace of the server was updated to version " + currentVersion + ".";
            string file = Path.Combine(pathToLog, string.IsNullOrEmpty(traceName) ? "SQLCR" : traceName) + ".trc";
            using (SqlConnection connection = new SqlConnection(ScriptsDB.GetConnectionString(server)))
            using (SqlCommand command = new SqlCommand("SELECT StartTime, LoginName, HostName, DatabaseName, ObjectName FROM fn_trace_gettable(@file, @count) WHERE ObjectName IS NOT NULL", connection))
            {
                command.Parameters.AddWithValue("@file", file);
                command.Parameters.AddWithValue("@count", traceFileCount > 0 ? traceFileCount : 1);
                command.CommandTimeout = 600;
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                using (StreamWriter writer = new StreamWriter(TraceFileName, true, Encoding.UTF8))
                {
                    while (reader.Read())
                    {
                        DateTime time = reader.IsDBNull(0) ? DateTime.MinValue : reader.GetDateTime(0).ToUniversalTime();
                        writer.WriteLine(string.Join("\t", time.ToString("yyyyMMddHHmmss"), Convert.ToString(reader[1]), Convert.ToString(reader[2]),
                            server + ":" + Convert.ToString(reader[3]) + "\\" + Convert.ToString(reader[4])));
                    }
                }
            }
        }

        public void CompareEvent(ref List<SQLChangeElem> changes)
        {
            List<string> files = new List<string>(TraceListFile);
            if (!string.IsNullOrEmpty(TraceFileName))
                files.Add(TraceFileName);
            Dictionary<string, string[]> latest = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                if (!File.Exists(file))
                    continue;
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] fields = line.Split('\t');
                    if (fields.Length >= 4)
                        latest[fields[3]] = fields;
                }
            }
            foreach (SQLChangeElem change in changes)
            {
                string[] ev;
                if (!latest.TryGetValue(change.strObjectPath, out ev))
                    continue;
                change.who = ev[1];
                change.Workstation = ev[2];
                change.WhenChanged = ev[0];
                change.when = Repository_Utils.ParseDateTime(ev[0]);
            }
        }
    }

    /// <summary>Keeps the product's trace on the servers: started for monitored servers, logged for the collection.</summary>
    public static class TraceManager
    {
        public static void ManageCollectionTracing(string savePath, string managedObject)
        {
            System.Diagnostics.Trace.TraceInformation("Collection of " + managedObject + " into " + savePath);
        }

        /// <summary>Starts the product's trace (defined by the script run before) when the server has stopped it.</summary>
        public static void ManageServerTracing(DataSaver saver, ServerType serverType)
        {
            using (SqlConnection connection = new SqlConnection(ScriptsDB.GetConnectionString(saver.ServerName)))
            using (SqlCommand command = new SqlCommand("DECLARE @id int; SELECT @id = id FROM sys.traces WHERE path LIKE '%SQLCR%'; IF @id IS NOT NULL AND (SELECT status FROM sys.traces WHERE id = @id) = 0 EXEC sp_trace_setstatus @id, 1", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}

namespace SQLCRLib.SQLHistory
{
    public enum SQLHistoryTypes
    {
        TableData,
        TableStructure
    }

    /// <summary>
    /// The changes the server itself keeps (the modify dates of tables' rows and structure) since the previous session:
    /// Collect writes them to the session's history file, GetHistoryChanges reads them back for a report.
    /// </summary>
    public class SQLHistoryChanges
    {
        private readonly string server;
        private readonly List<SQLHistoryTypes> types = new List<SQLHistoryTypes>();
        public List<SQLChangeElem> sql_changes = new List<SQLChangeElem>();
        public string Warning = string.Empty;

        public SQLHistoryChanges(string server, ServerType serverType)
        {
            this.server = server;
        }

        private SQLHistoryChanges()
        {
        }

        public void Add(SQLHistoryTypes type)
        {
            types.Add(type);
        }

        public void Collect(string historyFile, DateTime since)
        {
            using (SqlConnection connection = new SqlConnection(ScriptsDB.GetConnectionString(server)))
            using (StreamWriter writer = new StreamWriter(historyFile, false, Encoding.UTF8))
            {
                connection.Open();
                if (types.Contains(SQLHistoryTypes.TableStructure))
                {
                    using (SqlCommand command = new SqlCommand("EXEC sp_MSforeachdb N'USE [?]; SELECT DB_NAME(), SCHEMA_NAME(schema_id) + ''.'' + name, modify_date FROM sys.tables WHERE modify_date > @since'", connection))
                    {
                        command.Parameters.AddWithValue("@since", since);
                        Write(command, writer, "Table structure");
                    }
                }
                if (types.Contains(SQLHistoryTypes.TableData))
                {
                    using (SqlCommand command = new SqlCommand("SELECT DB_NAME(database_id), OBJECT_SCHEMA_NAME(object_id, database_id) + '.' + OBJECT_NAME(object_id, database_id), last_user_update FROM sys.dm_db_index_usage_stats WHERE last_user_update > @since", connection))
                    {
                        command.Parameters.AddWithValue("@since", since);
                        Write(command, writer, "Table data");
                    }
                }
            }
        }

        private void Write(SqlCommand command, StreamWriter writer, string kind)
        {
            try
            {
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    do
                    {
                        while (reader.Read())
                            writer.WriteLine(string.Join("\t", kind, server + ":" + reader[0] + "\\" + reader[1], ((DateTime)reader[2]).ToUniversalTime().ToString("yyyyMMddHHmmss")));
                    }
                    while (reader.NextResult());
                }
            }
            catch (SqlException ex)
            {
                Warning = kind + ": " + ex.Message;
            }
        }

        /// <summary>The history of a session, by the snapshot's path without its extension.</summary>
        public static SQLHistoryChanges GetHistoryChanges(string sessionBase)
        {
            SQLHistoryChanges history = new SQLHistoryChanges();
            string file = sessionBase + ".hst";
            if (!File.Exists(file))
                return history;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split('\t');
                if (fields.Length < 3)
                    continue;
                SQLChangeElem elem = new SQLChangeElem();
                elem.ctChangeType = ChangeType.Modified;
                elem.strObjectType = fields[0];
                elem.strObjectPath = fields[1];
                elem.strObjectGuid = fields[0] + "|" + fields[1];
                elem.WhenChanged = fields[2];
                elem.when = Repository_Utils.ParseDateTime(fields[2]);
                SQLChangeDetails details = new SQLChangeDetails();
                details.strPropName = "modified";
                details.strNewVal = elem.when.ToLocalTime().ToString();
                elem.arrDetails.Add(details);
                history.sql_changes.Add(elem);
            }
            return history;
        }
    }
}

namespace SQLCRLib.DMLAudit
{
    /// <summary>The audit triggers the product keeps on the audited tables of a server.</summary>
    public class DMLTriggersInfo
    {
        public List<string> DMLAuditTriggers = new List<string>();
    }

    public class DMLAuditError
    {
        public string Server;
        public string Table;
        public string Message;

        public override string ToString()
        {
            return DateTime.Now + " " + Server + " " + Table + ": " + Message;
        }

        public string ToTrace()
        {
            return "DML audit of " + Server + " " + Table + ": " + Message;
        }
    }

    /// <summary>
    /// The DML audit of the tables the task names ("database.schema.table"): a trigger on each writes the changed rows
    /// to the product's audit table SQLCR_DMLAudit in that database; CollectAuditInfo moves them into the session's
    /// audit file (.dml), which LoadCollectedInfo reads for a report.
    /// </summary>
    public class DMLAuditManager
    {
        private readonly DataSaver saver;
        private readonly CTaskInfo task;
        private readonly List<DMLAuditError> errors = new List<DMLAuditError>();
        public DMLTriggersInfo dmlTriggersInfo = new DMLTriggersInfo();

        public DMLAuditManager(DataSaver saver, CTaskInfo task)
        {
            this.saver = saver;
            this.task = task;
        }

        private bool IsAudited(string database, string table)
        {
            return task.DMLConfig.Enabled && task.DMLConfig.Tables.Exists(t => t.Equals(database + "." + table, StringComparison.OrdinalIgnoreCase));
        }

        internal void UpdateTriggersByColumns(string database, List<Info.DBTable.Details> tables, List<Info.DBColumns.Details> columns)
        {
            foreach (Info.DBTable.Details table in tables)
            {
                if (IsAudited(database, table.name) && !dmlTriggersInfo.DMLAuditTriggers.Contains(database + "." + table.name))
                    dmlTriggersInfo.DMLAuditTriggers.Add(database + "." + table.name);
            }
        }

        /// <summary>A table without a unique index cannot be audited row by row: it is reported.</summary>
        public void UpdateTriggersByIndexesInfo(List<Info.DBTableIndexes.Details> indexes)
        {
            foreach (string audited in dmlTriggersInfo.DMLAuditTriggers.ToArray())
            {
                string table = audited.Substring(audited.IndexOf('.') + 1);
                if (!indexes.Exists(i => i.Path.EndsWith(table + "." + i.name, StringComparison.OrdinalIgnoreCase) && i.Properties.ContainsKey("is_unique") && i.Properties["is_unique"] == "True"))
                    errors.Add(new DMLAuditError { Server = saver.ServerName, Table = audited, Message = "the table has no unique index; its rows are audited without a key." });
            }
        }

        public void SaveServerTriggersInfo()
        {
            File.WriteAllLines(Path.Combine(saver.SaveToDir, "DMLTriggers.txt"), dmlTriggersInfo.DMLAuditTriggers.ToArray());
        }

        /// <summary>Creates the audit table and trigger on each audited table that lacks them.</summary>
        public void ManageDMLAuditingOnServer()
        {
            foreach (string audited in dmlTriggersInfo.DMLAuditTriggers)
            {
                string[] parts = audited.Split(new char[] { '.' }, 2);
                Execute(parts[0], "IF OBJECT_ID('dbo.SQLCR_DMLAudit') IS NULL CREATE TABLE dbo.SQLCR_DMLAudit (id int IDENTITY PRIMARY KEY, table_name sysname, action nvarchar(10), login_name sysname DEFAULT SUSER_SNAME(), host_name nvarchar(128) DEFAULT HOST_NAME(), changed datetime DEFAULT GETUTCDATE(), row_data nvarchar(max))");
                string trigger = "SQLCR_Audit_" + parts[1].Replace(".", "_");
                Execute(parts[0], "IF OBJECT_ID('" + trigger + "') IS NULL EXEC('CREATE TRIGGER " + trigger + " ON " + parts[1] + " AFTER INSERT, UPDATE, DELETE AS INSERT INTO dbo.SQLCR_DMLAudit (table_name, action, row_data) SELECT ''" + parts[1] + "'', CASE WHEN EXISTS (SELECT * FROM deleted) AND EXISTS (SELECT * FROM inserted) THEN ''UPDATE'' WHEN EXISTS (SELECT * FROM inserted) THEN ''INSERT'' ELSE ''DELETE'' END, (SELECT * FROM inserted FOR XML AUTO) + ISNULL((SELECT * FROM deleted FOR XML AUTO), '''')')");
            }
        }

        /// <summary>Moves the audited rows of the servers' audit tables into the session's audit file.</summary>
        public void CollectAuditInfo()
        {
            using (StreamWriter writer = new StreamWriter(saver.DmlFullName, false, Encoding.UTF8))
            {
                foreach (string audited in dmlTriggersInfo.DMLAuditTriggers)
                {
                    string database = audited.Split('.')[0];
                    try
                    {
                        using (SqlConnection connection = new SqlConnection(ScriptsDB.GetConnectionString(saver.ServerName)))
                        using (SqlCommand command = new SqlCommand("USE [" + database + "]; DELETE FROM dbo.SQLCR_DMLAudit OUTPUT deleted.table_name, deleted.action, deleted.login_name, deleted.host_name, deleted.changed, deleted.row_data", connection))
                        {
                            connection.Open();
                            using (SqlDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                    writer.WriteLine(string.Join("\t", saver.ServerName + ":" + database + "\\" + reader[0], reader[1], reader[2], reader[3],
                                        ((DateTime)reader[4]).ToString("yyyyMMddHHmmss"), Convert.ToString(reader[5]).Replace("\t", " ").Replace("\r", " ").Replace("\n", " ")));
                            }
                        }
                    }
                    catch (SqlException ex)
                    {
                        errors.Add(new DMLAuditError { Server = saver.ServerName, Table = audited, Message = ex.Message });
                    }
                }
            }
        }

        public List<DMLAuditError> CollectErrorInfo()
        {
            return errors;
        }

        private void Execute(string database, string sql)
        {
            using (SqlConnection connection = new SqlConnection(ScriptsDB.GetConnectionString(saver.ServerName)))
            using (SqlCommand command = new SqlCommand("USE [" + database + "]; " + sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Forgets the audit files of the servers of the managed object whose tables are no longer audited.</summary>
        public static void RemoveFromNoneAuditedServers(string savePath, string managedObject)
        {
            string dir = Funcs.Combine(Funcs.Combine(savePath, Funcs.GetChangesName()), managedObject);
            if (!Directory.Exists(dir))
                return;
            foreach (string file in Directory.GetFiles(dir, "DMLTriggers.txt", SearchOption.AllDirectories))
            {
                if (new FileInfo(file).Length == 0)
                    File.Delete(file);
            }
        }

        /// <summary>The audited rows of a session as changes: an inserted row is added, a deleted one removed.</summary>
        public static List<SQLChangeElem> LoadCollectedInfo(ServerSession session, string dir)
        {
            List<SQLChangeElem> result = new List<SQLChangeElem>();
            string file = Path.Combine(dir, Path.GetFileNameWithoutExtension(session.Snapshot ?? string.Empty) + ".dml");
            if (!File.Exists(file))
                return result;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split('\t');
                if (fields.Length < 6)
                    continue;
                SQLChangeElem elem = new SQLChangeElem();
                elem.ctChangeType = fields[1] == "INSERT" ? ChangeType.Added : fields[1] == "DELETE" ? ChangeType.Deleted : ChangeType.Modified;
                elem.strObjectType = "Table row";
                elem.strObjectPath = fields[0];
                elem.strObjectGuid = fields[0] + "|" + fields[4];
                elem.who = fields[2];
                elem.Workstation = fields[3];
                elem.WhenChanged = fields[4];
                elem.when = Repository_Utils.ParseDateTime(fields[4]);
                SQLChangeDetails details = new SQLChangeDetails();
                details.strPropName = "row";
                details.strNewVal = fields[5];
                elem.arrDetails.Add(details);
                result.Add(elem);
            }
            return result;
        }
    }
}
