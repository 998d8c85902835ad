using System;
using System.IO;
using Microsoft.Win32;

namespace SCMLib.Agent
{
    /// <summary>
    /// The agent's settings, in the Agent subkey of the product's key: DataPath (where the agent keeps its data and its
    /// sessions; default [common application data]\EllaVan\SCCR Agent) and Interval (seconds between two snapshots).
    /// </summary>
    public sealed class AgentConfigurator
    {
        private static AgentConfigurator instance;

        public string PersistentDataPath { get; private set; }
        public TimeSpan SnapshotInterval { get; private set; }

        public static AgentConfigurator GetInstance()
        {
            if (instance == null)
                instance = new AgentConfigurator();
            return instance;
        }

        private AgentConfigurator()
        {
            PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EllaVan", "SCCR Agent");
            SnapshotInterval = TimeSpan.FromHours(1);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Globals.ProductRegistryPath + @"\Agent"))
            {
                if (key == null)
                    return;
                string dataPath = key.GetValue("DataPath") as string;
                if (!string.IsNullOrEmpty(dataPath))
                    PersistentDataPath = dataPath;
                object seconds = key.GetValue("Interval");
                if (seconds != null)
                    SnapshotInterval = TimeSpan.FromSeconds(Convert.ToInt32(seconds));
            }
        }
    }
}
