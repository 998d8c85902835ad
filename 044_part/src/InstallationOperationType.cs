 /*
  * Defines operation types, installation statuses and combinable severity levels for agent state
  * records.
  */
 using System;

namespace UAVR.AgentStatuses
{
     ///<summary> Describes both last, and current operation(-s) </summary>
    public enum InstallationOperationType
    {
        Undefined,
        Install,
        Upgrade,
        UnInstall,
        /// <summary>
        /// Aliases share their target's numeric value, so Update, Reinstall and Upgrade cannot be
        /// told apart once stored.
        /// </summary>
        Update = Upgrade,
        Uninstall = UnInstall,
        InstallVerify,
        Register,
        Installation = Install,
        Reinstall = Upgrade,
        Uninstallation = UnInstall,
        Removal = UnInstall,
        Delete = UnInstall
    }

    public enum InstallationStatus
    {
        NotStarted,
        Pending,

        Failed,
        Completed,
        Success = Completed,
        Complete = Completed,
        InProgress = Pending,
        Progress = Pending,
        Started = Pending,
        Stopping = Pending,
        /// <summary>
        /// Stopped equals Completed, so a stopped operation passes every Completed check in
        /// AgentState.
        /// </summary>
        Stopped = Completed,
        NotCompleted = Failed,
        InNotInstalled = NotStarted
    }

    [Serializable]
    [Flags]
    public enum StatusLevel
    {
        /// <summary>
        /// The values are powers of two so levels combine, for example Error | Warning is 6.
        /// </summary>
        Undef    = 0,
        Success  = 1,
        Error    = 2,
        Warning  = 4,
        Critical = 8
    }
}
