using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EllaVanLib;
using RepositoryLib;

namespace EventManager
{
    /// <summary>
    /// Writes the records of archived event-log files (.adevt: the XML of a list of <see cref="NewEventLogRecord"/>)
    /// to the Events table of the ELM database (elm_db.sql), and removes the records older than the retention.
    /// </summary>
    class ElmDataBaseImporter
    {
        private const int DeadLockError = 1205;
        private readonly List<string> logPaths = new List<string>();

        public int BatchSize;
        public int BulkCopyTimeout;
        public int DeadLockErrorCount;
        public int StoreRecDays;
        public int StoreRecBlockSize;
        public bool DeleteOldRecs;
        public bool WriteDescriptions;
        public int TotalRecordsImported;

        public void AddLogPaths(List<string> paths)
        {
            logPaths.AddRange(paths);
        }

        /// <summary>Imports each file; logNames[i] names the event log of the i-th file.</summary>
        public void Run(SqlConnection connection, List<string> logNames)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();
            try
            {
                for (int i = 0; i < logPaths.Count; i++)
                {
                    List<NewEventLogRecord> records = XmlUtility.XmlStr2Obj<List<NewEventLogRecord>>(XmlUtility.ReadFromFile(logPaths[i]));
                    string logName = i < logNames.Count ? logNames[i] : null;
                    BulkCopy(connection, ToTable(records, logName));
                    TotalRecordsImported += records.Count;
                }
                if (DeleteOldRecs && StoreRecDays > 0)
                    DeleteOldRecords(connection);
            }
            finally
            {
                connection.Close();
            }
        }

        private DataTable ToTable(List<NewEventLogRecord> records, string logName)
        {
            DataTable table = new DataTable("Events");
            table.Columns.Add("Computer", typeof(string));
            table.Columns.Add("EventLog", typeof(string));
            table.Columns.Add("RecordNumber", typeof(long));
            table.Columns.Add("TimeGenerated", typeof(DateTime));
            table.Columns.Add("EventID", typeof(int));
            table.Columns.Add("EventType", typeof(int));
            table.Columns.Add("Category", typeof(int));
            table.Columns.Add("Source", typeof(string));
            table.Columns.Add("UserName", typeof(string));
            table.Columns.Add("Description", typeof(string));
            foreach (NewEventLogRecord r in records)
            {
                table.Rows.Add(r.Computer, string.IsNullOrEmpty(logName) ? r.EventLog : logName, (long)r.RecordNumber, r.TimeGenerated,
                    r.EventID, (int)r.EventType, r.Category, r.Source, r.User, WriteDescriptions ? r.Description : null);
            }
            return table;
        }

        private void BulkCopy(SqlConnection connection, DataTable table)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using (SqlBulkCopy copy = new SqlBulkCopy(connection))
                    {
                        copy.DestinationTableName = "Events";
                        copy.BatchSize = BatchSize;
                        copy.BulkCopyTimeout = BulkCopyTimeout;
                        foreach (DataColumn column in table.Columns)
                            copy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                        copy.WriteToServer(table);
                    }
                    return;
                }
                catch (SqlException ex)
                {
                    if (ex.Number != DeadLockError || attempt + 1 >= DeadLockErrorCount)
                        throw;
                }
            }
        }

        private void DeleteOldRecords(SqlConnection connection)
        {
            using (SqlCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = "DELETE TOP (@block) FROM [dbo].[Events] WHERE [TimeGenerated] < @date";
                cmd.Parameters.AddWithValue("@block", StoreRecBlockSize);
                cmd.Parameters.AddWithValue("@date", DateTime.UtcNow.AddDays(-StoreRecDays));
                cmd.CommandTimeout = BulkCopyTimeout;
                while (cmd.ExecuteNonQuery() > 0)
                {
                }
            }
        }
    }
}
