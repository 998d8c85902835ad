/*
 * Builds SQL Server connection strings from two kinds of settings objects that carry the same
 * server, database, security mode and credentials under slightly different property names. Both
 * overloads map these fields in the same way through SqlConnectionStringBuilder.
 */
using System.Data.SqlClient;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;

namespace EllaVan.UAVRProvider.Integration
{
    public static class SQLReportingSettingsHelper
    {
        public static string ConnectionString(SQLReportingSettings reportingSettings)
        {
            // UserID and Password are written even when integrated security is on; in that case
            // the client authenticates with the Windows identity and does not use them.
            return new SqlConnectionStringBuilder
            {
                IntegratedSecurity = reportingSettings.IsIntegratedSecurityEnabled,
                DataSource = reportingSettings.SQLServer,
                InitialCatalog = reportingSettings.DataBase,
                UserID = reportingSettings.User,
                Password = reportingSettings.Password
            }.ConnectionString;
        }

        public static string ConnectionString(ProviderSQLSettingsChangedParameter providerSQLParameter)
        {
            return new SqlConnectionStringBuilder
            {
                IntegratedSecurity = providerSQLParameter.IsIntegratedSecurityEnabled,
                DataSource = providerSQLParameter.SQLServer,
                InitialCatalog = providerSQLParameter.DataBase,
                UserID = providerSQLParameter.UserName,
                Password = providerSQLParameter.Password
            }.ConnectionString;
        }
    }
}
