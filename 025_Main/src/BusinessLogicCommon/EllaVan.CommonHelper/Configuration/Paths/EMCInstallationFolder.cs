/*
 * Exposes the registry-stored install path for this product name; a missing key or value throws
 * ArgumentException.
 */
namespace EllaVan.CommonHelper.Configuration.Paths
{
    public static class EMCInstallationFolder
    {
        private static string _ProductRegistryName = "Management Console";
        public static string Path
        {
            get { return InstallDataAccessor.InstallPath(_ProductRegistryName); }
        }
    }
}
