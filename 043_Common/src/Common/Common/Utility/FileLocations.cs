using System;
using System.IO;


namespace UAVR.Common.Helpers
{
    public static class FileLocations
    {
        public static string AgentConfiguration
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AgentConfiguration.XML"); }
        }

        public static string AgentStorage
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ServerAgentStorage.XML");
            }
        }

        public static string ManagedObjectStateStorage
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ManagedObjectState.XML");
            }
        }
    }
}
