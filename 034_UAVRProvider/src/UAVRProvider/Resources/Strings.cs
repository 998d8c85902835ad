namespace EllaVan.UAVRProvider
{
    /// <summary>The provider's trace messages.</summary>
    internal static class Strings
    {
        internal const string Failed_to_create_share_to_the_folder__0__with_error__1 = "Failed to create share to the folder {0} with error {1}";
        internal const string ExecuteAuditArchiveSettingsChanged__0 = "ExecuteAuditArchiveSettingsChanged: {0}";
        internal const string ExecuteProviderReportLink__0__1__2 = "ExecuteProviderReportLink: {0} {1} {2}";
    }
}

namespace Strings
{
    /// <summary>The provider's settings: the bookmark type of its video links in reports.</summary>
    internal static class ProviderSettingsStrings
    {
        internal const string UriBookmban = "3c6d2a4e-8f1b-4b7a-9e5d-1a2b3c4d5e6f";
    }
}
