using System.Drawing;
using System.IO;

// The program's resource classes. Their resource file is lost: the texts are inferred from their use.

internal static class AppInfo
{
    public static string GetCsvFileName() { return "SQLChanges.csv"; }
    /// <summary>The key of the Change Reporter database settings.</summary>
    public static string GetDbConnectionString() { return "Database Settings"; }
    public static string ml() { return "Database Settings"; }
    public static string PatternsOfAllowedObjects() { return Path.DirectorySeparatorChar + "SQLCR_ExcludeObjects.txt"; }
    public static string PatternsOfTypeReplacement() { return Path.DirectorySeparatorChar + "SQLCR_RenameProperties.txt"; }
    public static string PatternsOfAllowedAttributes() { return Path.DirectorySeparatorChar + "SQLCR_ExcludePaths.txt"; }
    /// <summary>The file of log folder overrides ("server=folder") next to the program.</summary>
    public static string mr() { return "SQLCR_LogFolders.txt"; }
    public static string mt() { return "SQLCR"; }
    /// <summary>The trace script of SQL Server 2005 and later next to the program.</summary>
    public static string mu() { return "\\SQLCR_2005.sql"; }
    /// <summary>The log path the trace script names, replaced by the server's own.</summary>
    public static string mw() { return "C:\\SQLCR\\LOG"; }
    public static string mx() { return "SELECT CONVERT(int, SERVERPROPERTY('LCID')) AS LCID"; }
    public static string my() { return "SELECT CONVERT(int, SERVERPROPERTY('LCID')) AS LCID"; }
    public static string mz() { return "SELECT CONVERT(nvarchar(4000), SERVERPROPERTY('ErrorLogFileName')) AS log_directory"; }
    public static string na() { return "SELECT CONVERT(nvarchar(4000), SERVERPROPERTY('ErrorLogFileName')) AS log_directory"; }
    public static string nb() { return "SELECT LEFT(physical_name, LEN(physical_name) - CHARINDEX('\\', REVERSE(physical_name)) - 5) AS PathToLog FROM master.sys.master_files WHERE database_id = 1 AND file_id = 1"; }
    public static string nc() { return "SQLCR"; }
    public static string nd() { return "EllaVan SQL Change Reporter"; }
}

internal static class Messages
{
    public static Icon ea() { return SystemIcons.Application; }
    public static string ei() { return "The changes were saved to the database."; }
    public static string em() { return "Cannot save the changes: "; }
    public static string en() { return "Cannot open the list of snapshots."; }
    public static string eo() { return "the first snapshot must be older than the second one."; }
    public static string et() { return "Enter the account as DOMAIN\\user."; }
    public static string ez() { return "The passwords do not match."; }
    public static string fl() { return "Error"; }
    public static string fn() { return "SQLCR_2005.sql"; }
    public static string fp() { return "The changes were not saved."; }
    public static string fv() { return "Generated on {0}."; }
    public static string gb() { return "<p>The analysis failed{0}: {1}</p>"; }
    public static string gp() { return "SQL Change Reporter: changes of {0}"; }
    public static string gq() { return "SQL Change Reporter: audited table rows of {0}"; }
    public static string gr() { return "SQL Change Reporter report"; }
    public static string gt() { return "This command is not available in this version."; }
    public static string he() { return "Saving the changes"; }
    public static string hg() { return "</body></html>"; }
    public static string hh() { return "<html><head><title>{0}</title></head><body><h2>{0}</h2>"; }
    public static string hi() { return "</body></html>"; }
    public static string hj() { return "<html><body>"; }
    public static string hl() { return "SQL changes from "; }
    public static string hp() { return "The version of the SQL server is not supported."; }
    public static string hx() { return "Cannot send the report to {0}: {1}"; }
    public static string ib() { return "Warning"; }

    public static string AnalysisCompletedText() { return "The analysis of the SQL servers is completed."; }
    public static string AnalysisErrorFormat() { return "The analysis of the SQL servers failed: {0}"; }
    public static string BuildErrorFormat() { return "Cannot build the report of {0}: {1}"; }
    public static string CompareErrorFormat() { return "Cannot compare the snapshots of {0}: {1}"; }
    public static string CompareProgressFormat() { return "Comparing the snapshots{0}..."; }
    public static string DatabaseAlertPath() { return "www.ellavan.com/sqlcr/licence-expired"; }
    public static string DbSaveErrorNote() { return "The changes are kept in the snapshots and are saved with the next run."; }
    public static string DbSaveErrorText() { return "Cannot save the changes to the database: "; }
    public static string DecodingError() { return "Cannot decode a value: "; }
    public static string FailureResult() { return "<p class=error>The report was made with errors.</p>"; }
    public static string FilterEnd() { return "</p>"; }
    public static string FirstSnapshotStatus() { return "This is the first snapshot of the server."; }
    public static string FirstSnapshotStatusNote() { return "Its changes are reported from the next run."; }
    public static string FirstSnapshotSummary() { return "<p>The first snapshot of the server was taken."; }
    public static string FirstSnapshotSummaryNote() { return "Changes are reported from the next run.</p>"; }
    public static string FreeSummary() { return "<p>The changes of the SQL servers (free version):"; }
    public static string FullDataCsvSummary() { return "<p>The audited table rows are in the attached CSV file.</p>"; }
    public static string FullDataSummary() { return "<p>The audited table rows:"; }
    public static string FullSchemaCsvSummary() { return "<p>The changes of the SQL servers are in the attached CSV file.</p>"; }
    public static string FullSchemaSummary() { return "<p>The changes of the SQL servers:"; }
    /// <summary>The name of the edition that has more reports, for "More reports are available in the {0}."</summary>
    public static string FullVersion() { return "full version"; }
    public static string GeneratedOnFormat() { return "<p class=footer>Generated on {0}."; }
    public static string InvalidParametersText() { return "The parameters of the task are not valid."; }
    public static string LinkFormat() { return "<p>See <a href=\"{0}\">{0}</a>.</p>"; }
    public static string MailFooter() { return "<p>Please renew the licence to go on monitoring the SQL servers.</p>"; }
    public static string MailGreeting() { return "<html><body><p>Hello,</p>"; }
    public static string MailIntro() { return "<p>The licence of the SQL Change Reporter is not valid: no changes were collected.</p>"; }
    public static string MailSignature() { return "<p>EllaVan SQL Change Reporter</p></body></html>"; }
    public static string MonitoredSystemsWarningFormat() { return "The licence covers {0} servers only."; }
    public static string NoChangesFound() { return "<p>No changes were found.</p>"; }
    public static string NotAudited() { return "not audited"; }
    public static string NotAvailable() { return "N/A"; }
    public static string NotAvailableHtml() { return "<i>N/A</i>"; }
    public static string ProcessingProgressFormat() { return "Processing change {0}..."; }
    public static string ProgressTitle() { return "Building the report"; }
    public static string ReportErrorFormat() { return "<p class=error>Cannot make the report of {0}: {1}</p>"; }
    public static string ReportErrorText() { return "The report failed: "; }
    public static string ReportStart() { return "<html><head><style>td{vertical-align:top} .odd{background:#eee}</style></head><body>"; }
    public static string SearchingProgress() { return "Searching the changes ({0})..."; }
    public static string ServerAlertPath() { return "www.ellavan.com/sqlcr/licence-servers"; }
    public static string SessionCleanupErrorFormat() { return "Cannot remove the old sessions: {0}"; }
    public static string SingleSessionResult() { return "<p class=warning>The collection of a server failed: only one session is reported.</p>"; }
    public static string SingleSessionStatus() { return "The collection of the server failed."; }
    public static string SingleSessionSummary() { return "<p>The collection of the server failed."; }
    public static string StepCountFormat() { return "({0} of {1})"; }
    public static string SuccessResult() { return "<p>The report was made without errors.</p>"; }
    public static string TaskStartedText() { return "The SQL Change Reporter task started."; }
}

internal static class LocalizedStrings
{
    public static string LocalizedText01() { return "Added"; }
    public static string LocalizedText02() { return "<b>{0}</b>: {1} &rarr; {2}<br>"; }
    public static string LocalizedText03() { return "{0}: {1} -> {2}"; }
    public static string LocalizedText04() { return "<b>{0}</b>: {1}<br>"; }
    public static string LocalizedText05() { return "{0}: {1}"; }
    public static string LocalizedText07() { return "Error: "; }
    public static string LocalizedText08() { return " DML audit failed: "; }
    public static string LocalizedText10() { return "<td class=added>Added"; }
    public static string LocalizedText11() { return "<td class=modified>Modified"; }
    public static string LocalizedText12() { return "<td class=removed>Removed"; }
    public static string LocalizedText13() { return "No SQL servers are set for the task."; }
    public static string LocalizedText14() { return "Modified"; }
    public static string LocalizedText15() { return "-"; }
    public static string LocalizedText16() { return "The sessions failed: "; }
    public static string LocalizedText17() { return "Enter the user name of the SMTP server."; }
    public static string LocalizedText18() { return "Enter the password of the SMTP server."; }
    public static string LocalizedText19() { return "Removed"; }
    public static string LocalizedText23() { return "<p>Added: {0}, removed: {1}, modified: {2}.</p>"; }
    public static string LocalizedText24() { return "<table border=1 cellspacing=0><tr><th>Action</th><th>When</th><th>Who</th><th>Workstation</th><th>Server</th><th>Table</th><th>Details</th></tr>"; }
    public static string LocalizedText25() { return "<table border=1 cellspacing=0><tr><th>Action</th><th>Object type</th><th>When</th><th>Who</th><th>Workstation</th><th>Server</th><th>Object path</th><th>Details</th></tr>"; }
    public static string LocalizedText26() { return "The report was cancelled."; }
    public static string LocalizedText28() { return "<p>Sent from {0}.</p>"; }
    public static string LocalizedText29() { return "<p>The evaluation period ends in {0} days.</p>"; }
    public static string LocalizedText30() { return "Database"; }
    public static string LocalizedText31() { return "The licence covers {0} of the {1} monitored servers."; }
}

internal static class CommonResources
{
    public const string SPACE = " ";
    public const string USER_INFO_STR = " users at ";
    public const string DB_ROLE_INFO_STR = " database roles at ";
    public const string SCHEMA_INFO_STR = " schemas at ";
    public const string TABLE_INFO_STR = " tables at ";
    public const string STORED_PROCED_INFO_STR = " stored procedures at ";
    public const string VIEW_COLS_INFO_STR = " view columns at ";
    public const string VIEW_INDEXES_INFO_STR = " view indexes at ";
    public const string VIEW_INDEX_COLS_INFO_STR = " view index columns at ";
    public const string TABLE_INDEXES_INFO_STR = " table indexes at ";
    public const string TABLE_CONSTAINTS_INFO_STR = " table constraints at ";
    public const string TABLE_KEYS_INFO_STR = " table keys at ";
    public const string TABLE_TRIGGERS_INFO_STR = " table triggers at ";
    public const string FUNCTIONS_INFO_STR = " functions at ";
    public const string SERVER_TRIGGERS_COUNT_STR = "{0}: {1} DML audit triggers";
    public const string STR_ERROR_UNEXPECTED_SQLEX = "Unexpected SQL error on ";
    public const string STR_GET_SQL_VERSION_SERVER = "Reading the LCID of ";
    public const string STR_LCID = "LCID of ";
    public const string STR_TRY_GET_LOGPATH = "Reading the log folder of ";
    public const string STR_SQL_EX_WHILE_OBTAIN_LOG_N_SER = "SQL error while reading the log folder of ";
    public const string STR_SQL_EX_WHILE_OBTAIN_LOG_PATH = "SQL error while reading the data folder of ";
    public const string STR_LOG_N_ATTEMTP_SER = "Log folder (first attempt) of ";
    public const string STR_LOG_N_ATTEMT_2_SERV = "Log folder (second attempt) of ";
    public const string STR_LOG_PROC_EXE_PATH_2005 = "exec @rc = sp_trace_create @TraceID output, 2, N'";
    public const string STR_LOG_PROC_EXE_NAME_2005 = "SQLCR', @maxfilesize, NULL";
    public const string STR_DEFAULT_PATH_LOG_2000 = "C:\\SQLCR\\LOG";
    public const string STR_INSERT_TRACE_LOG_INT_TSQL_2005 = "-- version";
    public const string STR_EXE_NOT_FOUND = " cannot find the trace script ";
    public const string STR_EXEC_TSQL = " runs the trace script: ";
    public const string Tracename = "TraceName";
    public const string Tracefiltername = "TraceFilterName";
    public const string DBCC_FREEPROCCACHE_SCRIPT = "1";
    public const string STR_OPTIMIZATION_DETECTION_SERVER_LEVEL_AUDIT_IS_ADDED = ": the server-level audit was added to the trace.";
    public const string STR_OPTIMIZATION_DETECTION_DB_LEVEL_AUDIT_IS_ADDED = ": the database-level audit was added to the trace.";
    public const string STR_AUDIT_TRACE_DISABLE = "The audit trace of {0} was overwritten by another trace.";
    public const string STR_TRACE_COLLECTED_2005_SERVER = ": the trace was set up.";
    public const string STR_ERROR_WHILE_TRACE2005_SERVER = "Cannot set up the trace of {0}: {1}";
    public const string STR_SS_TRACE_DETAILS = ": trace ";
    public const string STR_TRACE_FILTER_NAME = ", filter ";
    public const string STR_TRACE_FILTER_STMT = ", statement filter ";
    public const string SqlcrDb2000Sql = "\\SQLCR_2000.sql";
    public const string WhatWasAppliedFileName = "\\SQLCR_Applied.sql";
    public const string STR_AUDITING_BATCH_WAS_APPLIED = "The auditing batch was applied on {0}.";
    public const string STR_AUDITING_BATCH_NOT_APPLIED = "No auditing batch to apply on {0}.";
    public const string ERROR_CANT_OBTAIN_OLD_TRACE_REQUERE_DISABLING = "Cannot tell whether the old trace of {0} must be disabled: {1}";
    public const string STR_SQL_HISTORY_WARNING = " (SQL history)";
    public const string STR_TRACE_WARNING_2005 = " (server trace)";
}

internal static class I18n
{
    public const string _184521574 = "0";
    public const string _184523803 = "<!--DB-->";
}

internal static class LongProcess
{
    public const string str18453311 = "How the reports are mailed: the logon and security of the SMTP server.";
}

internal static class LongStrings
{
    public const string strPhrase412 = " to ";
    public const string strPhrase453 = ", server ";
}
