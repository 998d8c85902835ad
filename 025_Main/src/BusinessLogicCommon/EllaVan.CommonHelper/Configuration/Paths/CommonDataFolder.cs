/*
 * Returns the product's shared data folder under the machine-wide application data folder,
 * creating it on first access if absent.
 */
using System;
using System.IO;

namespace EllaVan.CommonHelper.Configuration.Paths
{
    public static class CommonDataFolder
    {
        private static string _ProductCommonDataFolder = @"EllaVan\Management Console\";
        public static string Path
        {
            get { return FolderAccessor.GetFolderPath(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _ProductCommonDataFolder); }
        }
    }
}
