using System;
using EllaVan.SqlWizard.CommonWizard.Pages;
using EllaVan.SqlWizard.SharedData.Common;

namespace EllaVan.SqlWizard.WizardFramework.Interfaces
{
    /// <summary>
    /// What the wizard pages ask of the SQL Server Express edition the wizard installs: its installer, download
    /// links and checks, and the checks and saving of the configuration page.
    /// </summary>
    public interface ISqlWizardControlLogic
    {
        string Title { get; }

        bool CheckRequirements(IncompleteRequirements requirements);

        bool CheckInstallerFile(string filePath);

        bool CheckAlreadyDownloadedFile();

        int GetInstallerSize();

        string GetInstallerName();

        string GetInstallerArgs();

        void GetInstallationError(ref string error, DateTime startTime);

        string GetLinkSQLServer();

        string GetLinkDocs();

        string GetLinkWindowsInstaller(WindowsVersion windowsVersion);

        string GetLinkFramework();

        string GetLinkPowershell(WindowsVersion windowsVersion);

        bool CheckUIParams(ConfiguringPage ownerPage);

        bool CheckParams(ConfiguringPage ownerPage);

        bool ConfigureDatabase(SaveToRegistry saveToRegistry, ConfiguringPage ownerPage);

        string GetProviderDefaultDatabaseName(string productCode);

        bool ParseRsRm(bool reportServer, string serverName, string reportURL, ref string newReportURL);
    }
}
