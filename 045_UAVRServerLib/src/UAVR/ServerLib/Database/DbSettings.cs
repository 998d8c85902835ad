/*
 * Resolves database settings for one managed object by asking DB_Utils, keyed by the product name
 * combined with the object name, and uses them to create the schema and test connectivity. Each
 * lookup calls DB_Utils.SetScriptName just before its query. Nothing is cached, so every property
 * read repeats the lookup. IsValid, IsWindowsAuthenticationMode and CheckConnection all build on
 * ConnectionString.
 */
using System;
using System.Security.Principal;
using System.Data.SqlClient;
using EllaVanLib;
using EllaVan.ChangeReporterConfigurator;
using System.Data.OleDb;
using System.IO;

namespace UAVR.ServerLib.Database
{
    public class DbSettings
    {
        public readonly string moName;
        public DbSettings(String mo)
        {
            this.moName = mo;
        }

        public int ProductId
        {
            get
            {
                return ProductInfo.ProductId;
            }
        }

        public string ConnectionString
        {
            get
            {
                // Every DB_Utils lookup in this class is preceded by this call, and the connection
                // string is rebuilt on each read.
                DB_Utils.SetScriptName(Properties.Resources.DBScriptName);
                return DB_Utils.GetDBConnectString(ProductClass.ProductNameUAVR, this.ProductNameWithManagedObject);
            }
        }

        /// <summary>
        /// Opens a connection with ConnectionString, then creates the database structure and
        /// records the version; int.Parse throws if UAVR_DB_PRODUCT_ID is not a whole number, and
        /// by then the structure step has already run.
        /// </summary>
        public void EnsureSRSDBExist()
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                DB_Utils.SetScriptName(Properties.Resources.DBScriptName);
                DB_Utils.CreateDBStructure(connection);
                DB_Utils.PopulateDBVersion(connection, int.Parse(Properties.Resources.UAVR_DB_PRODUCT_ID), Properties.Resources.ProductCode);
            }
        }

        /// <summary>
        /// Builds a new settings object on each read, keyed by ProductName combined with moName,
        /// with default retention off and 30 stored days.
        /// </summary>
        public SQLRetensionSettings RetentionSetting
        {
            get
            {
                var objectFolder = System.IO.Path.Combine(this.ProductName, this.moName);
                var settings = new SQLRetensionSettings(
                    objectFolder,
                    ProductClass.ProductNameUAVR);
                settings.DefaultRetentionEnabled = false;
                settings.DefaultStoreDays = 30;
                return settings;
            }
        }

        public bool IsWindowsAuthenticationMode
        {
            get
            {
                // Parsing throws ArgumentException if the connection string is malformed.
                var builder = new SqlConnectionStringBuilder(ConnectionString);
                return builder.IntegratedSecurity;
            }
        }

        public string DatabaseName
        {
            get
            {
                DB_Utils.SetScriptName(Properties.Resources.DBScriptName);
                return DB_Utils.GetSQLDatabase(ProductClass.ProductNameUAVR, this.ProductNameWithManagedObject);
            }
        }

        public string SQLServerInstanceName
        {
            get
            {
                DB_Utils.SetScriptName(Properties.Resources.DBScriptName);
                return DB_Utils.GetSQLServer(ProductClass.ProductNameUAVR, this.ProductNameWithManagedObject);
            }
        }

        public bool IsReportingEnabled
        {
            get
            {
                DB_Utils.SetScriptName(Properties.Resources.DBScriptName);
                return DB_Utils.GetAREnabled(ProductClass.ProductNameUAVR, this.ProductNameWithManagedObject);
            }
        }

        public string ProductName
        {
            get
            {
                return ProductInfo.ProductName;
            }
        }

        public string ProductNameWithManagedObject
        {
            // For example, ProductName "P" and moName "mo1" give "P\mo1" on Windows; this key
            // selects the object's entry in every DB_Utils lookup.
            get { return System.IO.Path.Combine(ProductName, this.moName); }
        }

        public bool IsValid
        {
            get
            {
                // Valid means only that a non-empty connection string was produced, not that the
                // server is reachable.
                return !string.IsNullOrEmpty(
                    this.ConnectionString);
            }
        }

        public bool CheckConnection()
        {
            if (!this.IsValid) return false;
            using (var connection = new SqlConnection(this.ConnectionString))
            {
                // Clearing the pool first makes Open create a new physical connection instead of
                // reusing a pooled one, so the result reflects the server's current state.
                SqlConnection.ClearPool(connection);
                try
                {
                    connection.Open();
                    return true;
                }
                catch (Exception)
                {
                    // Any failure to open, whatever the cause, is reported as false.
                    return false;
                }
            }
        }
    }
}
