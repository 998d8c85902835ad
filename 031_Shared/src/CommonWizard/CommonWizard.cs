/*
 * Walks the user through the SQL setup wizard: checking machine prerequisites and downloaded
 * installers, validating a configuration page's fields, reaching the SQL Server, creating or
 * upgrading the product database, and fixing up Reporting Services addresses. Every page-level
 * method reads its inputs from a ConfiguringPage and reports back through that page's
 * resultMessage, focus or message boxes. ConfigureDatabase is the main path: it calls
 * CheckBeforeStart, then CheckDatabase (which may call CreateDatabase), then the report upload,
 * the registry save and CreateResultMessage, in that order. CheckUIParams and CheckParams are
 * separate checks that return false on the first problem.
 */
using System.Windows.Forms;
using EllaVan.SqlWizard.CommonWizard.Pages;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using EllaVan.SqlWizard.SharedData.Database;
using EllaVan.SqlWizard.SharedData.SRS;
using System.Security.Principal;
using System.Threading;
using EllaVan.SqlWizard.SharedData.Common;
using System.Management;
using Microsoft.Win32;
using System.Reflection;
using System.ServiceProcess;

namespace EllaVan.SqlWizard.CommonWizard
{
    /// <summary>
    /// Stateless helpers; all data flows through arguments and the ConfiguringPage passed in, so
    /// the methods can be called in any order apart from the sequence inside ConfigureDatabase.
    /// </summary>
    public static class SqlCommon
    {
        #region Methods

        /// <summary>
        /// Runs all three prerequisite checks even after one fails, so the caller gets a flag for
        /// every missing component. It only clears flags on the passed object and never sets them
        /// back to true. Returns true only when all three pass.
        /// </summary>
        public static bool CheckRequirements(IncompleteRequirements incompleteRequirements, string version)
        {
            bool requirementsOK = true;
            if (!RequirementsChecker.IsWindowsInstallerInstalled())
            {
                incompleteRequirements.IsWindowsInstallerInstalled = false;
                requirementsOK = false;
            }

            if (!RequirementsChecker.IsNETFrameworkInstalled())
            {
                incompleteRequirements.IsFrameworkVersionInstalled = false;
                requirementsOK = false;
            }

            if (!RequirementsChecker.IsPowerShellInstalled(version))
            {
                incompleteRequirements.IsPowerShellInstalled = false;
                requirementsOK = false;
            }

            return requirementsOK;
        }

        /// <summary>
        /// Accepts the file only if it exists and its byte length equals installerSize exactly; a
        /// file one byte off fails. An empty path and a bad file each show their own error box, and
        /// the method then returns false.
        /// </summary>
        public static bool CheckInstallerFile(string filePath, int installerSize, string SqlName)
        {
            bool fileIsChecked = false;

            if (String.IsNullOrEmpty(filePath))
            {
                MessageBox.Show(WizardStrings.msgDefineCorrectPath,
                    WizardStrings.msgError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(filePath);
                if (fi.Exists && fi.Length == installerSize)
                {
                    fileIsChecked = true;
                }
                else
                {
                    MessageBox.Show(String.Format(WizardStrings.msgFileNotFound, SqlName),
                        WizardStrings.msgError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return fileIsChecked;
        }

        /// <summary>
        /// Looks for a PowerShell error line in a log file and writes the text after the marker
        /// into error. If no log is found, the log is older than startTime, or no line matches,
        /// error keeps the value the caller passed in.
        /// </summary>
        public static void GetInstallationError(ref string error, bool is64, string version, DateTime startTime)
        {
            string strLogFile = null;
            string strVersion = string.Format("v{0}", version);
            try
            {
                // The log path is the ProgramFiles(x86) folder value followed directly by "v" and
                // the version, e.g. version "2.0" gives that folder text plus "v2.0".
                string strLogFilePath32 = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)") + strVersion;
                strLogFile = strLogFilePath32;
                if (is64)
                {
                    // For 64-bit the " (x86)" part is cut out of the same string, turning the
                    // 32-bit Program Files path into the 64-bit one.
                    string strLogFilePath64 = strLogFile.Replace(" (x86)", string.Empty);
                    strLogFile = strLogFilePath64;
                }

                Trace.WriteLine("Reading PowerShell error log from " + strLogFile);

                // Both times are compared in UTC, so a log left over from an earlier run, written
                // before startTime, is ignored.
                if (File.Exists(strLogFile) && new FileInfo(strLogFile).LastWriteTimeUtc > startTime.ToUniversalTime())
                {
                    using (var TxtReader = new StreamReader(strLogFile))
                    {
                        string line;
                        while ((line = TxtReader.ReadLine()) != null)
                        {
                            // Only the first line containing "ERROR:" is used; e.g. "  ERROR:
                            // access denied" becomes "access denied".
                            if (line.Contains("ERROR:"))
                            {
                                line = line.Replace("ERROR:", string.Empty).Trim();
                                error = line;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Read failures are only traced; the caller sees an unchanged error value.
                Trace.WriteLine("Error reading powershell error log " + ex);
            }
        }

        /// <summary>
        /// Looks for name in the user's temp folder and treats it as already downloaded only when
        /// the size matches exactly, so a partial download counts as missing.
        /// </summary>
        public static bool CheckAlreadyDownloadedFile(string name, int size)
        {
            bool isChecked = false;

            string path = Path.Combine(Path.GetTempPath(), name);
            System.IO.FileInfo fi = new System.IO.FileInfo(path);
            if (fi.Exists && fi.Length == size)
            {
                isChecked = true;
            }
            return isChecked;
        }

        /// <summary>
        /// Runs the whole configuration step for the page. Returns true only after the settings
        /// were saved through saveToRegistry. Any exception is caught here, marks the page as not
        /// configured and puts the exception text into resultMessage.
        /// </summary>
        public static bool ConfigureDatabase(SaveToRegistry saveToRegistry, ConfiguringPage ownerPage)
        {
            
            bool isConfigured = false;


            try
            {
                // CheckBeforeStart returns false only when the server version could not be read;
                // that case is reported below as an incompatible database.
                bool formChecked = CheckBeforeStart(ownerPage);

                if (formChecked)
                {
                    bool resConfigured = false;

                    ReportUploadForm formUpload;
                    string folderPath;
                    string serviceURL;
                    string reportURL;

                    // The common wizard has no product database, so it skips the database check
                    // and the report upload and goes straight to saving.
                    if (!ownerPage.wizardConfig.IsCommonWizard)
                    {

                        // CheckDatabase may ask the user to create a missing database; if it
                        // returns false, nothing is saved and the method returns false.
                        if (CheckDatabase(ownerPage))
                        {
                            formUpload = new ReportUploadForm();

                            folderPath = 
                                EllaVan.SqlWizard.SharedData.Common.CommonUtils.GetPathForSQL(ownerPage.wizardConfig.RegistryPathToWrite);
                            // Trailing backslashes are trimmed before the subfolder is added, so
                            // "X\" and "X" both become "X\Functions".
                            folderPath = folderPath.TrimEnd("\\".ToCharArray());
                            folderPath = folderPath + @"\Functions";

                            if(Directory.Exists(folderPath))
                            {
                                // The service address is built from the server and database text
                                // boxes; the report server address is used as typed.
                                serviceURL = string.Format(WizardStrings.msgURLServiceForge, ownerPage.tbServer.Text, ownerPage.tbDb.Text);

                                
                                reportURL = ownerPage.tbRS.Text;

                                
                                // With integrated security the user name and password are passed
                                // as empty strings rather than the text box values.
                                resConfigured = formUpload.StartSRSConfig(
                                    ownerPage,
                                    reportURL,
                                    ownerPage.wizardConfig.RegistryPathToWrite,
                                    WizardStrings.msgReportDataConnectionDescription,
                                    folderPath,
                                    serviceURL,
                                    ownerPage.cbIntegrated.Checked ? String.Empty : ownerPage.tbUser.Text,
                                    ownerPage.cbIntegrated.Checked ? String.Empty : ownerPage.tbPwd.Text
                                    );
                            }
                            else
                            {
                                // Invoke runs the warning on the page's own UI thread.
                                ownerPage.Invoke(new MethodInvoker(delegate()
                                    {
                                        MessageBox.Show(ownerPage, WizardStrings.msgNotValidFolderForReports,
                                            WizardStrings.msgWarning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    }
                                ));
                                resConfigured = true; //set the result as successfull to finish wizard
                            }

                            if (resConfigured)
                            {
                                // Saving to the registry happens only after the upload succeeded
                                // or was skipped, so a failed upload leaves the registry
                                // untouched.
                                saveToRegistry();
                                CreateResultMessage(false, ownerPage);
                                isConfigured = true;
                            }
                        }
                    }
                    else
                    {
                        saveToRegistry();
                        CreateResultMessage(true, ownerPage);
                        isConfigured = true;
                    }
                }
                else
                {
                    ShowError(CommonUtils.UncompatibleDB, ownerPage);
                    ownerPage.tbServer.Focus();
                }

            }
            catch (Exception ex)
            {
                ownerPage.isSuccessfullyConfigured = false;
                ownerPage.resultMessage = ex.ToString();
                Trace.TraceError(string.Format("Common SqlCommon.ConfigureDatabase: {0}", ex));
            }

            return isConfigured;
        }

        /// <summary>
        /// Builds the summary text shown at the end, picking one of four format strings by two
        /// things: SQL login versus integrated security, and with or without a database name.
        /// </summary>
        public static void CreateResultMessage(bool withoutDB, ConfiguringPage ownerPage)
        {
            int pwdLength;
            string strStars;

            if (!ownerPage.cbIntegrated.Checked)
            {
                pwdLength = ownerPage.tbPwd.Text.Length;
                strStars = String.Empty;

                if (pwdLength > 0)
                {
                    // The password is shown as stars, one fewer than its length: a 5-character
                    // password gives "****", and a 1-character password gives an empty string.
                    for (int i = 0; i < pwdLength - 1; i++)
                    {
                        strStars += "*";
                    }
                }

                if (withoutDB)
                {
                    ownerPage.resultMessage = String.Format(WizardStrings.UserResultMessageWithout,
                        ownerPage.tbServer.Text, 
                        ownerPage.tbUser.Text, 
                        strStars, 
                        ownerPage.tbRS.Text,
                        ownerPage.tbRM.Text,
                        ownerPage.cbIntegrated.Checked
                        );
                }
                else
                {
                    ownerPage.resultMessage = String.Format(WizardStrings.UserResultMessage,
                    ownerPage.tbServer.Text, 
                    ownerPage.tbDb.Text, 
                    ownerPage.tbUser.Text, 
                    strStars, 
                    ownerPage.tbRS.Text,
                    ownerPage.tbRM.Text,
                    ownerPage.cbIntegrated.Checked
                    );
                }
            }
            else
            {
                if (withoutDB)
                {
                    ownerPage.resultMessage = String.Format(WizardStrings.IntegratedResultMessageWithout,
                        ownerPage.tbServer.Text,
                        ownerPage.tbRS.Text,
                        ownerPage.tbRM.Text,
                        ownerPage.cbIntegrated.Checked);
                }
                else
                {
                    ownerPage.resultMessage = String.Format(WizardStrings.IntegratedResultMessage,
                    ownerPage.tbServer.Text,
                    ownerPage.tbDb.Text,
                    ownerPage.tbRS.Text,
                    ownerPage.tbRM.Text,
                    ownerPage.cbIntegrated.Checked);
                }
            }
        }

        /// <summary>
        /// Only tests that the server can be reached with the page's credentials; field emptiness
        /// is checked separately by CheckUIParams.
        /// </summary>
        public static bool CheckParams(ConfiguringPage ownerPage)
        {
            bool bCheckStatus = CheckAllowRemoteConnectionsSqlServerSettings(
                ownerPage.tbServer.Text,
                ownerPage.tbDb.Text,
                ownerPage.tbUser.Text,
                ownerPage.tbPwd.Text,
                ownerPage.cbIntegrated.Checked,
                ownerPage);
            return bCheckStatus;
        }

        /// <summary>
        /// Checks fields top to bottom and stops at the first problem, setting resultMessage and
        /// focusing that field. The order is server, database (not for the common wizard), report
        /// server, then user and password (only for SQL login), then the retention days.
        /// </summary>
        public static bool CheckUIParams(ConfiguringPage ownerPage)
        {

            if (String.IsNullOrEmpty(ownerPage.tbServer.Text))
            {
                ownerPage.resultMessage = WizardStrings.msgEmptySQLServerValue;
                ownerPage.tbServer.Focus();
                return false;
            }

            if (!ownerPage.wizardConfig.IsCommonWizard
                && String.IsNullOrEmpty(ownerPage.tbDb.Text))
            {
                ownerPage.resultMessage = WizardStrings.msgEmptyDBValue;
                ownerPage.tbDb.Focus();
                return false;
            }

            if (String.IsNullOrEmpty(ownerPage.tbRS.Text))
            {
                ownerPage.resultMessage = WizardStrings.msgEmptyReportServer;
                ownerPage.tbRS.Focus();
                return false;
            }

            if (!ownerPage.cbIntegrated.Checked)
            {
                if (String.IsNullOrEmpty(ownerPage.tbUser.Text))
                {
                    ownerPage.resultMessage = WizardStrings.msgEmptySQLUserValue;
                    ownerPage.tbUser.Focus();
                    return false;
                }

                if (String.IsNullOrEmpty(ownerPage.tbPwd.Text))
                {
                    ownerPage.resultMessage = WizardStrings.msgEmptyPasswordValue;
                    ownerPage.tbPwd.Focus();
                    return false;
                }
            }

            // Retention days are checked only when the wizard shows that option and the user
            // turned it on.
            if(ownerPage.wizardConfig.IsShowRetention && ownerPage.cbStoreRecEnabled.Checked)
            {
                if (String.IsNullOrEmpty(ownerPage.tbStoreRecDays.Text))
                {
                    ownerPage.resultMessage = WizardStrings.msgIncorrectRecordsStoringPeriod;
                    ownerPage.tbStoreRecDays.Focus();
                    return false;
                }

                int retentionDays;
                // The text is trimmed before parsing, so " 30 " is accepted as 30, while "30d" or
                // a value beyond the int range fails.
                bool isCorrectRetention = int.TryParse(ownerPage.tbStoreRecDays.Text.Trim(), out retentionDays);

                if (!isCorrectRetention)
                {
                    ownerPage.resultMessage = WizardStrings.msgIncorrectRecordsStoringPeriod;
                    ownerPage.tbStoreRecDays.Focus();
                    return false;
                }

                // Zero gets its own message; after parsing, 0 is the only value refused here.
                if(retentionDays == 0)
                {
                    ownerPage.resultMessage = WizardStrings.msgZeroRecordsStoringPeriod;
                    ownerPage.tbStoreRecDays.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// GetSqlServerInformation returns an error text, and an empty or null result means the
        /// server answered. Credentials are sent as empty strings when integrated security is used.
        /// </summary>
        public static bool CheckAllowRemoteConnectionsSqlServerSettings(string sqlServerName,
            string databaseName, string username, string password, bool isIntegrated, ConfiguringPage ownerPage)
        {
            bool checkPassed = true;

            string sErr = SqlServer.GetSqlServerInformation(
                sqlServerName,
                !isIntegrated ? username : string.Empty,
                !isIntegrated ? password : string.Empty);

            if (!String.IsNullOrEmpty(sErr))
            {
                // Errors whose text contains "SQLServer" are replaced by a generic "not available"
                // message; any other error text is shown to the user as returned.
                if (!sErr.Contains("SQLServer"))
                {
                    ownerPage.resultMessage = sErr;
                    checkPassed = false;
                }
                else
                {
                    ownerPage.resultMessage = WizardStrings.msgSQLServerIsNotAvailable;
                    checkPassed = false;
                }
            }

            return checkPassed;
        }

        /// <summary>
        /// Reads the server's version and warns if a report address uses the wrong instance
        /// separator for that version. It returns true whenever the version was read, whatever the
        /// user answers to the warning.
        /// </summary>
        public static bool CheckBeforeStart(ConfiguringPage ownerPage)
        {
            int sqlVersion = 0;
            string strName = string.Empty;
            bool result = CommonUtils.SQLVersion(
                ownerPage.tbServer.Text,
                ownerPage.tbUser.Text,
                ownerPage.tbPwd.Text,
                ownerPage.cbIntegrated.Checked,
                ref sqlVersion,
                ref strName);
            
            if(result)
            {
                bool correctReportSplitterRS, correctReportSplitterRM;

                // Below version 10, a "$" in the report path counts as wrong; from version 10 on,
                // a backslash counts as wrong.
                if (sqlVersion < 10)
                {
                    correctReportSplitterRS = CheckSplitter("$", ownerPage.tbServer.Text, ownerPage.tbRS.Text);
                    correctReportSplitterRM = CheckSplitter("$", ownerPage.tbServer.Text, ownerPage.tbRM.Text);
                }
                else
                {
                    correctReportSplitterRS = CheckSplitter("\\", ownerPage.tbServer.Text, ownerPage.tbRS.Text);
                    correctReportSplitterRM = CheckSplitter("\\", ownerPage.tbServer.Text, ownerPage.tbRM.Text);
                }

                
                if (!correctReportSplitterRS || !correctReportSplitterRM)
                {
                    string msgText = WizardStrings.msgIncorrectSplitterInReport;
                    // The three placeholders are filled in a different order for each version
                    // group, so the format string must take three arguments.
                    msgText = sqlVersion < 10 ? String.Format(msgText, "$", "\\", "/") : String.Format(msgText, "\\", "/", "$");

                    DialogResult rcDialog = MessageBox.Show(ownerPage, msgText, WizardStrings.msgWarning,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    if (rcDialog == DialogResult.Yes)
                    {

                        // On Yes, only the address that failed the check is rewritten, e.g. for
                        // version 9 "srv/Reports$INST" becomes "srv/Reports\INST".
                        string oldSplitter = sqlVersion < 10 ? "$" : "\\";
                        string newSplitter = sqlVersion < 10 ? "\\" : "$";

                        if (!correctReportSplitterRS)
                        {
                            ownerPage.tbRS.Text = ownerPage.tbRS.Text.Replace(oldSplitter, newSplitter);
                        }

                        if (!correctReportSplitterRM)
                        {
                            ownerPage.tbRM.Text = ownerPage.tbRM.Text.Replace(oldSplitter, newSplitter);
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the database exists and is compatible, or when the user agreed to
        /// create it and creation succeeded. Then, unless the structure check reported true, runs
        /// the upgrade script.
        /// </summary>
        public static bool CheckDatabase(ConfiguringPage ownerPage)
        {
            bool ret = true;
            bool upgradeExecute = false;
            try
            {
                // The structure check is given the wizard's expected database version and product
                // id; its true result skips the upgrade step below.
                upgradeExecute = DatabaseManager.CheckDatabaseStructure(
                    ownerPage.tbServer.Text,
                    ownerPage.tbDb.Text,
                    ownerPage.cbIntegrated.Checked,
                    ownerPage.tbUser.Text,
                    ownerPage.tbPwd.Text,
                    ownerPage.wizardConfig.DbVersion,
                    ownerPage.wizardConfig.ProductId);
            }
            catch (DatabaseNotExistsException)
            {
                string text = string.Format(WizardStrings.DatabaseNotExistText, ownerPage.tbDb.Text, ownerPage.tbServer.Text);
                // With Yes the database is created under a wait cursor; with No the method returns
                // false and nothing is upgraded.
                DialogResult result = MessageBox.Show(text, WizardStrings.msgWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                switch (result)
                {
                    case DialogResult.Yes:
                        Cursor cur = Cursor.Current;
                        Cursor.Current = Cursors.WaitCursor;
                        // After a successful creation upgradeExecute is still false, so the
                        // upgrade script runs on the new, empty database.
                        ret = SqlCommon.CreateDatabase(ownerPage);
                        Cursor.Current = cur;
                        break;

                    case DialogResult.No:
                        ret = false;
                        break;
                }
            }
            catch (IncompatibleDatabaseException ex)
            {
                SqlCommon.ShowError(ex.Message, ownerPage);
                ret = false;
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Error while check database '{0}'. Error: {1}. \n{2}", ownerPage.tbDb.Text, ex.Message, ex.StackTrace));
                ret = false;
            }

            // upgrade schema script for database structure
            // If error while connect to the database will be occurred, upgrade will not be executed
            if (ret && !upgradeExecute)
            {
                DatabaseManager.UpgradeDatabase(
                    ownerPage.tbServer.Text,
                    ownerPage.tbDb.Text,
                    ownerPage.cbIntegrated.Checked,
                    ownerPage.tbUser.Text,
                    ownerPage.tbPwd.Text,
                    ownerPage.wizardConfig.ScriptName);
            }

            return ret;
        }

        /// <summary>
        /// Connects to the server without choosing a database, drops any database with the page's
        /// name, then creates it again empty, so existing data under that name is lost. Only
        /// SqlException is caught here and shown to the user; any other exception goes to the
        /// caller.
        /// </summary>
        public static bool CreateDatabase(ConfiguringPage ownerPage)
        {
            string connStr = null;
            bool ret = true;

            try
            {
                SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder();
                connBuilder.DataSource = ownerPage.tbServer.Text;
                // A ConnectTimeout of 0 means the connection attempt waits with no time limit.
                connBuilder.ConnectTimeout = 0;
                if (ownerPage.cbIntegrated.Checked)
                    connBuilder.IntegratedSecurity = true;
                else
                {
                    connBuilder.UserID = ownerPage.tbUser.Text;
                    connBuilder.Password = ownerPage.tbPwd.Text;
                }
                connStr = connBuilder.ConnectionString;

                // The name goes inside square brackets, so each "]" is doubled; e.g. "My]Db"
                // becomes "[My]]Db]".
                string dbName = ownerPage.tbDb.Text.Replace("]", "]]");

                using (SqlConnection conn = new SqlConnection(connStr))
                {
                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        // The existence check uses the raw name as a parameter, while the DROP
                        // needs the escaped name put into the text, because an identifier cannot
                        // be a parameter.
                        comm.CommandText = string.Format("USE [master] IF EXISTS(SELECT name FROM sysdatabases WHERE name = @dbName) DROP DATABASE [{0}]", dbName);
                        comm.Parameters.AddWithValue("@dbName", ownerPage.tbDb.Text);
                        comm.ExecuteNonQuery();
                    }
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        comm.CommandText = string.Format("CREATE DATABASE [{0}]", dbName);
                        comm.ExecuteNonQuery();
                    }
                }
            }
            catch (SqlException ex)
            {
                string text = string.Format(WizardStrings.DBInstanceErrorText, ownerPage.tbServer.Text, ex.Message);
                SqlCommon.ShowError(text, ownerPage);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Turns a product code into a default database name. A code not starting with "Provider"
        /// (any case) gets "EllaVan " in front, then each case-sensitive "Provider" becomes
        /// "Monitor": "Provider X" gives "Monitor X", and "SqlProvider" gives "EllaVan SqlMonitor".
        /// A null code throws.
        /// </summary>
        public static string GetProviderDefaultDatabaseName(string productCode)
        {
            if (!productCode.StartsWith("Provider", StringComparison.OrdinalIgnoreCase))
            {
                productCode = "EllaVan " + productCode;
            }

            productCode = productCode.Replace("Provider", "Monitor");

            return productCode;
        }

        /// <summary>
        /// The box is shown modal to owner, so it appears in front of the wizard page.
        /// </summary>
        public static void ShowError(string strError, UserControl owner)
        {
            System.Windows.Forms.MessageBox.Show(owner, strError, WizardStrings.msgError,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        
        /// <summary>
        /// Returns false only when the first path segment after the host contains splitter and is
        /// not exactly "ReportServer" or "ReportManager" (ignoring case). Empty input, a bare host
        /// or a default name all return true.
        /// </summary>
        public static bool CheckSplitter(string splitter, string serverName, string parseString)
        {
            if (String.IsNullOrEmpty(parseString))
            {
                return true;
            }

            string strTemp;

            if (parseString.Contains("://"))
                parseString = parseString.Substring(parseString.IndexOf("://") + 1);

            if (parseString.StartsWith("\\\\", StringComparison.CurrentCultureIgnoreCase))
            {
                // Every "\\" pair is removed, not just the leading one, before splitting on "/".
                strTemp = parseString.Replace(@"\\", String.Empty);
            }
            else if (parseString.StartsWith("//", StringComparison.CurrentCultureIgnoreCase))
            {
                strTemp = parseString.Replace("//", String.Empty);
            }
            else
            {
                strTemp = parseString;
            }

            if (String.IsNullOrEmpty(strTemp))
            {
                return true;
            }
            
            string[] arrTemp = strTemp.Split(new char[] { '/' });

            if (arrTemp.Length == 0)
            {
                return true;
            }

            if (arrTemp.Length == 1)
            {
                //It's server
                return true;
            }

            if (arrTemp.Length > 1)
            {
                //First element is a server name
                string strPath = arrTemp[1];

                if (String.Compare(strPath, "ReportServer", StringComparison.OrdinalIgnoreCase) == 0 || String.Compare(strPath, "ReportManager", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    //ReportServer or Report Manager by default
                    return true;
                }

                // Example: splitter "$" with "srv/Reports$A" gives segment "Reports$A", which
                // contains "$", so the result is false.
                return !strPath.Contains(splitter);
            }

            return true;
        }

        /// <summary>
        /// Builds a report address from serverName in the same style (leading "\\" or "//") as
        /// reportURL and writes it to newReportURL. If reportURL starts with neither, newReportURL
        /// is left as it was. The method returns true in every case, even after an exception, when
        /// it sets newReportURL to empty.
        /// </summary>
        public static bool ParseRsRm(bool bReportServer, string serverName, string reportURL, ref string newReportURL)
        {
            string temp = serverName;
            bool bIsReportServer = false;
            bool bIsReportManager = false;
            int instanceNamePosition = -1;
            string separator = "\\\\";

            string server = string.Empty;
            string instanceName = string.Empty;
            string reportPath = string.Empty;

            // An empty server name clears the output rather than leaving the old address.
            if (String.IsNullOrEmpty(serverName))
            {
                newReportURL = string.Empty;
                return true;
            }

            try
            {
                temp = serverName.Trim();

                string[] arrTemp1 = temp.Split(new char[] { '\\' });

                if (temp.Contains("ReportServer") || temp.Contains("Reportserver"))
                    bIsReportServer = true;
                if (temp.Contains("ReportManager"))
                    bIsReportManager = true;

                // With one backslash, this notes which side holds "ReportServer": 1 for the first
                // part, 2 for the second, -1 for neither. Any other shape keeps -1.
                if (bIsReportServer && arrTemp1.Length == 2)
                {
                    if (arrTemp1[0].Contains("ReportServer") || arrTemp1[0].Contains("Reportserver"))
                        instanceNamePosition = 1;
                    else if (arrTemp1[1].Contains("ReportServer") || arrTemp1[1].Contains("Reportserver"))
                        instanceNamePosition = 2;
                    else
                        instanceNamePosition = -1;
                }

                // Backslash, comma and colon all split the text, so a port after ":" or "," counts
                // as a separate part.
                string[] arrTemp = temp.Split(new char[] { '\\', ',', ':' });
                
                switch(arrTemp.Length)
                {
                    case 1:
                        server = arrTemp[0].Trim();
                        // "localhost" (any case) is replaced by the local name ".\reportserver";
                        // any other host is kept trimmed.
                        server = string.Compare(server, "localhost", StringComparison.OrdinalIgnoreCase) != 0 ? arrTemp[0].Trim() : "." + "\\" + "reportserver";
                        instanceName = string.Empty;
                        reportPath = string.Empty;
                        break;
                    case 2:
                        server = arrTemp[0].Trim();
                        server = string.Compare(server, "localhost", StringComparison.OrdinalIgnoreCase) != 0 ? arrTemp[0].Trim() : "." + "\\" + "reportserver";
                        // With two parts, the second part is the report path when the text
                        // mentions ReportServer, and the instance name otherwise; e.g. "srv\INST"
                        // gives server "srv" and instance "INST".
                        if (bIsReportServer)
                            reportPath = arrTemp[1].Trim();
                        else
                            instanceName = arrTemp[1].Trim();
                        break;
                    case 3:
                        server = arrTemp[0].Trim();
                        server = string.Compare(server, "localhost", StringComparison.OrdinalIgnoreCase) != 0 ? arrTemp[0].Trim() : "." + "\\" + "reportserver";
                        switch (instanceNamePosition)
                        {
                            case 2:
                                instanceName = arrTemp[1].Trim();
                                reportPath = arrTemp[instanceNamePosition].Trim();
                                break;
                            case 1:
                                instanceName = arrTemp[2].Trim();
                                reportPath = arrTemp[instanceNamePosition].Trim();
                                break;
                            // Example: "srv\INST\ReportServer" has three backslash parts, so the
                            // position stays -1 and this gives instance "INST" and path
                            // "ReportServer".
                            default:
                                instanceName = arrTemp[1].Trim();
                                reportPath = arrTemp[2].Trim();
                                break;
                        }
                        break;
                }

                string strURL = reportURL.Trim();

                if (strURL.StartsWith(@"\\"))
                    separator = @"\\";
                else if (strURL.StartsWith("//"))
                    separator = "//";

                if (strURL.StartsWith(separator))
                {
                    // The five placeholders are separator, server, "/path", "$" and instance, and
                    // unused parts are filled with empty strings.
                    string strParse = bReportServer ? @"{0}{1}{2}{3}{4}" : "{0}{1}{2}{3}{4}";

                    if (bIsReportServer && bIsReportManager)
                    {
                        // Example: separator "//", server "srv", path "ReportServer" and instance
                        // "A" give "//srv/ReportServer$A".
                        strParse = string.Format(strParse, separator, server,
                            @"/" + reportPath, '$', instanceName);
                    }
                    else if (bIsReportServer)
                    {
                        strParse = string.Format(strParse, separator, server, @"/" + reportPath,
                            string.Empty, string.Empty);
                    }
                    else if (bIsReportManager)
                    {
                        // Without a report path the "$" and instance follow the server directly,
                        // e.g. "//srv$A".
                        strParse = string.Format(strParse, separator, server, string.Empty,
                            '$', instanceName);
                    }
                    else
                    {
                        // When neither name appears, only the separator and server remain, so any
                        // instance name parsed above is dropped.
                        strParse = string.Format(strParse, separator, server, string.Empty,
                            string.Empty, string.Empty);
                    }

                    newReportURL = strParse;
                }

                return true;

            }
            catch (Exception f)
            {
                // Parsing errors, such as a null reportURL, are only traced; the caller still gets
                // true with an empty address.
                System.Diagnostics.Trace.TraceError("Uploading Error: " + f);
                newReportURL = string.Empty;
                return true;
            }
        }
        #endregion
    }
}
