/*
 * Exposes major and minor version numbers, and their EMC counterparts, as read-only integers.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IProductVersion
    {
        int MajorVersion { get; }

        int MinorVersion { get; }

        int EMCMajorVersion { get; }

        int EMCMinorVersion { get; }
    }
}
