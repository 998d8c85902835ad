/*
 * Returns retention settings, of a reference type T, for a given client proxy.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterSQLRetensionProvider<T> where T: class
    {
        T RetensionSettings(IChangeReporterProviderClientProxy clientProxy);
    }
}
