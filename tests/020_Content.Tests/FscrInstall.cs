using System;
using System.IO;
using Microsoft.Win32;

namespace FSCRLib.Tests
{
    /// <summary>
    /// The file server change reporter installed in a temporary folder: its product key names the folder, which holds
    /// the task profiles; the folder is removed and the key restored afterwards.
    /// </summary>
    internal sealed class FscrInstall : IDisposable
    {
        public const string ProductKey = @"SOFTWARE\EllaVan\File Server Change Reporter";
        private readonly object previousInstallPath;

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "fscr-" + Guid.NewGuid().ToString("N"));

        public FscrInstall()
        {
            Directory.CreateDirectory(Folder);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                previousInstallPath = key.GetValue("InstallPath");
                key.SetValue("InstallPath", Folder + Path.DirectorySeparatorChar);
            }
        }

        public string Combine(params string[] parts)
        {
            string path = Folder;
            foreach (string part in parts)
                path = Path.Combine(path, part);
            return path;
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
