/*
 * Declares product upgrade steps: setup from a managed object name and an old install path,
 * copying of dumps and extensions, moving of the repository and profile, and an added install
 * action.
 */
namespace sessioninterfaces
{
    public interface INCMProductUpgrageActions
    {
        string OldRepositaryPath { get; }
        bool NeedToAskUserAboutDumpCopying { get; }

        void PerformCopyDumpsAndExtensions(string from_, string to_);

        void Init(string MOName, string OldApplicationInstallationPath);

        void StoreNewRepositoryPathAndMoveProfile(string new_repos);
    }

    public interface INCMProductUpgrageActions2 : INCMProductUpgrageActions
    {
        void PerformInstallAction();
    }
}
