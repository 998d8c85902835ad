/*
 * Describes a provider type by name, description, display name and icon, all of them read-only.
 */
using System.Drawing;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterProviderType
    {
        string ProviderName { get; }

        string ProviderDescription { get; }

        string ProviderDisplayName { get; }

        Icon ProviderIcon { get; }
    }
}
