/*
 * Thin static wrappers expose DB_Utils operations for checking a SQL Server, reading its version,
 * and creating, checking, deleting and naming product databases. Each method forwards its
 * arguments and reorders them where DB_Utils expects user and password before the integrated
 * security flag. Each result comes back from DB_Utils unchanged.
 */
using System;

using EllaVanLib;

namespace EllaVan.LegacyCodeInterop
{
  public static class ProviderDatabaseInterop
  {
    public static void CheckSqlServer(string sqlServer, bool integratedSecurityEnabled, string user, string password)
    {
      DB_Utils.ConnectSQLServer(sqlServer, integratedSecurityEnabled, user, password);
    }

    /// <summary>
    /// Only the numeric version reaches the caller; the edition ID DB_Utils also reports is
    /// dropped, and the returned bool is DB_Utils's own result.
    /// </summary>
    public static bool TryGetSqlServerVersion(string sqlServer, bool integratedSecurityEnabled, string user, string password, out int sqlVersion)
    {
      sqlVersion = 0;
      string sqlEditionID = String.Empty;

      return DB_Utils.SQLVersion(sqlServer, user, password, integratedSecurityEnabled, out sqlVersion, out sqlEditionID);
    }

    public static void CreateDatabase(string dbScriptName, string sqlServer, string database, bool integratedSecurityEnabled, string user, string password, string productCode, int dbProductCode, int dbVersion)
    {
      // CreateDB2 takes no script name, so the name is handed to DB_Utils through this separate
      // call, made before the database is created.
      DB_Utils.SetScriptName(dbScriptName);

      DB_Utils.CreateDB2(sqlServer, database, user, password, integratedSecurityEnabled, productCode, dbProductCode, dbVersion);
    }

    public static bool DatabaseExists(string sqlServer, string database, bool integratedSecurityEnabled, string user, string password)
    {
      return DB_Utils.DatabaseExists(sqlServer, database, integratedSecurityEnabled, user, password);
    }

    public static bool CheckDatabaseVersion(string sqlServer, string database, bool integratedSecurityEnabled, string user, string password, string productCode, int dbProductCode)
    {
      // Argument order differs here: DB_Utils takes the two product codes first, then the server
      // and connection settings.
      return DB_Utils.CheckDBVersionBeforeSaveProductChanges(dbProductCode, productCode, sqlServer, database, user, password, integratedSecurityEnabled);
    }

    public static void DeleteDatabase(string sqlServer, string database, bool integratedSecurityEnabled, string user, string password)
    {
      DB_Utils.DeleteDb(sqlServer, database, user, password, integratedSecurityEnabled);
    }

    public static string GetDefaultDatabaseName(string productCode)
    {
      return DB_Utils.GetProviderDefaultDatabaseName(productCode);
    }
  }
}
