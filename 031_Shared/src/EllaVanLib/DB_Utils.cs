/*
 * Keeps per-product SQL Server connection settings in the Windows registry, decides whether a
 * target database may be used by a given product, and creates, builds or drops that database. The
 * compatibility checks first query master to see whether the database exists, then look for a
 * [dbo].[DBVersion] table in it, and finally hand its product rows and its ProductId 0 version row
 * to Check and CheckDBUpdate. Those checks mostly report failure by returning false and leaving
 * the reason in the static uncompatibleDB text. They share the static server, database, credential
 * and product fields, which CheckDBUpdate reads for its messages. Registry helpers pick the plain
 * or Wow6432Node path from OS bitness and process pointer size.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

using System.Reflection;

using EllaVan.SqlWizard.SharedData.Common;
using EllaVan.SqlWizard.SharedData.Database;

using EllaVan.SqlWizard.AbsoleteResources;
using System.Management;

namespace EllaVanLib
{
    /// <summary>
    /// The DB_Utils is a utils class for DB configurations and manipulations.
    /// </summary>
    public class DB_Utils
    {
        /// <summary>
        /// Script file name that CreateDBStructure, the wizard config and the CreateDB error
        /// messages append to the install folder returned by GetPathForSQL. It is static, so
        /// SetScriptName changes it for every later caller in the process, not just the next one.
        /// </summary>
        static string m_strScriptName = "adcr_db.sql";

        /// <summary>
        /// Reason for the last failed check or connection attempt, formatted from the Resources
        /// strings. Only SQLVersion and the seven-argument CheckDBVersionBeforeSaveProductChanges
        /// clear it on entry. The other checks write it only when they fail, so read it right after
        /// a false return.
        /// </summary>
        private static String uncompatibleDB = "";
        /// <summary>
        /// Exposes uncompatibleDB so the reason for a false result can be read; nothing here sets
        /// it through the property.
        /// </summary>
        public static String UncompatibleDB
        {
            get { return uncompatibleDB; }
        }

        /// <summary>
        /// Last connection settings, shared by all callers. The seven-argument check copies its
        /// arguments here and the registry-based checks fill them through GetDBConnectString's ref
        /// parameters. CheckDBUpdate puts databaseName and server into its version messages, so
        /// those messages name whatever the most recent check stored.
        /// </summary>
        private static String server = "";
        private static String username = "";
        private static String password = "";
        private static String databaseName = "";
        private static Boolean bIntegrated = false;
        /// <summary>
        /// Product name of the last check. The one-argument CreateDBStructure passes it to
        /// GetPathForSQL to find the script folder, and the check overloads put it, or its part
        /// before a backslash, into the foreign-data message.
        /// </summary>
        private static String m_productName = "";
        /// <summary>
        /// Product id stored only by the seven-argument check. CheckDBUpdate reads it to accept a
        /// database that has no version row when the id is 6. It keeps its default of 0 until that
        /// overload runs.
        /// </summary>
        private static int ProductID = 0;

        /// <summary>
        /// Path templates under a registry root: {0} is the short product name and {1} the settings
        /// subkey, or just {0} for a path below Software. A 64-bit process on 64-bit Windows uses
        /// the Wow6432Node forms. A 32-bit process uses the plain forms, which WOW64 registry
        /// redirection maps to the same 32-bit view, so both kinds of process read and write one
        /// set of settings.
        /// </summary>
        private static string rkPathx64for32 = "Software\\Wow6432Node\\EllaVan\\{0}\\{1}";
        private static string rkPathx64for32Software = "Software\\Wow6432Node\\{0}";
        private static string rkPathx3264 = "Software\\EllaVan\\{0}\\{1}";
        private static string rkPathx3264Software = "Software\\{0}";

        /// <summary>
        /// Doubles every closing bracket so the name can be placed between [ and ] in SQL text. For
        /// example a]b becomes a]]b and is emitted as [a]]b]. A null name becomes an empty string,
        /// which yields [].
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            return (name ?? string.Empty).Replace("]", "]]");
        }

        /// <summary>
        /// Adds a DBVersion row for the product with version 0 unless a row with that ProductId
        /// already exists, so calling it twice still leaves one row. The connection must already be
        /// open and pointed at the product database. A null name is stored as an empty string.
        /// </summary>
        static public void PopulateDBVersion(SqlConnection conn, int ProductId, string ProductName)
        {
            SqlCommand cmd = conn.CreateCommand();

            // The existence test and the insert run as one batch on the server, so no separate
            // round trip is needed between checking and inserting.
            cmd.CommandText = 
                        "IF NOT EXISTS(select * from [dbo].[DBVersion] where ProductId = @ProductId) " +
                        "BEGIN INSERT INTO [dbo].[DBVersion]( [ProductId], [ProductName], [DBVersion]) VALUES( @ProductId, @ProductName, 0) END";
            cmd.Parameters.AddWithValue("@ProductId", ProductId);
            cmd.Parameters.AddWithValue("@ProductName", ProductName ?? string.Empty);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Finds the SQL version by sertver name.
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <param name="UserName">Name of the user.</param>
        /// <param name="UserPassword">The user password.</param>
        /// <param name="WindowsAuth">if set to <c>true</c> [windows auth].</param>
        /// <param name="NumberSQLVersion">The number SQL version.</param>
        /// <param name="FullSQLName">Name of the full SQL.</param>
        /// <returns></returns>
        static public bool SQLVersion(string serverName, string UserName, string UserPassword, bool WindowsAuth, out int NumberSQLVersion, out string FullSQLName)
        {
            // Outputs and the failure text are reset on entry, so nothing from a previous call
            // leaks into this result.
            uncompatibleDB = string.Empty;
            NumberSQLVersion = 0;
            FullSQLName = string.Empty;

            // The wait cursor is shown while connecting; the connect-failure paths restore the
            // saved cursor before returning false.
            Cursor curentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            using (SqlConnection conn = new SqlConnection())
            {

                try
                {
                    // Connects to master rather than to a product database, so only the server
                    // address and login are tested. The integrated flag decides between SSPI and
                    // the user id and password pair.
                    string connString = "Data Source=" + serverName + ";Database=master;";
                    if (WindowsAuth)
                    {
                        connString += "Integrated Security=SSPI;";
                    }
                    else
                        connString += "user id=" + UserName + ";" + "password=" + UserPassword + ";";

                    conn.ConnectionString = connString;
                    conn.Open();
                }
                catch (SqlException se)
                {
                    // The three handlers produce the same message and differ only in the exception
                    // type they catch. The general Exception handler also catches a malformed
                    // connection string, which the ConnectionString setter rejects with
                    // ArgumentException inside this try.
                    uncompatibleDB = String.Format(Resources.STR_CANT_CONNECT, serverName, se.Message);
                    Cursor.Current = curentCursor;
                    return false;
                }
                catch(COMException ce)
                {
                    uncompatibleDB = String.Format(Resources.STR_CANT_CONNECT, serverName, ce.Message);
                    Cursor.Current = curentCursor;
                    return false;
                }
                catch (Exception ex)
                {
                    uncompatibleDB = String.Format(Resources.STR_CANT_CONNECT, serverName, ex.Message);
                    Cursor.Current = curentCursor;
                    return false;
                }

                try
                {
                    SqlCommand cmd = conn.CreateCommand();
                    // SERVERPROPERTY('ProductVersion') returns a dotted version such as
                    // 15.0.2000.5, and @@VERSION returns the full descriptive banner. Both come
                    // back as one row with two columns.
                    cmd.CommandText = "select SERVERPROPERTY ('ProductVersion'), @@VERSION";

                    SqlDataReader reader = cmd.ExecuteReader();
                    bool hasRecords = reader.HasRows;
                    if (hasRecords)
                    {

                        // Only the first row is read, which is enough because this query yields a
                        // single row.
                        reader.Read();
                        object versionId = null;
                        object SqlName = null;

                        versionId = reader.GetValue(0);
                        SqlName = reader.GetValue(1);

                        if (versionId != null)
                        {

                            // The major version is the text before the first dot, so 15.0.2000.5
                            // gives 15. Split always returns at least one element. A part that is
                            // not a number throws FormatException, which the handlers below turn
                            // into a false result with a message.
                            string[] ver = Convert.ToString(versionId).Split('.');
                            if (ver.Length > 0)
                                NumberSQLVersion = Convert.ToInt32(ver[0]);
                        }
                        if (SqlName != null)
                        {

                            FullSQLName = Convert.ToString(SqlName);

                        }


                    }
                    // The reader is closed before the connection. The using block still disposes
                    // the connection if an exception skips these lines.
                    reader.Close();
                    conn.Close();
                }
                catch (SqlException sqlex)
                {
                    // Failures while querying, including a version string that does not parse,
                    // return false with the same cannot-connect message as the connect step.
                    uncompatibleDB = String.Format(Resources.STR_CANT_CONNECT, serverName, sqlex.Message);
                    return false;
                }
                catch (Exception ex)
                {
                    uncompatibleDB = String.Format(Resources.STR_CANT_CONNECT, serverName, ex.Message);
                    return false;
                }

                // Success returns true even when the query produced no row. In that case the
                // outputs keep their reset values of 0 and empty.
                Cursor.Current = curentCursor;
                return true;
            }

        }

        /// <summary>
        /// Checks explicitly passed settings instead of reading the registry. It returns true when
        /// the database does not exist yet or has no base tables. It returns false with a
        /// foreign-data message when the database has tables but no [dbo].[DBVersion]; otherwise it
        /// returns the result of the two-argument Check. Incomplete settings (empty server or
        /// database, or SQL login without a user name) return false without setting a message.
        /// </summary>
        static public bool CheckDBVersionBeforeSaveProductChanges(int ProductId, string ProductName, string server, string databaseName, string username, string password, bool bIntegrated)
        {
            if (!string.IsNullOrEmpty(server) && !string.IsNullOrEmpty(databaseName))
            {
                if (bIntegrated || !string.IsNullOrEmpty(username))
                {
                    // The arguments are copied into the static fields so that CheckDBUpdate and
                    // the one-argument CreateDBStructure see them later.
                    DB_Utils.server = server;
                    DB_Utils.databaseName = databaseName;
                    DB_Utils.password = password;
                    DB_Utils.username = username;
                    DB_Utils.bIntegrated = bIntegrated;
                    m_productName = ProductName;
                    ProductID = ProductId;

                    uncompatibleDB = "";

                    // Connection string for the product database itself, built up front and reused
                    // for the table scan and for Check. Example: server SRV, database DB and
                    // integrated mode give Data Source=SRV;Database=DB;Integrated Security=SSPI;.
                    string m_ConnectionAsyncString = "Data Source=" + server + ";Database=" + databaseName + ";";
                    if (bIntegrated)
                    {
                        m_ConnectionAsyncString += "Integrated Security=SSPI;";
                    }
                    else
                        m_ConnectionAsyncString += "user id=" + username + ";" + "password=" + password + ";";

                    Cursor oldCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;

                    SqlConnection conn = null;
                    try
                    {
                        // A second string points at master, because the target database may not
                        // exist yet and sysdatabases is queried there. Only SqlException is
                        // handled here; other exceptions propagate to the caller.
                        string connString = "Data Source=" + server + ";Database=master;";
                        if (bIntegrated)
                        {
                            connString += "Integrated Security=SSPI;";
                        }
                        else
                            connString += "user id=" + username + ";" + "password=" + password + ";";

                        conn = new SqlConnection(connString);
                        conn.Open();
                    }
                    catch (SqlException se)
                    {
                        uncompatibleDB = String.Format(Resources.STR_CANT_CONNECT, server, se.Message);
                        // The full exception, stack included, goes to the trace listeners, while
                        // the text for the user stays in uncompatibleDB.
                        Trace.TraceError(string.Format("CheckDbVersion: {0}", se.ToString()));
                        Cursor.Current = oldCursor;
                        return false;
                    }
                    SqlCommand cmd = conn.CreateCommand();
                    // sysdatabases lists every database on the server. The name is bound as @name,
                    // so it is matched as a value rather than spliced into the SQL text.
                    cmd.CommandText = "select * from [dbo].[sysdatabases] where [sysdatabases].[name]=@name";
                    cmd.Parameters.AddWithValue("@name", databaseName);
                    SqlDataReader reader = cmd.ExecuteReader();
                    bool hasRecords = reader.HasRows;
                    reader.Close();

                    conn.Close();

                    // A missing database counts as usable, since nothing on the server can
                    // conflict with the product yet.
                    if (!hasRecords)
                    {
                        Cursor.Current = oldCursor;
                        return true;
                    }
                    else
                    {

                        try
                        {
                            // conn is reassigned to a new connection on the product database; the
                            // master connection was closed just above.
                            conn = new SqlConnection(m_ConnectionAsyncString);
                            conn.Open();
                        }
                        catch (SqlException se)
                        {
                            uncompatibleDB = String.Format(Resources.STR_CANT_CONNECT, server, se.Message);
                            Cursor.Current = oldCursor;
                            Trace.TraceError(string.Format("CheckDbVersion: {0}", se.ToString()));
                            return false;
                        }

                        cmd = conn.CreateCommand();
                        // Lists the user tables of the product database, with the schema in column
                        // 0 and the name in column 1; the BASE TABLE filter excludes views.
                        cmd.CommandText = "SELECT TABLE_SCHEMA, TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE (TABLE_TYPE = 'BASE TABLE')";

                        reader = cmd.ExecuteReader();
                        bool hasRecords2 = reader.HasRows;
                        // An empty database is also accepted, since it holds no data that could
                        // belong to another product.
                        if (!hasRecords2)
                        {
                            reader.Close();
                            conn.Close();
                            return true;
                        }



                        bool bHas = false;

                        while (reader.Read())
                        {
                            object tableID = reader.GetValue(0);
                            object tableName = reader.GetValue(1);
                            // Each row is rebuilt as [schema].[name] and compared with ordinary
                            // string equality, which is case-sensitive. A table spelled
                            // dbo.dbversion would not match, even on a case-insensitive server
                            // collation.
                            string av = "[" + Convert.ToString(tableID) + "].[" + Convert.ToString(tableName) + "]";
                            string as1 = "[dbo].[DBVersion]";
                            if (av == as1)
                            {
                                bHas = true;
                                break;
                            }
                        }
                        // Tables without a DBVersion table mean the database holds data from
                        // something else. The message names the database and the product recorded
                        // in m_productName.
                        if (!bHas)
                        {
                            uncompatibleDB = String.Format(Resources.STR_DB_CONTAINS_ALIENS_DATA, databaseName, m_productName);
                            return false;
                        }

                        reader.Close();
                        conn.Close();

                        Cursor.Current = oldCursor;

                        // With DBVersion present, product compatibility and the minimum version of
                        // 1 are decided by the two-argument Check.
                        return Check(m_ConnectionAsyncString, ProductId);
                    }


                }

            }
            // Reached only when the settings are incomplete.
            return false;
        }

        /// <summary>
        /// Uses HKEY_LOCAL_MACHINE as the root for the copy.
        /// </summary>
        static public void MoveDbSettings(string productName)
        {
            MoveDbSettings(Registry.LocalMachine, productName);
        }

        /// <summary>
        /// Copies each settings subkey found under Software, the vendor folder and productName on
        /// the given root to the location chosen by GetOrCreateWorkedRegistryKey. A subkey named
        /// Database Settings is copied directly; for any other subkey, its Database Settings child
        /// is both source and target. Each subkey is handled in its own try block, so a failure
        /// skips only the rest of that subkey, and values already written stay written.
        /// </summary>
        static public void MoveDbSettings(RegistryKey root, string productName)
        {
            // Opened read-only. When the product has no key under this root, there is nothing to
            // copy and the method returns at once.
            RegistryKey rootKey = root.OpenSubKey(string.Format(@"Software\EllaVan\{0}", productName));
            if (rootKey == null)
                return;

            string[] subKeysNames = rootKey.GetSubKeyNames();
            foreach (string subKeyName in subKeysNames)
            {
                try
                {
                    // Creates the target key if it is missing, under Software or
                    // Software\Wow6432Node depending on process and OS bitness. On 32-bit Windows
                    // the target path equals the source path, so the values are rewritten in
                    // place.
                    RegistryKey keyTo = GetOrCreateWorkedRegistryKey(string.Format(@"EllaVan\{0}\{1}", productName, subKeyName), root);
                    // For other subkeys, the target's Database Settings child is opened for
                    // writing but not created. If it does not exist, keyTo becomes null and this
                    // subkey is skipped.
                    if (!subKeyName.Equals("Database Settings"))
                        keyTo = keyTo.OpenSubKey("Database Settings", true);
                    
                    RegistryKey keyFrom = rootKey.OpenSubKey(subKeyName);
                    if (keyFrom != null && !subKeyName.Equals("Database Settings"))
                        keyFrom = keyFrom.OpenSubKey("Database Settings");
                    
                    if (keyTo != null && keyFrom != null)
                    {
                        // GetValue returns null for an absent value, so ToString throws and the
                        // catch below skips the remaining values of this subkey. Flags are stored
                        // as DWORD after Convert.ToInt32, and strings as plain string values.
                        string value = keyFrom.GetValue("ar_enabled").ToString();
                        keyTo.SetValue("ar_enabled", Convert.ToInt32(value), RegistryValueKind.DWord);

                        value = keyFrom.GetValue("Show Configure DB Wizard").ToString();
                        keyTo.SetValue("Show Configure DB Wizard", Convert.ToInt32(value), RegistryValueKind.DWord);

                        value = keyFrom.GetValue("server").ToString();
                        keyTo.SetValue("server", value);

                        value = keyFrom.GetValue("database").ToString();
                        keyTo.SetValue("database", value);

                        value = keyFrom.GetValue("username").ToString();
                        keyTo.SetValue("username", value);

                        value = keyFrom.GetValue("password").ToString();
                        keyTo.SetValue("password", value);

                        value = keyFrom.GetValue("integrated").ToString();
                        keyTo.SetValue("integrated", Convert.ToInt32(value), RegistryValueKind.DWord);

                        value = keyFrom.GetValue("report_server").ToString();
                        keyTo.SetValue("report_server", value);

                        value = keyFrom.GetValue("report_manager").ToString();
                        keyTo.SetValue("report_manager", value);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Shortcut that opens or creates the product's settings key under HKEY_LOCAL_MACHINE.
        /// shortProductName fills {0} and m_Product fills {1} of the path templates.
        /// </summary>
        static public RegistryKey GetOrCreateWorkedRegistryKey(string shortProductName, string m_Product)
        {
            return GetOrCreateWorkedRegistryKey(shortProductName, m_Product, Registry.LocalMachine);
        }

        /// <summary>
        /// Both candidate paths are formatted here, and the bitness test in the four-argument
        /// overload picks one. For example, short name Foo and subkey Database Settings give
        /// Software, the vendor folder, Foo and Database Settings, or the same path below
        /// Software\Wow6432Node.
        /// </summary>
        static public RegistryKey GetOrCreateWorkedRegistryKey(string shortProductName, string m_Product, RegistryKey baseKey)
        {
            string nonWow64with2args = string.Format(rkPathx3264, shortProductName, m_Product);
            string Wow64with2args = string.Format(rkPathx64for32, shortProductName, m_Product);
            return GetOrCreateWorkedRegistryKey(baseKey, nonWow64with2args, Wow64with2args);
        }
        
        /// <summary>
        /// Same choice for a path given relative to Software, such as the vendor folder, product
        /// and subkey passed by MoveDbSettings.
        /// </summary>
        static public RegistryKey GetOrCreateWorkedRegistryKey(string path, RegistryKey baseKey)
        {
            string nonWow64 = string.Format(rkPathx3264Software, path);
            string Wow64 = string.Format(rkPathx64for32Software, path);
            return GetOrCreateWorkedRegistryKey(baseKey, nonWow64, Wow64);
        }
        
        /// <summary>
        /// CreateSubKey opens an existing key or creates it, and returns it writable for the whole
        /// subtree. It needs write access to the base key, so under HKEY_LOCAL_MACHINE it can throw
        /// UnauthorizedAccessException for an unprivileged process. The Wow6432Node path is taken
        /// only when both the OS and the process are 64-bit (IntPtr.Size is 8).
        /// </summary>
        static public RegistryKey GetOrCreateWorkedRegistryKey(RegistryKey baseKey, string pattern32, string pattern64)
        {
            RegistryKey workRegKey = null;
            if (OSBits.Is64BitOperatingSystem() == false)
                workRegKey = baseKey.CreateSubKey(pattern32, RegistryKeyPermissionCheck.ReadWriteSubTree);

            else if (OSBits.Is64BitOperatingSystem() == true)
            {
                if (IntPtr.Size == 8)
                    workRegKey = baseKey.CreateSubKey(pattern64, RegistryKeyPermissionCheck.ReadWriteSubTree);
                else
                    workRegKey = baseKey.CreateSubKey(pattern32, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            else
                workRegKey = baseKey.CreateSubKey(pattern32, RegistryKeyPermissionCheck.ReadWriteSubTree);
            return workRegKey;
        }

        /// <summary>
        /// Opens the product's settings key under HKEY_LOCAL_MACHINE without creating it. The
        /// result is null when the key does not exist, and several callers here use that null as
        /// the trigger to create the key.
        /// </summary>
        static public RegistryKey GetWorkedRegistryKey(string shortProductName, string m_Product, bool writable)
        {
            string nonWow64with2args = string.Format(rkPathx3264, shortProductName, m_Product);
            string Wow64with2args = string.Format(rkPathx64for32, shortProductName, m_Product);
            return GetWorkedRegistryKey(Registry.LocalMachine, nonWow64with2args, Wow64with2args, writable);
        }

        /// <summary>
        /// Same bitness choice as the create variant, but OpenSubKey returns null instead of
        /// creating a missing key, and the key is writable only when writable is true.
        /// </summary>
        static public RegistryKey GetWorkedRegistryKey(RegistryKey baseKey, string pattern32with2args, string pattern64with2args, bool writable)
        {
            RegistryKey workRegKey = null;
            if (OSBits.Is64BitOperatingSystem() == false)
                workRegKey = baseKey.OpenSubKey(pattern32with2args, writable);

            else if (OSBits.Is64BitOperatingSystem() == true)
            {
                if (IntPtr.Size == 8)
                    workRegKey = baseKey.OpenSubKey(pattern64with2args, writable);
                else
                    workRegKey = baseKey.OpenSubKey(pattern32with2args, writable);
            }
            else
                workRegKey = baseKey.OpenSubKey(pattern32with2args, writable);
            return workRegKey;
        }

        /// <summary>
        /// Path variant below Software; returns null when the key is missing.
        /// </summary>
        static public RegistryKey GetWorkedRegistryKey(string path, RegistryKey baseKey, bool writable)
        {
            string nonWow64 = string.Format(rkPathx3264Software, path);
            string Wow64 = string.Format(rkPathx64for32Software, path);
            return GetWorkedRegistryKey(baseKey, nonWow64, Wow64, writable);
        }

        #region Obsolete

        /// <summary>
        /// Checks the version of the DB.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <param name="ProductId">The product id.</param>
        /// <returns></returns>
        [Obsolete]
        static public bool CheckDBVersionBeforeSaveProductChanges(string product, string FullProductName, int ProductId)
        {
            // Registry-driven variant: the settings come from the product's registry key instead
            // of arguments, and Check runs with the fixed minimum version of 1.
            string m_Product = DB_Utils.GetShortProductName(FullProductName);


            m_productName = FullProductName;
            // Only the part before the first backslash is used in the foreign-data message; for
            // example Foo\Bar gives Foo.
            string str_productName = m_productName;
            if (m_productName.Contains("\\"))
                str_productName = str_productName.Split('\\')[0];
            
            // This lookup only proves that the settings key exists; GetDBConnectString opens the
            // key again to read the values.
            RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
            if (key == null)
            {
                Trace.TraceError(@"Not found key = " + m_Product + "\\" + product);
                return false;
            }

            try
            {
                // The static connection fields are passed by ref. After this call they hold the
                // registry values, with the password already decoded, and the rest of the method
                // and CheckDBUpdate use them.
                string m_ConnectionAsyncString = GetDBConnectString(product, FullProductName,
                    ref server, ref databaseName, ref username, ref password, ref bIntegrated);
                // An empty string means the key is missing or the server, database or user
                // settings are incomplete. That case sets the incorrect-configuration message and
                // falls through to the final false return.
                if (!string.IsNullOrEmpty(m_ConnectionAsyncString))
                {

                    Cursor oldCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;

                    SqlConnection conn = null;
                    try
                    {
                            string connString = "Data Source=" + server + ";Database=master;";
                            if (bIntegrated)
                            {
                                connString += "Integrated Security=SSPI;";
                            }
                            else
                                connString += "user id=" + username + ";" + "password=" + password + ";";

                            conn = new SqlConnection(connString);
                            conn.Open();
                    }
                    catch (SqlException se)
                    {
                        uncompatibleDB = String.Format(Resources.STR_CANT_CONNECT, server, se.Message);
                        Cursor.Current = oldCursor;
                        return false;
                    }
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "select * from [dbo].[sysdatabases] where [sysdatabases].[name]=@name";
                    cmd.Parameters.AddWithValue("@name", databaseName ?? string.Empty);
                    SqlDataReader reader = cmd.ExecuteReader();
                    bool hasRecords = reader.HasRows;
                    reader.Close();

                    conn.Close();

                    if (!hasRecords)
                    {
                        Cursor.Current = oldCursor;
                        return true;
                    }
                    else
                    {

                        try
                        {
                            // The product database is opened with the registry connection string,
                            // which may also carry a Connect Timeout taken from the registry.
                            conn = new SqlConnection(m_ConnectionAsyncString);
                            conn.Open();
                        }
                        catch (SqlException se)
                        {
                            uncompatibleDB = String.Format(Resources.STR_CANT_CONNECT, server, se.Message);
                            Cursor.Current = oldCursor;
                            return false;
                        }

                        cmd = conn.CreateCommand();
                        cmd.CommandText = "SELECT TABLE_SCHEMA, TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE (TABLE_TYPE = 'BASE TABLE')";

                        reader = cmd.ExecuteReader();
                        bool hasRecords2 = reader.HasRows;
                        if (!hasRecords2)
                        {
                            reader.Close();
                            conn.Close();
                            return true;
                        }
 
                        
                        bool bHas = false;

                        while (reader.Read())
                        {
                            object tableID = reader.GetValue(0);
                            object tableName = reader.GetValue(1);
                            string av = "[" + Convert.ToString(tableID) + "].[" + Convert.ToString(tableName) + "]";
                            string as1 = "[dbo].[DBVersion]";
                            if (av == as1)
                            {
                                bHas = true;
                                break;
                            }
                        }
                        if (!bHas)
                        {
                            uncompatibleDB = String.Format(Resources.STR_DB_CONTAINS_ALIENS_DATA, databaseName, str_productName);
                            return false;
                        }

                        reader.Close();
                        conn.Close();

                        Cursor.Current = oldCursor;

                        return Check(m_ConnectionAsyncString, ProductId);
                    }
                }
                else
                {
                    uncompatibleDB = Resources.STR_DB_INCORRECT_CONFIGURATION;
                    Trace.TraceWarning(String.Format(
                    "Warning return null or empty connection string CheckDBVersionBeforeSaveProductChanges(2 params): {0}, {1}", 
                        product, FullProductName));
                }

            }
            catch (Exception ex)
            {
                // Any exception other than the handled SqlExceptions, for example from the queries
                // or from Check, ends up here. The bare exception text goes into uncompatibleDB,
                // plus two trace lines.
                uncompatibleDB = ex.Message;
                Trace.TraceError("TraceMessage: " + ex.Message);
                Trace.TraceError("StackTrace: " + ex.StackTrace);
                return false;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Current registry-driven check. It follows the same steps as the obsolete overload, but
        /// the required database version is the caller's NeededDBVersion, passed to the
        /// three-argument Check. It does not set the static ProductID, so CheckDBUpdate's id-6
        /// exemption depends on the last seven-argument call.
        /// </summary>
        static public bool CheckDBVersionBeforeSaveProductChanges(string product, string FullProductName, int ProductId, int NeededDBVersion)
        {
            string m_Product = DB_Utils.GetShortProductName(FullProductName);


            m_productName = FullProductName;
            string str_productName = m_productName;
            // The message uses the product name up to its first backslash, while m_productName
            // keeps the full name for CreateDBStructure.
            if (m_productName.Contains("\\"))
                str_productName = str_productName.Split('\\')[0];

            // A missing key means the product has no settings on this machine. The method returns
            // false after tracing the path, without setting uncompatibleDB.
            RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
            if (key == null)
            {
                Trace.TraceError(@"Not found key = " + m_Product + "\\" + product);
                return false;
            }

            try
            {
                // After this call, the static server, databaseName, username, password and
                // bIntegrated hold the values read from the registry.
                string m_ConnectionAsyncString = GetDBConnectString(product, FullProductName,
                    ref server, ref databaseName, ref username, ref password, ref bIntegrated);
                if (!string.IsNullOrEmpty(m_ConnectionAsyncString))
                {

                    Cursor oldCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;

                    SqlConnection conn = null;
                    try
                    {
                        // master is used first because the configured database may not exist on
                        // the server yet.
                        string connString = "Data Source=" + server + ";Database=master;";
                        if (bIntegrated)
                        {
                            connString += "Integrated Security=SSPI;";
                        }
                        else
                            connString += "user id=" + username + ";" + "password=" + password + ";";

                        conn = new SqlConnection(connString);
                        conn.Open();
                    }
                    catch (SqlException se)
                    {
                        uncompatibleDB = String.Format(Resources.STR_CANT_CONNECT, server, se.Message);
                        Cursor.Current = oldCursor;
                        return false;
                    }
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "select * from [dbo].[sysdatabases] where [sysdatabases].[name]=@name";
                    cmd.Parameters.AddWithValue("@name", databaseName ?? string.Empty);
                    SqlDataReader reader = cmd.ExecuteReader();
                    bool hasRecords = reader.HasRows;
                    reader.Close();

                    conn.Close();

                    // A database that does not exist yet is reported as usable, leaving its
                    // creation to the caller.
                    if (!hasRecords)
                    {
                        Cursor.Current = oldCursor;
                        return true;
                    }
                    else
                    {

                        try
                        {
                            conn = new SqlConnection(m_ConnectionAsyncString);
                            conn.Open();
                        }
                        catch (SqlException se)
                        {
                            uncompatibleDB = String.Format(Resources.STR_CANT_CONNECT, server, se.Message);
                            Cursor.Current = oldCursor;
                            return false;
                        }

                        cmd = conn.CreateCommand();
                        cmd.CommandText = "SELECT TABLE_SCHEMA, TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE (TABLE_TYPE = 'BASE TABLE')";

                        reader = cmd.ExecuteReader();
                        // No base tables means an empty database, which is accepted.
                        bool hasRecords2 = reader.HasRows;
                        if (!hasRecords2)
                        {
                            reader.Close();
                            conn.Close();
                            return true;
                        }


                        bool bHas = false;

                        while (reader.Read())
                        {
                            object tableID = reader.GetValue(0);
                            object tableName = reader.GetValue(1);
                            string av = "[" + Convert.ToString(tableID) + "].[" + Convert.ToString(tableName) + "]";
                            string as1 = "[dbo].[DBVersion]";
                            if (av == as1)
                            {
                                bHas = true;
                                break;
                            }
                        }
                        // Tables exist but none is [dbo].[DBVersion], so the database is treated
                        // as belonging to another application.
                        if (!bHas)
                        {
                            uncompatibleDB = String.Format(Resources.STR_DB_CONTAINS_ALIENS_DATA, databaseName, str_productName);
                            return false;
                        }

                        reader.Close();
                        conn.Close();

                        Cursor.Current = oldCursor;

                        // Check takes over, with NeededDBVersion as the lowest acceptable database
                        // version.
                        return Check(m_ConnectionAsyncString, ProductId, NeededDBVersion);
                    }
                }
                else
                {
                    // Incomplete registry settings produce the incorrect-configuration message and
                    // a false result.
                    uncompatibleDB = Resources.STR_DB_INCORRECT_CONFIGURATION;
                    Trace.TraceWarning(String.Format(
                    "Warning return null or empty connection string CheckDBVersionBeforeSaveProductChanges(2 params): {0}, {1}",
                        product, FullProductName));
                }

            }
            catch (Exception ex)
            {
                uncompatibleDB = ex.Message;
                Trace.TraceError("TraceMessage: " + ex.Message);
                Trace.TraceError("StackTrace: " + ex.StackTrace);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Decides whether the products registered in the database allow ProductId to use it, then
        /// requires the ProductId 0 row to show at least NeededDBVersion. It reads every DBVersion
        /// row with ProductId above 0, taking ProductId from column 0 and ProductName from column
        /// 1. A failure to open the connection throws to the caller.
        /// </summary>
        private static Boolean Check(String connStr, int ProductId, int NeededDBVersion)
        {
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            SqlConnection conn = new SqlConnection(connStr);
            conn.Open();

            // installVersion is the threshold handed to CheckDBUpdate; the two-argument overload
            // fixes it at 1.
            int installVersion = NeededDBVersion;


            bool retVal = false;

            SqlCommand cmd = conn.CreateCommand();
            
            cmd.CommandText = "SELECT * FROM [dbo].[DBVersion] WHERE ProductId > 0";
            SqlDataReader reader = null;
            reader = cmd.ExecuteReader();
            if (reader == null)
                retVal = false;
            else
            {
                bool hasRecords = reader.HasRows;
                if (hasRecords)
                {
                    int fieldCount = (int)reader.FieldCount;


                    List<int> product_list = new List<int>();
                    List<string> productName_list = new List<string>();
                    // Both lists get one entry per row, because GetValue returns DBNull rather
                    // than null for SQL NULL. An index into product_list is therefore also valid
                    // in productName_list.
                    while (reader.Read())
                    {
                        object productId = null;
                        object productName = null;

                        productId = reader.GetValue(0);
                        productName = reader.GetValue(1);

                        if (productId != null)
                        {
                            product_list.Add(Convert.ToInt32(productId));
                        }
                        if (productName != null)
                        {
                            productName_list.Add(Convert.ToString(productName));
                        }
                    }

                    bool hasProductId = false;
                    int position = -1;
                    // When product 1 is registered, products 3 and 7 may share the database.
                    // Example: rows {1, 4} and caller 3 give true without further tests.
                    if (product_list.Contains(1) && (ProductId == 3 || ProductId == 7))
                    {
                        retVal = true;
                        conn.Close();
                        Cursor.Current = currentCursor;
                    }
                    else if (product_list.Contains(ProductId))
                    {
                        // The caller is already registered. Caller 1 is accepted at once, since
                        // tmp is 0; any other caller is refused when product 1 is also registered,
                        // and the message names the row found. Example: rows {1:A, 4:B} and caller
                        // 4 stop the loop at position 0, so the message names A and the result is
                        // false.
                        int tmp = ProductId - 1;
                        if (tmp == 0)
                        {
                            conn.Close();
                            Cursor.Current = currentCursor;
                            retVal = true;
                        }
                        else
                        {
                            foreach (int pId in product_list)
                            {
                                position++;
                                if (pId < ProductId && pId == 1)
                                {
                                    if (ProductId != 3 && ProductId != 7)
                                    {
                                        hasProductId = true;
                                        break;
                                    }
                                }
                            }

                            // position is the index of the matching row, so
                            // productName_list[position] is that product's name.
                            if (hasProductId)
                            {
                                uncompatibleDB = String.Format(Resources.STR_DB_USE_ANOTHER_PRODUCT, productName_list[position]);

                                conn.Close();
                                Cursor.Current = currentCursor;
                                retVal = false;
                            }
                            else
                            {
                                conn.Close();
                                Cursor.Current = currentCursor;
                                retVal = true;

                            }
                        }
                    }
                    else
                    {
                        // The caller is not registered, so it is refused, and the message names
                        // the product with the lowest id; because the test is >=, a tie picks the
                        // later row. Example: rows {4, 2} and caller 5 end with position 1, naming
                        // product 2.
                        int min = product_list[0];
                        int position2 = -1;
                        foreach (int p_Id in product_list)
                        {
                            position2++;
                            if (min >= p_Id)
                            {
                                position = position2;
                                min = p_Id;
                            }
                        }

                        uncompatibleDB = String.Format(Resources.STR_DB_USE_ANOTHER_PRODUCT, productName_list[position]);

                        conn.Close();
                        Cursor.Current = currentCursor;
                        retVal = false;
                    }




                }
                else
                {
                    // An empty product list accepts any caller; only the version row is then
                    // checked.
                    conn.Close();
                    Cursor.Current = currentCursor;
                    retVal = true;
                }
            }
            // The version check runs only after the product test passes. CheckDBUpdate opens conn
            // again, which works because every path above has closed it.
            if (retVal)
            {
                retVal = CheckDBUpdate(installVersion, conn);
            }

            // Closing again is harmless when CheckDBUpdate already closed the connection, and it
            // covers CheckDBUpdate's path that returns with the connection open.
            conn.Close();
            Cursor.Current = currentCursor;
            return retVal;
        }

        /// <summary>
        /// Builds a default database name from a product code. The vendor prefix is added when
        /// missing, checked case-insensitively, and then every space becomes an underscore.
        /// Example: Foo Bar gets the prefix and a space in front, and comes back with underscores
        /// in place of all spaces. A null code throws NullReferenceException.
        /// </summary>
        public static string GetProviderDefaultDatabaseName(string productCode)
        {
            if (!(productCode.StartsWith("EllaVan", StringComparison.OrdinalIgnoreCase)))
                productCode = "EllaVan " + productCode;
            
            productCode = productCode.Replace(" ", "_");
            
            return productCode;
        }

        /// <summary>
        /// Variant with a fixed minimum version of 1 and a wider first test: the database is
        /// accepted whenever product 1, 3 or 7 is registered, whoever the caller is. Example: rows
        /// {3} and caller 5 pass here, while the three-argument Check would refuse caller 5 and
        /// name product 3. The remaining tests and the version check match that overload.
        /// </summary>
        private static Boolean Check(String connStr, int ProductId)
        {
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            SqlConnection conn = new SqlConnection(connStr);
            conn.Open();

            // Fixed threshold: CheckDBUpdate accepts any version row of 1 or more.
            int installVersion = 1;


            bool retVal = false;

            SqlCommand cmd = conn.CreateCommand();

            cmd.CommandText = "SELECT * FROM [dbo].[DBVersion] WHERE ProductId > 0";
            SqlDataReader reader = null;
            reader = cmd.ExecuteReader();
            if (reader == null)
                retVal = false;
            else
            {
                bool hasRecords = reader.HasRows;
                if (hasRecords)
                {
                    int fieldCount = (int)reader.FieldCount;


                    List<int> product_list = new List<int>();
                    List<string> productName_list = new List<string>();
                    while (reader.Read())
                    {
                        object productId = null;
                        object productName = null;

                        productId = reader.GetValue(0);
                        productName = reader.GetValue(1);

                        if (productId != null)
                        {
                            product_list.Add(Convert.ToInt32(productId));
                        }
                        if (productName != null)
                        {
                            productName_list.Add(Convert.ToString(productName));
                        }
                    }

                    bool hasProductId = false;
                    int position = -1;

                    // FindAll builds a list of the rows with id 1, 3 or 7; a non-empty list
                    // accepts the caller regardless of its own id.
                    if(product_list.FindAll(value => value == 1 || value == 3 || value == 7).Count > 0)
                    {
                        retVal = true;
                        conn.Close();
                        Cursor.Current = currentCursor;
                    }
                    else if (product_list.Contains(ProductId))
                    {
                        // Caller registered: id 1 passes at once. For other ids, the loop looks
                        // for a registered product 1, whose name would go into the refusal
                        // message.
                        int tmp = ProductId - 1;
                        if (tmp == 0)
                        {
                            conn.Close();
                            Cursor.Current = currentCursor;
                            retVal = true;
                        }
                        else
                        {
                            foreach (int pId in product_list)
                            {
                                position++;
                                if (pId < ProductId && pId == 1)
                                {
                                    if (ProductId != 3 && ProductId != 7)
                                    {
                                        hasProductId = true;
                                        break;
                                    }
                                }
                            }

                            if (hasProductId)
                            {
                                uncompatibleDB = String.Format(Resources.STR_DB_USE_ANOTHER_PRODUCT, productName_list[position]);

                                conn.Close();
                                Cursor.Current = currentCursor;
                                retVal = false;
                            }
                            else
                            {
                                conn.Close();
                                Cursor.Current = currentCursor;
                                retVal = true;

                            }
                        }
                    }
                    else
                    {
                        // Caller not registered: refused, with the message naming the product with
                        // the lowest id, or the later row on a tie.
                        int min = product_list[0];
                        int position2 = -1;
                        foreach (int p_Id in product_list)
                        {
                            position2++;
                            if (min >= p_Id)
                            {
                                position = position2;
                                min = p_Id;
                            }
                        }

                        uncompatibleDB = String.Format(Resources.STR_DB_USE_ANOTHER_PRODUCT, productName_list[position]);

                        conn.Close();
                        Cursor.Current = currentCursor;
                        retVal = false;
                    }




                }
                else
                {
                    conn.Close();
                    Cursor.Current = currentCursor;
                    retVal = true;
                }
            }
            if (retVal)
            {
                // Reopens the connection and requires the ProductId 0 row to show version 1 or
                // more.
                retVal = CheckDBUpdate(installVersion, conn);
            }

            conn.Close();
            Cursor.Current = currentCursor;
            return retVal;
        }

        /// <summary>
        /// Reads the database version from the DBVersion row with ProductId 0 and accepts it when
        /// it is at least installVersion. conn must be closed on entry, because Open on an open
        /// SqlConnection throws InvalidOperationException. With a version row present, the version
        /// alone decides the result; without one, only a stored ProductID of 6 is accepted.
        /// Messages use the static databaseName and server.
        /// </summary>
        private static Boolean CheckDBUpdate(int installVersion, SqlConnection conn)
        {
            conn.Open();

            SqlCommand cmd = conn.CreateCommand();

            cmd.CommandText = "SELECT * FROM [dbo].[DBVersion] WHERE ProductId = 0";
            SqlDataReader reader = null;
            reader = cmd.ExecuteReader();
            if (reader == null)
            {
                uncompatibleDB = string.Format(Resources.STR_CAN_NOT_READ_TABLE_FROM_DB, "DBVersion", databaseName);
                conn.Close();
                return false;
            }
            bool hasRecords = reader.HasRows;
            if (hasRecords)
            {
                int fieldCount = 0;
                fieldCount = reader.FieldCount;

                // The version is read from the third column, so a table with fewer than three
                // columns cannot be judged. That case returns false with only a trace line and no
                // message.
                if (fieldCount >= 3)
                {
                    // Only the first matching row is read; any further ProductId 0 rows are
                    // ignored.
                    reader.Read();

                    object productId = null;
                    object dbVersion = null;
                    int dbID = 0;
                    productId = reader.GetValue(0);
                    if (Convert.ToInt32(productId) == 0)
                        dbVersion = reader.GetValue(2);


                    if (dbVersion != null)
                        dbID = Convert.ToInt32(dbVersion);


                    // Example: installVersion 5 with a stored version of 4 fails with the
                    // wrong-version message, while 5 or 6 passes.
                    if (dbID < installVersion)
                    {
                        uncompatibleDB = String.Format(Resources.STR_DBVERSION_WRONG, databaseName, server);
                        conn.Close();
                        return false;
                    }

                    conn.Close();
                    return true;
                }
                else
                {
                    Trace.TraceInformation("CheckDBVersion: fields count = " + fieldCount);
                    conn.Close();
                    return false;
                }
            }
            else
            {
                // No version row: product id 6 is accepted as is, and this path returns without
                // closing conn, leaving that to the caller.
                if (ProductID == 6)
                {
                    return true;
                }

                uncompatibleDB = String.Format(Resources.STR_DBVERSION_WRONG, databaseName, server);
                conn.Close();
                return false;
            }
        }

        /// <summary>
        /// Shows the database configuration dialog for the product and returns true when the user
        /// confirms with OK. The short product name becomes the registry path to write, and the
        /// dialog's wizard config uses FullProductName to find the script folder.
        /// </summary>
        static public bool ConfigureDB(string product, string FullProductName, bool bTopMost, int ProductId, int DBVersion, IWin32Window owner, bool bShowRetention)
        {
            return ConfigureDB(product, FullProductName, bTopMost, ProductId, DBVersion, bShowRetention, false, GetShortProductName(FullProductName));
        }

        /// <summary>
        /// Runs the SQL wizard with owner as its parent window instead of the dialog, configured
        /// the same way as the dialog path; its Run result is returned as is.
        /// </summary>
        static public bool ConfigureDB_Wizard(string product, string FullProductName, bool bTopMost, int ProductId, int DBVersion, IWin32Window owner, bool bShowRetention)
        {
            EllaVan.SqlWizard.SqlWizardConfig config = new EllaVan.SqlWizard.SqlWizardConfig();
            config.RegistryPathToWrite = GetShortProductName(FullProductName);
            return new EllaVan.SqlWizard.SqlWizard(owner).Run(SetProductWizardConfig(config, FullProductName, ProductId, DBVersion, bShowRetention));
        }

        /// <summary>The wizard of a product configures its own database, created or upgraded with the product's script.</summary>
        private static EllaVan.SqlWizard.SqlWizardConfig SetProductWizardConfig(EllaVan.SqlWizard.SqlWizardConfig config, string FullProductName, int ProductId, int DBVersion, bool bShowRetention)
        {
            config.IsCommonWizard = false;
            config.ProductId = ProductId;
            config.DbVersion = DBVersion;
            config.IsShowRetention = bShowRetention;
            // The script path is the product's install folder from GetPathForSQL, which ends in a
            // backslash, followed by the current script name. For example, a folder C:\App\ gives
            // C:\App\adcr_db.sql with the default name.
            config.ScriptName = GetPathForSQL(FullProductName) + GetScriptName();
            // The same instance is returned, so a caller may ignore the result and rely on the
            // object it passed being changed.
            return config;
        }

        private static Boolean ConfigureDB(String product, string SRSProductFolder, bool bTopMost, int ProductId, int DBVersion, bool bShowRetention, bool MMC_Default, string RegistryPathToWrite)
        {
            // Forwards with the advanced reporting option turned off.
            return ConfigureDB(product, SRSProductFolder, bTopMost, ProductId, DBVersion, bShowRetention, MMC_Default, RegistryPathToWrite, false);
        }

        private static bool ConfigureDB(string product, string SRSProductFolder, bool bTopMost, int ProductId, int DBVersion, bool bShowRetention, bool MMC_Default, string RegistryPathToWrite, bool enableAdvancedReportingCheckBox)
        {
            bool retVal = false;

            // The dialog is created for the registry path it writes settings to, and its
            // WizardConfig is filled in place before it is shown.
            DatabaseConfigDialog frm = new DatabaseConfigDialog(RegistryPathToWrite);
            SetProductWizardConfig(frm.WizardConfig, SRSProductFolder, ProductId, DBVersion, bShowRetention);

            // Shown modally with no owner. Any result other than OK, such as Cancel or closing the
            // window, returns false.
            DialogResult dr = frm.ShowDialog();
            if (dr == DialogResult.OK)
            {
                retVal = true;
            }
           
            return retVal;
        }

        /// <summary>
        /// Returns the Show Configure DB Wizard flag, where 1 means the wizard should be offered. A
        /// missing value is written as 1 and returned as 1, and a missing key is created with the
        /// flag at 1 and ar_enabled at 0. When creating the key fails, the error is traced and 0 is
        /// returned.
        /// </summary>
        static public int GetShowDBConfigureDialog(string product, string FullProductName)
        {
            string m_Product = DB_Utils.GetShortProductName(FullProductName);
            int val = 0;
            RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
            if (key != null)
            {
                object showDbConfiguration = key.GetValue("Show Configure DB Wizard");
                if (showDbConfiguration == null)
                {
                    // Registry.SetValue writes through the key's full name, such as
                    // HKEY_LOCAL_MACHINE\Software\..., and opens it for writing itself. The
                    // read-only key from GetWorkedRegistryKey is therefore not an obstacle.
                    Registry.SetValue(key.Name, "Show Configure DB Wizard", 1, RegistryValueKind.DWord);
                    val = 1;
                }
                else
                    val = Convert.ToInt32(key.GetValue("Show Configure DB Wizard"));
            }
            else
            {
                try
                {
                    key = DB_Utils.GetOrCreateWorkedRegistryKey(m_Product, product);
                    if (key != null)
                    {
                        Registry.SetValue(key.Name, "Show Configure DB Wizard", 1, RegistryValueKind.DWord);
                        Registry.SetValue(key.Name, "ar_enabled", 0, RegistryValueKind.DWord);
                        val = 1;
                    }
                }
                catch (Exception sqlEx)
                {
                    Trace.TraceError("TraceErrorMessage: " + sqlEx.Message);
                    Trace.TraceError("StackTrace: " + sqlEx.StackTrace);
                }

            }

            return val;
        }

        /// <summary>
        /// Writes the Show Configure DB Wizard flag as a DWORD, creating the settings key first
        /// when it does not exist. Errors from creating or writing are not caught.
        /// </summary>
        static public void SetShowDBConfigureDialog(string product, string FullProductName, int value)
        {
            string m_Product = DB_Utils.GetShortProductName(FullProductName);
            RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
            if (key == null)
                key = DB_Utils.GetOrCreateWorkedRegistryKey(m_Product, product);
            
            Registry.SetValue(key.Name, "Show Configure DB Wizard", value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// A missing key or value reads as 0 and therefore false; any nonzero DWORD is true.
        /// </summary>
        static public bool GetAREnabled(string product, string FullProductName)
        {
            bool val = false;
            string m_Product = DB_Utils.GetShortProductName(FullProductName);
            RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
            if (key != null)
                val = Convert.ToBoolean(key.GetValue("ar_enabled", 0));

            return val;
        }

        /// <summary>
        /// Returns the stored report server address, or an empty string when the key or value is
        /// missing.
        /// </summary>
        static public string GetDBReportServer(string product, string FullProductName)
        {
            string m_Product = DB_Utils.GetShortProductName(FullProductName);
            string val="";
            RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
            if (key != null)
                val = (key.GetValue("report_server", "")).ToString();

            return val;
        }

        /// <summary>
        /// Returns the stored report manager address, or an empty string when the key or value is
        /// missing.
        /// </summary>
        static public string GetDBReportManager(string product, string FullProductName)
        {
            string m_Product = DB_Utils.GetShortProductName(FullProductName);
            string val = "";
            RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
            if (key != null)
                val = (key.GetValue("report_manager", "")).ToString();

            return val;
        }


        /// <summary>
        /// Gets the DB connect string.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <returns></returns>
        static public string GetDBConnectString(string product, string FullProductName)
        {
            string server = "";	// db server name
            string db = "";		// database name
            string uname = "";	// user name
            string pwd = "";	// password
            bool bIntegrated = false; 
            return GetDBConnectString(product, FullProductName, ref server, ref db, ref uname, ref pwd, ref bIntegrated);
        }

        /// <summary>
        /// Builds a connection string from the product's registry settings and returns the
        /// individual values through the ref parameters. The ref values are set whenever the key
        /// exists, even if the resulting string is empty. That happens when server or database is
        /// blank, or when SQL login is chosen without a user name.
        /// </summary>
        static public string GetDBConnectString(string product, string FullProductName, ref string server, ref string db, 
                    ref string uname, ref string pwd, ref bool bIntegrated, int SecondsTimeOut)
        {
            string m_Product = DB_Utils.GetShortProductName(FullProductName);

            String connStr = "";

            RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
            if (key != null)
            {
                server = key.GetValue("server", "").ToString();
                db = key.GetValue("database", "").ToString();
                uname = key.GetValue("username", "").ToString();
                pwd = key.GetValue("password", "").ToString();
                // The stored password passes through CommonUtils.DecodeString, so pwd and the
                // connection string carry the decoded form, while GetDBPassword returns the raw
                // stored value.
                pwd = CommonUtils.DecodeString(pwd);
                bIntegrated = Convert.ToBoolean(key.GetValue("integrated", 0));

                try
                {
                    // A caller timeout below 15 seconds, including the 0 passed by the shorter
                    // overloads, is replaced by the registry timeout value, which defaults to 15;
                    // text that does not parse also gives 15. Example: caller 0 with timeout 30 in
                    // the registry yields 30, while caller 60 keeps 60 whatever the registry says.
                    if (SecondsTimeOut < 15)
                    {
                        bool res_parce = int.TryParse(key.GetValue("timeout", 15).ToString(), out SecondsTimeOut);
                        if (!res_parce)
                        {
                            SecondsTimeOut = 15;
                        }
                    }
                }
                catch (Exception)
                {
                    // If reading the timeout throws, a timeout below 15 falls back to 15.
                    if (SecondsTimeOut < 15)
                    {
                        SecondsTimeOut = 15;
                    }
                }


                // The key is closed once all values are read; only local strings are used below.
                key.Close();

                if (!string.IsNullOrEmpty(server) && !string.IsNullOrEmpty(db))
                {
                    // SQL login needs at least a user name; an empty password is accepted.
                    if (bIntegrated || !string.IsNullOrEmpty(uname))
                    {
                        connStr = "Data Source=" + server + ";" + "Database=" + db + ";";
                        if (bIntegrated)
                        {
                            connStr += "Integrated Security=SSPI;";
                        }
                        else
                            connStr += "user id=" + uname + ";" + "password=" + pwd + ";";



                        // Connect Timeout is appended only for 15 or more. A registry value such
                        // as 5 leaves it out, and SqlClient's own default of 15 seconds applies.
                        if (SecondsTimeOut >= 15)
                        {
                            connStr += "Connect Timeout=" + SecondsTimeOut.ToString() + ";";
                        }

                        return connStr;
                    }
                }
                

            }
            


            // Empty when the key is missing or the settings are incomplete.
            return connStr;
        }

        static public string GetDBConnectString(string product, string FullProductName, ref string server, ref string db, ref string uname, ref string pwd, ref bool bIntegrated)
        {
            // Timeout 0 lets the registry decide, as the eight-argument overload describes.
            return GetDBConnectString(product, FullProductName, ref server, ref db, ref uname, ref pwd, ref bIntegrated, 0);
        }

        /// <summary>
        /// Gets the path for SQL.
        /// </summary>
        /// <param name="product_name">Name of the product.</param>
        /// <returns></returns>
        static public string GetPathForSQL(string product_name)
        {
            // Removes the vendor word wherever it appears and trims, then keeps the part before
            // the first backslash. For example, a name made of the vendor word, a space and
            // Foo\Bar becomes Foo.
            string m_productName = product_name.Replace("EllaVan", "").Trim();
            if (m_productName.Contains("\\"))
            {
                string[] strings = m_productName.Split('\\');
                m_productName = strings[0];
            }

            // Open the subkey for reading
            string productPath = "";
            // The Wow6432Node path is tried first. The plain path is used when that key is missing
            // or has no InstallPath, so both 32-bit and 64-bit layouts are covered.
            RegistryKey rKey = Registry.LocalMachine.OpenSubKey("Software\\Wow6432Node\\EllaVan\\" + m_productName);
            if(rKey == null || (rKey != null && rKey.GetValue("InstallPath", "") ==  String.Empty))
                rKey = Registry.LocalMachine.OpenSubKey("Software\\EllaVan\\" + m_productName);

            if (rKey != null)
                productPath = rKey.GetValue("InstallPath", "").ToString();

            // Without a registry install path, the folder of the entry assembly is used. The
            // calling or executing assembly is used instead when there is no entry assembly, for
            // example when hosted by unmanaged code.
            if (String.IsNullOrEmpty(productPath))
            {
                Assembly asm2 = Assembly.GetEntryAssembly();
                if (asm2 == null)
                {
                    asm2 = Assembly.GetCallingAssembly();
                    if (asm2 == null)
                    {
                        asm2 = Assembly.GetExecutingAssembly();
                    }
                }
                productPath = Path.GetDirectoryName(asm2.Location);
            }

            // A trailing backslash is always added so callers can append a file name directly.
            productPath += @"\";
            return productPath;
        }

        /// <summary>
        /// Sets the name of the script.
        /// </summary>
        /// <param name="strScriptName">Name of the STR script.</param>
        static public void SetScriptName(String strScriptName)
        {
            // Process-wide: the new name applies to every later CreateDBStructure, wizard config
            // and error message until it is changed again.
            m_strScriptName = strScriptName;
        }

        /// <summary>
        /// Gets the name of the script.
        /// </summary>
        /// <returns></returns>
        static public String GetScriptName()
        {
            return m_strScriptName;
        }

        /// <summary>
        /// Creates the DB structure.
        /// </summary>
        /// <param name="conn">The conn.</param>
        static public void CreateDBStructure(SqlConnection conn)
        {
            // Uses the product name stored by the last check overload to find the script folder.
            CreateDBStructure(conn, m_productName);
        }

        /// <summary>
        /// Creates the DB structure.
        /// </summary>
        /// <param name="conn">The conn.</param>
        /// <param name="productName">The product name.</param>
        static public void CreateDBStructure(SqlConnection conn, string productName)
        {
            SqlCommand cmd = conn.CreateCommand();
            // The script is read from the product's install folder and decoded with
            // Encoding.Default.
            String productPath = GetPathForSQL(productName);

            productPath += GetScriptName();
            StreamReader sr = new StreamReader(productPath, Encoding.Default);


            // The whole file is sent as one command, so it must be a single batch. GO separators
            // are understood by client tools, not by SQL Server, and would make the command fail.
            // The connection must already be switched to the target database.
            cmd.CommandText = sr.ReadToEnd();
            cmd.CommandTimeout = 180; // 3 min
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Gets the SQL server.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <returns></returns>
        static public string GetSQLServer(string product, string FullProductName)
        {
            // Returns the configured server name, or an empty string when none is configured.
            string m_Product = DB_Utils.GetShortProductName(FullProductName);
            string server = "";
            RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
            if (key != null)
                server = (key.GetValue("server", "")).ToString();

            return server;
        }

        /// <summary>
        /// Stores ar_enabled as 1 when setting_val is true and 0 otherwise, creating the settings
        /// key when it is missing. The write goes through a newly created or opened writable key
        /// inside a try whose errors are ignored, so a failed write gives no sign.
        /// </summary>
        static public void SetDB_Off(string product, string FullProductName, bool setting_val)
        {
            string m_Product = DB_Utils.GetShortProductName(FullProductName);
            RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
            int i_setting_val = 0;
            if (setting_val)
                i_setting_val = 1;

            if (key == null)
                key = DB_Utils.GetOrCreateWorkedRegistryKey(m_Product, product);
            
            if (key != null)
            {
                try
                {
                    key = DB_Utils.GetOrCreateWorkedRegistryKey(m_Product, product);
                    if (key != null)
                        Registry.SetValue(key.Name, "ar_enabled", i_setting_val, RegistryValueKind.DWord);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Gets the SQL database.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <returns></returns>
        static public string GetSQLDatabase(string product, string FullProductName)
        {
            // Returns the configured database name, or an empty string when none is configured.
            string m_Product = DB_Utils.GetShortProductName(FullProductName);
            string db = "";
            RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
            if (key != null)
                db = (key.GetValue("database", "")).ToString();

            return db;
        }

        /// <summary>
        /// Gets the name of the short product.
        /// </summary>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <returns></returns>
        static public string GetShortProductName(string FullProductName)
        {
            // Null or empty input gives an empty string. The prefix test ignores case under the
            // current culture and then removes the first eight characters, which are the vendor
            // word plus its space. Names without the prefix come back unchanged.
            if (!string.IsNullOrEmpty(FullProductName))
            {
                if (FullProductName.StartsWith("EllaVan ", StringComparison.CurrentCultureIgnoreCase))
                    return FullProductName.Remove(0, 8);
                else
                    return FullProductName;
            }
            return "";
        }

        /// <summary>
        /// Gets the database settings keys.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="productName">Name of the product.</param>
        /// <returns></returns>
        static public string[] GetDatabaseSettingsKeys(string product, string productName)
        {
            // Returns the value names stored in the settings key, not its subkeys, or null when
            // the key is missing, so callers must test for null.
            productName = GetShortProductName(productName);
            string[] dbSettingsKeys = null;
            RegistryKey key = DB_Utils.GetWorkedRegistryKey(productName, product, false);
            if (key != null)
                dbSettingsKeys = key.GetValueNames();
            return dbSettingsKeys;
        }

        /// <summary>
        /// Gets the reports info.
        /// </summary>
        /// <param name="IsFullVersion">if set to <c>true</c> [is full version].</param>
        /// <param name="ProductName">Name of the product.</param>
        /// <param name="STR_COMM_VER">The STR_ COMM_ VER.</param>
        /// <param name="SubProductName">Name of the sub product.</param>
        /// <returns></returns>
        [Obsolete("not used")]
        public static string GetReportsInfo(bool IsFullVersion, string ProductName, string STR_COMM_VER, string SubProductName)
        {
            // Builds one message about reports. Full versions with ar_enabled set get a link
            // message built from the report manager address if one is stored, otherwise from the
            // report server address, and a needs-setup message when neither is stored. Full
            // versions without ar_enabled get the needs-setup message with the whole ProductName.
            // Free versions get the free-version message with STR_COMM_VER.
            string str = "";
            bool bServer = false;
            bool bReportServer = false;
            bool bSubProductName = false;

            string reportServer = "";
            string reportManager = "";

            string str_productName = string.Empty;
            string str_SRSProductFolder = string.Empty;

            string[] arrFilePath;

            if (ProductName.Contains("\\"))
            {
                arrFilePath = ProductName.Split('\\');
                str_productName = arrFilePath[0];
            }
            else
                str_productName = ProductName;

            str_SRSProductFolder = str_productName;
            // Spaces become + in the name placed into the report address, the form-encoding of a
            // space in a URL query. The unchanged name is kept for the needs-setup message.
            str_productName = str_productName.Replace(" ", "+");


            string subProdNameForSRS = "";
            

            // bServer is set from the report manager value and bReportServer from the report
            // server value. Each registry value is read twice, once to test it and once to keep
            // it.
            bReportServer = GetDBReportServer("Database Settings", ProductName) != "";
            bServer = GetDBReportManager("Database Settings", ProductName) != "";
            bSubProductName = !String.IsNullOrEmpty(SubProductName);
            if (bSubProductName)
                subProdNameForSRS = SubProductName.Replace(" ", "+");

            if (bReportServer)
                reportServer = GetDBReportServer("Database Settings", ProductName);
            if (bServer)
                reportManager = GetDBReportManager("Database Settings", ProductName);

            if (IsFullVersion)
            {
                if (GetAREnabled("Database Settings", ProductName))
                {
                    // With both addresses stored, the report manager address wins, and the
                    // sub-product name, with + for spaces, replaces the product name when one is
                    // given.
                    if (bReportServer && bServer != false)
                    {
                        if (!bSubProductName)
                            str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportManager, str_productName, reportManager);
                        else
                            str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportManager, subProdNameForSRS, reportManager);
                    }
                    else
                    {
                        // These three tests cover manager only, server only and neither. They
                        // exclude each other and the case handled above, so exactly one message is
                        // appended.
                        if (bServer && bReportServer == false)
                        {
                            if (!bSubProductName)
                                str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportManager, str_productName, reportManager);
                            else
                                str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportManager, subProdNameForSRS, reportManager);
                        }
                        if (!bServer)
                        {
                            if (bReportServer)
                            {
                                if (!bSubProductName)
                                    str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportServer, str_productName, reportServer);
                                else
                                    str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportServer, subProdNameForSRS, reportServer);
                            }
                        }

                        if (!bServer && !bReportServer)
                        {
                            if (!bSubProductName)
                                str += String.Format(Resources.STR_FULL_VER_NEED_MORE_REPORTS, str_SRSProductFolder);
                            else
                                str += String.Format(Resources.STR_FULL_VER_NEED_MORE_REPORTS, SubProductName);
                        }
                    }
                }
                else
                {
                    // With ar_enabled off, the needs-setup message uses the full ProductName,
                    // backslash part included, unlike the folder name used above.
                    str += String.Format(Resources.STR_FULL_VER_NEED_MORE_REPORTS, ProductName);
                }
            }
            else
            {
                // Free versions get only this message, whatever is stored.
                str += String.Format(Resources.STR_FREE_VER_MORE_REPORTS, STR_COMM_VER);
            }

            return str;
        }

        /// <summary>
        /// Gets the reports info2.
        /// </summary>
        /// <param name="IsFullVersion">if set to <c>true</c> [is full version].</param>
        /// <param name="ProductName">Name of the product.</param>
        /// <param name="STR_COMM_VER">The STR_ COMM_ VER.</param>
        /// <param name="SubProductName">Name of the sub product.</param>
        /// <param name="ProdNameForSRS">The prod name for SRS.</param>
        /// <returns></returns>
        public static string GetReportsInfo2(bool IsFullVersion, string ProductName, string STR_COMM_VER, string SubProductName, string ProdNameForSRS)
        {
            // Forwards with an empty full product name.
            return GetReportsInfo2(IsFullVersion, ProductName, STR_COMM_VER, SubProductName, ProdNameForSRS, string.Empty);
        }

        /// <summary>
        /// Gets the reports info2.
        /// </summary>
        /// <param name="IsFullVersion">if set to <c>true</c> [is full version].</param>
        /// <param name="ProductName">Name of the product.</param>
        /// <param name="STR_COMM_VER">The STR_ COMM_ VER.</param>
        /// <param name="SubProductName">Name of the sub product.</param>
        /// <param name="ProdNameForSRS">The prod name for SRS.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <returns></returns>
        public static string GetReportsInfo2(bool IsFullVersion, string ProductName, string STR_COMM_VER, string SubProductName, string ProdNameForSRS, string FullProductName)
        {
            // Chooses the message the same way as GetReportsInfo, but link messages are given only
            // when the configured database is found on its server; otherwise the needs-setup
            // message is used. The original ProdNameForSRS argument is kept for needs-setup
            // messages. The parameter itself is replaced by ProductName's first part with + for
            // spaces.
            string str = "";
            bool bServer = false;
            bool bReportServer = false;
            bool bSubProductName = false;
            bool bDbReachable = false;

            string reportServer = "";
            string reportManager = "";


            String strProdNameForSRS = ProdNameForSRS;
            // Example: ProductName Foo Bar\Sub becomes Foo+Bar after the split and the replace.
            ProdNameForSRS = ProductName.Split('\\')[0];

            ProdNameForSRS = ProdNameForSRS.Replace(" ", "+");


            string subProdNameForSRS = "";

            try
            {
                string server = string.Empty;
                string username = string.Empty;
                string[] keys = null;
                string tmp_database = string.Empty;
                string tmp_server = string.Empty;
                // Integrated security is assumed until an integrated value is read.
                bool bIntegrated = true;
                keys = GetDatabaseSettingsKeys("Database Settings", ProductName);
                if (keys != null)
                {
                    foreach (string key in keys)
                    {
                        string _kl = key.ToLower();
                        // Value names are matched case-insensitively through ToLower, and each
                        // recognised setting is read again through GetRegistryDBSetting.
                        switch (_kl)
                        {
                            case "password":
                                // The local named server receives the decoded password and is
                                // passed as the password argument of DatabaseExists. An empty
                                // stored password skips decoding through continue.
                                server = Convert.ToString(GetRegistryDBSetting("Database Settings", ProductName, key));
                                if (string.IsNullOrEmpty(server)) continue;
                                server = CommonUtils.DecodeString(server);
                                break;
                            case "username":
                                username = Convert.ToString(GetRegistryDBSetting("Database Settings", ProductName, key));
                                break;
                            case "integrated":
                                bIntegrated = Convert.ToInt32(GetRegistryDBSetting("Database Settings", ProductName, key)) != 0;
                                break;
                            case "database":
                                tmp_database = Convert.ToString(GetRegistryDBSetting("Database Settings", ProductName, key));
                                break;
                            case "server":
                                tmp_server = Convert.ToString(GetRegistryDBSetting("Database Settings", ProductName, key));
                                break;
                            default:
                                break;
                        }
                    }


                    // The database counts as reachable only when both server and database are set
                    // and DatabaseExists finds it. DatabaseExists throws on connection failure,
                    // and the empty catch below then leaves bDbReachable false.
                    if (!string.IsNullOrEmpty(tmp_database) && !string.IsNullOrEmpty(tmp_server))
                        bDbReachable = DatabaseExists(tmp_server, tmp_database, bIntegrated, username, server);
                    else
                        bDbReachable = false;
                }
                else
                    bDbReachable = false;


            }
            catch (Exception)
            {

            }


            // The report address flags are read after the reachability test and do not depend on
            // it.
            bReportServer = GetDBReportServer("Database Settings", ProductName) != "";
            bServer = GetDBReportManager("Database Settings", ProductName) != "";
            bSubProductName = !String.IsNullOrEmpty(SubProductName);
            if (bSubProductName)
                subProdNameForSRS = SubProductName.Replace(" ", "+");

            if (bReportServer)
                reportServer = GetDBReportServer("Database Settings", ProductName);
            if (bServer)
                reportManager = GetDBReportManager("Database Settings", ProductName);




            if (IsFullVersion)
            {
                if (GetAREnabled("Database Settings", ProductName))
                {
                    // Both addresses stored: a link through the report manager if the database is
                    // reachable, otherwise the needs-setup message.
                    if (bReportServer && bServer != false)
                    {
                        if (bDbReachable)
                        {
                            if (!bSubProductName)
                                str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportManager, ProdNameForSRS, reportManager);
                            else
                                str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportManager, subProdNameForSRS, reportManager);
                        }
                        else
                        {
                            // Database not found: the needs-setup message uses the caller's
                            // original ProdNameForSRS, not the + form.
                            str += String.Format(Resources.STR_FULL_VER_NEED_MORE_REPORTS, strProdNameForSRS);
                        }
                    }
                    else if (bDbReachable)
                    {


                        // Only one address or none stored, with the database reachable: the same
                        // three exclusive cases as in GetReportsInfo.
                        if (bServer && bReportServer == false)
                        {
                            if (!bSubProductName)
                                str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportManager, ProdNameForSRS, reportManager);
                            else
                                str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportManager, subProdNameForSRS, reportManager);
                        }
                        if (!bServer)
                        {
                            if (bReportServer)
                            {
                                if (!bSubProductName)
                                    str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportServer, ProdNameForSRS, reportServer);
                                else
                                    str += String.Format(Resources.STR_FULL_VER_MORE_REPORTS, reportServer, subProdNameForSRS, reportServer);
                            }
                        }

                        if (!bServer && !bReportServer)
                        {
                            if (!bSubProductName)
                                str += String.Format(Resources.STR_FULL_VER_NEED_MORE_REPORTS, strProdNameForSRS);
                            else
                                str += String.Format(Resources.STR_FULL_VER_NEED_MORE_REPORTS, SubProductName);
                        }
                    }
                    else
                    {
                        // Database not reachable with at most one address stored: the needs-setup
                        // message with the caller's original name.
                        str += String.Format(Resources.STR_FULL_VER_NEED_MORE_REPORTS, strProdNameForSRS);
                    }
                }
                else
                {
                    str += String.Format(Resources.STR_FULL_VER_NEED_MORE_REPORTS, strProdNameForSRS);
                }
            }
            else
            {
                str += String.Format(Resources.STR_FREE_VER_MORE_REPORTS, STR_COMM_VER);
            }
            return str;
        }

        /// <summary>
        /// Gets the DB integrated security.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <returns></returns>
        static public bool GetDBIntegratedSecurity(string product, string FullProductName)
        {
            // Convert.ToBoolean(null) returns false, so a missing key or value reads as false; a
            // stored 0 is false and any other number is true.
            return Convert.ToBoolean(GetRegistryDBSetting(product, FullProductName, "integrated"));
        }

        /// <summary>
        /// Gets the DB user name.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <returns></returns>
        static public string GetDBUserName(string product, string FullProductName)
        {
            // A missing key or value yields null from GetRegistryDBSetting, and ToString then
            // throws NullReferenceException.
            return GetRegistryDBSetting(product, FullProductName, "username").ToString();
        }

        /// <summary>
        /// Gets the DB password.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <returns></returns>
        static public string GetDBPassword(string product, string FullProductName)
        {
            // Returns the stored form of the password without CommonUtils.DecodeString, unlike
            // GetDBConnectString and GetReportsInfo2. The same null rule as in GetDBUserName
            // applies.
            return GetRegistryDBSetting(product, FullProductName, "password").ToString();
        }

        /// <summary>
        /// Sets the SQL server.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <param name="serverName">Name of the server.</param>
        static public void SetSQLServer(string product, string FullProductName, string serverName)
        {
            // Written as a string value through SetRegistryDBSetting, which creates the key when
            // it is missing and ignores errors.
            SetRegistryDBSetting(product, FullProductName, "server", serverName);
        }

        /// <summary>
        /// Sets the SQL database.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <param name="databaseName">Name of the database.</param>
        static public void SetSQLDatabase(string product, string FullProductName, string databaseName)
        {
            SetRegistryDBSetting(product, FullProductName, "database", databaseName);
        }

        /// <summary>
        /// Sets the DB report server.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <param name="serverName">Name of the server.</param>
        static public void SetDBReportServer(string product, string FullProductName, string serverName)
        {
            SetRegistryDBSetting(product, FullProductName, "report_server", serverName);
        }

        /// <summary>
        /// Sets the DB report manager.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <param name="serverName">Name of the server.</param>
        static public void SetDBReportManager(string product, string FullProductName, string serverName)
        {
            SetRegistryDBSetting(product, FullProductName, "report_manager", serverName);
        }

        /// <summary>
        /// Sets the DB user name.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <param name="userName">Name of the user.</param>
        static public void SetDBUserName(string product, string FullProductName, string userName)
        {
            SetRegistryDBSetting(product, FullProductName, "username", userName);
        }

        /// <summary>
        /// Sets the DB password.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <param name="password">The password.</param>
        static public void SetDBPassword(string product, string FullProductName, string password)
        {
            // Stored exactly as passed, with no encoding here, while GetDBConnectString runs what
            // it reads through CommonUtils.DecodeString.
            SetRegistryDBSetting(product, FullProductName, "password", password);
        }

        /// <summary>
        /// Sets the DB integrated security.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <param name="integratedSecurity">if set to <c>true</c> [integrated security].</param>
        static public void SetDBIntegratedSecurity(string product, string FullProductName, bool integratedSecurity)
        {
            // Convert.ToInt32 turns true into 1 and false into 0, and Registry.SetValue stores an
            // Int32 as a DWORD, the form GetDBConnectString reads back.
            SetRegistryDBSetting(product, FullProductName, "integrated", Convert.ToInt32(integratedSecurity));
        }

        /// <summary>
        /// Sets the registry DB setting.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <param name="settingName">Name of the setting.</param>
        /// <param name="settingValue">The setting value.</param>
        static public void SetRegistryDBSetting(string product, string FullProductName, string settingName, object settingValue)
        {
            // Creates the settings key when it is missing, then writes by full key name, which
            // Registry.SetValue opens for writing itself. Null values are skipped and every
            // exception is ignored, so callers get no sign of a failed write.
            string m_Product = DB_Utils.GetShortProductName(FullProductName);
            try
            {

                RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
                
                try
                {
                    if (key == null)
                        key = DB_Utils.GetOrCreateWorkedRegistryKey(m_Product, product);
                }
                catch(Exception)
                {
                }

                if (key != null)
                {
                    // Registry.SetValue picks the registry type from the value: strings become
                    // REG_SZ and Int32 values become DWORD.
                    if(settingValue != null)
                        Registry.SetValue(key.Name, settingName, settingValue);
                }
            }
            catch (Exception)
            {
            } 
        }

        /// <summary>
        /// Gets the registry DB setting.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="FullProductName">Full name of the product.</param>
        /// <param name="settingName">Name of the setting.</param>
        /// <returns></returns>
        static public object GetRegistryDBSetting(string product, string FullProductName, string settingName)
        {
            string m_Product = DB_Utils.GetShortProductName(FullProductName);
            // There are three outcomes: the value when present, null when the key or value is
            // missing, and the empty string only when reading threw, because the initial value is
            // kept in that case.
            object retObj = "";
            try
            {
                RegistryKey key = DB_Utils.GetWorkedRegistryKey(m_Product, product, false);
                retObj = (key != null ? key.GetValue(settingName) : null);

            }
            catch (Exception)
            {
                // The trace names both candidate paths, since the one that was tried depends on
                // bitness.
                Trace.TraceError("DB_Utils::GetRegistryDBSetting(): Can't read setting " + settingName + " from registry key Software\\EllaVan\\" + m_Product + "\\" + product + " or Software\\Wow6432Node\\EllaVan\\" + m_Product + "\\" + product);

            }

            return retObj;
        }

        /// <summary>
        /// Deletes the SQL settings.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="productName">Name of the product.</param>
        static public void DeleteSQLSettings(string product, string productName)
        {
            // Removes the product's settings key with all its subkeys. On 64-bit Windows the
            // Wow6432Node path is named directly, and on 32-bit Windows the plain path. Errors are
            // traced and not rethrown.
            productName = GetShortProductName(productName);
            try
            {

                // One product name is handled separately: its whole suite key is deleted instead
                // of a product subkey.
                if (productName != "Change Reporter for VI3")
                {
                    RegistryKey key = DB_Utils.GetWorkedRegistryKey(productName, product, false);
                    if (key != null)
                    {
                        if (OSBits.Is64BitOperatingSystem() == false)
                            Registry.LocalMachine.DeleteSubKeyTree("Software\\EllaVan\\" + productName + "\\" + product);

                        else if (OSBits.Is64BitOperatingSystem() == true)
                            Registry.LocalMachine.DeleteSubKeyTree("Software\\Wow6432Node\\EllaVan\\" + productName + "\\" + product);
                        else
                            Registry.LocalMachine.DeleteSubKeyTree("Software\\EllaVan\\" + productName + "\\" + product);
                    }
                }
                else
                {
                    RegistryKey key = null;
                    // The suite key is opened only to test that it exists before deletion.
                    if (OSBits.Is64BitOperatingSystem() == false)
                        key = Registry.LocalMachine.OpenSubKey("Software\\EllaVan\\Change Reporter Suite");
                    
                    else if (OSBits.Is64BitOperatingSystem() == true)
                        key = Registry.LocalMachine.OpenSubKey("Software\\Wow6432Node\\EllaVan\\Change Reporter Suite");
                    else
                        key = Registry.LocalMachine.OpenSubKey("Software\\EllaVan\\Change Reporter Suite");

                    if (key != null)
                    {
                        if (OSBits.Is64BitOperatingSystem() == false)
                            Registry.LocalMachine.DeleteSubKeyTree("Software\\EllaVan\\Change Reporter Suite");

                        else if (OSBits.Is64BitOperatingSystem() == true)
                            Registry.LocalMachine.DeleteSubKeyTree("Software\\Wow6432Node\\EllaVan\\Change Reporter Suite");
                        else
                            Registry.LocalMachine.DeleteSubKeyTree("Software\\EllaVan\\Change Reporter Suite");
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("DB_Utils.DeleteSQLSettings: Can't delete settings from registry key Software\\EllaVan\\" + productName + "\\" + product + " " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns whether the named database appears in master's sysdatabases. A SqlException is
        /// rethrown as Exception with the cannot-connect message and the original as inner
        /// exception. The finally block closes the reader and the connection on every path.
        /// </summary>
        static public bool DatabaseExists(string server, string databaseName, bool bIntegrated, string username, string password)
        {
            SqlConnection conn = null;
            SqlDataReader reader = null;
            bool result = false;
            try
            {
                string connString = "Data Source=" + server + ";Database=master;";
                if (bIntegrated)
                {
                    connString += "Integrated Security=SSPI;";
                }
                else
                    connString += "user id=" + username + ";" + "password=" + password + ";";

                conn = new SqlConnection(connString);
                conn.Open();

                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandText = "select * from [dbo].[sysdatabases] where [sysdatabases].[name]=@name";
                cmd.Parameters.AddWithValue("@name", databaseName ?? string.Empty);
                reader = cmd.ExecuteReader();
                result = reader.HasRows;
            }
            catch (SqlException sqlEx)
            {
                string message = String.Format(Resources.STR_CANT_CONNECT, server, sqlEx.Message);
                throw new Exception(message, sqlEx);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (conn != null)
                    conn.Close();
            }

            return result;
        }

        /// <summary>
        /// Connects to SQL server.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="bIntegrated">if set to <c>true</c> [b integrated].</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        static public void ConnectSQLServer(string server, bool bIntegrated, string username, string password)
        {
            // Opens and closes a master connection only to prove that the server and login work,
            // and the using block disposes it. A SqlException becomes a plain Exception carrying
            // the formatted message, without the original as inner exception.
            using (SqlConnection conn = new SqlConnection())
            {
                try
                {
                    string connString = "Data Source=" + server + ";Database=master;";
                    if (bIntegrated)
                    {
                        connString += "Integrated Security=SSPI;";
                    }
                    else
                        connString += "user id=" + username + ";" + "password=" + password + ";";

                    conn.ConnectionString = connString;
                    conn.Open();
                }
                catch (SqlException sqlEx)
                {
                    string message = String.Format(Resources.STR_CANT_CONNECT, server, sqlEx.Message);
                    throw new Exception(message);
                }
            }
        }

        static public string GetConnectionString(string server, string database)
        {
            // Builds a string with server and database only, with no credentials or security mode;
            // for example SRV and DB give Data Source=SRV;Initial Catalog=DB;.
            return "Data Source=" + server + ";Initial Catalog=" + database + ";";
        }

        /// <summary>
        /// Creates the DB.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="database">The database.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="integratedSecurity">if set to <c>true</c> [integrated security].</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="productId">The product id.</param>
        /// <param name="DBVersion">The DB version.</param>
        static public void CreateDB(string server, string database, string user, string password, bool integratedSecurity, string productCode, int productId, int DBVersion)
        {
            // Interactive creation: connect to master, create the database if it is missing, run
            // the product script in it, then compare the ProductId 0 version with DBVersion. Each
            // failure is shown in a message box instead of being thrown, and retVal stops the
            // later steps after a connection or creation failure. Exceptions other than
            // SqlException propagate.
            using (SqlConnection conn = new SqlConnection())
            {
                bool retVal = true;
                try
                {
                    string connString = "Data Source=" + server + ";Database=master;";
                    if (integratedSecurity)
                    {
                        connString += "Integrated Security=SSPI;";
                    }
                    else
                        connString += "user id=" + user + ";" + "password=" + password + ";";

                    conn.ConnectionString = connString;
                    conn.Open();
                }
                catch (SqlException sqlEx)
                {
                    String message = String.Format(Resources.STR_CANT_CONNECT, server, sqlEx.Message);
                    MessageBox.Show(message, Resources.STR_ERROR_WORD, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    retVal = false;
                }

                if (retVal)
                {
                    try
                    {
                        SqlCommand cmd = conn.CreateCommand();
                        cmd.CommandText = "select * from [dbo].[sysdatabases] where [sysdatabases].[name]=@name";
                        cmd.Parameters.AddWithValue("@name", database ?? string.Empty);
                        SqlDataReader reader = cmd.ExecuteReader();
                        bool hasRecords = reader.HasRows;
                        reader.Close();

                        if (!hasRecords)
                        {
                            // The name goes through EscapeIdentifier because CREATE DATABASE and
                            // USE take an identifier, which cannot be bound as a parameter.
                            cmd = conn.CreateCommand();
                            cmd.CommandText = "Create Database [" + EscapeIdentifier(database) + "]";
                            cmd.ExecuteNonQuery();

                            cmd = conn.CreateCommand();
                            cmd.CommandText = "use [" + EscapeIdentifier(database) + "]";
                            cmd.ExecuteNonQuery();
                        }

                    }
                    catch (SqlException sqlEx)
                    {
                        String message = String.Format(Resources.STR_CANT_CREATEDB, database, server, sqlEx.Message);
                        MessageBox.Show(message, Resources.STR_ERROR_WORD, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        retVal = false;
                    }
                }

                if (retVal)
                {
                    try
                    {
                        SqlCommand cmd = conn.CreateCommand();
                        // USE is issued again here because the creation block runs only for a new
                        // database. For an existing database this is the first switch, and the
                        // script must run inside the target database.
                        cmd.CommandText = "use [" + EscapeIdentifier(database) + "]";
                        cmd.ExecuteNonQuery();

                        CreateDBStructure(conn, productCode);

                        cmd = conn.CreateCommand();
                        // DBVersion is an int, so the concatenated text is a plain number. A row
                        // here means the script left a version at least as high as required.
                        cmd.CommandText = "select * from [dbo].[DBVersion] where ProductId = 0 and DBVersion >= " + DBVersion;
                        SqlDataReader reader = cmd.ExecuteReader();
                        bool hasRecords = reader.HasRows;
                        reader.Close();

                        if (!hasRecords && productId == 6) // for monitor ADAM
                        {
                            retVal = true;
                            hasRecords = true;
                        }

                        // No qualifying row: the stored version is read again to tell a version
                        // that is too low from a missing row. Only a version below DBVersion shows
                        // a message; with no ProductId 0 row at all, dbID stays -1 and nothing is
                        // shown.
                        if (!hasRecords)
                        {
                            retVal = false;

                            String cmdText = "select * from [dbo].[DBVersion] where ProductId = 0";
                            // A DataAdapter loads the row into a DataSet, so the version is looked
                            // up by column name rather than by position.
                            SqlDataAdapter adapter = new SqlDataAdapter();
                            adapter.SelectCommand = new SqlCommand(cmdText, conn);

                            // Fill the DataSet.
                            DataSet ds = new DataSet();
                            adapter.Fill(ds, "DBVersion");

                            DataTable table = ds.Tables["DBVersion"];
                            DataRow row = null; 

                            if (table.Rows != null && table.Rows.Count > 0)
                            {
                                row = table.Rows[0];
                            }

                            int dbID = -1;
                            if (row != null)
                            {
                                dbID = Convert.ToInt32(row["DBVersion"]);
                            }

                            string message = "";
                            if (dbID != -1)
                            {
                                if (dbID < DBVersion)
                                {
                                    message = String.Format(Resources.STR_DBVERSION_WRONG, database, server);
                                }
                            }

                            if(!String.IsNullOrEmpty(message))
                               MessageBox.Show(message, Resources.STR_ERROR_WORD, MessageBoxButtons.OK, MessageBoxIcon.Hand); 
                        }

                    }
                    catch (SqlException sqlEx)
                    {
                        // A SQL error while running the script or checking the version shows the
                        // database, the server, the error text and the script path that was used.
                        string productPath = GetPathForSQL(productCode);
                        productPath += GetScriptName();

                        String message = String.Format(Resources.STR_CANT_CREATETABLES, database, server, sqlEx.Message, productPath);
                        MessageBox.Show(message, Resources.STR_ERROR_WORD, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        retVal = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Creates the DB2.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="database">The database.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="integratedSecurity">if set to <c>true</c> [integrated security].</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="productId">The product id.</param>
        /// <param name="DBVersion">The DB version.</param>
        static public void CreateDB2(string server, string database, string user, string password, bool integratedSecurity, string productCode, int productId, int DBVersion)
        {
            // Same steps as CreateDB, but every failure is thrown as a plain Exception with the
            // formatted message instead of being shown, and the original SqlException is not
            // attached.
            using (SqlConnection conn = new SqlConnection())
            {
                try
                {
                    string connString = "Data Source=" + server + ";Database=master;";
                    if (integratedSecurity)
                    {
                        connString += "Integrated Security=SSPI;";
                    }
                    else
                        connString += "user id=" + user + ";" + "password=" + password + ";";

                    conn.ConnectionString = connString;
                    conn.Open();
                }
                catch (SqlException sqlEx)
                {
                    String message = String.Format(Resources.STR_CANT_CONNECT, server, sqlEx.Message);
                    throw new Exception(message);
                }

                try
                {
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "select * from [dbo].[sysdatabases] where [sysdatabases].[name]=@name";
                    cmd.Parameters.AddWithValue("@name", database ?? string.Empty);
                    SqlDataReader reader = cmd.ExecuteReader();
                    bool hasRecords = reader.HasRows;
                    reader.Close();

                    if (!hasRecords)
                    {
                        cmd = conn.CreateCommand();
                        cmd.CommandText = "Create Database [" + EscapeIdentifier(database) + "]";
                        cmd.ExecuteNonQuery();
                        cmd = conn.CreateCommand();
                        cmd.CommandText = "use [" + EscapeIdentifier(database) + "]";
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlException sqlEx)
                {
                    String message = String.Format(Resources.STR_CANT_CREATEDB, database, server, sqlEx.Message);
                    throw new Exception(message);
                }

                try
                {
                    SqlCommand cmd = conn.CreateCommand();
                    // This USE covers an existing database; for a new one the block above has
                    // already switched.
                    cmd.CommandText = "use [" + EscapeIdentifier(database) + "]";
                    cmd.ExecuteNonQuery();

                    CreateDBStructure(conn, productCode);

                    cmd = conn.CreateCommand();
                    cmd.CommandText = "select * from [dbo].[DBVersion] where ProductId = 0 and DBVersion >= " + DBVersion;
                    SqlDataReader reader = cmd.ExecuteReader();
                    bool hasRecords = reader.HasRows;
                    reader.Close();

                    if (!hasRecords && productId == 6) // for monitor ADAM
                    {
                        hasRecords = true;
                    }

                    // A version below DBVersion throws the wrong-version message. That Exception
                    // is not caught by the SqlException handler below. A missing ProductId 0 row
                    // leaves dbID at -1, and the method returns normally.
                    if (!hasRecords)
                    {
                        String cmdText = "select * from [dbo].[DBVersion] where ProductId = 0";
                        SqlDataAdapter adapter = new SqlDataAdapter();
                        adapter.SelectCommand = new SqlCommand(cmdText, conn);

                        // Fill the DataSet.
                        DataSet ds = new DataSet();
                        adapter.Fill(ds, "DBVersion");

                        DataTable table = ds.Tables["DBVersion"];
                        DataRow row = null;

                        if (table.Rows != null && table.Rows.Count > 0)
                        {
                            row = table.Rows[0];
                        }

                        int dbID = -1;
                        if (row != null)
                        {
                            dbID = Convert.ToInt32(row["DBVersion"]);
                        }

                        string message = "";
                        if (dbID != -1)
                        {
                            if (dbID < DBVersion)
                            {
                                message = String.Format(Resources.STR_DBVERSION_WRONG, database, server);
                            }
                        }

                        if (!String.IsNullOrEmpty(message))
                            throw new Exception(message);
                    }

                }
                catch (SqlException sqlEx)
                {
                    string productPath = GetPathForSQL(productCode);
                    productPath += GetScriptName();

                    String message = String.Format(Resources.STR_CANT_CREATETABLES, database, server, sqlEx.Message, productPath);
                    throw new Exception(message);
                }
            }
        }

        /// <summary>
        /// Rebuilds a report URL so that its host is the machine part of the SQL server name. The
        /// host is localhost for an empty server or (local); otherwise it is the text before the
        /// first backslash or slash, so an instance name is dropped. The scheme is kept, http is
        /// used when there is none, and the port is dropped along with the old host.
        /// </summary>
        static public String ChangeSRSDependentPath(String server, String originalString)
        {
            string nServer = string.IsNullOrEmpty(server) ? "localhost" : server;
            if (!string.IsNullOrEmpty(nServer))
            {
                if (string.Compare(server, "(local)", true) == 0)
                {
                    nServer = "localhost";
                }
                else
                {
                    try
                    {
                        // Example: SQL01\INST splits into SQL01 and INST, giving SQL01. A name
                        // starting with a separator yields an empty first part and therefore
                        // localhost.
                        string[] str = server.Split('\\', '/');
                        if (str.Length > 0)
                        {
                            if (string.Compare(str[0], "", true) == 0)
                            {
                                nServer = "localhost";
                            }
                            else
                            {
                                nServer = str[0];
                            }
                        }
                    }
                    catch
                    {
                        nServer = server;
                    }
                }
            }    
            int pos0 = originalString.IndexOf("://", StringComparison.Ordinal);
            int pos1 = pos0 < 0 ? 0 : pos0 + 3;
            int pos2 = originalString.IndexOf(@"/", pos1);
            string scheme = pos0 < 0 ? "http" : originalString.Substring(0, pos0);
            return String.Format(@"{0}://{1}{2}", scheme, nServer, pos2 < 0 ? string.Empty : originalString.Substring(pos2));
        }

        /// <summary>
        /// Deletes the db.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="database">The database.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="integratedSecurity">if set to <c>true</c> [integrated security].</param>
        static public void DeleteDb(string server, string database, string user, string password, bool integratedSecurity)
        {
            // Drops the database when it exists; a missing database is left alone and raises no
            // error. Connection and drop failures are thrown as plain Exception with formatted
            // messages.
            using (SqlConnection conn = new SqlConnection())
            {
                try
                {
                    string connString = "Data Source=" + server + ";Database=master;";
                    if (integratedSecurity)
                    {
                        connString += "Integrated Security=SSPI;";
                    }
                    else
                        connString += "user id=" + user + ";" + "password=" + password + ";";

                    conn.ConnectionString = connString;
                    conn.Open();
                }
                catch (SqlException sqlEx)
                {
                    String message = String.Format(Resources.STR_CANT_CONNECT, server, sqlEx.Message);
                    throw new Exception(message);
                }

                try
                {
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "select * from [dbo].[sysdatabases] where [sysdatabases].[name]=@name";
                    cmd.Parameters.AddWithValue("@name", database ?? string.Empty);
                    SqlDataReader reader = cmd.ExecuteReader();
                    bool hasRecords = reader.HasRows;
                    reader.Close();

                    if (hasRecords)
                    {
                        cmd = conn.CreateCommand();
                        // The batch switches to master, rechecks the name in sys.databases, and
                        // builds the quoted name with QUOTENAME, whose nvarchar(258) fits a
                        // 128-character name with every bracket doubled. SINGLE_USER WITH ROLLBACK
                        // IMMEDIATE rolls back and disconnects other sessions first, because DROP
                        // DATABASE fails while the database is in use.
                        cmd.CommandText = "USE [master]; " +
                        "IF  EXISTS (SELECT name FROM sys.databases WHERE name = @name) " +
                        " BEGIN " +
                        " DECLARE @quotedName nvarchar(258); SET @quotedName = QUOTENAME(@name); " +
                        " EXEC('ALTER DATABASE ' + @quotedName + ' SET  SINGLE_USER WITH ROLLBACK IMMEDIATE'); " +
                        " EXEC('DROP DATABASE ' + @quotedName); " +
                        " END;";
                        // The batch runs on a new command, so @name is bound again for it.
                        cmd.Parameters.AddWithValue("@name", database ?? string.Empty);
                        cmd.ExecuteNonQuery();

                    }
                }
                catch (SqlException sqlEx)
                {
                    String message = String.Format(Resources.STR_CANT_DELETEDB, database, server, sqlEx.Message);
                    throw new Exception(message);
                }
            }
        }
    }
}
