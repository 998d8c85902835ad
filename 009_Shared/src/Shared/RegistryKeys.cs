/*
 * Supplies default locations for the Syslog component's options file and its rules, data and junk
 * folders under the common application data folder. It stores them as values under a Syslog subkey
 * of the product's key in HKEY_LOCAL_MACHINE. WriteDefaultKeys creates any missing keys and writes
 * the defaults, either all of them or only where a value is missing, and ReadKey reads one value
 * back. Both accept only the product code elm, in any letter case, and throw ArgumentException for
 * anything else.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

namespace SyslogLib
{
    public static class RegistryKeys
    {
        /// <summary>
        /// Value names under the Syslog subkey.
        /// </summary>
        public static class Keys
        {
            public const string OPTIONS_PATH_KEY = "OptionsPath";
            public const string RULES_PATH_KEY = "RulesPath";
            public const string DATA_PATH_KEY = "DataPath";
            public const string JUNK_PATH_KEY = "JunkPath";
        }

        /// <summary>
        /// Computed once, at type initialization, from the current machine's common application
        /// data folder.
        /// </summary>
        private static readonly string defaultOptionsPath = Path.Combine
            (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"EllaVan\Event Log Manager\Syslog\Options.xml");
        private static readonly string defaultRulesPath = Path.Combine
            (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"EllaVan\Event Log Manager\Syslog\Rules");
        private static readonly string defaultDataPath = Path.Combine
            (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"EllaVan\Event Log Manager\Syslog\Data");
        private static readonly string defaultJunkPath = Path.Combine
            (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"EllaVan\Event Log Manager\Syslog\Junk");

        public static string DefaultOptionsPath
        {
            get { return defaultOptionsPath; }
        }

        public static string DefaultRulesPath
        {
            get { return defaultRulesPath; }
        }

        public static string DefaultDataPath
        {
            get { return defaultDataPath; }
        }

        public static string DefaultJunkPath
        {
            get { return defaultJunkPath; }
        }

        /// <summary>
        /// With overwrite true, every value is replaced by its default; otherwise only values that
        /// are absent or an empty string are filled, so a path set by a user survives repeated
        /// calls.
        /// </summary>
        public static void WriteDefaultKeys(string shortProductCode, bool overwrite)
        {

            RegistryKey ellaVanSubKey = null, servicekey = null;

            switch (shortProductCode.ToLower())
            {
                case "elm":
                    // Opens the vendor key for writing or creates it, then does the same for the
                    // product key; the intermediate key is closed once the product key is held.
                    RegistryKey productSoftwareKey =
                    Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("EllaVan", true) ??
                    Registry.LocalMachine.OpenSubKey("SOFTWARE", true).CreateSubKey("EllaVan", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    ellaVanSubKey = productSoftwareKey.OpenSubKey("Event Log Manager", true) ??
                        productSoftwareKey.CreateSubKey("Event Log Manager", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    productSoftwareKey.Close();
                    break;
                default:
                    throw new ArgumentException("Unknown product code.");
            }

            servicekey = ellaVanSubKey.OpenSubKey("Syslog", true) ??
                ellaVanSubKey.CreateSubKey("Syslog", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (overwrite)
            {
                servicekey.SetValue(Keys.OPTIONS_PATH_KEY, defaultOptionsPath);
                servicekey.SetValue(Keys.RULES_PATH_KEY, defaultRulesPath);
                servicekey.SetValue(Keys.DATA_PATH_KEY, defaultDataPath);
                servicekey.SetValue(Keys.JUNK_PATH_KEY, defaultJunkPath);
            }
            else
            {
                // A value counts as missing when it is absent or an empty string; a non-string
                // value, such as a number, is left unchanged.
                object valueObj = servicekey.GetValue(Keys.OPTIONS_PATH_KEY, null);
                if (valueObj == null || (valueObj is string && string.IsNullOrEmpty((string)valueObj)))
                {
                    servicekey.SetValue(Keys.OPTIONS_PATH_KEY, defaultOptionsPath);
                }

                valueObj = servicekey.GetValue(Keys.RULES_PATH_KEY, null);
                if (valueObj == null || (valueObj is string && string.IsNullOrEmpty((string)valueObj)))
                {
                    servicekey.SetValue(Keys.RULES_PATH_KEY, defaultRulesPath);
                }

                valueObj = servicekey.GetValue(Keys.DATA_PATH_KEY, null);
                if (valueObj == null || (valueObj is string && string.IsNullOrEmpty((string)valueObj)))
                {
                    servicekey.SetValue(Keys.DATA_PATH_KEY, defaultDataPath);
                }

                valueObj = servicekey.GetValue(Keys.JUNK_PATH_KEY, null);
                if (valueObj == null || (valueObj is string && string.IsNullOrEmpty((string)valueObj)))
                {
                    servicekey.SetValue(Keys.JUNK_PATH_KEY, defaultJunkPath);
                }
            }

            servicekey.Close();
            ellaVanSubKey.Close();
        }

        /// <summary>
        /// Opens the product key read-only and returns string.Empty when the Syslog subkey does not
        /// exist. When the subkey exists but the value does not, GetValue returns null, so callers
        /// can get two different results for a missing value.
        /// </summary>
        public static object ReadKey(string key, string shortProductCode)
        {
            RegistryKey ellaVanSubKey = null, servicekey = null;

            switch (shortProductCode.ToLower())
            {
                case "elm":
                    ellaVanSubKey = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("EllaVan").OpenSubKey("Event Log Manager");
                    break;
                default:
                    throw new ArgumentException("Unknown product code.");
            }

            servicekey = ellaVanSubKey.OpenSubKey("Syslog");
            if (servicekey == null)
            {
                return string.Empty;
            }
            return servicekey.GetValue(key);
        }
    }
}
