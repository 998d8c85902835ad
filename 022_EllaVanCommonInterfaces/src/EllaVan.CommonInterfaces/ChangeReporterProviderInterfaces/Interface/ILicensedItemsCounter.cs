/*
 * Exposes a licensed items counter from the sessioninterfaces namespace.
 */
using sessioninterfaces;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface ILicensedItemsCounter
    {
        LicensedItemsCounter ItemsCounter { get; }
    }
}
