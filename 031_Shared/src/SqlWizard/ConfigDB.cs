/*
 * Keeps the database settings for monitored servers in the Windows registry, and checks, creates,
 * scripts and drops the SQL Server database that those settings point to. Registry keys are found
 * from a server path plus a database key name, and each path is mapped to either the Wow6432Node
 * form or the plain form of the key. The validation methods first connect at server level to look
 * the database name up in master. They then connect to the database itself to find a required row
 * in NETW_APP_SETTINGS, and finally pass to ValidateDataBaseVersions and CheckDatabaseVersion.
 * Results travel through static fields: the last error text, read with GetErrorMessage, and the
 * connection details, product id and registry path stored by the validation methods, which later
 * messages and the one-argument ExecuteDatabaseScript read.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Data.SqlClient;
using Microsoft.Win32;
using EllaVan.StringResources;
using EllaVan.SqlWizard.SharedData.Common;
using EllaVan.SqlWizard.SharedData.Database;

namespace EllaVan.SqlWizard
{
    /// <summary>
    /// Every member is static and the class holds no instance state, so all callers in the process
    /// share one last-error text and one set of connection fields; a call from one place overwrites
    /// what an earlier call stored.
    /// </summary>
    internal sealed class ConfigDB
    {
        #region Private Members
        #region Private Static Members

        /// <summary>
        /// Script file name that ExecuteDatabaseScript and the script error messages append to the
        /// install folder; SetScriptFileName replaces it for every later call in the process.
        /// </summary>
        private static string dbScriptFile       = "DatabaseEmpl.sql";
        /// <summary>
        /// Error text of the latest failure. Only GetDBNumberWithSetup and ValidateDbExistance
        /// clear it on entry, so after other calls it can still hold a message from an earlier
        /// operation.
        /// </summary>
        private static string strLastMessage     = string.Empty;
        // Data base connection
        private static string strDBServerNameOrIP   = string.Empty;
        /// <summary>
        /// These fields, with the server field above, hold the details of the database last
        /// validated; ValidateDbExistance sets them from its arguments and ValidateDataBase fills
        /// them from the registry, and CheckDatabaseVersion puts the name and server into its
        /// messages.
        /// </summary>
        private static string strDBUser             = string.Empty;
        private static string strDBPassword         = string.Empty;
        private static string strDBNname            = string.Empty;
        /// <summary>
        /// True selects Integrated Security instead of a user name and password in the connection
        /// strings built from these fields.
        /// </summary>
        private static bool bWinNT                  = false;
        /// <summary>
        /// Registry path of the monitored server from the last validation; the one-argument
        /// ExecuteDatabaseScript finds the install folder through it, so a validation call has to
        /// run first or it stays empty.
        /// </summary>
        private static string strConfigSubKey       = string.Empty;
        /// <summary>
        /// Product id from the last validation; CheckDatabaseVersion accepts an empty version table
        /// only when this is 6.
        /// </summary>
        private static int iProductId               = 0;
        /// <summary>
        /// Format of a database configuration key in the Wow6432Node form: {0} is the cleaned
        /// registry path of the server and {1} the database key name; the plain form two lines
        /// below has the same slots.
        /// </summary>
        private static string EllaVanRegKey_64AutOn32Key        = @"SOFTWARE\Wow6432Node\EllaVan\SqlChangeReporter\{0}\{1}\";
        /// <summary>
        /// Root key of one server path in the Wow6432Node form, without a database key name;
        /// CreateRootRegistryKey and OpenRootRegistryKey fill {0}.
        /// </summary>
        private static string SOFTWARE_AutonomyEllaVan_SqlChangeReporter_key = @"SOFTWARE\Wow6432Node\EllaVan\SqlChangeReporter\{0}";
        /// <summary>
        /// The same configuration key without Wow6432Node, chosen by CreateRegistryKey and
        /// OpenRegistryKey whenever the process or the OS is 32-bit.
        /// </summary>
        private static string EllaVanRegKey_x                   = @"SOFTWARE\EllaVan\SqlChangeReporter\{0}\{1}\";
        private static string SOFTWARE_EllaVan_SqlChangeReporter_key = @"SOFTWARE\EllaVan\SqlChangeReporter\{0}";

        #endregion
        #endregion

        #region Public Members

        #region Public Static Members

        /// <summary>
        /// Returns last error message
        /// </summary>
        /// <returns></returns>
        public static string GetErrorMessage()
        {
            // Reading the text does not clear it, so repeated calls return the same message until
            // some method overwrites it.
            return strLastMessage;
        }

        /// <summary>
        /// Add database in database list
        /// </summary>
        /// <param name="connection">Open connection to the server</param>
        /// <param name="iDbNum">Database number</param>
        /// <param name="strDb"> Name of database</param>
        public static void AddDbToList(SqlConnection connection, int iDbNum, string strDb)
        {
            SqlCommand InsertValueToSpecifyTable = connection.CreateCommand();
            // The database name is built from the number, so iDbNum 3 gives [SqlWNC3]. The USE
            // switches the caller's connection to that database and it stays switched after this
            // call. The connection must already be open.
            InsertValueToSpecifyTable.CommandText = @"USE [SqlWNC" + iDbNum + @"]; INSERT INTO [SqlWNC" + iDbNum + @"].[dbo].[NETW_DATABASES] ([DATABASE_NAME]) VALUES (@databaseName)";
            // Only the name goes through a parameter; a null name is stored as an empty string.
            InsertValueToSpecifyTable.Parameters.AddWithValue("@databaseName", strDb ?? string.Empty);
            // Any SqlException from the insert reaches the caller, since nothing here catches it.
            InsertValueToSpecifyTable.ExecuteNonQuery();
        }

        /// <summary>
        /// Reads last data base number and its name from server
        /// </summary>
        /// <param name="strServerInstanceName"></param>
        /// <param name="strUsrName"></param>
        /// <param name="strPwd"></param>
        /// <param name="winNt">Type of connection to data base if true win NT else user/password</param>
        /// <param name="dbNumber">Output Data base number</param>
        /// <param name="dataBaseName"></param>
        public static bool GetDBNumberWithSetup(string strServerInstanceName, string strUsrName, string strPwd
            , bool winNt, ref int dbNumber, ref string dataBaseName)
        {
            // Clears the last error and keeps the caller's cursor so it can be put back after the
            // wait cursor.
            strLastMessage = string.Empty;
            Cursor dfCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // The using block disposes the connection on every return path, including the early
            // returns in the catch blocks.
            using (SqlConnection ConnectToServer = new SqlConnection())
            {
                try
                {
                    // No Initial Catalog is set, so the query below runs in the login's default
                    // database; the server waits at most 15 seconds for the connection.
                    string strConection = "Data Source=" + strServerInstanceName + ";Connect Timeout=15;";
                    if (winNt)
                    {
                        strConection += @"Integrated Security=SSPI;";
                    }
                    else
                    {
                        // With SQL authentication the user name and password are concatenated into
                        // the string as given.
                        strConection = strConection + @"User ID=" + strUsrName + @";Password=" + strPwd + @";";
                    }
                    ConnectToServer.ConnectionString = strConection;
                    ConnectToServer.Open();
                }
                catch (SqlException ex)
                {
                    // Both catch blocks report the server name and the driver's text through
                    // msgSQLConection and return false before any query runs.
                    strLastMessage = string.Format(ConfigDBMSG.msgSQLConection, strServerInstanceName, ex.Message);
                    Cursor.Current = dfCursor;
                    return false;
                }
                catch (Exception ex)
                {
                    strLastMessage = string.Format(ConfigDBMSG.msgSQLConection, strServerInstanceName, ex.Message);
                    Cursor.Current = dfCursor;
                    return false;
                }

                try
                {
                    SqlCommand nextdbnumberCommand = ConnectToServer.CreateCommand();
                    // Reads the stored database number and its name; only the first returned row
                    // is used.
                    nextdbnumberCommand.CommandText = "select value, NAME  from NETW_APP_SETTINGS where VALUETYPE = 'last_sqm_database_number'";
                    SqlDataReader DBNumber = nextdbnumberCommand.ExecuteReader();
                    // With no rows the method still returns true and leaves dbNumber and
                    // dataBaseName as the caller passed them, which is why they are ref
                    // parameters.
                    bool rows = DBNumber.HasRows;
                    if (rows)
                    {
                        object oValue = null;
                        object ovalue1 = null;
                        DBNumber.Read();
                        oValue = DBNumber.GetValue(0);
                        ovalue1 = DBNumber.GetValue(1);
                        // GetValue gives DBNull rather than null for a SQL NULL. Convert.ToString
                        // turns DBNull into an empty string, and Convert.ToInt32 then throws a
                        // FormatException that the catch below turns into false.
                        if (oValue != null)
                        {
                            // Only the part before the first dot is parsed: a stored value of
                            // "12.0" splits into "12" and "0" and yields 12. Split always returns
                            // at least one element.
                            string[] dbnumber = System.Convert.ToString(oValue).Split('.');
                            if (dbnumber.Length > 0)
                                dbNumber = System.Convert.ToInt32(dbnumber[0]);
                        }
                        if (ovalue1 != null)
                            dataBaseName = System.Convert.ToString(ovalue1);
                    }
                    DBNumber.Close();
                    // The reader and connection are closed before returning, so the later Close
                    // from the using block has nothing left to do.
                    ConnectToServer.Close();
                }
                catch (SqlException ex)
                {
                    // A failing query or conversion sets the same connection message and returns
                    // false.
                    strLastMessage = string.Format(ConfigDBMSG.msgSQLConection, strServerInstanceName, ex.Message);
                    return false;
                }
                catch (Exception ex)
                {
                    strLastMessage = string.Format(ConfigDBMSG.msgSQLConection, strServerInstanceName, ex.Message);
                    return false;
                }
                // The wait cursor is reset only on this success path and in the connection-failure
                // catches above.
                Cursor.Current = dfCursor;
                return true;
            }
        }

        /// <summary>
        /// Check if current data base exist and is available to connect
        /// </summary>
        /// <param name="productId">Product identifier</param>
        /// <param name="configSubKey">Monitored server name</param>
        /// <param name="strServerInstanceName">Server name</param>
        /// <param name="strDBNameForSearch">Data base name</param>
        /// <param name="strUsrName">User to connect to data base</param>
        /// <param name="strPwd">Password</param>
        /// <param name="winNt">Type of connection to data base if true win NT else user/password</param>
        /// <returns></returns>
        public static bool ValidateDbExistance(int productId, string configSubKey, string strServerInstanceName, string strDBNameForSearch
            , string strUsrName, string strPwd, bool winNt)
        {
            // Returns false before touching any static field or the last message when the server
            // or database name is empty, or when SQL authentication is chosen without a user name.
            if (string.IsNullOrEmpty(strServerInstanceName) || string.IsNullOrEmpty(strDBNameForSearch)
                || (!winNt && string.IsNullOrEmpty(strUsrName)))
                return false;

            // The arguments are stored before any connection attempt, so even a failed validation
            // leaves them as the current details for later messages and for ExecuteDatabaseScript.
            strDBServerNameOrIP = strServerInstanceName;
            strDBNname = strDBNameForSearch;
            strDBPassword = strPwd;
            strDBUser = strUsrName;
            bWinNT = winNt;
            strConfigSubKey = configSubKey;
            iProductId = productId;
            strLastMessage = string.Empty;

            // This string targets the database itself and has no Connect Timeout, so the SqlClient
            // default applies to it. It is used for the second connection and for the version
            // checks.
            string strDbConnection = "Data Source=" + strServerInstanceName + ";Initial Catalog=" + strDBNameForSearch + ";";
            if (winNt)
            {
                strDbConnection += @"Integrated Security=SSPI;";
            }
            else
            {
                strDbConnection = strDbConnection + @"User ID=" + strUsrName + @";Password=" + strPwd + @";";
            }

            Cursor dfCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            SqlConnection ConnectToServer = null;
            try
            {
                // A separate server-level string with a 15-second timeout is used to look the name
                // up in master before connecting to the database.
                string strConection = "Data Source=" + strServerInstanceName + ";Connect Timeout=15;";
                if (winNt)
                {
                    strConection += @"Integrated Security=SSPI;";
                }
                else
                {
                    strConection = strConection + @"User ID=" + strUsrName + @";Password=" + strPwd + @";";
                }
                ConnectToServer = new SqlConnection(strConection);
                ConnectToServer.Open();
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught here; other exceptions while building or opening the
                // connection, such as an ArgumentException for a malformed string, reach the
                // caller.
                strLastMessage = string.Format(ConfigDBMSG.msgSQLConection, strServerInstanceName, ex.Message);
                Trace.TraceError(string.Format("Exception {0}", ex.ToString()));
                Cursor.Current = dfCursor;
                return false;
            }

            SqlCommand existCommand = ConnectToServer.CreateCommand();
            // The lookup and reads below run outside any try block, so a failing query throws to
            // the caller instead of setting the last message.
            existCommand.CommandText = "SELECT name FROM master.dbo.sysdatabases WHERE name = @databaseName";
            existCommand.Parameters.AddWithValue("@databaseName", strDBNameForSearch);
            SqlDataReader existReader = existCommand.ExecuteReader();
            bool hasRows = existReader.HasRows;
            existReader.Close();
            ConnectToServer.Close();

            // A database that does not exist on the server counts as valid: the method returns
            // true with an empty message and skips the remaining checks.
            if (!hasRows)
            {
                Cursor.Current = dfCursor;
                return true;
            }

            try
            {
                // Second connection, now to the database itself with the same credentials.
                ConnectToServer = new SqlConnection(strDbConnection);
                ConnectToServer.Open();
            }
            catch (SqlException ex)
            {
                strLastMessage = string.Format(ConfigDBMSG.msgSQLConection, strServerInstanceName, ex.Message);
                Cursor.Current = dfCursor;
                Trace.TraceError(string.Format("Exception {0}", ex.ToString()));
                return false;
            }

            SqlCommand checkRightsCmnd = ConnectToServer.CreateCommand();
            // Reads every settings row; key_col comes first and key_value second.
            checkRightsCmnd.CommandText = "SELECT key_col, key_value from NETW_APP_SETTINGS";
            SqlDataReader checkRights = checkRightsCmnd.ExecuteReader();

            bool hasRights = checkRights.HasRows;
            // An empty settings table also returns true, and the version checks are skipped.
            if (!hasRights)
            {
                checkRights.Close();
                ConnectToServer.Close();
                return true;
            }
            bool datafound = false;
            // Stops at the first row whose first column, a dot and its second column join to the
            // literal below; a row with key_col "db" and key_value "0" gives "db.0" and matches.
            while (checkRights.Read())
            {
                object key_value = checkRights.GetValue(0);
                object key_col = checkRights.GetValue(1);
                string readParam = Convert.ToString(key_value) + "." + Convert.ToString(key_col);
                if (readParam == "db.0")
                {
                    datafound = true;
                    break;
                }
            }

            // No matching row gives msgMissingParams with the database name and the configured
            // registry path, and false.
            if (!datafound)
            {
                strLastMessage = string.Format(ConfigDBMSG.msgMissingParams, strDBNname, strConfigSubKey);
                return false;
            }
            checkRights.Close();
            ConnectToServer.Close();
            Cursor.Current = dfCursor;
            // Product and schema rules are left to the two-argument ValidateDataBaseVersions,
            // which always asks for schema version 1 or higher.
            return ValidateDataBaseVersions(strDbConnection, productId);
        }

        #region Get/Set Regestry Keys & Values

        /// <summary>
        /// Copies database settings from the old registry location to the current one
        /// </summary>
        /// <param name="pathToRegistry">Registry path of the settings</param>
        public static void MigrateRegistrySettings(string pathToRegistry)
        {
            // Works under HKEY_LOCAL_MACHINE.
            MigrateRegistrySettings(Registry.LocalMachine, pathToRegistry);
        }

        public static void MigrateRegistrySettings(RegistryKey rootKey, string pathToRegistry)
        {
            // The older location sits directly under the vendor key, without the product level
            // that the current formats add and without a Wow6432Node variant. If it is missing
            // there is nothing to migrate.
            RegistryKey oldKey = rootKey.OpenSubKey(string.Format(@"SOFTWARE\EllaVan\{0}", pathToRegistry));
            if (oldKey == null)
            {
                return;
            }
            string[] subKeyNames = oldKey.GetSubKeyNames();
            foreach (string subKeyName in subKeyNames)
            {
                try
                {
                    // Creates or opens pathToRegistry\subKeyName in the current layout;
                    // CreateRegistryKey chooses the Wow6432Node or plain form.
                    RegistryKey newKey = CreateRootRegistryKey(string.Format(@"{0}\{1}", pathToRegistry, subKeyName), rootKey);
                    // A subkey named "Database" receives the values itself; for any other subkey
                    // its existing "Database" child is opened for writing. OpenSubKey returns null
                    // when that child is missing, and the subkey is then skipped.
                    if (!subKeyName.Equals("Database"))
                    {
                        newKey = newKey.OpenSubKey("Database", true);
                    }
                    // The source side follows the same rule, so values are copied from the
                    // matching "Database" key in the old layout.
                    RegistryKey sourceKey = oldKey.OpenSubKey(subKeyName);
                    if (sourceKey != null && !subKeyName.Equals("Database"))
                    {
                        sourceKey = sourceKey.OpenSubKey("Database");
                    }
                    // Copying happens only when both keys were found; otherwise the subkey is
                    // passed over without any trace.
                    if (newKey != null && sourceKey != null)
                    {
                        // Each GetValue(...).ToString throws a NullReferenceException when the
                        // value is missing. The empty catch below then drops the rest of this
                        // subkey but keeps what was already written: if "UserName" is missing,
                        // audit, nextDbNumber, DatabaseServerInstance and DataBaseName are already
                        // copied.
                        string value = sourceKey.GetValue("audit").ToString();
                        // audit, nextDbNumber and UseWindowsAuthentication are written as DWORD; a
                        // value that Convert.ToInt32 cannot parse ends this subkey through the
                        // same catch.
                        newKey.SetValue("audit", Convert.ToInt32(value), RegistryValueKind.DWord);
                        value = sourceKey.GetValue("nextDbNumber").ToString();
                        newKey.SetValue("nextDbNumber", Convert.ToInt32(value), RegistryValueKind.DWord);
                        value = sourceKey.GetValue("DatabaseServerInstance").ToString();
                        newKey.SetValue("DatabaseServerInstance", value);
                        value = sourceKey.GetValue("DataBaseName").ToString();
                        newKey.SetValue("DataBaseName", value);
                        value = sourceKey.GetValue("UserName").ToString();
                        newKey.SetValue("UserName", value);
                        // The password is copied in its stored form; no DecodeString step happens
                        // during migration.
                        value = sourceKey.GetValue("DbUserPassword").ToString();
                        newKey.SetValue("DbUserPassword", value);
                        value = sourceKey.GetValue("UseWindowsAuthentication").ToString();
                        newKey.SetValue("UseWindowsAuthentication", Convert.ToInt32(value), RegistryValueKind.DWord);
                        value = sourceKey.GetValue("ServiceAccountName").ToString();
                        newKey.SetValue("ServiceAccountName", value);
                        value = sourceKey.GetValue("ReportingAccountName").ToString();
                        newKey.SetValue("ReportingAccountName", value);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static RegistryKey CreateConfigRegistryKey(string pathToRegistry, string strDBNameForSearch, RegistryKey rootKey)
        {
            // Both forms of the key path are formatted from the same arguments, and
            // CreateRegistryKey decides which one is used.
            string regPath = string.Format(EllaVanRegKey_x, pathToRegistry, strDBNameForSearch);
            string regPath64 = string.Format(EllaVanRegKey_64AutOn32Key, pathToRegistry, strDBNameForSearch);
            return CreateRegistryKey(rootKey, regPath, regPath64);
        }

        public static RegistryKey CreateConfigRegistryKey(string pathToRegistry, string strDBNameForSearch)
        {
            // Uses HKEY_LOCAL_MACHINE as the root.
            return CreateConfigRegistryKey(pathToRegistry, strDBNameForSearch, Registry.LocalMachine);
        }

        public static RegistryKey CreateRootRegistryKey(string pathToRegistry, RegistryKey rootKey)
        {
            // Root key of one server path with no database key name below it;
            // MigrateRegistrySettings builds its target keys through this.
            string regPath = string.Format(SOFTWARE_EllaVan_SqlChangeReporter_key, pathToRegistry);
            string regPath64 = string.Format(SOFTWARE_AutonomyEllaVan_SqlChangeReporter_key, pathToRegistry);
            return CreateRegistryKey(rootKey, regPath, regPath64);
        }

        public static RegistryKey CreateRegistryKey(RegistryKey rootKey, string regPath, string regPath64)
        {
            RegistryKey rkg = null;
            // The Wow6432Node path is chosen only for a 64-bit process on a 64-bit OS. A 32-bit
            // process on a 64-bit OS opens the plain path, which Windows registry redirection maps
            // to the same Wow6432Node location, so both kinds of process share one set of
            // settings.
            if (OSBits.Is64BitOperatingSystem() && IntPtr.Size == 8)
            {
                // CreateSubKey opens the key when it exists and creates the missing parts
                // otherwise. The returned key is writable, and missing access rights show up as
                // exceptions from the registry API.
                rkg = rootKey.CreateSubKey(regPath64, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            else
            {
                rkg = rootKey.CreateSubKey(regPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            return rkg;
        }

        public static RegistryKey OpenConfigRegistryKey(string pathToRegistry, string strDBNameForSearch, bool writable)
        {
            string regPath = string.Format(EllaVanRegKey_x, pathToRegistry, strDBNameForSearch);
            string regPath64 = string.Format(EllaVanRegKey_64AutOn32Key, pathToRegistry, strDBNameForSearch);
            // Always reads under HKEY_LOCAL_MACHINE, so the settings are machine-wide.
            return OpenRegistryKey(Registry.LocalMachine, regPath, regPath64, writable);
        }

        public static RegistryKey OpenRegistryKey(RegistryKey rootKey, string regPath, string regPath64, bool writable)
        {
            RegistryKey rkg = null;
            // Same view rule as CreateRegistryKey. OpenSubKey returns null for a missing key,
            // which is how the callers test whether settings exist.
            if (OSBits.Is64BitOperatingSystem() && IntPtr.Size == 8)
            {
                rkg = rootKey.OpenSubKey(regPath64, writable);
            }
            else
            {
                rkg = rootKey.OpenSubKey(regPath, writable);
            }
            return rkg;
        }

        public static RegistryKey OpenRootRegistryKey(string pathToRegistry, RegistryKey rootKey, bool writable)
        {
            // Opens the server's root key with the same view choice; it creates nothing when the
            // key is missing.
            string regPath = string.Format(SOFTWARE_EllaVan_SqlChangeReporter_key, pathToRegistry);
            string regPath64 = string.Format(SOFTWARE_AutonomyEllaVan_SqlChangeReporter_key, pathToRegistry);
            return OpenRegistryKey(rootKey, regPath, regPath64, writable);
        }

        #endregion

        /// <summary>
        /// Check data base using connection settings saved in registry
        /// </summary>
        /// <param name="strDBNameForSearch">Data base key name</param>
        /// <param name="pathToRegistry">Monitored server registry path</param>
        /// <param name="productId">Product identifier</param>
        /// <returns></returns>
        public static bool ValidateDataBase(string strDBNameForSearch, string pathToRegistry, int productId)
        {
            // The cleaned path is used for the registry open below, while the raw pathToRegistry
            // goes to GetRegistryConnectionString, which cleans it again itself.
            string regPath = CleanUpPath(pathToRegistry);
            iProductId = productId;
            // pathToRegistry must not be null, because Contains runs before the try block. Only
            // the first segment is kept for messages: "HOST\INST" gives serverHost "HOST".
            strConfigSubKey = pathToRegistry;
            string serverHost = strConfigSubKey;
            if (strConfigSubKey.Contains(@"\"))
            {
                serverHost = serverHost.Split('\\')[0];
            }
            // A missing configuration key only writes a trace and returns false, leaving the last
            // message as it was.
            RegistryKey rkg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
            if (rkg == null)
            {
                Trace.TraceError("Registry key not found: " + regPath + @"\" + strDBNameForSearch);
                return false;
            }

            try
            {
                // The static fields are passed by ref, so they are overwritten with the registry
                // values; CheckDatabaseVersion later puts these fields into its messages.
                string strDbConnection = GetRegistryConnectionString(strDBNameForSearch, pathToRegistry, ref strDBServerNameOrIP, ref strDBNname,
                    ref strDBUser, ref strDBPassword, ref bWinNT);
                // An empty string means the server, the database name or, with SQL authentication,
                // the user name is missing in the registry.
                if (string.IsNullOrEmpty(strDbConnection))
                {
                    strLastMessage = ConfigDBMSG.msgReadingFromRegistry;
                    Trace.TraceWarning(string.Format("Cannot read connection settings {0} from {1}", strDBNameForSearch, pathToRegistry));
                    return false;
                }
                Cursor dfCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                SqlConnection ConnectToServer = null;
                try
                {
                    // The server-level connection is built from the values just read, with a
                    // 15-second timeout.
                    string strConection = "Data Source=" + strDBServerNameOrIP + ";Connect Timeout=15;";
                    if (bWinNT)
                    {
                        strConection += @"Integrated Security=SSPI;";
                    }
                    else
                    {
                        strConection = strConection + @"User ID=" + strDBUser + @";Password=" + strDBPassword + @";";
                    }
                    ConnectToServer = new SqlConnection(strConection);
                    ConnectToServer.Open();
                }
                catch (SqlException ex)
                {
                    strLastMessage = string.Format(ConfigDBMSG.msgSQLConection, strDBServerNameOrIP, ex.Message);
                    Cursor.Current = dfCursor;
                    return false;
                }

                SqlCommand existCommand = ConnectToServer.CreateCommand();
                existCommand.CommandText = "SELECT name FROM master.dbo.sysdatabases WHERE name = @databaseName";
                // A null database name is searched as an empty string, which finds no database.
                existCommand.Parameters.AddWithValue("@databaseName", strDBNname ?? string.Empty);
                SqlDataReader existReader = existCommand.ExecuteReader();
                bool hasRows = existReader.HasRows;
                existReader.Close();
                ConnectToServer.Close();
                // As in ValidateDbExistance, a database that does not exist counts as valid and
                // returns true.
                if (!hasRows)
                {
                    Cursor.Current = dfCursor;
                    return true;
                }

                try
                {
                    // Connects with the registry string, which carries Connect Timeout only when
                    // it is 15 or more.
                    ConnectToServer = new SqlConnection(strDbConnection);
                    ConnectToServer.Open();
                }
                catch (SqlException ex)
                {
                    strLastMessage = string.Format(ConfigDBMSG.msgSQLConection, strDBServerNameOrIP, ex.Message);
                    Cursor.Current = dfCursor;
                    return false;
                }

                SqlCommand checkRightsCmnd = ConnectToServer.CreateCommand();
                checkRightsCmnd.CommandText = "SELECT key_col, key_value from NETW_APP_SETTINGS";
                SqlDataReader checkRights = checkRightsCmnd.ExecuteReader();
                // An empty settings table returns true without the version checks.
                if (!checkRights.HasRows)
                {
                    checkRights.Close();
                    ConnectToServer.Close();
                    return true;
                }
                bool datafound = false;
                while (checkRights.Read())
                {
                    object key_value = checkRights.GetValue(0);
                    object key_col = checkRights.GetValue(1);
                    string readParam = Convert.ToString(key_value) + "." + Convert.ToString(key_col);
                    // Same match rule as in ValidateDbExistance: the row whose two columns join to
                    // "db.0".
                    if (readParam == "db.0")
                    {
                        datafound = true;
                        break;
                    }
                }
                if (!datafound)
                {
                    // The missing-settings message names the first segment of the server path
                    // instead of the full registry path.
                    strLastMessage = string.Format(ConfigDBMSG.msgMissingParams, strDBNname, serverHost);
                    return false;
                }
                checkRights.Close();
                ConnectToServer.Close();
                Cursor.Current = dfCursor;
                // Continues with the product and schema checks, which require schema version 1 or
                // higher.
                return ValidateDataBaseVersions(strDbConnection, productId);
            }
            catch (Exception ex)
            {
                strLastMessage = ex.Message;
                Trace.TraceError("Cannot validate database. Error: " + ex.Message);
                Trace.TraceError("StackTrace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Check data base using connection settings saved in registry and the required data base version
        /// </summary>
        /// <param name="strDBNameForSearch">Data base key name</param>
        /// <param name="pathToRegistry">Monitored server registry path</param>
        /// <param name="productId">Product identifier</param>
        /// <param name="requiredVersion">Minimal data base version</param>
        /// <returns></returns>
        public static bool ValidateDataBase(string strDBNameForSearch, string pathToRegistry, int productId, int requiredVersion)
        {
            // Same flow as the three-argument overload; only the last step differs, passing
            // requiredVersion to the version check.
            string regPath = CleanUpPath(pathToRegistry);
            iProductId = productId;
            strConfigSubKey = pathToRegistry;
            string serverHost = strConfigSubKey;
            if (strConfigSubKey.Contains(@"\"))
            {
                serverHost = serverHost.Split('\\')[0];
            }
            RegistryKey rkg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
            if (rkg == null)
            {
                Trace.TraceError("Registry key not found: " + regPath + @"\" + strDBNameForSearch);
                return false;
            }

            try
            {
                string strDbConnection = GetRegistryConnectionString(strDBNameForSearch, pathToRegistry, ref strDBServerNameOrIP, ref strDBNname,
                    ref strDBUser, ref strDBPassword, ref bWinNT);
                if (string.IsNullOrEmpty(strDbConnection))
                {
                    strLastMessage = ConfigDBMSG.msgReadingFromRegistry;
                    Trace.TraceWarning(string.Format("Cannot read connection settings {0} from {1}", strDBNameForSearch, pathToRegistry));
                    return false;
                }
                Cursor dfCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                SqlConnection ConnectToServer = null;
                try
                {
                    string strConection = "Data Source=" + strDBServerNameOrIP + ";Connect Timeout=15;";
                    if (bWinNT)
                    {
                        strConection += @"Integrated Security=SSPI;";
                    }
                    else
                    {
                        strConection = strConection + @"User ID=" + strDBUser + @";Password=" + strDBPassword + @";";
                    }
                    ConnectToServer = new SqlConnection(strConection);
                    ConnectToServer.Open();
                }
                catch (SqlException ex)
                {
                    strLastMessage = string.Format(ConfigDBMSG.msgSQLConection, strDBServerNameOrIP, ex.Message);
                    Cursor.Current = dfCursor;
                    return false;
                }

                SqlCommand existCommand = ConnectToServer.CreateCommand();
                existCommand.CommandText = "SELECT name FROM master.dbo.sysdatabases WHERE name = @databaseName";
                existCommand.Parameters.AddWithValue("@databaseName", strDBNname ?? string.Empty);
                SqlDataReader existReader = existCommand.ExecuteReader();
                bool hasRows = existReader.HasRows;
                existReader.Close();
                ConnectToServer.Close();
                if (!hasRows)
                {
                    Cursor.Current = dfCursor;
                    return true;
                }

                try
                {
                    ConnectToServer = new SqlConnection(strDbConnection);
                    ConnectToServer.Open();
                }
                catch (SqlException ex)
                {
                    strLastMessage = string.Format(ConfigDBMSG.msgSQLConection, strDBServerNameOrIP, ex.Message);
                    Cursor.Current = dfCursor;
                    return false;
                }

                SqlCommand checkRightsCmnd = ConnectToServer.CreateCommand();
                checkRightsCmnd.CommandText = "SELECT key_col, key_value from NETW_APP_SETTINGS";
                SqlDataReader checkRights = checkRightsCmnd.ExecuteReader();
                if (!checkRights.HasRows)
                {
                    checkRights.Close();
                    ConnectToServer.Close();
                    return true;
                }
                bool datafound = false;
                while (checkRights.Read())
                {
                    object key_value = checkRights.GetValue(0);
                    object key_col = checkRights.GetValue(1);
                    string readParam = Convert.ToString(key_value) + "." + Convert.ToString(key_col);
                    if (readParam == "db.0")
                    {
                        datafound = true;
                        break;
                    }
                }
                if (!datafound)
                {
                    strLastMessage = string.Format(ConfigDBMSG.msgMissingParams, strDBNname, serverHost);
                    return false;
                }
                checkRights.Close();
                ConnectToServer.Close();
                Cursor.Current = dfCursor;
                // The caller's minimum schema version replaces the fixed 1 used by the other
                // overload.
                return ValidateDataBaseVersions(strDbConnection, productId, requiredVersion);
            }
            catch (Exception ex)
            {
                strLastMessage = ex.Message;
                Trace.TraceError("Cannot validate database. Error: " + ex.Message);
                Trace.TraceError("StackTrace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Check data base numbers and the required data base version
        /// </summary>
        /// <param name="connectionString">Connection string to data base</param>
        /// <param name="productId">Product identifier</param>
        /// <param name="requiredVersion">Minimal data base version</param>
        /// <returns></returns>
        private static bool ValidateDataBaseVersions(string connectionString, int productId, int requiredVersion)
        {
            Cursor dfCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // The connection is opened outside any try block, so a failure to open or read reaches
            // the caller; in ValidateDataBase that is its outer catch.
            SqlConnection cn = new SqlConnection(connectionString);
            cn.Open();
            // Copied only to be handed to CheckDatabaseVersion once the product rules pass.
            int dbVersion = requiredVersion;
            bool findBd = false;
            SqlCommand nextdbnumberCommand = cn.CreateCommand();
            // Reads every stored database number row; column 0 is the number, column 1 the
            // database name.
            nextdbnumberCommand.CommandText = "select value, NAME  from NETW_APP_SETTINGS where VALUETYPE = 'last_sqm_database_number' ;";
            SqlDataReader DBNumber = null;
            DBNumber = nextdbnumberCommand.ExecuteReader();
            if (DBNumber == null)
            {
                findBd = false;
            }
            else
            {
                bool rows = DBNumber.HasRows;
                if (rows)
                {
                    // Both lists get one entry per row, so the same index in each refers to the
                    // same row; the error messages below rely on that.
                    List<int> listDBNumber = new List<int>();
                    List<string> listDbName = new List<string>();
                    while (DBNumber.Read())
                    {
                        object oValue = null;
                        object ovalue1 = null;
                        oValue = DBNumber.GetValue(0);
                        ovalue1 = DBNumber.GetValue(1);
                        if (oValue != null)
                        {
                            listDBNumber.Add(Convert.ToInt32(oValue));
                        }
                        if (ovalue1 != null)
                        {
                            listDbName.Add(Convert.ToString(ovalue1));
                        }
                    }

                    bool find = false;
                    int counter = -1;
                    // Products 3 and 7 are accepted as soon as any row holds number 1. Example:
                    // numbers {1}, productId 7 gives true.
                    if (listDBNumber.Contains(1) && (productId == 3 || productId == 7))
                    {
                        findBd = true;
                        cn.Close();
                        Cursor.Current = dfCursor;
                    }
                    else if (listDBNumber.Contains(productId))
                    {
                        // Product 1 is accepted whenever its own number is present.
                        if (productId == 1)
                        {
                            cn.Close();
                            Cursor.Current = dfCursor;
                            findBd = true;
                        }
                        else
                        {
                            // For other products, a row holding 1 that comes before any other
                            // match fails the check and names that row's database. Example:
                            // numbers {1,4}, productId 4 stops at index 0, so the message uses
                            // listDbName[0] and the result is false. Numbers {4,5} with productId
                            // 4 give true.
                            foreach (int dbFoundNumber in listDBNumber)
                            {
                                counter++;
                                if (dbFoundNumber < productId && dbFoundNumber == 1 && productId != 3 && productId != 7)
                                {
                                    find = true;
                                    break;
                                }
                            }
                            if (find)
                            {
                                strLastMessage = string.Format(ConfigDBMSG.msgRegVersionCorupted, listDbName[counter]);
                                cn.Close();
                                Cursor.Current = dfCursor;
                                findBd = false;
                            }
                            else
                            {
                                cn.Close();
                                Cursor.Current = dfCursor;
                                findBd = true;
                            }
                        }
                    }
                    else
                    {
                        // If the product's number is absent, the check fails and names the row
                        // with the smallest number. Because of >=, the last of several equal
                        // minima wins: numbers {5,2,2} with productId 4 point counter at index 2.
                        int min = listDBNumber[0];
                        int index = -1;
                        foreach (int ndbfoundnumber in listDBNumber)
                        {
                            index++;
                            if (min >= ndbfoundnumber)
                            {
                                counter = index;
                                min = ndbfoundnumber;
                            }
                        }
                        strLastMessage = string.Format(ConfigDBMSG.msgRegVersionCorupted, listDbName[counter]);
                        cn.Close();
                        Cursor.Current = dfCursor;
                        findBd = false;
                    }
                }
                else
                {
                    // A table with no matching rows is accepted, so only the schema version is
                    // checked.
                    cn.Close();
                    Cursor.Current = dfCursor;
                    findBd = true;
                }
            }
            // Every branch above has already closed the connection. CheckDatabaseVersion calls
            // Open itself, and SqlConnection.Open throws on a connection that is already open.
            if (findBd)
            {
                findBd = CheckDatabaseVersion(dbVersion, cn);
            }
            // Close on an already closed SqlConnection does nothing, so this final call is
            // harmless after the branches above.
            cn.Close();
            Cursor.Current = dfCursor;
            return findBd;
        }

        /// <summary>
        /// Normalizes registry path
        /// </summary>
        /// <param name="pathToRegistry"></param>
        /// <returns></returns>
        public static string NormalizeRegistryPath(string pathToRegistry)
        {
            // Adds "SOFTWARE" with no separator, so a path that starts with a backslash comes out
            // whole: "\Prod\Srv" becomes "SOFTWARE\Prod\Srv". The test ignores case, and a null
            // path throws.
            if (!pathToRegistry.StartsWith(@"SOFTWARE\", StringComparison.OrdinalIgnoreCase))
            {
                pathToRegistry = "SOFTWARE" + pathToRegistry;
            }
            // Collapses doubled backslashes: "SOFTWARE\\Srv" becomes "SOFTWARE\Srv".
            pathToRegistry = pathToRegistry.Replace(@"\\", @"\");
            return pathToRegistry;
        }

        /// <summary>
        /// Check data base numbers for the product
        /// </summary>
        /// <param name="connectionString">Connection string to data base</param>
        /// <param name="productId">Product identifier</param>
        /// <returns></returns>
        private static bool ValidateDataBaseVersions(string connectionString, int productId)
        {
            Cursor dfCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            SqlConnection cn = new SqlConnection(connectionString);
            cn.Open();
            // This overload always asks CheckDatabaseVersion for schema version 1 or higher.
            int dbVersion = 1;
            bool findBd = false;
            SqlCommand nextdbnumberCommand = cn.CreateCommand();
            nextdbnumberCommand.CommandText = "select value, NAME  from NETW_APP_SETTINGS where VALUETYPE = 'last_sqm_database_number' ;";
            SqlDataReader DBNumber = null;
            DBNumber = nextdbnumberCommand.ExecuteReader();
            if (DBNumber == null)
            {
                findBd = false;
            }
            else
            {
                bool rows = DBNumber.HasRows;
                if (rows)
                {
                    List<int> listDBNumber = new List<int>();
                    List<string> listDbName = new List<string>();
                    while (DBNumber.Read())
                    {
                        object oValue = null;
                        object ovalue1 = null;
                        oValue = DBNumber.GetValue(0);
                        ovalue1 = DBNumber.GetValue(1);
                        if (oValue != null)
                        {
                            listDBNumber.Add(Convert.ToInt32(oValue));
                        }
                        if (ovalue1 != null)
                        {
                            listDbName.Add(Convert.ToString(ovalue1));
                        }
                    }

                    bool find = false;
                    int counter = -1;
                    // Any row holding 1, 3 or 7 passes, whatever productId is. Example: numbers
                    // {3} with productId 5 give true, followed only by the schema check.
                    if (listDBNumber.FindAll(number => number == 1 || number == 3 || number == 7).Count > 0)
                    {
                        findBd = true;
                        cn.Close();
                        Cursor.Current = dfCursor;
                    }
                    else if (listDBNumber.Contains(productId))
                    {
                        if (productId == 1)
                        {
                            cn.Close();
                            Cursor.Current = dfCursor;
                            findBd = true;
                        }
                        else
                        {
                            foreach (int dbFoundNumber in listDBNumber)
                            {
                                counter++;
                                if (dbFoundNumber < productId && dbFoundNumber == 1 && productId != 3 && productId != 7)
                                {
                                    find = true;
                                    break;
                                }
                            }
                            if (find)
                            {
                                strLastMessage = string.Format(ConfigDBMSG.msgRegVersionCorupted, listDbName[counter]);
                                cn.Close();
                                Cursor.Current = dfCursor;
                                findBd = false;
                            }
                            else
                            {
                                cn.Close();
                                Cursor.Current = dfCursor;
                                findBd = true;
                            }
                        }
                    }
                    else
                    {
                        // As in the other overload, a missing product number fails and names the
                        // row with the smallest number, the last one among equal minima.
                        int min = listDBNumber[0];
                        int index = -1;
                        foreach (int ndbfoundnumber in listDBNumber)
                        {
                            index++;
                            if (min >= ndbfoundnumber)
                            {
                                counter = index;
                                min = ndbfoundnumber;
                            }
                        }
                        strLastMessage = string.Format(ConfigDBMSG.msgRegVersionCorupted, listDbName[counter]);
                        cn.Close();
                        Cursor.Current = dfCursor;
                        findBd = false;
                    }
                }
                else
                {
                    cn.Close();
                    Cursor.Current = dfCursor;
                    findBd = true;
                }
            }
            // The schema check runs only when the product rules passed, on a connection that is
            // closed at this point.
            if (findBd)
            {
                findBd = CheckDatabaseVersion(dbVersion, cn);
            }
            cn.Close();
            Cursor.Current = dfCursor;
            return findBd;
        }

        /// <summary>
        /// Compares data base version with the required one
        /// </summary>
        /// <param name="requiredVersion">Minimal data base version</param>
        /// <param name="connection">Connection to data base</param>
        /// <returns></returns>
        private static bool CheckDatabaseVersion(int requiredVersion, SqlConnection connection)
        {
            // Expects a closed connection and opens it itself.
            connection.Open();
            SqlCommand versionCommand = connection.CreateCommand();
            // Only the first row is read; STATUS is column 0 and DB_VERSION column 2.
            versionCommand.CommandText = "SELECT STATUS, NAME, DB_VERSION FROM NETW_DB_VERSION";
            SqlDataReader versionReader = null;
            versionReader = versionCommand.ExecuteReader();
            if (versionReader == null)
            {
                strLastMessage = string.Format(ConfigDBMSG.msgCannotReadValue, "DB_VERSION", strDBNname);
                connection.Close();
                return false;
            }
            bool rows = versionReader.HasRows;
            if (rows)
            {
                int fieldCount = 0;
                fieldCount = versionReader.FieldCount;
                // If the table has fewer than three columns, the method writes an information
                // trace and returns false without setting a message.
                if (fieldCount >= 3)
                {
                    versionReader.Read();
                    object status = null;
                    object version = null;
                    int dbVersion = 0;
                    status = versionReader.GetValue(0);
                    // The version is taken only when STATUS converts to 0; any other status leaves
                    // dbVersion at 0. Example with a required version of 3: STATUS 0 and
                    // DB_VERSION 4 pass, while STATUS 1 gives 0 < 3 and msgOldDatabaseVersion.
                    if (Convert.ToInt32(status) == 0)
                    {
                        version = versionReader.GetValue(2);
                    }
                    if (version != null)
                    {
                        dbVersion = Convert.ToInt32(version);
                    }
                    // An equal version passes; the message uses the database name and server from
                    // the static fields, not from the connection.
                    if (dbVersion < requiredVersion)
                    {
                        strLastMessage = string.Format(ConfigDBMSG.msgOldDatabaseVersion, strDBNname, strDBServerNameOrIP);
                        connection.Close();
                        return false;
                    }
                    connection.Close();
                    return true;
                }
                Trace.TraceInformation("Unexpected number of columns in version table: " + fieldCount);
                connection.Close();
                return false;
            }
            // An empty version table is accepted only for product 6. The connection stays open on
            // this path, and both callers close it right after.
            if (iProductId == 6)
            {
                return true;
            }
            // For other products an empty table counts as an old database.
            strLastMessage = string.Format(ConfigDBMSG.msgOldDatabaseVersion, strDBNname, strDBServerNameOrIP);
            connection.Close();
            return false;
        }

        private static bool ValidateDataBaseDisplayConfigDlg(string strServerInstanceName, string strDBNameForSearch, bool winNt
            , int iDbNum, int productId, bool disableUI, bool updateMode, string appPath)
        {
            bool findBd = false;
            var result = DialogResult.None;
            // Shows the dialog modally from appPath; only DialogResult.OK gives true, and any
            // other result, including closing the window, gives false.
            var dlg = new global::EllaVan.SqlWizard.SharedData.Database.DatabaseConfigDialog(appPath);
            result = dlg.ShowDialog();
            switch (result)
            {
                case DialogResult.OK:
                    findBd = true;
                    break;
                default:
                    break;
            }
            return findBd;
        }

        private static bool ValidateDataBaseDisplayConfigDlgUpdate(string strServerInstanceName, string strDBNameForSearch, bool winNt
            , int iDbNum, int productId, bool disableUI, bool updateMode, string appPath, bool getCreds)
        {
            bool findBd = false;
            var result = DialogResult.None;
            // Same behaviour: only DialogResult.OK from the dialog built on appPath gives true.
            var dlg = new global::EllaVan.SqlWizard.SharedData.Database.DatabaseConfigDialog(appPath);
            result = dlg.ShowDialog();
            switch (result)
            {
                case DialogResult.OK:
                    findBd = true;
                    break;
                default:
                    break;
            }
            return findBd;
        }

        #region Get/Set Regestry Keys & Values

        /// <summary>
        /// Reads next data base number from registry, creates the value if it is missing
        /// </summary>
        /// <param name="strDBNameForSearch">Data base key name</param>
        /// <param name="pathToRegistry">Path to registry</param>
        /// <returns>Next data base number</returns>
        public static int GetNextDataBaseNumber(string strDBNameForSearch, string pathToRegistry)
        {
            string regPath = CleanUpPath(pathToRegistry);
            int dbNum = 0;
            // Opened read-only; the writes below go through Registry.SetValue instead of this key
            // object.
            RegistryKey rkReg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
            if (rkReg != null)
            {
                object dbNnumber = rkReg.GetValue("nextDbNumber");
                // A missing value is created as 1 and 1 is returned, so a first call and a call
                // after creation both start numbering at 1.
                if (dbNnumber == null)
                {
                    // rkReg.Name is the full path starting with HKEY_LOCAL_MACHINE.
                    // Registry.SetValue opens that path again with write access, which the
                    // read-only handle does not allow.
                    Registry.SetValue(rkReg.Name, "nextDbNumber", 1, RegistryValueKind.DWord);
                    dbNum = 1;
                }
                else
                {
                    // The DWORD value is returned as stored: a stored 4 gives 4. This call does
                    // not increment it; SetNextDataBaseNumber writes the next value.
                    dbNum = Convert.ToInt32(rkReg.GetValue("nextDbNumber"));
                }
            }
            else
            {
                try
                {
                    // With no key at all, the key is created with nextDbNumber 1 and audit 0. A
                    // failure is only traced, and the method then returns 0, which means neither
                    // read nor created.
                    rkReg = CreateConfigRegistryKey(regPath, strDBNameForSearch);
                    if (rkReg != null)
                    {
                        Registry.SetValue(rkReg.Name, "nextDbNumber", 1, RegistryValueKind.DWord);
                        Registry.SetValue(rkReg.Name, "audit", 0, RegistryValueKind.DWord);
                        dbNum = 1;
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Cannot create registry key.Error: " + ex.Message);
                    Trace.TraceError("StackTrace: " + ex.StackTrace);
                }
            }
            return dbNum;
        }

        /// <summary>
        /// Saves next data base number in registry
        /// </summary>
        /// <param name="strDBNameForSearch">Data base key name</param>
        /// <param name="pathToRegistry">Path to registry</param>
        /// <param name="iVal">Number for placing in registry </param>
        public static void SetNextDataBaseNumber(string strDBNameForSearch, string pathToRegistry, int iVal)
        {
            string regPath = CleanUpPath(pathToRegistry);
            // Creates the key when it is missing. Exceptions from opening, creating or writing are
            // not caught here.
            RegistryKey rkg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
            if (rkg == null)
            {
                rkg = CreateConfigRegistryKey(regPath, strDBNameForSearch);
            }
            // Stored as DWORD through the key's full name, since the key above was opened
            // read-only.
            Registry.SetValue(rkg.Name, "nextDbNumber", iVal, RegistryValueKind.DWord);
        }

        public static bool GetExtraAuditingStatus(string strDBNameForSearch, string pathToRegistry)
        {
            bool auditingEnables = false;
            string regPath = CleanUpPath(pathToRegistry);
            RegistryKey reg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
            if (reg != null)
            {
                // A DWORD of 0 gives false and any other value true. A missing value defaults to
                // 0, and a missing key also gives false.
                auditingEnables = Convert.ToBoolean(reg.GetValue("audit", 0));
            }
            return auditingEnables;
        }

        public static string GetRegistryServiceAccount(string strDBNameForSearch, string pathToRegistry)
        {
            string regPath = CleanUpPath(pathToRegistry);
            string account = string.Empty;
            RegistryKey reg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
            if (reg != null)
            {
                // Returns an empty string when the key or value is missing; BuildHtmlBodyPart
                // tests for that emptiness.
                account = reg.GetValue("ServiceAccountName", string.Empty).ToString();
            }
            return account;
        }

        public static string GetRegistryReportingAccount(string strDBNameForSearch, string pathToRegistry)
        {
            string regPath = CleanUpPath(pathToRegistry);
            string account = string.Empty;
            RegistryKey reg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
            if (reg != null)
            {
                // Same lookup for the reporting account, empty when absent.
                account = reg.GetValue("ReportingAccountName", string.Empty).ToString();
            }
            return account;
        }

        public static string CreateDbConnectionString(string strDBNameForSearch, string pathToRegistry)
        {
            // The out values are discarded; the result is the same string as from
            // GetRegistryConnectionString, empty when settings are incomplete.
            string strDBServerInstance = string.Empty;
            string strDBPath = string.Empty;
            string strUser = string.Empty;
            string strPassword = string.Empty;
            bool winNt = false;
            return GetRegistryConnectionString(strDBNameForSearch, pathToRegistry, ref strDBServerInstance, ref strDBPath,
                ref strUser, ref strPassword, ref winNt);
        }

        /// <summary>
        /// Reads connection settings from registry and builds connection string
        /// </summary>
        /// <param name="strDBNameForSearch">Data base key name</param>
        /// <param name="pathToRegistry">Path to registry</param>
        /// <param name="strDBServerInstance">Output server instance</param>
        /// <param name="strDBPath">Output data base name</param>
        /// <param name="strUser">Output user name</param>
        /// <param name="strPassword">Output password</param>
        /// <param name="winNt">Output authentication type</param>
        /// <param name="connectTimeout">Connection timeout, values below 15 are read from registry</param>
        /// <returns>Connection string or empty string if settings are incomplete</returns>
        public static string GetRegistryConnectionString(string strDBNameForSearch, string pathToRegistry, ref string strDBServerInstance,
            ref string strDBPath, ref string strUser, ref string strPassword, ref bool winNt, int connectTimeout)
        {
            // Output parameters keep the caller's values when the key cannot be opened, and the
            // result is then empty.
            string regPath = CleanUpPath(pathToRegistry);
            string connectionString = string.Empty;
            RegistryKey reg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
            if (reg != null)
            {
                // Each read has a default so that ToString never runs on null for a missing value.
                strDBServerInstance = reg.GetValue("DatabaseServerInstance", string.Empty).ToString();
                strDBPath = reg.GetValue("DataBaseName", string.Empty).ToString();
                strUser = reg.GetValue("UserName", string.Empty).ToString();
                // The password is stored encoded and passes through CommonUtils.DecodeString
                // before it goes into the connection string.
                strPassword = CommonUtils.DecodeString(reg.GetValue("DbUserPassword", string.Empty).ToString());
                // A DWORD of 0 or 1 becomes a bool; a missing value means SQL authentication.
                winNt = Convert.ToBoolean(reg.GetValue("UseWindowsAuthentication", 0));
                try
                {
                    // A caller's timeout of 15 or more is kept; anything lower is replaced by the
                    // registry value "ConnectTimeout", or 15 when that value is absent or not a
                    // number. Examples: passing 0 with a stored 30 gives 30, passing 20 ignores
                    // the registry and keeps 20, and a stored 5 gives 5.
                    if (connectTimeout < 15)
                    {
                        if (!int.TryParse(reg.GetValue("ConnectTimeout", 15).ToString(), out connectTimeout))
                        {
                            connectTimeout = 15;
                        }
                    }
                }
                catch (Exception)
                {
                    // If reading the value throws, the timeout is raised to 15 unless the caller
                    // already gave 15 or more.
                    if (connectTimeout < 15)
                    {
                        connectTimeout = 15;
                    }
                }
                // The key is closed only after all outputs are set, so the ref parameters are
                // filled even when no string is built.
                reg.Close();
                // A string is built only when server and database name are present and Windows
                // authentication is on or a user name exists; otherwise the result is empty.
                if (!string.IsNullOrEmpty(strDBServerInstance) && !string.IsNullOrEmpty(strDBPath))
                {
                    if (winNt || !string.IsNullOrEmpty(strUser))
                    {
                        // Example with Windows authentication and a timeout of 30: "Data
                        // Source=SRV;Initial Catalog=DB;Integrated Security=SSPI;Connect
                        // Timeout=30;".
                        connectionString = "Data Source=" + strDBServerInstance + ";Initial Catalog=" + strDBPath + ";";
                        if (winNt)
                        {
                            connectionString += "Integrated Security=SSPI;";
                        }
                        else
                        {
                            connectionString = connectionString + "User ID=" + strUser + ";Password=" + strPassword + ";";
                        }
                        // A timeout below 15, such as a stored 5, is left out, so the SqlClient
                        // default applies.
                        if (connectTimeout >= 15)
                        {
                            connectionString = connectionString + "Connect Timeout=" + connectTimeout.ToString() + ";";
                        }
                        return connectionString;
                    }
                }
            }
            return connectionString;
        }

        public static string GetRegistryConnectionString(string strDBNameForSearch, string pathToRegistry, ref string strDBServerInstance,
            ref string strDBPath, ref string strUser, ref string strPassword, ref bool winNt)
        {
            // Passing 0 makes the registry "ConnectTimeout" value decide the timeout.
            return GetRegistryConnectionString(strDBNameForSearch, pathToRegistry, ref strDBServerInstance, ref strDBPath,
                ref strUser, ref strPassword, ref winNt, 0);
        }

        /// <summary>
        /// Returns installation folder of the product
        /// </summary>
        /// <param name="pathToRegistry">Path to registry</param>
        /// <returns>Folder path ending with '\'</returns>
        public static string GetInstallPath(string pathToRegistry)
        {
            // "SOFTWARE\" is removed wherever it occurs, with case counted, and only the first
            // segment is kept: "SOFTWARE\Prod\Srv" gives "Prod".
            string productKey = pathToRegistry.Replace(@"SOFTWARE\", string.Empty).Trim();
            if (productKey.Contains(@"\"))
            {
                productKey = productKey.Split('\\')[0];
            }
            string installPath = string.Empty;
            // The Wow6432Node key is tried first; the plain key is used when that key is missing
            // or has no InstallPath.
            RegistryKey rkg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\EllaVan\SqlChangeReporter\" + productKey);
            if (rkg == null || rkg.GetValue("InstallPath", string.Empty).ToString() == string.Empty)
            {
                rkg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EllaVan\SqlChangeReporter\" + productKey);
            }
            if (rkg != null)
            {
                installPath = rkg.GetValue("InstallPath", string.Empty).ToString();
            }
            // Without an InstallPath, the folder of the running program is used: the entry
            // assembly, or else the calling or executing assembly when there is no entry assembly.
            if (string.IsNullOrEmpty(installPath))
            {
                Assembly assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                {
                    assembly = Assembly.GetCallingAssembly();
                    if (assembly == null)
                    {
                        assembly = Assembly.GetExecutingAssembly();
                    }
                }
                installPath = Path.GetDirectoryName(assembly.Location);
            }
            // A trailing backslash is always added so that a file name can be appended directly,
            // as ExecuteDatabaseScript does: "C:\App" becomes "C:\App\".
            installPath += @"\";
            return installPath;
        }

        public static void SetScriptFileName(string scriptFileName)
        {
            // Affects every later script run in the process, since the field is static.
            dbScriptFile = scriptFileName;
        }

        public static string GetScriptFileName()
        {
            return dbScriptFile;
        }

        public static void ExecuteDatabaseScript(SqlConnection connection)
        {
            // Finds the install folder through the registry path stored by the last
            // ValidateDbExistance or ValidateDataBase call.
            ExecuteDatabaseScript(connection, strConfigSubKey);
        }

        /// <summary>
        /// Executes data base script file from installation folder
        /// </summary>
        /// <param name="connection">Open connection</param>
        /// <param name="pathToRegistry">Path to registry</param>
        public static void ExecuteDatabaseScript(SqlConnection connection, string pathToRegistry)
        {
            SqlCommand scriptCommand = connection.CreateCommand();
            // Script path is the install folder of the product in pathToRegistry plus the current
            // script file name.
            string scriptPath = GetInstallPath(pathToRegistry);
            scriptPath += GetScriptFileName();
            // The file is read with the system's default encoding, so its characters must be
            // stored in that encoding.
            StreamReader reader = new StreamReader(scriptPath, Encoding.Default);
            // The whole file is sent as one batch. The server gets it as a single command, so
            // batch separators such as GO, which client tools handle, are not split out here.
            scriptCommand.CommandText = reader.ReadToEnd();
            // The script may run for up to 180 seconds. The connection must be open and already
            // switched to the target database; CreateDatabase issues USE before calling.
            scriptCommand.CommandTimeout = 180;
            scriptCommand.ExecuteNonQuery();
        }

        public static string GetRegistryInstanceNameOfDbServer(string strDBNameForSearch, string pathToRegistry)
        {
            string regPath = CleanUpPath(pathToRegistry);
            String DBServerInstance = String.Empty;
            RegistryKey reg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
            if (reg != null)
            {
                // Returns the stored server instance, or an empty string when the key or value is
                // missing.
                DBServerInstance = reg.GetValue("DatabaseServerInstance", String.Empty).ToString();
            }
            return DBServerInstance;
        }

        public static void SetExtraAuditingStatusInRegistry(string strDBNameForSearch, string pathToRegistry, bool auditingEnabled)
        {
            string regPath = CleanUpPath(pathToRegistry);
            RegistryKey reg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
            int auditingEnables = 0;
            // The flag is stored as a DWORD 1 or 0, the same form GetExtraAuditingStatus reads.
            if (auditingEnabled)
            {
                auditingEnables = 1;
            }
            if (reg == null)
            {
                reg = CreateConfigRegistryKey(regPath, strDBNameForSearch);
            }
            if (reg != null)
            {
                try
                {
                    // CreateSubKey opens an existing key, so this returns the same key as above,
                    // with write access.
                    reg = CreateConfigRegistryKey(regPath, strDBNameForSearch);
                    if (reg != null)
                    {
                        // Written through the key's full name; any failure is swallowed by the
                        // empty catch, so a write that did not happen goes unreported.
                        Registry.SetValue(reg.Name, "audit", auditingEnables, RegistryValueKind.DWord);
                    }
                }
                catch
                {
                }
            }
        }

        public static string GetRegistryPathToDb(string strDBNameForSearch, string pathToRegistry)
        {
            string regPath = CleanUpPath(pathToRegistry);
            String DBName = String.Empty;
            RegistryKey reg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
            if (reg != null)
            {
                // Returns the stored database name, or an empty string when the key or value is
                // missing.
                DBName = reg.GetValue("DataBaseName", String.Empty).ToString();
            }
            return DBName;
        }

        /// <summary>
        /// Removes 'SOFTWARE' prefix from path
        /// </summary>
        /// <param name="pathToRegistry"></param>
        /// <returns></returns>
        public static string CleanUpPath(string pathToRegistry)
        {
            if (!string.IsNullOrEmpty(pathToRegistry))
            {
                // The match ignores case: "SOFTWARE\Prod" becomes "\Prod" with its leading
                // backslash kept, and "software\Prod" is cut the same way. Null or empty input
                // gives an empty string.
                if (pathToRegistry.StartsWith("SOFTWARE", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Eight characters is the length of "SOFTWARE".
                    return pathToRegistry.Remove(0, 8);
                }
                return pathToRegistry;
            }
            return string.Empty;
        }

        public static string[] GetRegistryTopRowsDb(string strDBNameForSearch, string pathToRegistry)
        {
            pathToRegistry = CleanUpPath(pathToRegistry);
            string[] listOfValueNames = null;
            RegistryKey rkg = OpenConfigRegistryKey(pathToRegistry, strDBNameForSearch, false);
            if (rkg != null)
            {
                // Returns the value names of the configuration key, or null when the key is
                // missing; callers have to test for null, as BuildHtmlBodyPart does.
                listOfValueNames = rkg.GetValueNames();
            }
            return listOfValueNames;
        }

        #endregion

        #region HTML Report Section
        public static string BuildHtmlBodyPart(bool user, string server, string defaultAccount, string hostName)
        {
            string useCredentials = string.Empty;
            bool hasReportingAccount = false;
            bool hasServiceAccount = false;
            bool hasHostName = false;
            string reportingAccount = string.Empty;
            string serviceAccount = string.Empty;
            string serverHost = string.Empty;
            string serverName = string.Empty;
            string host;
            // Only the host part of "HOST\INST" is used, giving "HOST"; a server without a
            // backslash is used whole.
            if (server.Contains(@"\"))
            {
                serverHost = server.Split('\\')[0];
            }
            else
            {
                serverHost = server;
            }
            serverName = serverHost;
            serverHost = serverHost.Replace(@"\\", @"\");
            host = string.Empty;
            // All lookups use the "Database" key name under the server's path, and each Get call
            // reads the registry again.
            hasServiceAccount = GetRegistryServiceAccount("Database", server) != string.Empty;
            hasReportingAccount = GetRegistryReportingAccount("Database", server) != string.Empty;
            hasHostName = !string.IsNullOrEmpty(hostName);
            if (hasHostName)
            {
                host = hostName.Replace(@"\\", @"\");
            }
            if (hasServiceAccount)
            {
                serviceAccount = GetRegistryServiceAccount("Database", server);
            }
            if (hasReportingAccount)
            {
                reportingAccount = GetRegistryReportingAccount("Database", server);
            }
            // When user is false, the text always uses msgUseDefaultCredentials with
            // defaultAccount.
            if (user)
            {
                // With extra auditing off, the service credentials message names the full server
                // string, including any instance part.
                if (GetExtraAuditingStatus("Database", server))
                {
                    // A reporting account is preferred whenever one is stored, even when a service
                    // account exists too. A given hostName, with doubled backslashes collapsed,
                    // replaces the server host in the message. Example: server "HOST\INST",
                    // reporting account "rep", no hostName gives msgUseAccountCredentials filled
                    // with rep, HOST, rep.
                    if (hasServiceAccount && hasReportingAccount)
                    {
                        if (!hasHostName)
                            useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, reportingAccount, serverHost, reportingAccount);
                        else
                            useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, reportingAccount, host, reportingAccount);
                    }
                    else
                    {
                        if (hasReportingAccount && !hasServiceAccount)
                        {
                            if (!hasHostName)
                                useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, reportingAccount, serverHost, reportingAccount);
                            else
                                useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, reportingAccount, host, reportingAccount);
                        }
                        // The service account is used only when no reporting account is stored.
                        if (!hasReportingAccount)
                        {
                            if (hasServiceAccount)
                            {
                                if (!hasHostName)
                                    useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, serviceAccount, serverHost, serviceAccount);
                                else
                                    useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, serviceAccount, host, serviceAccount);
                            }
                        }
                        // With neither account, the service credentials message names the server
                        // host, or the raw hostName when one is given.
                        if (!hasReportingAccount && !hasServiceAccount)
                        {
                            if (!hasHostName)
                                useCredentials += string.Format(ConfigDBMSG.msgUseServiceCredentials, serverName);
                            else
                                useCredentials += string.Format(ConfigDBMSG.msgUseServiceCredentials, hostName);
                        }
                    }
                }
                else
                {
                    useCredentials += string.Format(ConfigDBMSG.msgUseServiceCredentials, server);
                }
            }
            else
            {
                useCredentials += string.Format(ConfigDBMSG.msgUseDefaultCredentials, defaultAccount);
            }
            return useCredentials;
        }

        public static string BuildHtmlBodyPart(bool user, string server, string defaultAccount, string hostName, string displayName)
        {
            // Passes an empty string for the last argument.
            return BuildHtmlBodyPart(user, server, defaultAccount, hostName, displayName, string.Empty);
        }

        public static string BuildHtmlBodyPart(bool user, string server, string defaultAccount, string hostName, string displayName, string reserved)
        {
            string useCredentials = string.Empty;
            bool hasReportingAccount = false;
            bool hasServiceAccount = false;
            bool hasHostName = false;
            bool databaseExists = false;
            string reportingAccount = string.Empty;
            string serviceAccount = string.Empty;
            // The caller's display name is kept for the service credentials messages, while the
            // displayName variable is reused for the host part of the server used in account
            // messages.
            string serverDisplayName = displayName;
            displayName = server.Split('\\')[0];
            displayName = displayName.Replace(@"\\", @"\");
            string host = string.Empty;
            try
            {
                string password = string.Empty;
                string userName = string.Empty;
                string[] valueNames = null;
                string dataBaseName = string.Empty;
                string dbServer = string.Empty;
                bool winNt = true;
                // Reads the stored connection values by name, comparing names without case.
                // Windows authentication is assumed when UseWindowsAuthentication is absent.
                valueNames = GetRegistryTopRowsDb("Database", server);
                if (valueNames != null)
                {
                    foreach (string valueName in valueNames)
                    {
                        switch (valueName.ToLower())
                        {
                            case "dbuserpassword":
                                password = Convert.ToString(GetRegistryValue("Database", server, valueName));
                                if (!string.IsNullOrEmpty(password))
                                {
                                    // Only a non-empty stored password is decoded.
                                    password = CommonUtils.DecodeString(password);
                                }
                                break;
                            case "username":
                                userName = Convert.ToString(GetRegistryValue("Database", server, valueName));
                                break;
                            case "usewindowsauthentication":
                                winNt = Convert.ToInt32(GetRegistryValue("Database", server, valueName)) != 0;
                                break;
                            case "databasename":
                                dataBaseName = Convert.ToString(GetRegistryValue("Database", server, valueName));
                                break;
                            case "databaseserverinstance":
                                dbServer = Convert.ToString(GetRegistryValue("Database", server, valueName));
                                break;
                        }
                    }
                    if (!string.IsNullOrEmpty(dataBaseName) && !string.IsNullOrEmpty(dbServer))
                    {
                        // CheckDatabaseExists throws when it cannot connect; the empty catch below
                        // swallows that and any registry failure, so databaseExists stays false.
                        databaseExists = CheckDatabaseExists(dbServer, dataBaseName, winNt, userName, password);
                    }
                    else
                    {
                        databaseExists = false;
                    }
                }
                else
                {
                    databaseExists = false;
                }
            }
            catch (Exception)
            {
            }
            hasServiceAccount = GetRegistryServiceAccount("Database", server) != string.Empty;
            hasReportingAccount = GetRegistryReportingAccount("Database", server) != string.Empty;
            hasHostName = !string.IsNullOrEmpty(hostName);
            if (hasHostName)
            {
                host = hostName.Replace(@"\\", @"\");
            }
            if (hasServiceAccount)
            {
                serviceAccount = GetRegistryServiceAccount("Database", server);
            }
            if (hasReportingAccount)
            {
                reportingAccount = GetRegistryReportingAccount("Database", server);
            }
            // Unlike the four-argument overload, account messages are used only when the
            // configured database exists on its server; otherwise the service credentials message
            // names the caller's display name.
            if (user)
            {
                if (GetExtraAuditingStatus("Database", server))
                {
                    // With both accounts stored, the reporting account is used when the database
                    // exists, and the service credentials message otherwise.
                    if (hasServiceAccount && hasReportingAccount)
                    {
                        if (databaseExists)
                        {
                            if (!hasHostName)
                                useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, reportingAccount, displayName, reportingAccount);
                            else
                                useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, reportingAccount, host, reportingAccount);
                        }
                        else
                        {
                            useCredentials += string.Format(ConfigDBMSG.msgUseServiceCredentials, serverDisplayName);
                        }
                    }
                    else if (databaseExists)
                    {
                        // With the database present, the choice follows the same order as in the
                        // four-argument overload: reporting account first, then service account.
                        if (hasReportingAccount && !hasServiceAccount)
                        {
                            if (!hasHostName)
                                useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, reportingAccount, displayName, reportingAccount);
                            else
                                useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, reportingAccount, host, reportingAccount);
                        }
                        if (!hasReportingAccount)
                        {
                            if (hasServiceAccount)
                            {
                                if (!hasHostName)
                                    useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, serviceAccount, displayName, serviceAccount);
                                else
                                    useCredentials += string.Format(ConfigDBMSG.msgUseAccountCredentials, serviceAccount, host, serviceAccount);
                            }
                        }
                        // With neither account, the message names the caller's display name, or
                        // the raw hostName when one is given.
                        if (!hasReportingAccount && !hasServiceAccount)
                        {
                            if (!hasHostName)
                                useCredentials += string.Format(ConfigDBMSG.msgUseServiceCredentials, serverDisplayName);
                            else
                                useCredentials += string.Format(ConfigDBMSG.msgUseServiceCredentials, hostName);
                        }
                    }
                    else
                    {
                        useCredentials += string.Format(ConfigDBMSG.msgUseServiceCredentials, serverDisplayName);
                    }
                }
                else
                {
                    useCredentials += string.Format(ConfigDBMSG.msgUseServiceCredentials, serverDisplayName);
                }
            }
            else
            {
                useCredentials += string.Format(ConfigDBMSG.msgUseDefaultCredentials, defaultAccount);
            }
            return useCredentials;
        }
        #endregion

        #region Registry values

        public static bool GetRegistryWindowsAuthentication(string strDBNameForSearch, string pathToRegistry)
        {
            // Convert.ToBoolean gives false for a missing value (null) and true for any non-zero
            // DWORD.
            return Convert.ToBoolean(GetRegistryValue(strDBNameForSearch, pathToRegistry, "UseWindowsAuthentication"));
        }

        public static string GetRegistryUserToDb(string strDBNameForSearch, string pathToRegistry)
        {
            // Convert.ToString gives an empty string for a missing value.
            return Convert.ToString(GetRegistryValue(strDBNameForSearch, pathToRegistry, "UserName"));
        }

        public static string GetRegistryPasswordToDb(string strDBNameForSearch, string pathToRegistry)
        {
            // Returns the password in its stored form, without the DecodeString step that
            // GetRegistryConnectionString applies.
            return Convert.ToString(GetRegistryValue(strDBNameForSearch, pathToRegistry, "DbUserPassword"));
        }

        public static void SetRegistryInstanceNameOfDbServer(string strDBNameForSearch, string pathToRegistry, string value)
        {
            SetRegistryValue(strDBNameForSearch, pathToRegistry, "DatabaseServerInstance", value);
        }

        public static void SetRegistryPathToDb(string strDBNameForSearch, string pathToRegistry, string value)
        {
            SetRegistryValue(strDBNameForSearch, pathToRegistry, "DataBaseName", value);
        }

        public static void SetRegistryServiceAccount(string strDBNameForSearch, string pathToRegistry, string value)
        {
            SetRegistryValue(strDBNameForSearch, pathToRegistry, "ServiceAccountName", value);
        }

        public static void SetRegistryReportingAccount(string strDBNameForSearch, string pathToRegistry, string value)
        {
            SetRegistryValue(strDBNameForSearch, pathToRegistry, "ReportingAccountName", value);
        }

        public static void SetRegistryUserToDb(string strDBNameForSearch, string pathToRegistry, string value)
        {
            SetRegistryValue(strDBNameForSearch, pathToRegistry, "UserName", value);
        }

        public static void SetRegistryPasswordToDb(string strDBNameForSearch, string pathToRegistry, string value)
        {
            // The password is written exactly as given; nothing here encodes it.
            SetRegistryValue(strDBNameForSearch, pathToRegistry, "DbUserPassword", value);
        }

        public static void SetRegistryWindowsAuthentication(string strDBNameForSearch, string pathToRegistry, bool value)
        {
            // The bool becomes 1 or 0, which SetRegistryValue stores as a DWORD.
            SetRegistryValue(strDBNameForSearch, pathToRegistry, "UseWindowsAuthentication", Convert.ToInt32(value));
        }

        public static void SetRegistryValue(string strDBNameForSearch, string pathToRegistry, string valueName, object value)
        {
            string regPath = CleanUpPath(pathToRegistry);
            try
            {
                // Opens the key, or creates it when missing. Every exception, including one from
                // creation, is swallowed, so a failed write is never reported.
                RegistryKey rkg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
                try
                {
                    if (rkg == null)
                    {
                        rkg = CreateConfigRegistryKey(regPath, strDBNameForSearch);
                    }
                }
                catch (Exception)
                {
                }
                if (rkg != null && value != null)
                {
                    // Registry.SetValue picks the value kind from the .NET type: an int is stored
                    // as DWORD and a string as REG_SZ. A null value is never written.
                    Registry.SetValue(rkg.Name, valueName, value);
                }
            }
            catch (Exception)
            {
            }
        }

        public static object GetRegistryValue(string strDBNameForSearch, string pathToRegistry, string valueName)
        {
            string regPath = CleanUpPath(pathToRegistry);
            object value = string.Empty;
            try
            {
                RegistryKey rkg = OpenConfigRegistryKey(regPath, strDBNameForSearch, false);
                // Returns null when the key or the value is missing; the initial empty string is
                // returned only when opening the key throws.
                value = rkg != null ? rkg.GetValue(valueName) : null;
            }
            catch (Exception)
            {
                Trace.TraceError("Cannot read value " + valueName + " from key " + regPath + @"\" + strDBNameForSearch
                    + " or " + regPath + @"\" + strDBNameForSearch);
            }
            return value;
        }

        public static void DeleteRegistryKey(string strDBNameForSearch, string pathToRegistry)
        {
            pathToRegistry = CleanUpPath(pathToRegistry);
            try
            {
                // "*" removes the whole product tree of every server; any other path removes only
                // the subtree of one database key.
                if (pathToRegistry != "*")
                {
                    // The key is opened first because DeleteSubKeyTree throws for a key that does
                    // not exist.
                    RegistryKey rkg = OpenConfigRegistryKey(pathToRegistry, strDBNameForSearch, false);
                    if (rkg != null)
                    {
                        // Here the view depends on the OS bitness alone, so on a 64-bit OS the
                        // Wow6432Node path is deleted whatever the process bitness.
                        if (OSBits.Is64BitOperatingSystem())
                        {
                            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Wow6432Node\EllaVan\SqlChangeReporter\" + pathToRegistry + @"\" + strDBNameForSearch);
                        }
                        else
                        {
                            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\EllaVan\SqlChangeReporter\" + pathToRegistry + @"\" + strDBNameForSearch);
                        }
                    }
                    return;
                }

                RegistryKey rootKey = null;
                if (OSBits.Is64BitOperatingSystem())
                {
                    rootKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\EllaVan\SqlChangeReporter");
                }
                else
                {
                    rootKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EllaVan\SqlChangeReporter");
                }
                if (rootKey != null)
                {
                    if (OSBits.Is64BitOperatingSystem())
                    {
                        Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Wow6432Node\EllaVan\SqlChangeReporter");
                    }
                    else
                    {
                        Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\EllaVan\SqlChangeReporter");
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures, such as missing rights, are only traced; the caller gets no signal.
                Trace.TraceError("Cannot delete registry key " + pathToRegistry + @"\" + strDBNameForSearch + @"\\" + ex.ToString());
            }
        }

        #endregion

        #region Data base operations

        /// <summary>
        /// Checks if data base exists on server
        /// </summary>
        public static bool CheckDatabaseExists(string strServerInstanceName, string dataBaseName, bool winNt, string strUsrName, string strPwd)
        {
            SqlConnection ConnectToServer = null;
            SqlDataReader existReader = null;
            bool exists = false;
            try
            {
                // Server-level connection with a 15-second timeout, used only to look the name up
                // in master.
                string strConection = "Data Source=" + strServerInstanceName + ";Connect Timeout=15;";
                if (winNt)
                {
                    strConection += @"Integrated Security=SSPI;";
                }
                else
                {
                    strConection = strConection + @"User ID=" + strUsrName + @";Password=" + strPwd + @";";
                }
                ConnectToServer = new SqlConnection(strConection);
                ConnectToServer.Open();
                SqlCommand existCommand = ConnectToServer.CreateCommand();
                existCommand.CommandText = "SELECT name FROM master.dbo.sysdatabases WHERE name = @databaseName";
                existCommand.Parameters.AddWithValue("@databaseName", dataBaseName ?? string.Empty);
                existReader = existCommand.ExecuteReader();
                // True when master lists a database with exactly this name.
                exists = existReader.HasRows;
            }
            catch (SqlException ex)
            {
                string message = string.Format(ConfigDBMSG.msgSQLConection, strServerInstanceName, ex.Message);
                // SqlException is rethrown as a plain Exception with the formatted message and the
                // original as inner exception; other exception types pass through unchanged.
                throw new Exception(message, ex);
            }
            finally
            {
                // The finally block closes the reader and connection on every path, including the
                // throwing one.
                if (existReader != null)
                {
                    existReader.Close();
                }
                if (ConnectToServer != null)
                {
                    ConnectToServer.Close();
                }
            }
            return exists;
        }

        /// <summary>
        /// Checks that connection to server can be opened
        /// </summary>
        public static void TestConnection(string strServerInstanceName, bool winNt, string strUsrName, string strPwd)
        {
            using (SqlConnection ConnectToServer = new SqlConnection())
            {
                try
                {
                    string strConection = "Data Source=" + strServerInstanceName + ";Connect Timeout=15;";
                    if (winNt)
                    {
                        strConection += @"Integrated Security=SSPI;";
                    }
                    else
                    {
                        strConection = strConection + @"User ID=" + strUsrName + @";Password=" + strPwd + @";";
                    }
                    ConnectToServer.ConnectionString = strConection;
                    // Returns normally when the connection opens; the using block then disposes
                    // it.
                    ConnectToServer.Open();
                }
                catch (SqlException ex)
                {
                    string message = string.Format(ConfigDBMSG.msgSQLConection, strServerInstanceName, ex.Message);
                    // The rethrown Exception carries only the formatted message, without the
                    // original as inner exception.
                    throw new Exception(message);
                }
            }
        }

        public static string BuildConnectionString(string strServerInstanceName, string dataBaseName)
        {
            // Always uses Windows authentication and sets no timeout, so the SqlClient default
            // applies.
            return "Data Source=" + strServerInstanceName + ";Integrated Security=SSPI;Initial Catalog=" + dataBaseName + ";";
        }

        /// <summary>
        /// Creates data base, runs its script and checks its version. Errors are shown in message boxes
        /// </summary>
        public static void CreateDatabase(string strServerInstanceName, string dataBaseName, string strUsrName, string strPwd, bool winNt,
            string pathToRegistry, int productId, int requiredVersion)
        {
            using (SqlConnection ConnectToServer = new SqlConnection())
            {
                // bSuccess gates the three stages: connect, create, then script and version check.
                // A failure shows a message box and skips the later stages, and the caller gets no
                // return value.
                bool bSuccess = true;
                try
                {
                    string strConection = "Data Source=" + strServerInstanceName + ";Connect Timeout=15;";
                    if (winNt)
                    {
                        strConection += @"Integrated Security=SSPI;";
                    }
                    else
                    {
                        strConection = strConection + @"User ID=" + strUsrName + @";Password=" + strPwd + @";";
                    }
                    ConnectToServer.ConnectionString = strConection;
                    ConnectToServer.Open();
                }
                catch (SqlException ex)
                {
                    string message = string.Format(ConfigDBMSG.msgSQLConection, strServerInstanceName, ex.Message);
                    MessageBox.Show(message, ConfigDBMSG.msgCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    bSuccess = false;
                }

                if (bSuccess)
                {
                    try
                    {
                        SqlCommand existCommand = ConnectToServer.CreateCommand();
                        existCommand.CommandText = "SELECT name FROM master.dbo.sysdatabases WHERE name = @databaseName";
                        existCommand.Parameters.AddWithValue("@databaseName", dataBaseName ?? string.Empty);
                        SqlDataReader existReader = existCommand.ExecuteReader();
                        bool hasRows = existReader.HasRows;
                        existReader.Close();
                        if (!hasRows)
                        {
                            SqlCommand createCommand = ConnectToServer.CreateCommand();
                            // The database is created only when master does not list it yet, with
                            // the name bracket-quoted. USE then makes it the connection's current
                            // database.
                            createCommand.CommandText = "CREATE DATABASE " + QuoteIdentifier(dataBaseName);
                            createCommand.ExecuteNonQuery();
                            createCommand = ConnectToServer.CreateCommand();
                            createCommand.CommandText = "USE " + QuoteIdentifier(dataBaseName);
                            createCommand.ExecuteNonQuery();
                        }
                    }
                    catch (SqlException ex)
                    {
                        string message = string.Format(ConfigDBMSG.msgCreateDatabase, dataBaseName, strServerInstanceName, ex.Message);
                        MessageBox.Show(message, ConfigDBMSG.msgCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        bSuccess = false;
                    }
                }

                if (bSuccess)
                {
                    try
                    {
                        SqlCommand scriptCommand = ConnectToServer.CreateCommand();
                        // USE runs again so that the script also runs in the target database when
                        // that database already existed.
                        scriptCommand.CommandText = "USE " + QuoteIdentifier(dataBaseName);
                        scriptCommand.ExecuteNonQuery();
                        ExecuteDatabaseScript(ConnectToServer, pathToRegistry);
                        scriptCommand = ConnectToServer.CreateCommand();
                        // requiredVersion is an int, so the concatenation adds only digits; any
                        // row at or above it counts as found.
                        scriptCommand.CommandText = "SELECT * FROM NETW_DB_VERSION WHERE DB_VERSION >= " + requiredVersion;
                        SqlDataReader versionReader = scriptCommand.ExecuteReader();
                        bool versionFound = versionReader.HasRows;
                        versionReader.Close();
                        // Product 6 treats a missing version as found and skips the message.
                        if (!versionFound && productId == 6)
                        {
                            versionFound = true;
                        }
                        if (!versionFound)
                        {
                            string versionQuery = "SELECT DB_VERSION FROM NETW_DB_VERSION";
                            SqlDataAdapter adapter = new SqlDataAdapter();
                            adapter.SelectCommand = new SqlCommand(versionQuery, ConnectToServer);
                            DataSet versionSet = new DataSet();
                            adapter.Fill(versionSet, "DB_VERSION");
                            DataTable versionTable = versionSet.Tables["DB_VERSION"];
                            DataRow versionRow = null;
                            // Only the first row's DB_VERSION is compared.
                            if (versionTable.Rows != null && versionTable.Rows.Count > 0)
                            {
                                versionRow = versionTable.Rows[0];
                            }
                            int dbVersion = -1;
                            if (versionRow != null)
                            {
                                dbVersion = Convert.ToInt32(versionRow["DB_VERSION"]);
                            }
                            string message = string.Empty;
                            // Example with a required version of 5: a first row of 3 shows
                            // msgOldDatabaseVersion, while an empty table leaves dbVersion at -1
                            // and shows nothing.
                            if (dbVersion != -1 && dbVersion < requiredVersion)
                            {
                                message = string.Format(ConfigDBMSG.msgOldDatabaseVersion, dataBaseName, strServerInstanceName);
                            }
                            if (!string.IsNullOrEmpty(message))
                            {
                                MessageBox.Show(message, ConfigDBMSG.msgCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }
                    catch (SqlException ex)
                    {
                        // A SqlException from USE, the script or the version queries shows
                        // msgExecuteScript with the script path. Other exceptions, such as a
                        // missing script file raised by StreamReader, are not caught here and
                        // reach the caller.
                        string scriptPath = GetInstallPath(pathToRegistry);
                        scriptPath += GetScriptFileName();
                        string message = string.Format(ConfigDBMSG.msgExecuteScript, dataBaseName, strServerInstanceName, ex.Message, scriptPath);
                        MessageBox.Show(message, ConfigDBMSG.msgCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// Creates data base, runs its script and checks its version. Errors are thrown as exceptions
        /// </summary>
        public static void CreateDatabaseSilent(string strServerInstanceName, string dataBaseName, string strUsrName, string strPwd, bool winNt,
            string pathToRegistry, int productId, int requiredVersion)
        {
            // Same stages as CreateDatabase, but each failure throws an Exception carrying only
            // the formatted message instead of showing a message box.
            using (SqlConnection ConnectToServer = new SqlConnection())
            {
                try
                {
                    string strConection = "Data Source=" + strServerInstanceName + ";Connect Timeout=15;";
                    if (winNt)
                    {
                        strConection += @"Integrated Security=SSPI;";
                    }
                    else
                    {
                        strConection = strConection + @"User ID=" + strUsrName + @";Password=" + strPwd + @";";
                    }
                    ConnectToServer.ConnectionString = strConection;
                    ConnectToServer.Open();
                }
                catch (SqlException ex)
                {
                    string message = string.Format(ConfigDBMSG.msgSQLConection, strServerInstanceName, ex.Message);
                    throw new Exception(message);
                }

                try
                {
                    SqlCommand existCommand = ConnectToServer.CreateCommand();
                    existCommand.CommandText = "SELECT name FROM master.dbo.sysdatabases WHERE name = @databaseName";
                    existCommand.Parameters.AddWithValue("@databaseName", dataBaseName ?? string.Empty);
                    SqlDataReader existReader = existCommand.ExecuteReader();
                    bool hasRows = existReader.HasRows;
                    existReader.Close();
                    // The database is created only when master does not list it yet.
                    if (!hasRows)
                    {
                        SqlCommand createCommand = ConnectToServer.CreateCommand();
                        createCommand.CommandText = "CREATE DATABASE " + QuoteIdentifier(dataBaseName);
                        createCommand.ExecuteNonQuery();
                        createCommand = ConnectToServer.CreateCommand();
                        createCommand.CommandText = "USE " + QuoteIdentifier(dataBaseName);
                        createCommand.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    string message = string.Format(ConfigDBMSG.msgCreateDatabase, dataBaseName, strServerInstanceName, ex.Message);
                    throw new Exception(message);
                }

                try
                {
                    SqlCommand scriptCommand = ConnectToServer.CreateCommand();
                    scriptCommand.CommandText = "USE " + QuoteIdentifier(dataBaseName);
                    scriptCommand.ExecuteNonQuery();
                    // The script runs after USE, so its statements apply to the target database.
                    ExecuteDatabaseScript(ConnectToServer, pathToRegistry);
                    scriptCommand = ConnectToServer.CreateCommand();
                    scriptCommand.CommandText = "SELECT * FROM NETW_DB_VERSION WHERE DB_VERSION >= " + requiredVersion;
                    SqlDataReader versionReader = scriptCommand.ExecuteReader();
                    bool versionFound = versionReader.HasRows;
                    versionReader.Close();
                    if (!versionFound && productId == 6)
                    {
                        versionFound = true;
                    }
                    if (!versionFound)
                    {
                        string versionQuery = "SELECT DB_VERSION FROM NETW_DB_VERSION";
                        SqlDataAdapter adapter = new SqlDataAdapter();
                        adapter.SelectCommand = new SqlCommand(versionQuery, ConnectToServer);
                        DataSet versionSet = new DataSet();
                        adapter.Fill(versionSet, "DB_VERSION");
                        DataTable versionTable = versionSet.Tables["DB_VERSION"];
                        DataRow versionRow = null;
                        if (versionTable.Rows != null && versionTable.Rows.Count > 0)
                        {
                            versionRow = versionTable.Rows[0];
                        }
                        int dbVersion = -1;
                        if (versionRow != null)
                        {
                            dbVersion = Convert.ToInt32(versionRow["DB_VERSION"]);
                        }
                        string message = string.Empty;
                        if (dbVersion != -1 && dbVersion < requiredVersion)
                        {
                            message = string.Format(ConfigDBMSG.msgOldDatabaseVersion, dataBaseName, strServerInstanceName);
                        }
                        if (!string.IsNullOrEmpty(message))
                        {
                            // This plain Exception is not a SqlException, so it passes the catch
                            // below and reaches the caller with the old-version message.
                            throw new Exception(message);
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // Script failures report the database, the server, the driver's text and the
                    // full script path.
                    string scriptPath = GetInstallPath(pathToRegistry);
                    scriptPath += GetScriptFileName();
                    string message = string.Format(ConfigDBMSG.msgExecuteScript, dataBaseName, strServerInstanceName, ex.Message, scriptPath);
                    throw new Exception(message);
                }
            }
        }

        /// <summary>
        /// Replaces server part of connection string with host name of the server
        /// </summary>
        public static string ReplaceServerInConnectionString(string serverName, string connectionString)
        {
            // Null or empty server names and "(local)", compared without case, become "localhost".
            // Otherwise the part before the first \ or / is used: "SRV\INST" gives "SRV", and
            // "\INST" gives "localhost".
            string hostName = string.IsNullOrEmpty(serverName) ? "localhost" : serverName;
            if (string.Compare(serverName, "(local)", true) == 0)
            {
                hostName = "localhost";
            }
            else
            {
                try
                {
                    string[] parts = serverName.Split('\\', '/');
                    if (parts.Length > 0)
                    {
                        if (string.Compare(parts[0], string.Empty, true) == 0)
                        {
                            hostName = "localhost";
                        }
                        else
                        {
                            hostName = parts[0];
                        }
                    }
                }
                catch
                {
                    hostName = serverName;
                }
            }
            // "Source=" is 7 characters long, so start points just after it, and end is the next
            // semicolon. Example: "Data Source=SRV\INST;Initial Catalog=DB;" with host "SRV"
            // returns "Data Source=SRV;Initial Catalog=DB;". The string must contain "Source="
            // followed by a semicolon.
            int start = connectionString.IndexOf("Source=", StringComparison.OrdinalIgnoreCase) + 7;
            int end = connectionString.IndexOf(";", start + 1);
            return string.Format("Data Source={0}{1}", hostName, connectionString.Substring(end));
        }

        /// <summary>
        /// Drops data base if it exists
        /// </summary>
        public static void DropDatabase(string strServerInstanceName, string dataBaseName, string strUsrName, string strPwd, bool winNt)
        {
            using (SqlConnection ConnectToServer = new SqlConnection())
            {
                try
                {
                    string strConection = "Data Source=" + strServerInstanceName + ";Connect Timeout=15;";
                    if (winNt)
                    {
                        strConection += @"Integrated Security=SSPI;";
                    }
                    else
                    {
                        strConection = strConection + @"User ID=" + strUsrName + @";Password=" + strPwd + @";";
                    }
                    ConnectToServer.ConnectionString = strConection;
                    ConnectToServer.Open();
                }
                catch (SqlException ex)
                {
                    string message = string.Format(ConfigDBMSG.msgSQLConection, strServerInstanceName, ex.Message);
                    throw new Exception(message);
                }

                try
                {
                    SqlCommand existCommand = ConnectToServer.CreateCommand();
                    existCommand.CommandText = "SELECT name FROM master.dbo.sysdatabases WHERE name = @databaseName";
                    existCommand.Parameters.AddWithValue("@databaseName", dataBaseName ?? string.Empty);
                    SqlDataReader existReader = existCommand.ExecuteReader();
                    bool hasRows = existReader.HasRows;
                    existReader.Close();
                    // A database that is absent is left alone without error.
                    if (hasRows)
                    {
                        SqlCommand dropCommand = ConnectToServer.CreateCommand();
                        // Deletes the database's backup history in msdb, passing the name as a
                        // parameter. SINGLE_USER WITH ROLLBACK IMMEDIATE then disconnects other
                        // sessions and rolls back their open transactions so that DROP DATABASE
                        // can run.
                        dropCommand.CommandText = "EXEC msdb.dbo.sp_delete_database_backuphistory @database_name = @databaseName; "
                            + "ALTER DATABASE " + QuoteIdentifier(dataBaseName) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE; "
                            + "DROP DATABASE " + QuoteIdentifier(dataBaseName);
                        dropCommand.Parameters.AddWithValue("@databaseName", dataBaseName ?? string.Empty);
                        dropCommand.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    // A SqlException from any of the three statements is rethrown with
                    // msgDropDatabase, without the original as inner exception.
                    string message = string.Format(ConfigDBMSG.msgDropDatabase, dataBaseName, strServerInstanceName, ex.Message);
                    throw new Exception(message);
                }
            }
        }

        private static string QuoteIdentifier(string name)
        {
            // Brackets the name and doubles any closing bracket inside it: "a]b" becomes "[a]]b]",
            // and null becomes "[]".
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        #endregion
        #endregion
        #endregion
    }
}
