using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ELMLib.Tests
{
    /// <summary>
    /// The event log manager installed in a temporary folder: its product key's InstallPath points there.
    /// </summary>
    internal sealed class ElmInstall : IDisposable
    {
        public const string ProductKey = @"Software\EllaVan\Event Log Manager";
        private readonly object previousInstallPath;

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "elm-" + Guid.NewGuid().ToString("N"));

        public ElmInstall()
        {
            Directory.CreateDirectory(Folder);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                previousInstallPath = key.GetValue("InstallPath");
                key.SetValue("InstallPath", Folder);
            }
        }

        public string Path2(params string[] parts)
        {
            string result = Folder;
            foreach (string part in parts)
                result = Path.Combine(result, part);
            return result;
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                if (previousInstallPath == null)
                    key.DeleteValue("InstallPath", false);
                else
                    key.SetValue("InstallPath", previousInstallPath);
            }
            Directory.Delete(Folder, true);
        }
    }
}
