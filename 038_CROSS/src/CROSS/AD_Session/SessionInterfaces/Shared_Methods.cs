using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EllaVanLib.TaskScheduler;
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
        private const string TaskFileExtension = ".job";
        private const string ConsoleProductCode = "Management Console";
        private const string ConsoleFileName = "EllaVan Management Console.msc";
        private const string DatabaseSettingsKey = "Database Settings";

        /// <summary>The managed object a product's task collects into when none is configured.</summary>
        public static readonly string DefaultCompCollectionName = "Default Collection";

        private static readonly Dictionary<eSessionProvider, string> ProductCodes = new Dictionary<eSessionProvider, string>
        {
            { eSessionProvider.ELM, "Event Log Manager" },
            { eSessionProvider.ELMVista, "Event Log Manager" },
            { eSessionProvider.VM, "VMware Change Reporter" },
            { eSessionProvider.spVMEnterprise, "VMware Change Reporter" },
            { eSessionProvider.FS, "File Server Change Reporter" },
            { eSessionProvider.Active_Directory, "Active Directory Change Reporter" },
            { eSessionProvider.SQL, "SQL Change Reporter" },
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

        private static readonly Dictionary<eSessionProvider, string> SyncronizationModules = new Dictionary<eSessionProvider, string>
        {
            { eSessionProvider.Active_Directory, "ADCRConsoleSynchronization.dll" },
            { eSessionProvider.VM, "CRVM2ConsoleSynchronization.dll" },
            { eSessionProvider.ELM, "EllaVan.NCMSynchronizationClass.dll" },
            { eSessionProvider.FS, "FSCR2ConsoleSynchronization.dll" },
            { eSessionProvider.MetaPENProvider, "PEN2ConsoleSynchronization.dll" },
        };

        /// <summary>
        /// The file name, in the provider's install folder, of its console synchronization module (the class
        /// EllaVan.NMCSynchronizationClass.NCM_Synchronization); for other products, their library (LibName).
        /// </summary>
        public static string GetSyncronizationModuleName(eSessionProvider provider)
        {
            string name;
            return SyncronizationModules.TryGetValue(provider, out name) ? name : GetProviderLibName(provider);
        }

        /// <summary>The install folder of the management console (EMC), which holds its core files; empty when it is not installed.</summary>
        public static string GetEMC_CorePath()
        {
            return GetProviderRegistryValue(ConsoleProductCode, "InstallPath");
        }

        /// <summary>
        /// Gives a managed object of a provider the product's database settings: the Database Settings subkey of the
        /// product key moves under the managed object's subkey.
        /// </summary>
        public static void UpgradeSQLSettings(eSessionProvider provider, string managedObjectName)
        {
            string code = GetProviderProductCode(provider);
            MoveSQLSettings(DatabaseSettingsKey, code, code + "\\" + ConvertNormalToEncodedManObjName(managedObjectName));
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

        /// <summary>Whether the provider traces: its product key holds a TraceLevel above 0.</summary>
        public static bool GetTraceLevelFromReg(eSessionProvider provider)
        {
            int level;
            return int.TryParse(GetProviderRegistryValue(GetProviderProductCode(provider), "TraceLevel", "0"), out level) && level > 0;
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
        /// <summary>
        /// Finds the scheduled tasks of a product, one a managed object, named by its LongTaskNameSuffix: their names as
        /// registered ("[name].job") go into taskNames; realTaskName becomes the task of the managed object given, or the
        /// only task when none is given, and stays as it was otherwise. False when the tasks cannot be listed.
        /// </summary>
        /// <summary>The same for a program that holds its licence (the SQL change reporter); the licence names no task.</summary>
        public static bool GetShedTaskRealName(bool bShowGui, IScheduleTasksNames names, string managedObjectName, ref string realTaskName, out List<string> taskNames, bool bRegKeyShedTaskNameExists, EllaVanLib.LicenseHelper license)
        {
            return GetShedTaskRealName(bShowGui, names, managedObjectName, ref realTaskName, out taskNames, bRegKeyShedTaskNameExists);
        }

        public static bool GetShedTaskRealName(bool bShowGui, IScheduleTasksNames names, string managedObjectName, ref string realTaskName, out List<string> taskNames, bool bRegKeyShedTaskNameExists)
        {
            taskNames = new List<string>();
            string prefix = names.LongTaskNameSuffix.Substring(0, names.LongTaskNameSuffix.IndexOf("{0}"));
            try
            {
                using (ScheduledTasks tasks = new ScheduledTasks())
                {
                    foreach (string name in tasks.GetTaskNames())
                    {
                        if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                            taskNames.Add(name);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Cannot list the tasks of {0}: {1}", names.MiddlePart, ex.Message);
                if (bShowGui)
                    MessageBox.Show("Cannot list the scheduled tasks: " + ex.Message, names.MiddlePart, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!string.IsNullOrEmpty(managedObjectName))
            {
                string wanted = string.Format(names.LongTaskNameSuffix, ConvertNormalToEncodedManObjName(managedObjectName)) + TaskFileExtension;
                string found = taskNames.Find(name => string.Equals(name, wanted, StringComparison.OrdinalIgnoreCase));
                if (found != null)
                    realTaskName = found;
            }
            else if (taskNames.Count == 1)
            {
                realTaskName = taskNames[0];
            }
            return true;
        }

        /// <summary>The task name of a registered task name ("[name].job").</summary>
        public static string GetLongTaskName(string registeredTaskName)
        {
            if (registeredTaskName.EndsWith(TaskFileExtension, StringComparison.OrdinalIgnoreCase))
                return registeredTaskName.Substring(0, registeredTaskName.Length - TaskFileExtension.Length);
            return registeredTaskName;
        }

        /// <summary>A managed object's folder of that kind in the provider's install folder: [install]\[kind]\[encoded name]; made when asked.</summary>
        public static string GetDataFolderForManagedObject(eSessionProvider provider, EllaVanFolders folder, string managedObjectName, bool create)
        {
            string path = Path.Combine(Path.Combine(GetProviderIntallPath(provider), folder.ToString()), ConvertNormalToEncodedManObjName(managedObjectName));
            if (create)
                Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Starts the management console (the console file in its install folder) to show a provider's data: 0 when it
        /// started, -1 when the console is not installed, 1 when it could not start.
        /// </summary>
        public static int Run_NCRM(eSessionProvider provider)
        {
            string installPath = GetProviderRegistryValue(ConsoleProductCode, "InstallPath");
            if (string.IsNullOrEmpty(installPath))
            {
                MessageBox.Show("The EllaVan Management Console is not installed.", GetProviderProductCode(provider), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return -1;
            }
            try
            {
                Process.Start(Path.Combine(installPath, ConsoleFileName));
                return 0;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Cannot start the management console for {0}: {1}", provider, ex.Message);
                MessageBox.Show("Cannot start the EllaVan Management Console: " + ex.Message, GetProviderProductCode(provider), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }
        }

        /// <summary>
        /// Repairs a folder value of a provider's product key that an installation wrote without its closing separator,
        /// so that names appended to it land inside the folder.
        /// </summary>
        public static void RepairRegistryValue(string valueName, eSessionProvider provider)
        {
            string path = GetProviderRegistryValue(GetProviderProductCode(provider), valueName);
            if (string.IsNullOrEmpty(path) || path.EndsWith("\\"))
                return;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ProductsRegistryKey + "\\" + GetProviderProductCode(provider), true))
                key.SetValue(valueName, path + "\\");
        }

        /// <summary>
        /// Moves the database settings of a product (the [product] subkey of Software\EllaVan\[path]) from one path to
        /// another, as when a managed object is renamed.
        /// </summary>
        public static void MoveSQLSettings(string product, string prevPath, string newPath)
        {
            string prevKeyName = ProductsRegistryKey + "\\" + prevPath + "\\" + product;
            using (RegistryKey prevKey = Registry.LocalMachine.OpenSubKey(prevKeyName))
            {
                if (prevKey == null)
                    return;
                using (RegistryKey newKey = Registry.LocalMachine.CreateSubKey(ProductsRegistryKey + "\\" + newPath + "\\" + product))
                {
                    foreach (string valueName in prevKey.GetValueNames())
                        newKey.SetValue(valueName, prevKey.GetValue(valueName), prevKey.GetValueKind(valueName));
                }
            }
            Registry.LocalMachine.DeleteSubKeyTree(prevKeyName, false);
        }

        /// <summary>
        /// The licence line of a provider view: the edition or the licence problem, a link named "E279E356429" that opens
        /// the licence dialog and one named "E279E356417" to send feedback.
        /// </summary>
        public static LinkLabel GetLicenseTypeLink(string productName, string productCode, bool isEvaluation, bool isEvaluationExpired,
            bool isSupportExpired, bool hasFreeVersionConstraints, bool isMaintenanceContractExpired)
        {
            string state = isEvaluationExpired ? "the evaluation period has expired"
                : isEvaluation ? "evaluation version"
                : hasFreeVersionConstraints ? "free version"
                : isSupportExpired || isMaintenanceContractExpired ? "the support period has expired"
                : "licensed";
            const string licenseText = "Enter license";
            const string feedbackText = "Send feedback";
            var link = new LinkLabel();
            link.Text = string.Format("{0} ({1}): {2}. {3} | {4}", productName, productCode, state, licenseText, feedbackText);
            link.Links.Clear();
            link.Links.Add(new LinkLabel.Link(link.Text.IndexOf(licenseText, StringComparison.Ordinal), licenseText.Length) { Name = "E279E356429" });
            link.Links.Add(new LinkLabel.Link(link.Text.IndexOf(feedbackText, StringComparison.Ordinal), feedbackText.Length) { Name = "E279E356417" });
            return link;
        }

        /// <summary>Shows or hides the controls of a view's menu (the entries a free version lacks).</summary>
        public static void ShowMenu(List<Control> controls, bool visible)
        {
            foreach (Control control in controls)
                control.Visible = visible;
        }

        /// <summary>The Repository folder of the management console's install folder, where the products keep their data; created when create is set.</summary>
        public static string GetConfigurationRepository(bool create)
        {
            string path = Path.Combine(GetEMC_CorePath(), "Repository");
            if (create)
                Directory.CreateDirectory(path);
            return path;
        }
    }
}
