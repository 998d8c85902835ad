using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace EllaVan.SqlWizard.CommonWizard
{
    public enum SqlVersion
    {
        SqlServer2012,
        SqlServer2008R2
    }

    /// <summary>
    /// What the machine has that a SQL Server Express setup needs: the Windows version (it decides the edition),
    /// Windows Installer, .NET Framework and PowerShell, and whether the SQLEXPRESS instance is there already.
    /// </summary>
    public static class RequirementsChecker
    {
        private const string InstanceName = "SQLEXPRESS";
        private const string InstanceNamesKey = @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL";

        public static SqlVersion GetAllowedSqlServerVersion(out WindowsVersion windowsVersion)
        {
            windowsVersion = GetWindowsVersion();
            if (windowsVersion == WindowsVersion.WindowsXP || windowsVersion == WindowsVersion.WindowsServer2003)
                return SqlVersion.SqlServer2008R2;
            return SqlVersion.SqlServer2012;
        }

        public static bool IsWindowsInstallerInstalled()
        {
            string msi = Path.Combine(Environment.SystemDirectory, "msi.dll");
            if (!File.Exists(msi))
                return false;
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(msi);
            return new Version(info.FileMajorPart, info.FileMinorPart) >= new Version(3, 1);
        }

        /// <summary>.NET Framework 3.5 SP1 or 4.</summary>
        public static bool IsNETFrameworkInstalled()
        {
            if (Convert.ToInt32(ReadMachineValue(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Install", 0)) == 1)
                return true;
            string v35 = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5";
            return Convert.ToInt32(ReadMachineValue(v35, "Install", 0)) == 1 && Convert.ToInt32(ReadMachineValue(v35, "SP", 0)) >= 1;
        }

        public static bool IsPowerShellInstalled(string version)
        {
            foreach (string engine in new[] { "3", "1" })
            {
                string installed = ReadMachineValue(@"SOFTWARE\Microsoft\PowerShell\" + engine + @"\PowerShellEngine", "PowerShellVersion", string.Empty).ToString();
                Version installedVersion;
                if (Version.TryParse(installed, out installedVersion) && installedVersion >= new Version(version))
                    return true;
            }
            return false;
        }

        /// <summary>Whether the SQLEXPRESS instance the wizard installs is there; errorCode is 0 unless the check failed.</summary>
        public static bool IsDbIsAlreadyInstalled(ref int errorCode, out string error)
        {
            error = string.Empty;
            try
            {
                if (ReadMachineValue(InstanceNamesKey, InstanceName, null) != null)
                    return true;
                error = string.Format("The SQL Server instance {0} is not registered under HKLM\\{1}.", InstanceName, InstanceNamesKey);
            }
            catch (Exception ex)
            {
                errorCode = 1;
                error = ex.Message;
            }
            return false;
        }

        private static WindowsVersion GetWindowsVersion()
        {
            OperatingSystem os = Environment.OSVersion;
            if (os.Platform != PlatformID.Win32NT)
                return WindowsVersion.Unknown;
            Version version = os.Version;
            if (version.Major == 5)
                return version.Minor == 1 ? WindowsVersion.WindowsXP : WindowsVersion.WindowsServer2003;
            if (version.Major == 6 && version.Minor == 0)
            {
                string productName = ReadMachineValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", string.Empty).ToString();
                return productName.Contains("Server") ? WindowsVersion.WindowsServer2008 : WindowsVersion.WindowsVista;
            }
            if (version.Major == 6 && version.Minor == 1)
                return WindowsVersion.Windows7;
            return version.Major >= 6 ? WindowsVersion.Windows8 : WindowsVersion.Unknown;
        }

        private static object ReadMachineValue(string keyName, string valueName, object defaultValue)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                return key == null ? defaultValue : key.GetValue(valueName, defaultValue);
            }
        }
    }
}
