/*
 * Two-state value; Installed is the enum's default zero value.
 */
namespace EllaVan.ChangeReporterConfigurator
{
    public enum ProviderStatus
    {
        Installed,
        NotInstalled,
    }
}
