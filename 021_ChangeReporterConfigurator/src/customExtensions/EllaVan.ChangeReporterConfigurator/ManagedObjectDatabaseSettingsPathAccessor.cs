/*
 * Builds where a managed object's database settings live in the registry: a relative path made of
 * the provider name then the managed object name, paired with a fixed key name.
 */
namespace EllaVan.ChangeReporterConfigurator
{
  public static class ManagedObjectDatabaseSettingsPathAccessor
  {
          
    public static string RegistryPath(string managedObjectName, string providerName)
    {
      // For example, providerName "P" and managedObjectName "M" give "P\M".
      return string.Format("{0}\\{1}", providerName, managedObjectName);
    }
    
    public static SQLReportingSettingsRegistry RegistryController(string managedObjectName, string providerName)
    {
      string path = RegistryPath(managedObjectName, providerName);
      return new SQLReportingSettingsRegistry(path, DatabaseSettingsKeyName);
    }
       
    private static readonly string DatabaseSettingsKeyName = "Database Settings";

  }
}
