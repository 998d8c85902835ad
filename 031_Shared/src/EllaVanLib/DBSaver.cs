using System;
using System.Data.SqlClient;
using System.Text;
using System.Threading;
using EllaVanLib.DataBase.SQLCR;

namespace EllaVanLib
{
    /// <summary>
    /// Writes the changes a SQL change reporter found into the Change Reporter database of the product (its settings are
    /// kept as DB_Utils reads them), one row a change in the table SQLChanges, which it creates when missing.
    /// </summary>
    public class DBSaver
    {
        public ProgressBarF pbar;

        private const string CreateTable = "IF OBJECT_ID('dbo.SQLChanges') IS NULL CREATE TABLE dbo.SQLChanges (id int IDENTITY PRIMARY KEY, product nvarchar(256), server nvarchar(256), session_time datetime, action nvarchar(16), object_type nvarchar(256), object_path nvarchar(2000), who nvarchar(256), changed datetime NULL, workstation nvarchar(256), details nvarchar(max))";
        private const string Insert = "INSERT INTO dbo.SQLChanges (product, server, session_time, action, object_type, object_path, who, changed, workstation, details) VALUES (@product, @server, @session, @action, @type, @path, @who, @changed, @workstation, @details)";

        /// <summary>Saves the changes of a session; a connection that fails is tried again up to the retry count.</summary>
        public void SaveToDB(SQLChanges changes, DateTime sessionTime, int retries, string productName, string server)
        {
            if (changes == null || changes.changes.Count == 0)
                return;
            string connectionString = DB_Utils.GetDBConnectString("Database Settings", productName);
            if (string.IsNullOrEmpty(connectionString))
                throw new InvalidOperationException("The database of " + productName + " is not configured.");
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    Save(connectionString, changes, sessionTime, productName, server);
                    return;
                }
                catch (SqlException)
                {
                    if (attempt >= Math.Max(1, retries))
                        throw;
                    Thread.Sleep(1000);
                }
            }
        }

        private void Save(string connectionString, SQLChanges changes, DateTime sessionTime, string productName, string server)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand create = new SqlCommand(CreateTable, connection))
                    create.ExecuteNonQuery();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    int done = 0;
                    foreach (SQLChangeElem change in changes.changes)
                    {
                        StringBuilder details = new StringBuilder();
                        foreach (SQLChangeDetails detail in change.arrDetails)
                            details.Append(detail.strPropName).Append(": ").Append(detail.strOldVal).Append(" -> ").Append(detail.strNewVal).Append("; ");
                        using (SqlCommand command = new SqlCommand(Insert, connection, transaction))
                        {
                            command.Parameters.AddWithValue("@product", productName);
                            command.Parameters.AddWithValue("@server", server ?? string.Empty);
                            command.Parameters.AddWithValue("@session", sessionTime);
                            command.Parameters.AddWithValue("@action", change.ctChangeType.ToString());
                            command.Parameters.AddWithValue("@type", change.strObjectType ?? string.Empty);
                            command.Parameters.AddWithValue("@path", change.strObjectPath ?? string.Empty);
                            command.Parameters.AddWithValue("@who", change.who ?? string.Empty);
                            command.Parameters.AddWithValue("@changed", change.when == DateTime.MinValue ? (object)DBNull.Value : change.when);
                            command.Parameters.AddWithValue("@workstation", change.Workstation ?? string.Empty);
                            command.Parameters.AddWithValue("@details", details.ToString());
                            command.ExecuteNonQuery();
                        }
                        if (pbar != null)
                            pbar.ShowProgress(++done * pbar.max / changes.changes.Count, "Saving the changes...");
                    }
                    transaction.Commit();
                }
            }
        }
    }
}
