// The texts of UavrServer.Tasks' tasks (their Resources class is missing from the tree); the tasks name themselves
// and trace with them.
namespace UavrServer.Tasks
{
    internal static class Resources
    {
        internal const string InstallationManagementTask = "InstallationManagementTask";
        internal const string ReconfigurationTask = "ReconfigurationTask";
        internal const string TryingAgainInstall = "Trying again to install the agent on {0}.";
        internal const string TryingAgainUninstall = "Trying again to uninstall the agent from {0}.";
        internal const string TryingUpdateOutOfDateAgent = "Trying to update the out-of-date agent on {0}.";
        internal const string ErrorOccuredDuringProcessingOfTask = "An error occurred during the processing of {0}.";
        internal const string InternalErrorOccuredDuringReconfigurationItemsWillBeReconfiguratedLater = "An internal error occurred during the reconfiguration of {0}; its items will be reconfigured later.";
        internal const string StateIsBrokenItemsWereIgnored = "The state of {0} is broken; its items were ignored.";
    }
}
