/*
 * Describes one install, upgrade or removal operation: its type, outcome, timing and messages. It
 * can render all of these as readable text.
 */
using System;
using UAVR.AgentStatuses;

namespace UAVR.ServerLib.AgentStatuses
{
    [Serializable]
    public class InstallationState
    {
        /// <summary>
        /// AgentState adds its threshold to this value to judge agents that have never connected.
        /// </summary>
        public DateTime? CompleteTime { get; set; }

        public DateTime? StartTime { get; set; }
        
        public InstallationOperationType Type { get; set; }

        public InstallationStatus Status { get; set; }

        public string[] Messages { get; set; }

        /// <summary>
        /// The Type and Status lines always appear. Times print only when set, and the message
        /// block only when there is at least one message.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine(string.Format(@"Operation type: {0}", Type));
            sb.AppendLine(string.Format(@"       Status: {0}", Status));
            if (StartTime != null)
            {
                sb.AppendLine(string.Format(@"   Start time: {0}", StartTime));
            }
            if (CompleteTime.HasValue)
            {
                sb.AppendLine(string.Format(@"Complete time: {0}", CompleteTime));
            }
            if (Messages != null && Messages.Length > 0)
            {
                sb.AppendLine(@"Messages:");
                foreach (var message in Messages)
                {
                    sb.AppendLine(string.Format(@" - {0}", message));
                }
            }
            return sb.ToString();
        }
    }
}
