/*
 * Static helpers shared by the application. They cover edition checks, resource strings, paths
 * under the install directory, registry-backed database import settings, a named mutex open to all
 * users, and a remoting call that asks the syslog service to reload its computer list. The working
 * directory comes from the registry InstallPath value, falling back to the entry assembly's
 * folder, and the data folder paths build on it. When the import path or mode is missing from the
 * registry, the reader writes the default value back, so the first read also initializes the
 * setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;

using RepositoryLib;
using EllaVanLib;
using System.Reflection;
using Microsoft.Win32;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using sessioninterfaces;
using System.Runtime.Remoting.Channels;
using SyslogLib;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting;

namespace ELMLib
{
    public class elm_lib
    {
        private const string dataFolder = "Data";
        public static string DbImporterRegistryKey = "ElmDbOptions";
        public static string ELM_Product_Code = "Event Log Manager";

        public static bool IsELMFull() 
        {
            return EllaVanLib.AD_Utils.IsFullVersion(elm_lib.ELM_Product_Code);
        }

        public static string GetFreeVersionNoyAlowString() 
        {
            return Properties.Resources.STR_NOT_AVAILABLE_IN_FULL;
        }

        public static string GetMessageBoxCaptions() 
        {
            return Properties.Resources.STR_ELM;
        }

        public static List<string> get_servers(string path_to_rep)
        {
            return RepositoryLib.Repository.GetComputers(path_to_rep);
        }

        /// <summary>
        /// GetELMWorkingDir always ends with a separator, so a working dir of "C:\App\" and "Task1"
        /// give "C:\App\Data\Task1".
        /// </summary>
        public static string GetPathToDataFolder(string manObjName)
        {
            string result = Path.Combine(GetELMWorkingDir(), dataFolder);
            result = Path.Combine(result, manObjName);
            return result;
        }

        /// <summary>
        /// The "Global\" prefix places the mutex in the machine-wide namespace, so processes in
        /// other sessions share it. The rule grants full control to the world SID, so processes
        /// under other accounts can open and wait on it. Ownership follows the Mutex constructor:
        /// when the mutex already existed, flag does not make the caller its owner.
        /// </summary>
        public static Mutex CreateMutex(bool flag, string name, out bool createdNew) 
        {
            Mutex result = new Mutex(flag, "Global\\" + name, out createdNew);
            
            MutexSecurity mutexSecurity = new MutexSecurity();
            MutexAccessRule rule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow);
            mutexSecurity.AddAccessRule(rule);
            try
            {
                result.SetAccessControl(mutexSecurity);
            }
            catch (PlatformNotSupportedException)
            {
                // Mono keeps named mutexes inside the process and has no access lists for them
            }

            return result;
        }

        public static RegistryKey GetMORegistryKey(string MORegistryName)
        {
            return DB_Utils.GetOrCreateWorkedRegistryKey("Event Log Manager", MORegistryName + "\\Database Settings", Registry.LocalMachine);
        }

        /// <summary>
        /// Returns Write Description state. 
        /// </summary>
        /// <param name="MORegistryName"> MO Name </param>
        public static bool GetWriteDescriptionsState(string MORegistryName)
        {
            // A missing value reads as 0, and text that fails TryParse also leaves 0, so only a
            // stored 1 gives true; a stored 2 gives false.
            RegistryKey dbKey = GetMORegistryKey(MORegistryName);
            int result = 0;

            string ws = dbKey.GetValue("WriteDescriptions", 0).ToString();
            int.TryParse(ws, out result);

            return result == 1;
        }

        public static string GetELMWorkingDir()
        {
            // A missing key leaves result empty, which triggers the assembly fallback below.
            RegistryKey applicationKey = Registry.LocalMachine.OpenSubKey("Software\\EllaVan\\Event Log Manager");

            string result = "";
            if (applicationKey != null)
            {
                result = applicationKey.GetValue("InstallPath", "").ToString();
            }

            if (string.IsNullOrEmpty(result))
            {
                // GetEntryAssembly can return null, so the calling assembly's folder is used then.
                Assembly executingAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
                result = Path.GetDirectoryName(executingAssembly.Location);
            }

            // Guarantees a trailing separator, so "C:\App" becomes "C:\App\".
            if (!string.IsNullOrEmpty(result) && result.Length > 0 && result[result.Length - 1] != Path.DirectorySeparatorChar)
            {
                result += Path.DirectorySeparatorChar;
            }

            return result;
        }

        /// <summary>
        /// Any earlier channel with the same name is removed first, because registering a duplicate
        /// channel name throws. Then a proxy to the syslog service's endpoint is fetched and asked
        /// to update its computer list. Any failure, including the service not listening, is only
        /// logged as a warning.
        /// </summary>
        public static void UpdateSyslogService()
        {
            try
            {
                IpcChannel ipcC = new IpcChannel();
                foreach (IChannel ic in ChannelServices.RegisteredChannels)
                {
                    if (ic.ChannelName == ipcC.ChannelName)
                    {
                        ChannelServices.UnregisterChannel(ic);
                    }
                }

                // The second argument asks for a secured channel.
                ChannelServices.RegisterChannel(ipcC, true);
                ISyslogCommunication syslog_com = (ISyslogCommunication)Activator.GetObject(
                        typeof(ISyslogCommunication), @"ipc://SyslogIPCChannel/CommunicationWithSyslog");
                syslog_com.UpdateComputerList();
            }
            catch(Exception ex)
            {
                Tracer.TraceWarning(3, "Failed to update computer list. Ex:" + ex.ToString());
            }
            
        }

        /// <summary>
        /// Returns the ImportToDbPath value under the shared Database Settings key. When the value
        /// is absent, a default under the common application data folder is written and returned.
        /// If reading throws, the default is still returned, and the key is closed in every case.
        /// </summary>
        public static string GetImportToDbPath()
        {
            RegistryKey importDbKey = DB_Utils.GetOrCreateWorkedRegistryKey("Event Log Manager", "Database Settings", Registry.LocalMachine);
            string defaultDbPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\NetWrix\Event Log Manager\DbImport";

            try
            {
                if (importDbKey != null)
                {
                    object dbPath = importDbKey.GetValue("ImportToDbPath");
                    if (dbPath == null)
                    {
                        // Registry.SetValue takes the full key name, which starts with the hive,
                        // and opens the key itself.
                        Registry.SetValue(importDbKey.Name, "ImportToDbPath", defaultDbPath);
                    }
                    else
                    {
                        // A stored value of another type makes this cast throw; the catch then
                        // leaves the default as the result.
                        defaultDbPath = (string) dbPath;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error ocurred while reading reg keys. Ex: " + ex.ToString());
            }
            finally
            {
                if (importDbKey != null)
                {
                    importDbKey.Close();
                }
            }
            
            return defaultDbPath;
        }

        /// <summary>
        /// Reads ImportToDbMode under the task's own Database Settings key, writing back 1 when the
        /// value is absent. A value that doesn't parse keeps the default 1: a stored "2" yields 2,
        /// "abc" yields 1.
        /// </summary>
        public static int GetImportToDbMode(string taskName)
        {
            RegistryKey importDbKey = DB_Utils.GetOrCreateWorkedRegistryKey("Event Log Manager", taskName + "\\Database Settings", Registry.LocalMachine);
            int dbMode = 1;

            try
            {
                if (importDbKey != null)
                {
                    object dbImportMode = importDbKey.GetValue("ImportToDbMode");
                    if (dbImportMode == null)
                    {
                        Registry.SetValue(importDbKey.Name, "ImportToDbMode", 1);
                    }
                    else
                    {
                        int mode;
                        if (int.TryParse(dbImportMode.ToString(), out mode))
                        {
                            dbMode = mode;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error ocurred while reading reg keys. Ex: " + ex.ToString());
            }
            finally
            {
                if (importDbKey != null)
                {
                    importDbKey.Close();
                }
            }

            return dbMode;
        }
    }
}
