/*
 * Runs single SQL commands against the reporting database described by a SQLReportingSettings
 * object. Each method builds a connection string through SQLReportingSettingsHelper, opens its own
 * connection, runs one command and disposes both before returning. No state is shared between
 * calls, so the methods can run in any order. One stored procedure injects an integration view for
 * a target database, while the other methods read whether a product or the database is integrated,
 * or ask for the current database name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EllaVan.ChangeReporterConfigurator;

namespace EllaVan.UAVRProvider.Integration
{
    public class IntegrationViewInjector
    {
        /// <summary>
        /// Holds no state; every member is static, so no instance is needed to use them.
        /// </summary>
        public IntegrationViewInjector()
        {

        }

        public static void InjectView(SQLReportingSettings uavrConfig, string targetProviderDB)
        {
            string connectionString = SQLReportingSettingsHelper.ConnectionString(uavrConfig);

            using (var conn = new SqlConnection(connectionString))
            using (var command = new SqlCommand())
            {
                conn.Open();

                command.Connection = conn;
                command.CommandText = "UAVRSchema.uavrIntegrationInject";
                command.CommandType = CommandType.StoredProcedure;
                // The target database name goes in as a parameter value, not as part of the
                // command text.
                command.Parameters.Add(new SqlParameter("@TargetDatabase", targetProviderDB));
                command.ExecuteNonQuery();
            }
        }

        public static bool IsProductRegisteredInDB(SQLReportingSettings reportingConfig, int productCode)
        {
            string connectionString = SQLReportingSettingsHelper.ConnectionString(reportingConfig);

            using (var conn = new SqlConnection(connectionString))
            using (var command = new SqlCommand())
            {
                conn.Open();

                command.Connection = conn;
                command.CommandText = "UAVRSchema.uavrGetProductIntegratedDB";
                command.Parameters.Add(new SqlParameter("@ProductCode", productCode));
                command.CommandType = CommandType.StoredProcedure;

                var result = command.ExecuteScalar();

                // ExecuteScalar returns null when no row comes back and DBNull.Value when the
                // first cell is SQL NULL; either case means the product has no integrated
                // database.
                return result != null && result != DBNull.Value;
            }
        }

        public static string GetIntegratedDatabaseName(SQLReportingSettings reportingConfig)
        {
            string connectionString = SQLReportingSettingsHelper.ConnectionString(reportingConfig);

            using (var conn = new SqlConnection(connectionString))
            using (var command = new SqlCommand())
            {
                conn.Open();

                command.Connection = conn;
                // DB_NAME() with no argument names the database the connection is using, normally
                // the DataBase value that became InitialCatalog.
                command.CommandText = "SELECT DB_NAME()";
                command.CommandType = CommandType.Text;

                var result = command.ExecuteScalar();

                return (string)result;
            }
        }

        public static bool IsIntegrated(SQLReportingSettings reportingConfig)
        {
            string connectionString = SQLReportingSettingsHelper.ConnectionString(reportingConfig);

            using (var conn = new SqlConnection(connectionString))
            using (var command = new SqlCommand())
            {
                conn.Open();

                command.Connection = conn;
                command.CommandText = "UAVRSchema.IsUavrIntegration";
                command.CommandType = CommandType.Text;

                var result = command.ExecuteScalar();

                // Unboxing needs the first cell to be an int, and only the value 1 counts as
                // integrated.
                return (int)result == 1;
            }
        }        
    }
}
