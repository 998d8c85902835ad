using System.Data.SqlClient;
using EllaVanLib;
using Microsoft.Win32;
using sessioninterfaces;

namespace EllaVan.SqlWizard.SharedData.Common
{
    /// <summary>
    /// The helpers of the SQL wizard: the password encoding of the product's registry settings, and the registry and
    /// database helpers that DB_Utils holds for every product.
    /// </summary>
    public static class CommonUtils
    {
        public static string EncodeString(string value)
        {
            return XorStringEncoder.Encode(value);
        }

        public static string DecodeString(string value)
        {
            return XorStringEncoder.Decode(value);
        }

        public static string UncompatibleDB
        {
            get { return DB_Utils.UncompatibleDB; }
        }

        public static RegistryKey GetOrCreateWorkedRegistryKey(string shortProductName, string product)
        {
            return DB_Utils.GetOrCreateWorkedRegistryKey(shortProductName, product);
        }

        public static object GetRegistryDBSetting(string product, string fullProductName, string settingName)
        {
            return DB_Utils.GetRegistryDBSetting(product, fullProductName, settingName);
        }

        public static bool SQLVersion(string serverName, string userName, string userPassword, bool windowsAuth, ref int numberSQLVersion, ref string fullSQLName)
        {
            return DB_Utils.SQLVersion(serverName, userName, userPassword, windowsAuth, out numberSQLVersion, out fullSQLName);
        }

        public static void PopulateDBVersion(SqlConnection conn, int productId, string productName)
        {
            DB_Utils.PopulateDBVersion(conn, productId, productName);
        }

        public static string GetPathForSQL(string productName)
        {
            return DB_Utils.GetPathForSQL(productName);
        }
    }

    public static class OSBits
    {
        public static bool Is64BitOperatingSystem()
        {
            return System.Environment.Is64BitOperatingSystem;
        }
    }
}
