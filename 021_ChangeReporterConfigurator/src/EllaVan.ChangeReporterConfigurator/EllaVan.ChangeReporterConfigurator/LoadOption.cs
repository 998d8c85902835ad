/*
 * Distinguishes All from OnlyConfiguration; All is the default value 0.
 */
namespace EllaVan.ChangeReporterConfigurator
{
    public enum LoadOption
    {
        All,
        OnlyConfiguration,
    }
}
