using System;
using System.IO;
using Microsoft.Win32;

namespace EllaVan.Tests
{
    /// <summary>
    /// A product installed in a temporary folder: its product key's InstallPath points there; afterwards the folder is
    /// removed and the key's InstallPath restored. Each test project gets this file from tests/Directory.Build.props.
    /// </summary>
    internal class ProductInstall : IDisposable
    {
        private readonly string productKey;
        private readonly object previousInstallPath;

        public readonly string Folder;

        /// <param name="installPathEndsWithSeparator">Whether the product writes its InstallPath with a trailing separator.</param>
        public ProductInstall(string productKey, string folderPrefix, bool installPathEndsWithSeparator = false)
        {
            this.productKey = productKey;
            Folder = Path.Combine(Path.GetTempPath(), folderPrefix + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(productKey))
            {
                previousInstallPath = key.GetValue("InstallPath");
                key.SetValue("InstallPath", installPathEndsWithSeparator ? Folder + Path.DirectorySeparatorChar : Folder);
            }
        }

        /// <summary>A path inside the install folder.</summary>
        public string Combine(params string[] parts)
        {
            string path = Folder;
            foreach (string part in parts)
                path = Path.Combine(path, part);
            return path;
        }

        public virtual void Dispose()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(productKey))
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
