using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using EllaVanLib;
using SQLCRLib.DMLAudit;
using SQLCRLib.DataObjects;
using SQLCRLib.SQLSnapshot;
using SQLCRLib.DatabaseManagment;

namespace SQLCRLib.DatabaseManagment
{
    /// <summary>The connection string of a monitored server: Windows logon, or SQL logon "[server]|[user]|[password]".</summary>
    public static class ScriptsDB
    {
        public static string GetConnectionString(string server)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            string[] parts = server.Split('|');
            builder.DataSource = parts[0];
            builder.InitialCatalog = "master";
            builder.ConnectTimeout = 15;
            if (parts.Length >= 3)
            {
                builder.UserID = parts[1];
                builder.Password = AD_Utils.DecodeString(parts[2]);
            }
            else
                builder.IntegratedSecurity = true;
            return builder.ConnectionString;
        }
    }
}

namespace SQLCRLib
{
    /// <summary>
    /// The metadata of a SQL server, read from its catalogue views: the connection and version, and one nested collector a
    /// kind of object, whose Details become the snapshot's lines.
    /// </summary>
    public class Info
    {
        private readonly DataSaver saver;
        private SqlConnection connection;
        private int majorVersion;

        public Info(DataSaver saver)
        {
            this.saver = saver;
        }

        internal string ServerName { get { return saver.ServerName; } }

        internal SqlConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    connection = new SqlConnection(ScriptsDB.GetConnectionString(saver.ServerName));
                    connection.Open();
                }
                return connection;
            }
        }

        /// <summary>Connects and reads the server's version: 8 is SQL Server 2000, 9 and later 2005 and later.</summary>
        public void DetectServerVersion()
        {
            using (SqlCommand command = new SqlCommand("SELECT CAST(SERVERPROPERTY('ProductVersion') AS nvarchar(128))", Connection))
            {
                string version = Convert.ToString(command.ExecuteScalar());
                int.TryParse(version.Split('.')[0], out majorVersion);
            }
            saver.ServerType = majorVersion == 8 ? ServerType.Server2K : ServerType.Server2K5;
        }

        /// <summary>A server older than SQL Server 2000 (or one whose version could not be read) is not supported.</summary>
        public bool IsServerVersionProblem()
        {
            return majorVersion < 8;
        }

        public void Close()
        {
            if (connection != null)
                connection.Dispose();
            connection = null;
        }

        /// <summary>One object read from the server: its guid (place in the tree), type, path and properties.</summary>
        public abstract class DumpDetails
        {
            public string name = string.Empty;
            public bool isInvalid;
            public string Guid = string.Empty;
            public string Type = string.Empty;
            public string Path = string.Empty;
            public SortedDictionary<string, string> Properties = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public string ToDumpLine()
            {
                StringBuilder line = new StringBuilder(AD_Utils.EscapeString(Guid));
                line.Append(";ObjectType=").Append(AD_Utils.EscapeString(Type));
                line.Append(";ObjectPath=").Append(AD_Utils.EscapeString(Path));
                foreach (KeyValuePair<string, string> property in Properties)
                    line.Append(';').Append(AD_Utils.EscapeString(property.Key)).Append('=').Append(AD_Utils.EscapeString(property.Value));
                return line.Append(';').ToString();
            }
        }

        /// <summary>
        /// A collector of one kind of object: runs its query (in the database given, if any); each row is an object whose
        /// first column is its name (and "parent" its owner's name) and whose other columns are its properties.
        /// </summary>
        public abstract class Collector<T> where T : DumpDetails, new()
        {
            protected readonly Info info;
            protected readonly string database;
            private readonly string type;
            private readonly string query;
            public bool isInvalid;
            public string invalid = string.Empty;

            protected Collector(Info info, string database, string type, string query)
            {
                this.info = info;
                this.database = database;
                this.type = type;
                this.query = query;
            }

            public List<T> GetDetails()
            {
                List<T> result = new List<T>();
                try
                {
                    string text = database == null ? query : "USE [" + database.Replace("]", "]]") + "]; " + query;
                    using (SqlCommand command = new SqlCommand(text, info.Connection))
                    {
                        command.CommandTimeout = 600;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                                result.Add(Read(reader));
                        }
                    }
                }
                catch (Exception ex)
                {
                    isInvalid = true;
                    invalid = DateTime.Now + " " + info.ServerName + " " + type + ": " + ex.Message;
                }
                return result;
            }

            private T Read(IDataRecord record)
            {
                T item = new T();
                item.Type = type;
                item.name = Convert.ToString(record[0]);
                string parent = string.Empty;
                for (int i = 1; i < record.FieldCount; i++)
                {
                    string value = record.IsDBNull(i) ? string.Empty : record.GetValue(i) is DateTime ? ((DateTime)record.GetValue(i)).ToUniversalTime().ToString("yyyyMMddHHmmss") : Convert.ToString(record.GetValue(i));
                    if (record.GetName(i) == "parent")
                        parent = value;
                    else
                        item.Properties[record.GetName(i)] = value;
                }
                string owner = database == null ? info.ServerName : info.ServerName + "\\[Database]" + database;
                if (parent.Length > 0)
                    owner += "\\" + parent;
                item.Guid = owner + "\\[" + type + "]" + item.name;
                string path = database == null ? string.Empty : database + "\\";
                item.Path = info.ServerName + ":" + path + (parent.Length > 0 ? parent + "." : string.Empty) + item.name;
                return item;
            }
        }

        public class ServerInstance : Collector<ServerInstance.Details>
        {
            public ServerInstance(Info info) : base(info, null, "Server", "SELECT @@SERVERNAME AS name, CAST(SERVERPROPERTY('ProductVersion') AS nvarchar(128)) AS version, CAST(SERVERPROPERTY('Edition') AS nvarchar(128)) AS edition, CAST(SERVERPROPERTY('Collation') AS nvarchar(128)) AS collation") { }
            public class Details : DumpDetails { }
        }

        public class Database : Collector<Database.Details>
        {
            public Database(Info info) : base(info, null, "Database", "SELECT name, SUSER_SNAME(owner_sid) AS owner, collation_name, recovery_model_desc, state_desc, compatibility_level, create_date FROM sys.databases WHERE state = 0") { }
            public class Details : DumpDetails { }
        }

        public class Login : Collector<Login.Details>
        {
            public Login(Info info) : base(info, null, "Login", "SELECT name, type_desc, is_disabled, default_database_name, default_language_name, create_date, modify_date FROM sys.server_principals WHERE type IN ('S','U','G','C','K')") { }
            public class Details : DumpDetails { }
        }

        public class ServerRole : Collector<ServerRole.Details>
        {
            public ServerRole(Info info) : base(info, null, "Server role", "SELECT r.name, STUFF((SELECT ', ' + m.name FROM sys.server_role_members rm JOIN sys.server_principals m ON m.principal_id = rm.member_principal_id WHERE rm.role_principal_id = r.principal_id ORDER BY m.name FOR XML PATH('')), 1, 2, '') AS members FROM sys.server_principals r WHERE r.type = 'R'") { }
            public class Details : DumpDetails { }
        }

        public class Credential : Collector<Credential.Details>
        {
            public Credential(Info info) : base(info, null, "Credential", "SELECT name, credential_identity, create_date, modify_date FROM sys.credentials") { }
            public class Details : DumpDetails { }
        }

        public class SQLAgentJobs : Collector<SQLAgentJobs.Details>
        {
            public SQLAgentJobs(Info info) : base(info, null, "Job", "SELECT name, enabled, description, SUSER_SNAME(owner_sid) AS owner, date_modified AS modify_date FROM msdb.dbo.sysjobs") { }
            public class Details : DumpDetails { }
        }

        public class SQLAgentJobSteps : Collector<SQLAgentJobSteps.Details>
        {
            public SQLAgentJobSteps(Info info) : base(info, null, "Job step", "SELECT s.step_name AS name, j.name AS parent, s.step_id, s.subsystem, s.command, s.database_name FROM msdb.dbo.sysjobsteps s JOIN msdb.dbo.sysjobs j ON j.job_id = s.job_id") { }
            public class Details : DumpDetails { }
        }

        public class SQLAgentJobsSchedules : Collector<SQLAgentJobsSchedules.Details>
        {
            public SQLAgentJobsSchedules(Info info) : base(info, null, "Job schedule", "SELECT s.name, j.name AS parent, s.enabled, s.freq_type, s.freq_interval, s.active_start_time FROM msdb.dbo.sysschedules s JOIN msdb.dbo.sysjobschedules js ON js.schedule_id = s.schedule_id JOIN msdb.dbo.sysjobs j ON j.job_id = js.job_id") { }
            public class Details : DumpDetails { }
        }

        public class DBUser : Collector<DBUser.Details>
        {
            public DBUser(Info info, string db) : base(info, db, "User", "SELECT name, type_desc, default_schema_name, SUSER_SNAME(sid) AS login_name, create_date, modify_date FROM sys.database_principals WHERE type IN ('S','U','G','C','K')") { }
            public class Details : DumpDetails { }
        }

        public class DBDbRole : Collector<DBDbRole.Details>
        {
            public DBDbRole(Info info, string db) : base(info, db, "Database role", "SELECT r.name, STUFF((SELECT ', ' + m.name FROM sys.database_role_members rm JOIN sys.database_principals m ON m.principal_id = rm.member_principal_id WHERE rm.role_principal_id = r.principal_id ORDER BY m.name FOR XML PATH('')), 1, 2, '') AS members FROM sys.database_principals r WHERE r.type = 'R'") { }
            public class Details : DumpDetails { }
        }

        public class DBAppRole : Collector<DBAppRole.Details>
        {
            public DBAppRole(Info info, string db) : base(info, db, "Application role", "SELECT name, default_schema_name, create_date, modify_date FROM sys.database_principals WHERE type = 'A'") { }
            public class Details : DumpDetails { }
        }

        public class DBSchema : Collector<DBSchema.Details>
        {
            public DBSchema(Info info, string db) : base(info, db, "Schema", "SELECT s.name, p.name AS owner FROM sys.schemas s JOIN sys.database_principals p ON p.principal_id = s.principal_id") { }
            public class Details : DumpDetails { }
        }

        public class DBTable : Collector<DBTable.Details>
        {
            public DBTable(Info info, string db) : base(info, db, "Table", "SELECT SCHEMA_NAME(schema_id) + '.' + name AS name, create_date, modify_date FROM sys.tables") { }
            public class Details : DumpDetails { }
        }

        public class DBView : Collector<DBView.Details>
        {
            public DBView(Info info, string db) : base(info, db, "View", "SELECT SCHEMA_NAME(v.schema_id) + '.' + v.name AS name, m.definition, v.create_date, v.modify_date FROM sys.views v LEFT JOIN sys.sql_modules m ON m.object_id = v.object_id") { }
            public class Details : DumpDetails { }
        }

        /// <summary>The columns of the tables; the DML audit manager learns the audited tables' columns from them.</summary>
        public class DBColumns : Collector<DBColumns.Details>
        {
            private readonly DMLAuditManager audit;
            private readonly SqlDumper dumper;

            public DBColumns(Info info, string db, DMLAuditManager audit, SqlDumper dumper)
                : base(info, db, "Column", "SELECT c.name, SCHEMA_NAME(t.schema_id) + '.' + t.name AS parent, TYPE_NAME(c.user_type_id) AS type, c.max_length, c.is_nullable, c.is_identity FROM sys.columns c JOIN sys.tables t ON t.object_id = c.object_id")
            {
                this.audit = audit;
                this.dumper = dumper;
            }

            public void GetDetails(List<DBTable.Details> tables)
            {
                List<Details> columns = GetDetails();
                audit.UpdateTriggersByColumns(database, tables, columns);
                dumper.SaveDump(columns);
            }

            public class Details : DumpDetails { }
        }

        public class DBStoredProcedure : Collector<DBStoredProcedure.Details>
        {
            public DBStoredProcedure(Info info, string db) : base(info, db, "Stored procedure", "SELECT SCHEMA_NAME(p.schema_id) + '.' + p.name AS name, m.definition, p.create_date, p.modify_date FROM sys.procedures p LEFT JOIN sys.sql_modules m ON m.object_id = p.object_id") { }
            public class Details : DumpDetails { }
        }

        public class DBViewColumn : Collector<DBViewColumn.Details>
        {
            public DBViewColumn(Info info, string db) : base(info, db, "View column", "SELECT c.name, SCHEMA_NAME(v.schema_id) + '.' + v.name AS parent, TYPE_NAME(c.user_type_id) AS type, c.max_length, c.is_nullable FROM sys.columns c JOIN sys.views v ON v.object_id = c.object_id") { }
            public class Details : DumpDetails { }
        }

        public class DBViewIndex : Collector<DBViewIndex.Details>
        {
            public DBViewIndex(Info info, string db) : base(info, db, "View index", "SELECT i.name, SCHEMA_NAME(v.schema_id) + '.' + v.name AS parent, i.type_desc, i.is_unique FROM sys.indexes i JOIN sys.views v ON v.object_id = i.object_id WHERE i.name IS NOT NULL") { }
            public class Details : DumpDetails { }
        }

        public class DBViewIndexColumn : Collector<DBViewIndexColumn.Details>
        {
            public DBViewIndexColumn(Info info, string db) : base(info, db, "View index column", "SELECT c.name, SCHEMA_NAME(v.schema_id) + '.' + v.name + '.' + i.name AS parent, ic.key_ordinal, ic.is_descending_key FROM sys.index_columns ic JOIN sys.indexes i ON i.object_id = ic.object_id AND i.index_id = ic.index_id JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id JOIN sys.views v ON v.object_id = ic.object_id") { }
            public class Details : DumpDetails { }
        }

        public class DBTableIndexes : Collector<DBTableIndexes.Details>
        {
            public DBTableIndexes(Info info, string db) : base(info, db, "Index", "SELECT i.name, SCHEMA_NAME(t.schema_id) + '.' + t.name AS parent, i.type_desc, i.is_unique, i.is_primary_key, STUFF((SELECT ', ' + c.name FROM sys.index_columns ic JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id WHERE ic.object_id = i.object_id AND ic.index_id = i.index_id ORDER BY ic.key_ordinal FOR XML PATH('')), 1, 2, '') AS columns FROM sys.indexes i JOIN sys.tables t ON t.object_id = i.object_id WHERE i.name IS NOT NULL") { }
            public class Details : DumpDetails { }
        }

        public class DBTableConstraints : Collector<DBTableConstraints.Details>
        {
            public DBTableConstraints(Info info, string db) : base(info, db, "Constraint", "SELECT o.name, SCHEMA_NAME(t.schema_id) + '.' + t.name AS parent, o.type_desc, COALESCE(cc.definition, dc.definition) AS definition FROM sys.objects o JOIN sys.tables t ON t.object_id = o.parent_object_id LEFT JOIN sys.check_constraints cc ON cc.object_id = o.object_id LEFT JOIN sys.default_constraints dc ON dc.object_id = o.object_id WHERE o.type IN ('C','D','UQ')") { }
            public class Details : DumpDetails { }
        }

        public class DBTableKeys : Collector<DBTableKeys.Details>
        {
            public DBTableKeys(Info info, string db) : base(info, db, "Key", "SELECT k.name, SCHEMA_NAME(t.schema_id) + '.' + t.name AS parent, k.type_desc, NULL AS referenced_table FROM sys.key_constraints k JOIN sys.tables t ON t.object_id = k.parent_object_id UNION ALL SELECT fk.name, SCHEMA_NAME(t.schema_id) + '.' + t.name, fk.type_desc, OBJECT_NAME(fk.referenced_object_id) FROM sys.foreign_keys fk JOIN sys.tables t ON t.object_id = fk.parent_object_id") { }
            public class Details : DumpDetails { }
        }

        public class DBTableTriggers : Collector<DBTableTriggers.Details>
        {
            public DBTableTriggers(Info info, string db) : base(info, db, "Trigger", "SELECT tr.name, SCHEMA_NAME(t.schema_id) + '.' + t.name AS parent, tr.is_disabled, m.definition, tr.modify_date FROM sys.triggers tr JOIN sys.tables t ON t.object_id = tr.parent_id LEFT JOIN sys.sql_modules m ON m.object_id = tr.object_id") { }
            public class Details : DumpDetails { }
        }

        public class DBFuctions : Collector<DBFuctions.Details>
        {
            public DBFuctions(Info info, string db) : base(info, db, "Function", "SELECT SCHEMA_NAME(o.schema_id) + '.' + o.name AS name, o.type_desc, m.definition, o.create_date, o.modify_date FROM sys.objects o LEFT JOIN sys.sql_modules m ON m.object_id = o.object_id WHERE o.type IN ('FN','IF','TF','FS','FT')") { }
            public class Details : DumpDetails { }
        }
    }
}
