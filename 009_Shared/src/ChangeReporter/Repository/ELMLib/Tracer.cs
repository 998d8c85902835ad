/*
 * Reads and writes Event Log Manager settings under a key in HKEY_LOCAL_MACHINE and uses the
 * stored trace level to filter messages sent to System.Diagnostics.Trace. Tracer keeps one
 * process-wide level that InitFromRegistry or Init sets. Until then the level stays 0, so only
 * level-0 messages pass. Each Trace method writes its message only when the message's level is at
 * most the current level, and returns whether it wrote it.
 */
using System;
using System.Security;
using System.Security.Principal;
using Microsoft.Win32;
using System.Diagnostics;

namespace ELMLib
{
    public class TraceSettings
    {
        public const string TraceKey = "TraceLevel";
        public const uint DefaultTraceLevel = 0;
        /// <summary>
        /// The value is read as an int, the type in which registry DWORDs come back, and then cast
        /// to uint; without the key or the value the default 0 is used.
        /// </summary>
        public static uint GetTraceLevel()
        {
            return (uint)ReadValue(TraceKey, (int)TraceSettings.DefaultTraceLevel);
        }
        /// <summary>
        /// The key is opened read-only, and GetValue returns defaultValue when the value is absent.
        /// The stored object is cast straight to T, so a stored type that differs from T throws
        /// InvalidCastException.
        /// </summary>
        public static T ReadValue<T>(string valueName, T defaultValue)
        {
            T result = defaultValue;
            string keyPath = EllaVanLib.Updater.GetKey("Event Log Manager");
            RegistryKey ManagerKey = Registry.LocalMachine.OpenSubKey(keyPath, false);
            if (ManagerKey != null)
            {
                result = (T)ManagerKey.GetValue(valueName, defaultValue);
            }
            return result;
        }
        /// <summary>
        /// Opens the key for writing and creates it if it is absent; throws when neither step
        /// yields a key.
        /// </summary>
        private void WriteValue<T>(string valueName, T value)
        {
            string keyPath = EllaVanLib.Updater.GetKey("Event Log Manager");
            RegistryKey ManagerKey = Registry.LocalMachine.OpenSubKey(keyPath, true);
            if (ManagerKey == null)
            {
                ManagerKey = Registry.LocalMachine.CreateSubKey(keyPath);
            }
            if (ManagerKey != null)
            {
                ManagerKey.SetValue(valueName, value);
            }
            else
            {
                throw new Exception(string.Format("Error while writing {0} {1} to the registry", valueName, value));
            }
        }
    }
    public class Tracer
    {
        private static uint traceLevel;
        static public uint TraceLevel { get { return Tracer.traceLevel; } }

        public static void InitFromRegistry()
        {
            Tracer.traceLevel = TraceSettings.GetTraceLevel();
        }
        public static void Init(uint traceLevel)
        {
            Tracer.traceLevel = traceLevel;
        }
        public static bool TraceError(uint level, string str)
        {
            bool result = false;
            // Example: with a current level of 2, calls at level 1 or 2 are written and return
            // true, while a call at level 3 is dropped and returns false.
            if (level <= Tracer.traceLevel)
            {
                System.Diagnostics.Trace.TraceError(str);
                result = true;
            }
            return result;
        }
        public static bool TraceWarning(uint level, string str)
        {
            bool result = false;
            if (level <= Tracer.traceLevel)
            {
                System.Diagnostics.Trace.TraceWarning(str);
                result = true;
            }
            return result;
        }
        public static bool TraceInfo(uint level, string str)
        {
            bool result = false;
            if (level <= Tracer.traceLevel)
            {
                System.Diagnostics.Trace.TraceInformation(str);
                result = true;
            }
            return result;
        }
    }
}
