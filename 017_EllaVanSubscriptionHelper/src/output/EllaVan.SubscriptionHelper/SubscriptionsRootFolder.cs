/*
 * Returns the subscriptions root path, recomputed on every read by passing
 * SRSReportsRootFolder.Path and the fixed relative folder to FolderAccessor.GetFolderPath. Nothing
 * is cached.
 */
using EllaVan.CommonHelper;
using EllaVan.CommonHelper.Configuration.Paths;

namespace EllaVan.SubscriptionHelper.Configuration.Paths
{
    public static class SubscriptionsRootFolder
    {
        private static string _SubscriptionsRootFolder = "Auto\\Subscriptions\\";

        public static string Path
        {
            get
            {
                return FolderAccessor.GetFolderPath(SRSReportsRootFolder.Path, _SubscriptionsRootFolder);
            }
        }
    }
}
