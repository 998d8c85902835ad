/*
 * Exposes a provider's web code as a read-only string.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterWebPresenter
    {
        string WebCode { get; } 
    }
}
