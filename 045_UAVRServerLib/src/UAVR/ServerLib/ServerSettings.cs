using System;
using Microsoft.Win32;

namespace UAVR.ServerLib
{
    /// <summary>The UAVR server's settings in its registry key (the console reads the same values).</summary>
    public static class ServerSettings
    {
        private const string UavrRegistryKey = @"SOFTWARE\EllaVan\User Activity Video Reporter";

        /// <summary>The port the server listens for agents on (the ServerPort value, by default 8095).</summary>
        public static int ServerPort
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UavrRegistryKey))
                    return key == null ? 8095 : Convert.ToInt32(key.GetValue("ServerPort", 8095));
            }
        }
    }
}
