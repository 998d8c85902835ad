using System;
using System.Data.SqlClient;
using Microsoft.Win32;

namespace EllaVanLib.DataBase.SC
{
    /// <summary>
    /// The connection to a SCCR profile's reporting database, from the settings the SQL wizard wrote:
    /// HKLM\Software\EllaVan\Server Configuration Change Reporter\[profile]\Database Settings.
    /// </summary>
    public static class ScDatabaseSettings
    {
        public const string ProductPath = "Server Configuration Change Reporter";

        public static SqlConnectionStringBuilder GetConnection(string profile)
        {
            SqlConnectionStringBuilder connection = new SqlConnectionStringBuilder();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EllaVan\" + ProductPath + "\\" + profile + @"\Database Settings"))
            {
                if (key == null || string.IsNullOrEmpty(Convert.ToString(key.GetValue("server"))))
                    throw new InvalidOperationException("The SQL Server connection of " + sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(profile) + " is not configured.");
                connection.DataSource = Convert.ToString(key.GetValue("server"));
                connection.InitialCatalog = Convert.ToString(key.GetValue("database"));
                connection.IntegratedSecurity = Convert.ToInt32(key.GetValue("integrated", 0)) != 0;
                if (!connection.IntegratedSecurity)
                {
                    connection.UserID = Convert.ToString(key.GetValue("username"));
                    connection.Password = AD_Utils.DecodeString(Convert.ToString(key.GetValue("password")));
                }
            }
            return connection;
        }
    }
}
