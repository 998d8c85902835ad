using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using sessioninterfaces.SRSConfigurationReporting.TemeoutManagement;

namespace sessioninterfaces.SRSConfigurationReporting
{
    /// <summary>
    /// Writes the parsed records of a configuration snapshot to the configuration-reporting tables of a database: the
    /// session of the snapshot, then its property values in one bulk copy.
    /// </summary>
    public class ConfRepGeneralWorkflow
    {
        private readonly string connectionString;
        private readonly string domain;
        private readonly IDatabaseTimeout timeout = new TimeoutRegistryReader();

        public ConfRepGeneralWorkflow(string connectionString, string domain)
        {
            this.connectionString = connectionString;
            this.domain = domain;
        }

        public void SaveSnapshotToDatabase(List<IConfRepPropertyValue> records)
        {
            if (records.Count == 0)
                return;
            DatabaseOperator database = DatabaseToolsFactory.GetDatabaseOperator(SQLProvider.sProvider, connectionString, timeout);
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DataTable values = new DataTable("ConfRepPropertyValues");
                foreach (string column in new[] { "SessionID", "ObjectGUID", "ObjectType", "PropertyName", "OriginalPropertyName", "Value", "BeforeValue" })
                    values.Columns.Add(column, column == "SessionID" ? typeof(int) : typeof(string));
                SQLBulkCopyManager bulkCopy = DatabaseToolsFactory.GetBulkCopyManager(connection, timeout);

                new TimeoutOpenSqlConnection(connection).Open();
                database.Execute(connection, ConfRepQuery.CreateTables);
                int sessionId = (int)(database.Execute(connection, ConfRepQuery.SelectSessionID, records[0].Session.SessionDate, domain)
                    ?? database.Execute(connection, ConfRepQuery.AddSession, records[0].Session.SessionDate, domain));
                foreach (IConfRepPropertyValue record in records)
                {
                    database.Execute(connection, ConfRepQuery.AddOrUpdateObject, record.ObjectType.ObjectTypeName, record.ObjectGUID);
                    values.Rows.Add(sessionId, record.ObjectGUID, record.ObjectType.ObjectTypeName, record.ObjectProperty.ObjectPropertyName,
                        record.ObjectProperty.ObjectOriginalPropertyName, record.Value, record.BeforeValue);
                }
                bulkCopy.WriteToDatabase(new[] { values }, new[] { values.TableName });
            }
        }
    }

    /// <summary>Runs the configuration-reporting statements, with the operation timeout.</summary>
    public class DatabaseOperator
    {
        private readonly int operationTimeout;

        public DatabaseOperator(string provider, string connectionString, int operationTimeout)
        {
            this.operationTimeout = operationTimeout;
        }

        /// <summary>Runs a statement on an open connection with its parameters in the order they stand in it; returns its first value.</summary>
        public object Execute(SqlConnection connection, string statement, params object[] values)
        {
            using (SqlCommand command = new SqlCommand(statement, connection) { CommandTimeout = operationTimeout })
            {
                System.Text.RegularExpressions.MatchCollection names = System.Text.RegularExpressions.Regex.Matches(statement, "@[A-Za-z]+");
                for (int i = 0, used = 0; i < names.Count && used < values.Length; i++)
                    if (!command.Parameters.Contains(names[i].Value))
                        command.Parameters.AddWithValue(names[i].Value, values[used++]);
                object result = command.ExecuteScalar();
                return result == System.DBNull.Value ? null : result;
            }
        }
    }
}
