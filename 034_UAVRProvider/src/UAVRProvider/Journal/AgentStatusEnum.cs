/*
 * Lists the states a computer's agent can be reported in; Unknown is first, so it is the default
 * value zero.
 */
namespace EllaVan.UAVRProvider.AgentStatuses
{
    public enum ComputerStatusEnum
    {
        Unknown,
        Identified,
        UnIdentified,
        Duplicate,
        Disabled,
        Outdated,
        Running,
        InstallationPending,
        InstallationFailed,
        UnInstallationPending,
        UnInstallationFailed,
        UnInstallationComplete,
        UpgradePending,
        UpgradeFailed,
    }
}
