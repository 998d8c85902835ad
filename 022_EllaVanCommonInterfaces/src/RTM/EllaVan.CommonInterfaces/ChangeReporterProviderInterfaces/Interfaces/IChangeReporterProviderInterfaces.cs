/*
 * Pairs a provider with its provider type through two read-only properties.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterProviderInterfaces
    {
        IChangeReporterProvider Provider { get; }

        IChangeReporterProviderType ProviderType { get; }
    }
}
