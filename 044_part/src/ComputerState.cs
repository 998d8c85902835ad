/*
 * Records a computer as first seen by the server: its identifier, the name it was found under, a
 * description of its source and when it was last refreshed.
 */
using System;

namespace UAVR.ServerLib.AgentStatuses
{
    [Serializable]
    public class ComputerState
    {
        public string UniqID { get; set; }

        public string UniqId
        {
            get { return UniqID; }
            set { UniqID = value; }
        }

        public string InitialName { get; set; }

        public string ComputerSourceDescription { get; set; }

        public DateTime LastRefreshTime { get; set; }
        
        /// <summary>
        /// A computer counts as identified once UniqID is neither null nor empty.
        /// </summary>
        public bool IsIdentified { get { return !string.IsNullOrEmpty(UniqID); } }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine(string.Format(@"LastRefreshTime:{0}", LastRefreshTime));
            sb.AppendLine(string.Format(@"ComputerName:{0}", InitialName));
            sb.AppendLine(string.Format(@"Source:{0}", ComputerSourceDescription));
            return sb.ToString();
        }
    }
}
