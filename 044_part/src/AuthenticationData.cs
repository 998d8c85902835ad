/*
 * Holds the server's view of one agent: its identity, its owner, when it last made contact and its
 * installation progress. From these it works out whether the agent has gone silent. IsOutDated
 * adds OutdatedThreshold to the last connection time, or, if there is none, to a completed
 * installation's finish time, and compares the sum with DateTime.Now. ToString turns the same data
 * into a readable status report.
 */
using System;
using UAVR.AgentStatuses;

namespace UAVR.ServerLib.AgentStatuses
{
    [Serializable]
    public class AgentState
    {
        public string UniqID { get; set; }

        /// <summary>
        /// Alias of UniqID, so both names reach the same value.
        /// </summary>
        public string UniqId
        {
            get { return UniqID; }
            set { UniqID = value; }
        }

        /// <summary>An uninstallation is started and not yet done.</summary>
        public bool IsAboutToUninstall()
        {
            return InstallationState != null && InstallationState.Type == InstallationOperationType.UnInstall
                && InstallationState.Status != InstallationStatus.Completed;
        }

        public string ComputerName { get; set; }

        public string CurrentOwner { get; set; }

        public DateTime? LastConnectionTime { get; set; }

        public DateTime? LastConfigurationUpdateTime { get; set; }

        public DateTime? LastSessionDownloadTime { get; set; }

        public InstallationState InstallationState { get; set; }

        /// <summary>
        /// A public per-instance field, five minutes by default, that IsOutDated uses as the
        /// allowed silence.
        /// </summary>
        public TimeSpan OutdatedThreshold = TimeSpan.FromMinutes(5);

        private const string SNever = @"Never";

        public bool IsOutDated
        {
            get
            {
                DateTime? timeProp = LastConnectionTime;
                // empty? ...can be in case of not-installed machines or servers
                if (!timeProp.HasValue)
                {
                    if (InstallationState != null &&
                        InstallationState.Status == InstallationStatus.Completed)
                    {
                        var compltime = InstallationState.CompleteTime;
                        var outdat = OutdatedThreshold;

                        DateTime? outdatedLimit = compltime + outdat;
                        var now = DateTime.Now;
                        return outdatedLimit != null && outdatedLimit < now;
                    }
                    return false;
                }

                // Example: a last connection at 10:00 with a 5-minute threshold gives 10:05, so
                // the agent counts as outdated once local time passes 10:05.
                DateTime? ot = LastConnectionTime + OutdatedThreshold;
                DateTime n = DateTime.Now;
                return ot != null && ot < n;
            }
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            // "Uploading status" prints the true or false from IsOutDated, and a missing owner or
            // time prints Never.
            sb.AppendLine(string.Format(@"Connectivity status: Uploading status = {0}", IsOutDated));
            sb.AppendLine(string.Format(@"  Authorized to login user: {0}",
                                        !string.IsNullOrEmpty(CurrentOwner) ? CurrentOwner : SNever));
            sb.AppendLine(string.Format(@"  LastConnectionTime: {0}",
                                        LastConnectionTime.HasValue ? LastConnectionTime.Value.ToString() : SNever));
            sb.AppendLine(string.Format(@"  LastConfigurationUpdateTime: {0}",
                                        LastConfigurationUpdateTime.HasValue ? LastConfigurationUpdateTime.Value.ToString() : SNever));
            sb.AppendLine(string.Format(@"  LastSessionTime: {0}",
                                        LastSessionDownloadTime.HasValue ? LastSessionDownloadTime.Value.ToString() : SNever));
            return sb.ToString();
        }
    }
}
