/*
 * Returns a reports subfolder inside CommonDataFolder.Path; each access ensures both the parent
 * and this folder exist.
 */
using System.IO;

namespace EllaVan.CommonHelper.Configuration.Paths
{
    public static class SRSReportsRootFolder
    {
        private static string _SRSReportsRootFolder = "Advanced Reporting";
        public static string Path
        {
            get { return FolderAccessor.GetFolderPath(CommonDataFolder.Path, _SRSReportsRootFolder); }
        }
    }
}
