/*
 * Builds a DatabaseOperator and a SQLBulkCopyManager, each taking its time limit from the supplied
 * OperationTimeout.
 */
using System.Data.SqlClient;
using sessioninterfaces.SRSConfigurationReporting.TemeoutManagement;

namespace sessioninterfaces.SRSConfigurationReporting
{
    public class DatabaseToolsFactory
    {
        public static DatabaseOperator GetDatabaseOperator(string provider, string connectionString, IDatabaseTimeout dbTimeout)
        {
            return new DatabaseOperator(provider, connectionString, dbTimeout.OperationTimeout);
        }

        public static SQLBulkCopyManager GetBulkCopyManager(SqlConnection connection, IDatabaseTimeout dbTimeout)
        {
            // On the bulk copy manager this value also becomes the SqlBulkCopy timeout, because
            // both properties share one field.
            return new SQLBulkCopyManager(connection) { OperationTimeout = dbTimeout.OperationTimeout };
        }
    }
}
