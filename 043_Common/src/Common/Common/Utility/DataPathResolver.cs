using System;
using System.IO;
using Microsoft.Win32;

namespace Ellavan.Common.DataPathResolver
{
    public enum WellKnownDataPath
    {
        Logs,
        ShortTerm,
    }

    public interface IDataPathResolver
    {
        string GetBaseDataPath();
        string ResolveDataPath(WellKnownDataPath path);
    }

    /// <summary>The UAVR server's data folder: the DataPath value of its registry key, by default the common application data.</summary>
    public class RegistryDataPathResolver : IDataPathResolver
    {
        private const string UavrRegistryKey = @"SOFTWARE\EllaVan\User Activity Video Reporter";
        private readonly string basePath;

        private RegistryDataPathResolver(string basePath)
        {
            this.basePath = basePath;
        }

        public static RegistryDataPathResolver CreateInstance()
        {
            string path = null;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UavrRegistryKey))
                if (key != null)
                    path = key.GetValue("DataPath") as string;
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "UAVR");
            return new RegistryDataPathResolver(path);
        }

        public string GetBaseDataPath()
        {
            return basePath;
        }

        public string ResolveDataPath(WellKnownDataPath path)
        {
            return Path.Combine(basePath, path.ToString());
        }
    }
}
