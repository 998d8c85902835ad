using System.Windows.Forms;
using EllaVan.SqlWizard.CommonWizard;

namespace EllaVan.SqlWizard
{
    /// <summary>
    /// Opens the database and reporting setup wizard of a product: choose or install a SQL Server, then configure the
    /// connection, the Reporting Services URLs and the retention, saved under HKLM\Software\EllaVan\&lt;product&gt;.
    /// </summary>
    public class SqlWizard
    {
        private readonly IWin32Window owner;

        public SqlWizard(IWin32Window owner)
        {
            this.owner = owner;
        }

        /// <summary>Runs the common wizard (SQL Server and Reporting Services, no database) of a product.</summary>
        public bool Run(string productRegistryId)
        {
            using (CommonSqlWizard wizard = new CommonSqlWizard(owner, productRegistryId))
            {
                return Run(wizard);
            }
        }

        public bool Run(SqlWizardConfig config)
        {
            using (CommonSqlWizard wizard = new CommonSqlWizard(owner, config.RegistryPathToWrite))
            {
                wizard.WizardConfig.IsCommonWizard = config.IsCommonWizard;
                wizard.WizardConfig.IsShowRetention = config.IsShowRetention;
                wizard.WizardConfig.DbVersion = config.DbVersion;
                wizard.WizardConfig.ProductId = config.ProductId;
                wizard.WizardConfig.ScriptName = config.ScriptName;
                return Run(wizard);
            }
        }

        private bool Run(CommonSqlWizard wizard)
        {
            return wizard.Start(owner) == DialogResult.OK && wizard.WizardResult.Configured;
        }
    }

    public class SqlWizardConfig
    {
        /// <summary>The product's path under HKLM\Software\EllaVan; the settings go to its "Database Settings" key.</summary>
        public string RegistryPathToWrite = string.Empty;
        /// <summary>The common wizard configures SQL Server and Reporting Services only, without a database.</summary>
        public bool IsCommonWizard;
        public bool IsShowRetention;
        public int DbVersion;
        public int ProductId;
        /// <summary>The upgrade script run on the product database.</summary>
        public string ScriptName = string.Empty;
    }

    public class SqlWizardResult
    {
        public SqlVersion SqlServerVersion;
        public WindowsVersion WindowsVersion;
        public bool Configured;
        public bool SqlEnabled;
        public string Server = string.Empty;
        public string Database = string.Empty;
        public bool WindowsAuthEnabled;
        public string User = string.Empty;
        public string Password = string.Empty;
        public string ReportServer = string.Empty;
        public string ReportManager = string.Empty;
        public bool RetentionEnabled;
        public int Retention;
    }

    /// <summary>The Windows version the wizard runs on; it picks the SQL Server Express edition and the download links.</summary>
    public enum WindowsVersion
    {
        Unknown,
        WindowsXP,
        WindowsServer2003,
        WindowsVista,
        WindowsServer2008,
        Windows7,
        Windows8
    }

    /// <summary>Versions of the reporting database structure.</summary>
    public static class OlapDbVersion
    {
        public const int Version13 = 13;
    }

    /// <summary>Product ids of the DBVersion table.</summary>
    public static class ProductIds
    {
        public const int ChangeReporter = 1;
    }
}
