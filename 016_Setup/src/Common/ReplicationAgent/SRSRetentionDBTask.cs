/*
 * Deletes old stored data from one database by calling a stored procedure once a day, filtered by
 * agent name. The database settings come from DbSettings for the task name. With Windows
 * authentication, the call runs while impersonating the service account. A failed run is retried
 * after the configured failure delay rather than at the next midnight.
 */
namespace UAVR.SessionReplication
{
    using TaskLib;
    using System;
    using System.Xml.Serialization;
    using UAVR.Common;
    using UavrServer.lib.Configuration;
    using System.Data.SqlClient;
    using System.Data;
    using UAVR.Common.Impersonation;
    using UAVR.ServerLib.Database;

    class SRSRetentionDBTask : BaseDeferedTask
    {
        private readonly DbSettings dbSettings;

        private readonly string agentName;
        private readonly string databaseName;
        private readonly SecuredAccount serviceAccount;


        public override bool Enabled
        {
            get
            {
                // Windows authentication needs a valid service account to impersonate, so the task
                // stays disabled without one, even when retention is on.
                if (!dbSettings.IsValid || (dbSettings.IsWindowsAuthenticationMode && !SecuredAccount.IsValid(serviceAccount)))
                    return false;
                return dbSettings.RetentionSetting.RetensionEnabled;
            }
        }

        public SRSRetentionDBTask(string name, string agentName, SecuredAccount serviceAccount) : base(TraceService.RetentionTaskLogger, name, TaskType.MONITORED_OBJECT, ServerEngineConfiguration.Instance.RegistryBasedTaskEnabledCheckInteval)
        {
            databaseName = name;
            this.serviceAccount = serviceAccount;
            this.agentName = agentName;
            dbSettings = new DbSettings(name);
        }

        protected override bool Perform()
        {
            try
            {
                // With SQL authentication, the credentials come from the connection string, so no
                // impersonation is needed.
                if (!dbSettings.IsWindowsAuthenticationMode)
                {
                    PerformDatabaseCleanup();
                }
                else
                {
                    // Impersonation makes an integrated-security connection open under the service
                    // account rather than the process identity.
                    using (Impersonator impersonator = new Impersonator(serviceAccount.Username, serviceAccount.Domain, serviceAccount.CleanPassword))
                    {
                        PerformDatabaseCleanup();
                    }
                }

                // The delay runs until the next local midnight. For example, a run at 22:30 is
                // rescheduled 1h30m later.
                ReSchedule(DateTime.Now.Date.AddDays(1) - DateTime.Now);

            }
            catch (Exception ex)
            {
                TraceService.RetentionTaskLogger.Error(string.Format("Failed to perform session retention for db = {0}", databaseName), ex);
                ReSchedule(ServerEngineConfiguration.Instance.ManagedObjectTaskFailDelay);
            }
            // Returns true on both success and failure, because rescheduling has already been
            // decided above.
            return true;
        }
        private void PerformDatabaseCleanup()
        {
            using (var conn = new System.Data.SqlClient.SqlConnection(dbSettings.ConnectionString))
                using (var command = new System.Data.SqlClient.SqlCommand())
                {
                    // The cutoff is midnight UTC of today minus StoreDays. For example, StoreDays
                    // 30 gives midnight 30 days before today's UTC date.
                    DateTime retentionTime = DateTime.UtcNow.Date.AddDays(-1 * dbSettings.RetentionSetting.StoreDays);
                    conn.Open();
                    command.Connection = conn;
                    // One hour, in seconds, because the deletion may run long on large databases.
                    command.CommandTimeout = 3600;

                    command.CommandText = "dbo.spApp_DeleteStoredData";
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.Parameters.Add(new System.Data.SqlClient.SqlParameter("@LocalTime", System.Data.SqlDbType.DateTime));
                    command.Parameters.Add(new System.Data.SqlClient.SqlParameter("@DelMode", System.Data.SqlDbType.Int));
                    command.Parameters.Add(new System.Data.SqlClient.SqlParameter("@agentName", System.Data.SqlDbType.NVarChar));

                    command.Parameters["@LocalTime"].Value = retentionTime;
                    command.Parameters["@DelMode"].Value = 0;
                    command.Parameters["@agentName"].Value = agentName;

                    TraceService.RetentionTaskLogger.Debug("Calling for cleanup routine from SAM agent, DeleteData: RetentionTime = {0},  DatabaseName = {1} ", retentionTime, databaseName);
                    command.ExecuteNonQuery();
                    TraceService.RetentionTaskLogger.Info("Calling for cleanup routine from SAM agent, DeleteData: RetentionTime = {0},  DatabaseName = {1} completed succesfully", retentionTime, databaseName);

                }

        }
    }
}
