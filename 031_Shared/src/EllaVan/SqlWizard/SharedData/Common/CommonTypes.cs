using System;
using System.Data.SqlClient;
using System.Net;
using System.Runtime.InteropServices;

namespace EllaVan.SqlWizard.SharedData.Common
{
    /// <summary>Saves the settings of a wizard page (the page passes its own saver to the logic worker).</summary>
    public delegate void SaveToRegistry();

    /// <summary>Names of the proxy values under HKLM\Software\EllaVan.</summary>
    public static class Settings
    {
        public const string ProxyAddress = "ProxyAddress";
        public const string ProxyPort = "ProxyPort";
        public const string ProxyUseAuthorization = "ProxyUseAuthorization";
        public const string ProxyDomain = "ProxyDomain";
        public const string ProxyUserLogin = "ProxyUserLogin";
        public const string ProxyPassword = "ProxyPassword";
    }

    public interface IProxySettings
    {
        string PrxyAddress { get; set; }
        int PrxyPort { get; set; }
        bool PrxyUseAuthorization { get; set; }
        string PrxyUserLogin { get; set; }
        string PrxyUserPassword { get; set; }
        bool StoreToRegistry();
        bool LoadFromRegistry();
        WebProxy GetProxy();
    }

    public class DatabaseNotExistsException : Exception
    {
        public DatabaseNotExistsException(string message)
            : base(message)
        {
        }
    }

    public class IncompatibleDatabaseException : Exception
    {
        public IncompatibleDatabaseException(string message)
            : base(message)
        {
        }
    }

    public static class SqlServer
    {
        /// <summary>
        /// Connects to the master database of a SQL Server (Windows authentication when no user is given) and returns
        /// the error, or an empty string when the server answers.
        /// </summary>
        public static string GetSqlServerInformation(string server, string userName, string password)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = server;
            builder.InitialCatalog = "master";
            builder.IntegratedSecurity = string.IsNullOrEmpty(userName);
            if (!builder.IntegratedSecurity)
            {
                builder.UserID = userName;
                builder.Password = password;
            }
            try
            {
                using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return string.Empty;
        }
    }

    public static class ControlForm
    {
        private const int SC_CLOSE = 0xF060;
        private const int MF_BYCOMMAND = 0x0;
        private const int MF_GRAYED = 0x1;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        /// <summary>Greys the Close item of a window's system menu (Windows only; other hosts keep it).</summary>
        public static void DisableCloseButton(IntPtr handle)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            EnableMenuItem(GetSystemMenu(handle, false), SC_CLOSE, MF_BYCOMMAND | MF_GRAYED);
        }
    }
}
