/*
 * Checks, creates or upgrades, and maintains a SQL Server database identified by server, catalog
 * and credentials, all through static methods. Each public entry builds a connection string with
 * SqlConnectionStringBuilder, opens its own SqlConnection and hands it to a private overload that
 * takes an open connection and a command timeout, so the helpers can share one connection within a
 * single operation. The structure check reads product rows and a version number from the DBVersion
 * table. When that check fails, CheckAndUpgradeDatabase runs a SQL script file, with the run
 * serialised across processes by a named mutex keyed on the database name, and then records each
 * product. Timeouts come from the shared _timeout reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using EllaVan.SqlWizard.SharedData.Common;
using EllaVan.SqlWizard.SharedData.Constants;
using EllaVan.SqlWizard.SharedData.Database.Constants;
using System.Diagnostics;
using Ellavan.Threading;
using sessioninterfaces.SRSConfigurationReporting;

namespace EllaVan.SqlWizard.SharedData.Database
{
    /// <summary>
    /// Holds no state apart from the static _timeout reader. Every method is static, and every
    /// public method ends up opening and disposing its own connection.
    /// </summary>
    public class DatabaseManager
    {
        public const string DBVERSION_TABLE_NAME = "[dbo].[DBVersion]";

        /// <summary>
        /// Shared by all methods: ConnectionTimeout goes into every connection string and
        /// OperationTimeout into every command. Both properties are read at each use; their values
        /// are not stored in this class.
        /// </summary>
        private static readonly IDatabaseTimeout _timeout = new TimeoutRegistryReader();

        /// <summary>
        /// Unpacks a DatabaseConnectionInfo into the field-by-field overload, so info must not be
        /// null.
        /// </summary>
        private static string GetConnectionString( DatabaseConnectionInfo info )
        {
            return DatabaseManager.GetConnectionString( info.ServerName, info.DatabaseName, info.WindowsAuthentication, info.UserName, info.Password );
        }

        /// <summary>
        /// Every connection string in this class passes through here, which is how the configured
        /// connection timeout reaches all of them.
        /// </summary>
        private static string GetConnectionString( string server, string databaseName, bool bIntegrated, string username, string password )
        {
            return DatabaseManager.GetConnectionString( server, databaseName, bIntegrated, username, password, _timeout.ConnectionTimeout );
        }

        /// <summary>
        /// SqlConnectionStringBuilder quotes each value itself, so server names or passwords
        /// containing semicolons or quotes don't split the resulting string. ConnectTimeout is in
        /// seconds.
        /// </summary>
        private static string GetConnectionString( string server, string databaseName, bool bIntegrated, string username, string password, int connectionTimeout )
        {
            var builder = new SqlConnectionStringBuilder();
            builder.DataSource = server;
            builder.InitialCatalog = databaseName;
            builder.IntegratedSecurity = bIntegrated;
            builder.UserID = username;
            builder.Password = password;
            builder.ConnectTimeout = connectionTimeout;

            return builder.ConnectionString;
        }

        /// <summary>
        /// First confirms through the master database, on a separate connection, that the catalog
        /// exists. It then opens a connection to the catalog and runs the private check. Returns
        /// true when the stored version is current. Throws DatabaseNotExistsException when the
        /// catalog is absent and lets IncompatibleDatabaseException from the private check pass
        /// through.
        /// </summary>
        public static bool CheckDatabaseStructure( string server, string databaseName, bool bIntegrated, string username, string password, int databaseVersion, List<int> productList )
        {
            bool res = false;

            if( DatabaseExists( server, databaseName, bIntegrated, username, password ) )
            {
                int commandTimeout = _timeout.OperationTimeout;
                string connectionString = DatabaseManager.GetConnectionString( server, databaseName, bIntegrated, username, password );

                using( var connection = new SqlConnection( connectionString ) )
                {
                    connection.Open();

                    res = DatabaseManager.CheckDatabaseStructure( connection, databaseName, databaseVersion, productList, commandTimeout );
                }

                return res;
            }
            else
            {
                throw new DatabaseNotExistsException( string.Format(DalText.DatabaseNotExistsFormatString, databaseName, server) );
            }
        }

        /// <summary>
        /// Single-product convenience that wraps productId in a one-element list.
        /// </summary>
        public static bool CheckDatabaseStructure( string server, string databaseName, bool bIntegrated, string username, string password, int databaseVersion, int productId )
        {
            List<int> products = new List<int>( 1 );
            products.Add( productId );

            return DatabaseManager.CheckDatabaseStructure( server, databaseName, bIntegrated, username, password, databaseVersion, products );
        }

        /// <param name="connection">open connection</param>
        private static bool CheckDatabaseStructure( SqlConnection connection, string databaseName, int databaseVersion, List<int> productList, int commandTimeout )
        {
            // Decision rule: a DBVersion table must exist, or IncompatibleDatabaseException is
            // thrown. If the table holds products, at least one ID in productList must be among
            // them, or IncompatibleDatabaseException is thrown naming a stored product. Only then
            // is the version compared. An empty product table skips the product match entirely.
            bool res = false;

            // open connection if not opened
            if( connection.State != ConnectionState.Open )
                connection.Open();

            // check if the database has the DBVersion table
            if( VerifyThatProductTableExists( connection, commandTimeout ) )
            {
                // validate database (check product)
                Dictionary<int, string> dbProducts = GetProducts( connection, commandTimeout );

                bool bSameProduct = false;

                // With no stored products the match loop is skipped and any caller list is
                // accepted below.
                if( dbProducts.Count > 0 )
                {
                    foreach( int id in productList )
                        if( dbProducts.ContainsKey( id ) )
                        {
                            bSameProduct = true;
                            break;
                        }
                }

                // Example: productList {7} with stored IDs {3, 7} matches. Stored {} is accepted
                // without a match. Stored {3} falls to the exception branch.
                if( bSameProduct || dbProducts.Count == 0 )
                {
                    // validate the version
                    int dbVersion = GetDatabaseVersion( connection, commandTimeout );
                    // Version rule traced: with a required version of 5, a stored 5 or 6 gives
                    // true and a stored 4 gives false, which makes the caller upgrade. No version
                    // row yields -1, and a stored 0 is also treated as not current, so both give
                    // false for any non-negative required version.
                    Trace.TraceInformation( "dbVersion=" + dbVersion );

                    // compare 
                    if( dbVersion != 0 && dbVersion >= databaseVersion ) //update only if version<
                        res = true;
                    else
                        res = false;
                }
                else
                {
                    // This branch needs dbProducts to be non-empty, so MoveNext succeeds. The
                    // message names whichever stored product the dictionary enumerator yields
                    // first.
                    var productEnumerator = dbProducts.GetEnumerator();
                    productEnumerator.MoveNext();
                    throw new IncompatibleDatabaseException( string.Format( DalText.WrongProductIdFormatString, (object)productEnumerator.Current.Value ) );
                }
            }
            else
            {
                // Reached when the catalog has no DBVersion table, so it is rejected before any
                // product or version is read.
                throw new IncompatibleDatabaseException( string.Format( DalText.CannotRecognizeDatabaseForProductFormatString, databaseName, DalText.EllaVanApplication ) );
            }

            return res;
        }

        /// <summary>
        /// Standalone variant that opens its own connection to the catalog and uses the operation
        /// timeout.
        /// </summary>
        private static bool VerifyThatProductTableExists( string server, string databaseName, bool bIntegrated, string username, string password )
        {
            string connectionString = DatabaseManager.GetConnectionString( server, databaseName, bIntegrated, username, password );
            bool res;

            using( var connection = new SqlConnection( connectionString ) )
            {
                connection.Open();

                res = VerifyThatProductTableExists( connection, _timeout.OperationTimeout );
            }
            return res;
        }

        /// <param name="connection">open connection</param>
        private static bool VerifyThatProductTableExists( SqlConnection connection, int commandTimeout )
        {
            SqlDataReader reader = null;
            bool res = false;

            // open connection if not opened
            if( connection.State != ConnectionState.Open )
                connection.Open();

            using( SqlCommand command = connection.CreateCommand() ) // get the list of the records from bd structure
            {
                // Existence is judged from HasRows alone: any row returned by the TABLE_EXISTS
                // statement counts as present, whatever its content.
                command.CommandText = DalStmts.TABLE_EXISTS;
                command.CommandTimeout = commandTimeout;
                command.Parameters.AddWithValue( "TableName", DalStmts.PRODUCT_DB_VERSION_TABLE_NAME );    // "[dbo].[DBVersion]"

                using( reader = command.ExecuteReader() )
                {
                    res = reader.HasRows;
                }
            }

            return res;
        }

        /// <summary>
        /// Standalone variant that opens its own connection to the catalog and uses the operation
        /// timeout.
        /// </summary>
        private static Dictionary<int, string> GetProducts( string server, string databaseName, bool bIntegrated, string username, string password )
        {
            string connectionString = DatabaseManager.GetConnectionString( server, databaseName, bIntegrated, username, password );
            Dictionary<int, string> res;

            using( var connection = new SqlConnection( connectionString ) )
            {
                connection.Open();

                res = GetProducts( connection, _timeout.OperationTimeout );
            }
            return res;
        }

        /// <summary>
        /// Returns a dictionary with product records.
        /// </summary>
        /// <param name="connection">open connection</param>
        /// <returns>dictionary with ProductId as a key and ProductName as a value</returns>
        private static Dictionary<int, string> GetProducts( SqlConnection connection, int commandTimeout )
        {
            SqlDataReader reader = null;
            Dictionary<int, string> res = new Dictionary<int, string>();

            // open connection if not opened
            if( connection.State != ConnectionState.Open )
                connection.Open();

            using( SqlCommand command = connection.CreateCommand() ) // get the list of the products from bd structure
            {
                command.CommandText = string.Format( "SELECT ProductId, ProductName FROM {0}", DalStmts.PRODUCT_DB_VERSION_TABLE_NAME );
                command.CommandTimeout = commandTimeout;

                using( reader = command.ExecuteReader() )
                {
                    // Each row becomes one dictionary entry keyed by the converted ProductId.
                    while( reader.Read() )
                    {
                        object commonId = reader.GetValue( 0 );
                        object commonName = reader.GetValue( 1 );

                        // Convert throws for a ProductId that can't convert (DBNull or non-numeric
                        // text), and Dictionary.Add throws for an ID repeating an earlier one.
                        // Such a row is traced and skipped, so the first occurrence of an ID wins.
                        // Example: rows (3,'A'), ('x','B'), (3,'C') give {3:'A'}. A DBNull
                        // ProductName becomes an empty string.
                        try
                        {
                            res.Add( Convert.ToInt32( commonId ), commonName.ToString() );
                        }
                        catch( Exception ex )
                        {
                            Trace.TraceError( "Bad ProductId in DBVersion. It must be a number: {0}\r\nErrMsg: {1}", commonId.ToString(), ex.ToString() );
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Standalone variant that opens its own connection to the catalog and uses the operation
        /// timeout.
        /// </summary>
        private static int GetDatabaseVersion( string server, string databaseName, bool bIntegrated, string username, string password )
        {
            string connectionString = DatabaseManager.GetConnectionString( server, databaseName, bIntegrated, username, password );
            int res;

            using( var connection = new SqlConnection( connectionString ) )
            {
                connection.Open();

                res = GetDatabaseVersion( connection, _timeout.OperationTimeout );
            }
            return res;
        }

        /// <param name="connection">open connection</param>
        private static int GetDatabaseVersion( SqlConnection connection, int commandTimeout )
        {
            SqlDataReader reader = null;
            int res = -1; // db const version

            // open connection if not opened
            if( connection.State != ConnectionState.Open )
                connection.Open();

            using( SqlCommand command = connection.CreateCommand() ) // get the list of the records from bd structure
            {
                command.CommandText = string.Format( "SELECT VersionNumber FROM {0}", DalStmts.PRODUCT_DB_VERSION_TABLE_NAME );
                command.CommandTimeout = commandTimeout;

                using( reader = command.ExecuteReader() )
                {
                    // Only the first row returned is read; further rows are ignored. A DBNull
                    // VersionNumber makes Convert.ToInt32 throw, and that exception is not caught
                    // here.
                    if( reader.HasRows )
                    {
                        reader.Read();
                        res = Convert.ToInt32( reader.GetValue( 0 ) );
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Connects to the master catalog instead of databaseName, so this works even when the
        /// target catalog is absent. The name is passed as a parameter and matched against
        /// master..sysdatabases. The given credentials must be able to open master.
        /// </summary>
        public static bool DatabaseExists( string server, string databaseName, bool bIntegrated, string username, string password )
        {
            bool res = false;

            string connectionString = DatabaseManager.GetConnectionString( server, "master", bIntegrated, username, password );

            using( var connection = new SqlConnection( connectionString ) )
            {
                connection.Open();

                using( SqlCommand command = connection.CreateCommand() ) // get the list of the records from bd structure
                {
                    command.CommandText = "SELECT name FROM master..sysdatabases WHERE name = @DatabaseName";
                    command.CommandTimeout = _timeout.OperationTimeout;
                    command.Parameters.AddWithValue( "DatabaseName", databaseName );

                    using( SqlDataReader reader = command.ExecuteReader() )
                        res = reader.HasRows;
                }
            }

            return res;
        }

        /// <summary>
        /// Wraps a single product in a list and forwards it with the connection info.
        /// </summary>
        public static void CheckAndUpgradeDatabase( DatabaseConnectionInfo connectionInfo, int databaseVersion, ProductDatabaseInfo info, string scriptPath )
        {
            List<ProductDatabaseInfo> productList = new List<ProductDatabaseInfo>( 1 );
            productList.Add( info );

            DatabaseManager.CheckAndUpgradeDatabase( connectionInfo, databaseVersion, productList, scriptPath );
        }

        /// <summary>
        /// Unpacks the connection info into separate values, so info must not be null.
        /// </summary>
        public static void CheckAndUpgradeDatabase( DatabaseConnectionInfo info, int databaseVersion, IEnumerable<ProductDatabaseInfo> productsInfo, string scriptPath )
        {
            DatabaseManager.CheckAndUpgradeDatabase( info.ServerName, info.DatabaseName, info.WindowsAuthentication, info.UserName, info.Password, databaseVersion, productsInfo, scriptPath );
        }

        /// <summary>
        /// Wraps a single product in a list and forwards it with the separate connection values.
        /// </summary>
        public static void CheckAndUpgradeDatabase( string server, string databaseName, bool bIntegrated, string username, string password, int databaseVersion, ProductDatabaseInfo info, string scriptPath )
        {
            List<ProductDatabaseInfo> productList = new List<ProductDatabaseInfo>( 1 );
            productList.Add( info );

            DatabaseManager.CheckAndUpgradeDatabase( server, databaseName, bIntegrated, username, password, databaseVersion, productList, scriptPath );
        }

        /// <summary>
        /// Runs the main upgrade path on one connection. It first runs the structure check. When
        /// that returns false, or DatabaseNotExistsException is caught, it runs the script at
        /// scriptPath under the named mutex. Afterwards it records every product in info, whether
        /// or not an upgrade ran. IncompatibleDatabaseException from the check is not caught and
        /// aborts before any script runs. The connection is opened before the check, so the catalog
        /// must already exist.
        /// </summary>
        public static void CheckAndUpgradeDatabase( string server, string databaseName, bool bIntegrated, string username, string password, int databaseVersion, IEnumerable<ProductDatabaseInfo> info, string scriptPath )
        {
            string connectionString = DatabaseManager.GetConnectionString( server, databaseName, bIntegrated, username, password );
            int commandTimeout = _timeout.OperationTimeout;

            using( var connection = new SqlConnection( connectionString ) )
            {
                connection.Open();

                bool bCorrectStructure;
                try
                {
                    List<int> productList = new List<int>();
                    // Only the IDs are needed for the structure check; names are used later when
                    // each product is recorded.
                    foreach( ProductDatabaseInfo specInfo in info )
                    {
                        productList.Add( specInfo.ProductId );
                    }

                    bCorrectStructure = CheckDatabaseStructure( connection, databaseName, databaseVersion, productList, commandTimeout );
                }
                catch( DatabaseNotExistsException )
                {
                    bCorrectStructure = false;
                }

                if( !bCorrectStructure )
                {
                    // The Global\ prefix puts the mutex in the machine-wide namespace. Processes
                    // in any session on this machine using the same database name therefore wait
                    // for each other, including for same-named databases on different servers.
                    string mutexName = @"Global\" + databaseName; 
                    try
                    {
                        using( System.Threading.Mutex installMutex = SynchronizationPrimitives.CreateMutex( mutexName ))
                        {
                            // WaitOne has no timeout and blocks until any other holder releases
                            // the mutex. The structure check ran before the wait and is not
                            // repeated after it, so every caller that found the structure out of
                            // date runs the script, one after another.
                            installMutex.WaitOne();

                            try
                            {
                                UpgradeDatabase( connection, commandTimeout, scriptPath );
                            }
                            finally
                            {
                                // Released in finally so a failing script does not leave the mutex
                                // owned. ReleaseMutex must run on the acquiring thread, and here
                                // it does because the whole path is synchronous.
                                installMutex.ReleaseMutex();
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // Logs the database name, message and stack trace, then uses a bare throw
                        // so callers still get the original exception and stack.
                        Trace.TraceError(
                            string.Format( "Unable to upgrade {0}\r\nErrMessage: {1}\r\nStack Trace: {2}", 
                                            databaseName, 
                                            ex.Message, 
                                            ex.StackTrace ) );
                        throw;
                    }
                }

                // Runs for every product after the check, including when no upgrade was needed.
                foreach( ProductDatabaseInfo curInfo in info )
                {
                    CommonUtils.PopulateDBVersion( connection, curInfo.ProductId, curInfo.ProductName );
                }
            }
        }

        /// <summary>
        /// ClearAllPools empties every SqlClient pool in this process, not only the pool for this
        /// database. The Open below therefore creates a fresh physical connection.
        /// </summary>
        public static void UploadBranding( string server, string databaseName, bool bIntegrated, string username, string password, string LinkText, string LinkAction, byte[] ReportLogo )
        {
            // forcibly clear connection pool
            SqlConnection.ClearAllPools();

            // establish new connection
            var connectionString = DatabaseManager.GetConnectionString( server, databaseName, bIntegrated, username, password );
            var commandTimeout = _timeout.OperationTimeout;

            using( var connection = new SqlConnection( connectionString ) )
            {
                connection.Open();

                UploadBranding( connection, commandTimeout, LinkText, LinkAction, ReportLogo );
            }
        }

        /// <summary>
        /// Calls the stored procedure SELECT_RECORDCOUNT with the link text, link action and logo
        /// bytes as typed parameters; nothing is read back.
        /// </summary>
        private static void UploadBranding( SqlConnection connection, int commandTimeout, string LinkText, string LinkAction, byte[] ReportLogo )
        {
            if( connection.State != ConnectionState.Open )
                connection.Open();

            using( SqlCommand command = connection.CreateCommand() )
            {
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SELECT_RECORDCOUNT";
                command.Parameters.Add( new SqlParameter( "@LinkText", SqlDbType.NVarChar ) );
                command.Parameters.Add( new SqlParameter( "@LinkAction", SqlDbType.NVarChar ) );
                command.Parameters.Add( new SqlParameter( "@ReportLogo", SqlDbType.VarBinary ) );

                command.Parameters[ "@LinkText" ].Value = LinkText;
                command.Parameters[ "@LinkAction" ].Value = LinkAction;
                command.Parameters[ "@ReportLogo" ].Value = ReportLogo;

                command.CommandTimeout = commandTimeout;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Unlike CheckAndUpgradeDatabase, this runs the script unconditionally and records no
        /// products. The mutex is taken before the connection is opened, so the connection exists
        /// only while this caller owns the lock. Failures are traced and rethrown.
        /// </summary>
        public static void UpgradeDatabase( string server, string databaseName, bool bIntegrated, string username, string password, string scriptPath )
        {
            string connectionString = DatabaseManager.GetConnectionString( server, databaseName, bIntegrated, username, password );

            string mutexName = @"Global\" + databaseName;
            try
            {
                using( System.Threading.Mutex installMutex = SynchronizationPrimitives.CreateMutex( mutexName ) )
                {
                    installMutex.WaitOne();

                    try
                    {
                        using( var connection = new SqlConnection( connectionString ) )
                        {
                            connection.Open();

                            UpgradeDatabase( connection, _timeout.OperationTimeout, scriptPath );
                        }
                    }
                    finally
                    {
                        installMutex.ReleaseMutex();
                    }
                }
            }
            catch( Exception ex )
            {
                Trace.TraceError(
                    string.Format( "Unable to upgrade {0}\r\nErrMessage: {1}\r\nStack Trace: {2}",
                                    databaseName,
                                    ex.Message,
                                    ex.StackTrace ) );
                throw;
            }
        }

        /// <summary>
        /// Reads the whole script file into one command text and runs it with ExecuteNonQuery, so
        /// the file reaches the server as a single batch. The StreamReader is closed before
        /// execution. A missing file makes File.OpenRead throw before any SQL runs.
        /// </summary>
        private static void UpgradeDatabase( SqlConnection connection, int commandTimeout, string scriptPath )
        {
            // open connection if not opened
            if( connection.State != ConnectionState.Open )
                connection.Open();

            using( SqlCommand command = connection.CreateCommand() )
            {
                using( StreamReader sr = new StreamReader( File.OpenRead( scriptPath ) ) )
                {
                    command.CommandText = sr.ReadToEnd();
                }

                command.CommandTimeout = commandTimeout;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// These overloads pass null for the filters they don't take; null filters are left out of
        /// the procedure call.
        /// </summary>
        public static void DatabaseCleanUp( string server, string databaseName, bool bIntegrated, string username, string password, int storeRecDays )
        {
            DatabaseManager.DatabaseCleanUp( server, databaseName, bIntegrated, username, password, storeRecDays, null, null );
        }

        public static void DatabaseCleanUp( string server, string databaseName, bool bIntegrated, string username, string password, int storeRecDays, string moName )
        {
            DatabaseManager.DatabaseCleanUp( server, databaseName, bIntegrated, username, password, storeRecDays, moName, null );
        }

        public static void DatabaseCleanUp( string server, string databaseName, bool bIntegrated, string username, string password, int storeRecDays, int productCode )
        {
            DatabaseManager.DatabaseCleanUp( server, databaseName, bIntegrated, username, password, storeRecDays, null, productCode );
        }

        public static void DatabaseCleanUp( string server, string databaseName, bool bIntegrated, string username, string password, int storeRecDays, string moName, int? productCode )
        {
            string connectionString = DatabaseManager.GetConnectionString( server, databaseName, bIntegrated, username, password );

            using( var connection = new SqlConnection( connectionString ) )
            {
                connection.Open();

                using( SqlCommand command = connection.CreateCommand() ) // get the list of the records from bd structure
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "NW_SP_DELETE_OLDEST_RECORDS";
                    command.Parameters.Add( new SqlParameter( "@date", SqlDbType.DateTime ) );
                    // The cutoff is the current local time minus storeRecDays, converted to UTC.
                    // Example: 30 gives the moment 30 days before now. Zero gives now, and a
                    // negative value moves the cutoff into the future.
                    command.Parameters[ "@date" ].Value = DateTime.Now.AddDays( -1 * storeRecDays ).ToUniversalTime();

                    if( null != moName )
                    {
                        command.Parameters.Add( new SqlParameter( "@moName", SqlDbType.NVarChar ) );
                        command.Parameters[ "@moName" ].Value = moName;
                    }

                    if( productCode != null )
                    {
                        command.Parameters.Add( new SqlParameter( "@productId", SqlDbType.Int ) );
                        command.Parameters[ "@productId" ].Value = productCode;
                    }

                    command.CommandTimeout = _timeout.OperationTimeout;
                    command.ExecuteNonQuery();
                }
            }
        }
    }

    /// <summary>
    /// Pairs a product ID with its name. ProductId and the public productId field share the same
    /// storage; the defaults are 0 and an empty string.
    /// </summary>
    public class ProductDatabaseInfo
    {
        public int productId = 0;
        string productName = string.Empty;

        public ProductDatabaseInfo()
        {
        }

        public ProductDatabaseInfo( int productId, string productName )
        {
            this.productId = productId;
            this.productName = productName;
        }

        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
            }
        }

        public int ProductId
        {
            get
            {
                return productId;
            }
            set
            {
                productId = value;
            }
        }
    }
}
