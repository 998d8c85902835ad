/*
 * Reads product install data from HKLM under a key named by the product, via TryGetValue, which
 * reports a missing key or value as false. InstallPath and InstallDate turn that into
 * ArgumentException; HasFreeVersionConstraints treats absence as no constraints.
 */
using Microsoft.Win32;
using System;

namespace EllaVan.CommonHelper
{
    public static class InstallDataAccessor
    {
        public static string InstallPath(string productRegistryName)
        {
            string retValue;
            if (TryGetValue<string>(productRegistryName, _InstallPath, out retValue) == false)
                throw new ArgumentException("Cannot read registry value.", _InstallPath);
            return retValue;
        }

        public static DateTime InstallDate(string productRegistryName)
        {
            string retValue;
            if (TryGetValue<string>(productRegistryName, _InstallDate, out retValue) == false)
                throw new ArgumentException("Cannot read registry value.", _InstallDate);
            // Parses with the current culture; unparsable text throws FormatException.
            return DateTime.Parse(retValue);
        }

        public static bool HasFreeVersionConstraints(string productRegistryName)
        {
            int retValue = 1;
            // A missing key or value returns false; only a stored 0 returns true, e.g. 1 gives
            // false.
            if (TryGetValue<int>(productRegistryName, _HasFullVersion, out retValue) == false)
                return false;
            return retValue == 0;
        }

        private static bool TryGetValue<T>(string productRegistryName, string valueName, out T retValue)
        {
            retValue = default(T);
            // Fills the pattern's {0} with the product name, e.g. "Management Console".
            RegistryKey key = Registry.LocalMachine.OpenSubKey(string.Format(_ProductPathPattern, productRegistryName));
            if (key == null)
                return false;
            object value = key.GetValue(valueName);
            if (value == null)
                return false;
            // Unboxes the stored object; a registry type not matching T, such as a string read as
            // int, throws InvalidCastException.
            retValue = (T)value;
            return true;
        }

        private static readonly string _ProductPathPattern = @"SOFTWARE\EllaVan\{0}";
        private static readonly string _InstallPath = "InstallPath";
        private static readonly string _InstallDate = "InstallDate";
        private static readonly string _HasFullVersion = "IFV";
    }
}
