/*
 * Holds the SQL Server ADO.NET provider name as a writable static field.
 */
namespace sessioninterfaces.SRSConfigurationReporting
{
    public static class SQLProvider
    {
        public static string sProvider = "System.Data.SqlClient";
    }
}
