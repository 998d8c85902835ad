using EllaVan.CommonHelper;

namespace EllaVan.SubscriptionHelper.Configuration.Paths
{
    public static class ProviderSubscriptionsFolder
    {
        /// <summary>
        /// Value of a full path to the report file. 
        /// Full path to a Reporting Services report file is {Path}/{ManagedObject}/{ProductCode}
        /// </summary>
        /// <param name="managedObjectName">Name of managed object</param>
        /// <param name="productCode">Product code of reports to be subscribed</param>
        /// <returns>Full path to a folder where client could create a subscription file</returns>
        public static string GetPath(string managedObjectName, string productCode)
        {
            // The path is built in two levels: the managed object folder under the subscriptions
            // root, then the product code folder beneath it. Swapping the two calls changes the
            // resulting path.
            string path = FolderAccessor.GetFolderPath(SubscriptionsRootFolder.Path, managedObjectName);
            return FolderAccessor.GetFolderPath(path, productCode);
        }
    }
}
