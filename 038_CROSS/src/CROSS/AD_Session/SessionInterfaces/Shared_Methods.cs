using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace sessioninterfaces
{
    /// <summary>
    /// Helpers shared by the providers, the console and the setup actions.
    /// </summary>
    public static class Shared_Methods
    {
        private const string EncodedCharPrefix = "%";
        private const string InvalidNameChars = "%\\/:*?\"<>|";
        private const string ProductsRegistryKey = @"Software\EllaVan";

        private static readonly Dictionary<eSessionProvider, string> ProductCodes = new Dictionary<eSessionProvider, string>
        {
            { eSessionProvider.ELM, "Event Log Manager" },
            { eSessionProvider.ELMVista, "Event Log Manager" },
        };

        /// <summary>
        /// Encodes a managed object name so it can be a file, folder or task name: each of % \ / : * ? " &lt; &gt; |
        /// becomes %XX (its hex code).
        /// </summary>
        public static string ConvertNormalToEncodedManObjName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            StringBuilder encoded = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                if (InvalidNameChars.IndexOf(c) >= 0)
                    encoded.Append(EncodedCharPrefix).Append(((int)c).ToString("X2"));
                else
                    encoded.Append(c);
            }
            return encoded.ToString();
        }

        /// <summary>
        /// Decodes a name made by <see cref="ConvertNormalToEncodedManObjName"/>.
        /// </summary>
        public static string ConvertEncodedManObjNameToNormal(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            return Regex.Replace(name, "%([0-9A-Fa-f]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        /// <summary>The product code of a provider: its registry key name and licence product.</summary>
        public static string GetProviderProductCode(eSessionProvider provider)
        {
            string code;
            return ProductCodes.TryGetValue(provider, out code) ? code : provider.ToString();
        }

        public static eSessionProvider GetProviderEnumByOrder(int order)
        {
            return (eSessionProvider)order;
        }

        /// <summary>The folder the provider is installed in: the InstallPath of its product key, else Program Files\EllaVan\[product].</summary>
        public static string GetProviderIntallPath(eSessionProvider provider)
        {
            string code = GetProviderProductCode(provider);
            string path = GetProviderRegistryValue(code, "InstallPath", string.Empty);
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "EllaVan"), code);
            return path;
        }

        /// <summary>The file name of the provider's library in its install folder: the LibName value of its product key.</summary>
        public static string GetProviderLibName(eSessionProvider provider)
        {
            return GetProviderRegistryValue(GetProviderProductCode(provider), "LibName", string.Empty);
        }

        /// <summary>Ends the running session processes of a provider: the processes started from its install folder.</summary>
        public static void Kill_Session_Process(eSessionProvider provider)
        {
            string installPath = Path.GetFullPath(GetProviderIntallPath(provider)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    if (process.MainModule.FileName.StartsWith(installPath, StringComparison.OrdinalIgnoreCase))
                        process.Kill();
                }
                catch (Exception)
                {
                    // a process this account may not inspect is not one the provider started for it
                }
            }
        }

        public static string GetProviderRegistryValue(string productCode, string valueName)
        {
            return GetProviderRegistryValue(productCode, valueName, string.Empty);
        }

        /// <summary>A value of the product key HKLM\Software\EllaVan\[product]; the default when it is not there.</summary>
        public static string GetProviderRegistryValue(string productCode, string valueName, string defaultValue)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ProductsRegistryKey + "\\" + productCode))
                {
                    object value = key == null ? null : key.GetValue(valueName);
                    return value == null ? defaultValue : value.ToString();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Cannot read registry value {0} of {1}: {2}", valueName, productCode, ex.Message);
                return defaultValue;
            }
        }

        public static string RemoveHTMLTags(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            string plain = Regex.Replace(text, @"<br\s*/?>", Environment.NewLine, RegexOptions.IgnoreCase);
            plain = Regex.Replace(plain, "<[^>]*>", string.Empty);
            return plain.Replace("&nbsp;", " ").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
        }

        /// <summary>Counts the processed objects and collects the garbage every <paramref name="limit"/> objects.</summary>
        public static void Perform_GC(ref int counter, int limit)
        {
            counter++;
            if (counter < limit)
                return;
            counter = 0;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public static void HandleUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Trace.TraceError("Unhandled exception: {0}", e.ExceptionObject);
        }

        /// <summary>The mail address of the current user in the current DNS domain, for the recipients' default.</summary>
        public static string GetAdminDefaultMail()
        {
            string domain = Environment.GetEnvironmentVariable("USERDNSDOMAIN");
            if (string.IsNullOrEmpty(domain))
                return string.Empty;
            return Environment.UserName + "@" + domain.ToLower();
        }
    }
}
