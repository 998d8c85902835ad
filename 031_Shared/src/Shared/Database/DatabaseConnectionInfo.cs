/*
 * Mutable holder for a server name, catalog, authentication mode and credentials, which
 * DatabaseManager unpacks into connection strings.
 */
namespace EllaVan.SqlWizard.SharedData.Database
{
    public class DatabaseConnectionInfo
    {
        public virtual string ServerName { get; set; }
        public virtual string DatabaseName { get; set; }
        public virtual bool WindowsAuthentication { get; set; }
        public virtual string UserName { get; set; }
        public virtual string Password { get; set; }
    }
}
