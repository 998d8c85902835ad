 /*
  * Lists the stages an agent can be in, from installation, upgrade and removal through to runtime
  * states.
  */
 using System;

 namespace UAVR.AgentStatuses
{
    [Serializable]
    public enum AgentStage
    {
        Unknown,
        InstallationPending,
        InstallationFailed,
        Installed,
        UnInstallationPending,
        UnInstallationFailed,
        UnInstallationComplete,
        UpgradePending,
        UpgradeFailed,
        UpgradeComplete,
        Outdated,
        Offline,
        Disabled,
        Running
	}
}
