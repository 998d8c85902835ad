/*
 * Builds full paths for the XML storage files. Most of these files sit in the folder the
 * DataPathResolver gives. The resolver is read on each access, so setting it later moves every
 * path read afterwards.
 */
using System;
using System.IO;


namespace UAVR.Common.Helpers
{
    public static class FileLocations
    {
        /// <summary>The server's data folder; where it is not set the files stay in the common application data.</summary>
        public static Ellavan.Common.DataPathResolver.IDataPathResolver DataPathResolver { get; set; }

        private static string DataFolder
        {
            get { return DataPathResolver != null ? DataPathResolver.GetBaseDataPath() : Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); }
        }

        public static string SessionsMap
        {
            get { return Path.Combine(DataFolder, "SessionsMap.XML"); }
        }

        public static string AgentsOmitListsStorage
        {
            get { return Path.Combine(DataFolder, "AgentsOmitLists.XML"); }
        }

        public static string AgentConfiguration
        {
            // Ignores DataPathResolver and always uses common application data.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AgentConfiguration.XML"); }
        }

        public static string AgentStorage
        {
            get
            {
                return Path.Combine(DataFolder, "ServerAgentStorage.XML");
            }
        }

        public static string ManagedObjectStateStorage
        {
            get
            {
                return Path.Combine(DataFolder, "ManagedObjectState.XML");
            }
        }
    }
}
