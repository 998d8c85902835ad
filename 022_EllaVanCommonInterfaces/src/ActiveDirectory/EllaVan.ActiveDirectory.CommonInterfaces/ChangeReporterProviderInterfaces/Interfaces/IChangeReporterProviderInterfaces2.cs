/*
 * Pairs a second-generation provider type with its provider through two read-only properties.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterProviderInterfaces2
    {
        IChangeReporterProviderType2 ProviderType { get; }
        IChangeReporterProvider2 Provider { get; }
    }
}
