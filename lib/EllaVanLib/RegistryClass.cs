using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace EllaVanLib
{
    /// <summary>
    /// The database settings a product kept in the registry key of the former Change Reporter Suite
    /// (Software\EllaVan\Change Reporter Suite): Status tells whether they are there, CopyCRSToDS copies them into the
    /// product's own Database Settings key.
    /// </summary>
    public class RegistryClass
    {
        private const string SuiteKeyName = @"Software\EllaVan\Change Reporter Suite";
        private readonly string sourceId;
        private readonly string settingsKeyName;
        public bool Status;

        public RegistryClass(string sourceId, string productName)
        {
            this.sourceId = sourceId;
            settingsKeyName = @"Software\EllaVan\" + productName + @"\Database Settings";
            using (RegistryKey suite = Registry.LocalMachine.OpenSubKey(SuiteKeyName))
                Status = suite != null;
        }

        /// <summary>Copies the suite's values that the product's settings do not have yet; false when that fails.</summary>
        public bool CopyCRSToDS()
        {
            try
            {
                using (RegistryKey suite = Registry.LocalMachine.OpenSubKey(SuiteKeyName))
                using (RegistryKey settings = Registry.LocalMachine.CreateSubKey(settingsKeyName))
                {
                    foreach (string name in suite.GetValueNames())
                    {
                        if (settings.GetValue(name) == null)
                            settings.SetValue(name, suite.GetValue(name), suite.GetValueKind(name));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("{0}: cannot copy the database settings of the Change Reporter Suite: {1}", sourceId, ex.Message);
                return false;
            }
        }
    }
}
