/*
 * Exposes the NewEmailAddress and EditEmailAddress strings of Properties.Resources as public
 * static properties, each reading the resource again on every get.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public static class ResourcesEx
    {
        public static string NewEmailAddress
        {
            get { return global::EllaVan.ChangeReporterProviderInterfaces.Properties.Resources.NewEmailAddress; }
        }

        public static string EditEmailAddress
        {
            get { return global::EllaVan.ChangeReporterProviderInterfaces.Properties.Resources.EditEmailAddress; }
        }
    }
}
