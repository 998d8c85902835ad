namespace EllaVan.StringResources
{
    /// <summary>Messages of <see cref="EllaVan.SqlWizard.ConfigDB"/>.</summary>
    internal static class ConfigDBMSG
    {
        internal const string msgCaption = "SQL Change Reporter";
        internal const string msgSQLConection = "Cannot connect to the SQL Server '{0}':\r\n{1}";
        internal const string msgMissingParams = "The settings of the database '{0}' are missing in the registry key '{1}'.";
        internal const string msgReadingFromRegistry = "The database settings cannot be read from the registry.";
        internal const string msgRegVersionCorupted = "The version of the database '{0}' recorded in the registry is corrupted.";
        internal const string msgCannotReadValue = "Cannot read {0} from the database '{1}'.";
        internal const string msgOldDatabaseVersion = "The database '{0}' on the SQL Server '{1}' has an old version. Please upgrade it.";
        internal const string msgCreateDatabase = "Cannot create the database '{0}' on the SQL Server '{1}':\r\n{2}";
        internal const string msgDropDatabase = "Cannot delete the database '{0}' on the SQL Server '{1}':\r\n{2}";
        internal const string msgExecuteScript = "Cannot create the tables of the database '{0}' on the SQL Server '{1}':\r\n{2}\r\nScript: {3}";
        internal const string msgUseAccountCredentials = "<p>The reports read the database as <b>{0}</b>: give {0} access to the database on <b>{1}</b> (the account {2} must be allowed to log on to SQL Server).</p>";
        internal const string msgUseServiceCredentials = "<p>The reports read the database with the account of the Reporting Services service on <b>{0}</b>: give it access to the database.</p>";
        internal const string msgUseDefaultCredentials = "<p>The reports read the database as <b>{0}</b>: give {0} access to the database.</p>";
    }
}
