using System;
using EllaVan.SqlWizard.CommonWizard.Pages;
using EllaVan.SqlWizard.SharedData.Common;
using EllaVan.SqlWizard.WizardFramework.Interfaces;
using Strings = EllaVan.SqlWizard.CommonWizard.Resources.Resources;

namespace EllaVan.SqlWizard.CommonWizard
{
    /// <summary>
    /// The wizard's logic for SQL Server 2012 Express (Windows Vista, Server 2008 and later): the installer, its
    /// download links and the links to the prerequisites; the configuration page's checks go to <see cref="SqlCommon"/>.
    /// </summary>
    public class Sql2012 : ISqlWizardControlLogic
    {
        public bool Is64;

        /// <summary>Prefix of the edition's entries in the wizard resources.</summary>
        protected virtual string Edition
        {
            get { return "Sql2012"; }
        }

        protected virtual string PowerShellVersion
        {
            get { return "2.0"; }
        }

        protected virtual string SetupVersion
        {
            get { return "11.0"; }
        }

        public virtual string Title
        {
            get { return Strings.Sql2012Edition; }
        }

        public virtual int GetInstallerSize()
        {
            return Is64 ? 138989888 : 119386880;
        }

        public virtual string GetInstallerName()
        {
            return Strings.Sql2012_GetInstallerName;
        }

        public virtual string GetLinkSQLServer()
        {
            return Is64 ? Strings.Sql2012_GetLinkSQLServer_64 : Strings.Sql2012_GetLinkSQLServer_32;
        }

        public virtual string GetLinkPowershell(WindowsVersion windowsVersion)
        {
            switch (windowsVersion)
            {
                case WindowsVersion.WindowsXP: return Link("GetLinkPowershell_xp");
                case WindowsVersion.WindowsServer2003: return Link(Is64 ? "GetLinkPowershell_2003_x64" : "GetLinkPowershell_2003_x86");
                case WindowsVersion.WindowsVista: return Link(Is64 ? "GetLinkPowershell_vista_x64" : "GetLinkPowershell_vista_x86");
                case WindowsVersion.WindowsServer2008: return Link(Is64 ? "GetLinkPowershell_2008_x64" : "GetLinkPowershell_2008_x86");
                case WindowsVersion.Windows8: return Link("GetLinkPowershell_windows8_2012");
                default: return Link(Is64 ? "GetLinkPowershell_else_x64" : "GetLinkPowershell_else_x86");
            }
        }

        public string GetLinkWindowsInstaller(WindowsVersion windowsVersion)
        {
            switch (windowsVersion)
            {
                case WindowsVersion.WindowsXP: return Link("GetLinkWindowsInstaller_xp");
                case WindowsVersion.WindowsServer2003: return Link(Is64 ? "GetLinkWindowsInstaller_2003_x64" : "GetLinkWindowsInstaller_2003_x86");
                case WindowsVersion.Unknown: return Link("GetLinkWindowsInstaller_default");
                default: return Link(Is64 ? "GetLinkWindowsInstaller_else_x64" : "GetLinkWindowsInstaller_else_x86");
            }
        }

        public string GetLinkDocs()
        {
            return Link("GetLinkDocs");
        }

        public string GetLinkFramework()
        {
            return Link("GetLinkFramework");
        }

        public string GetInstallerArgs()
        {
            return Strings.SQLInstallationParams;
        }

        public bool CheckRequirements(IncompleteRequirements requirements)
        {
            return SqlCommon.CheckRequirements(requirements, PowerShellVersion);
        }

        public bool CheckInstallerFile(string filePath)
        {
            return SqlCommon.CheckInstallerFile(filePath, GetInstallerSize(), Title);
        }

        public bool CheckAlreadyDownloadedFile()
        {
            return SqlCommon.CheckAlreadyDownloadedFile(GetInstallerName(), GetInstallerSize());
        }

        public void GetInstallationError(ref string error, DateTime startTime)
        {
            SqlCommon.GetInstallationError(ref error, Is64, SetupVersion, startTime);
        }

        /// <summary>The page's own checks, then the Reporting Services URLs must be http(s) addresses.</summary>
        public bool CheckUIParams(ConfiguringPage ownerPage)
        {
            if (!SqlCommon.CheckUIParams(ownerPage))
                return false;
            if (!IsWebAddress(ownerPage.tbRS.Text))
            {
                ownerPage.resultMessage = Strings.IncorrectFormatURL;
                ownerPage.tbRS.Focus();
                return false;
            }
            if (!string.IsNullOrEmpty(ownerPage.tbRM.Text) && !IsWebAddress(ownerPage.tbRM.Text))
            {
                ownerPage.resultMessage = Strings.IncorrectFormatURL;
                ownerPage.tbRM.Focus();
                return false;
            }
            return true;
        }

        public bool CheckParams(ConfiguringPage ownerPage)
        {
            return SqlCommon.CheckParams(ownerPage);
        }

        public bool ConfigureDatabase(SaveToRegistry saveToRegistry, ConfiguringPage ownerPage)
        {
            return SqlCommon.ConfigureDatabase(saveToRegistry, ownerPage);
        }

        public string GetProviderDefaultDatabaseName(string productCode)
        {
            return SqlCommon.GetProviderDefaultDatabaseName(productCode);
        }

        public bool ParseRsRm(bool reportServer, string serverName, string reportURL, ref string newReportURL)
        {
            return SqlCommon.ParseRsRm(reportServer, serverName, reportURL, ref newReportURL);
        }

        protected string Link(string name)
        {
            return Strings.ResourceManager.GetString(Edition + "_" + name, Strings.Culture).Trim();
        }

        private static bool IsWebAddress(string text)
        {
            Uri uri;
            return Uri.TryCreate(text.Trim(), UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }

    /// <summary>The wizard's logic for SQL Server 2008 R2 Express, the edition for Windows XP and Server 2003.</summary>
    public class Sql2008R2 : Sql2012
    {
        protected override string Edition
        {
            get { return "Sql2008R2"; }
        }

        protected override string PowerShellVersion
        {
            get { return "1.0"; }
        }

        protected override string SetupVersion
        {
            get { return "10.50"; }
        }

        public override string Title
        {
            get { return Strings.Sql2008Edition; }
        }

        public override int GetInstallerSize()
        {
            return Is64 ? 111640144 : 101478656;
        }

        public override string GetInstallerName()
        {
            return Strings.Sql2008R2_GetInstallerName_SQLEXPR_2008R2_EXPR_EXE;
        }

        public override string GetLinkSQLServer()
        {
            return Is64 ? Strings.Sql2008R2_GetLinkSQLServer_http___download_microsoft_com_download_x64_ENU_exe
                        : Strings.Sql2008R2_GetLinkSQLServer_http___download_microsoft_com_download_x86_ENU_exe;
        }

        public override string GetLinkPowershell(WindowsVersion windowsVersion)
        {
            switch (windowsVersion)
            {
                case WindowsVersion.WindowsXP: return Link(Is64 ? "GetLinkPowershell_xp_64" : "GetLinkPowershell_xp_32");
                case WindowsVersion.WindowsServer2003: return Link(Is64 ? "GetLinkPowershell_2003_x64" : "GetLinkPowershell_2003_x86");
                case WindowsVersion.Unknown: return Link("GetLinkPowershell_default");
                default: return Link("GetLinkPowershell_LastDefault");
            }
        }
    }
}
