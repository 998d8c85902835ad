namespace EllaVan.SqlWizard.SharedData.Constants
{
    /// <summary>Messages of the database layer.</summary>
    public static class DalText
    {
        public const string EllaVanApplication = "an EllaVan application";
        public const string DatabaseNotExistsFormatString = "The database '{0}' does not exist on the SQL Server '{1}'.";
        public const string WrongProductIdFormatString = "The database is used by {0}. Please select another database.";
        public const string CannotRecognizeDatabaseForProductFormatString = "The database '{0}' is not a database of {1}. Please select another database.";
    }
}

namespace EllaVan.SqlWizard.SharedData.Database.Constants
{
    /// <summary>Statements of the database layer.</summary>
    public static class DalStmts
    {
        public const string PRODUCT_DB_VERSION_TABLE_NAME = "[dbo].[DBVersion]";

        /// <summary>A row when the user table named by @TableName exists.</summary>
        public const string TABLE_EXISTS = "SELECT name FROM sysobjects WHERE id = OBJECT_ID(@TableName) AND OBJECTPROPERTY(id, N'IsUserTable') = 1";
    }
}
