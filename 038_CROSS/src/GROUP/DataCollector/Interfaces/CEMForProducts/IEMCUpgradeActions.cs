/*
 * Declares upgrade actions that are initialized with silent-mode and console-open flags, and a
 * call that performs them.
 */
namespace sessioninterfaces
{
    public interface IEMCUpgradeActions
    {
        void InitData(bool setup_silent_mode, bool _isMMCOpened);

        void PerformUpgradeActions();
    }
}
