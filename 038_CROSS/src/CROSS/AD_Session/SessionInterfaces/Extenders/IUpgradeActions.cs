/*
 * Exposes the repository store data path of an installation.
 */
namespace sessioninterfaces
{
    public interface INCMInstallationHelper
    {
        string Configuration_Settings_RepositorySettings_StoreDataPath { get; }
    }
}
