/*
 * Represents a managed computer that several owners can queue for. On top of the owner handling it
 * inherits, it carries a unique id, an installation record, a source tag and last-activity times.
 * Its AgentState is never stored: State assembles a fresh snapshot on each read from the current
 * owner's settings, the install info and the timestamps. The Register methods stamp the current
 * local time and then call RegisterChange.
 */
using System;
using System.Text;
using UAVR.ServerLib.AgentStatuses;
using UAVRServer.ManagedObjectManagement.ComputerManagement;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVRServer.ManagedObjectManagement.ComputerManagement.Installation;
using UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces;

namespace UavrServer.ManagedObjectManagement.ComputerManagement
{
    public class SharedComputer : OwnedComputer<ComputerSettings>, IComputer
    {
        private  IInstallableItem installInfo;
        
        private string uniqId;
        private string computerSource;
        private DateTime? lastConnectionTime, lastConfigurationUpdateTime, lastSessionDownloadTime;

        /// <summary>
        /// Used when restoring a stored computer. The chained constructor first creates an empty
        /// InstallationInfo, which the last line replaces with one built from the stored
        /// installation state and settings.
        /// </summary>
        public SharedComputer(string uniqId, AgentState state, ComputerSettings settings) : this(uniqId)
        {
            if (state == null)
                throw new ArgumentNullException("state");
            lastConnectionTime = state.LastConnectionTime;
            lastConfigurationUpdateTime = state.LastConfigurationUpdateTime;
            lastSessionDownloadTime = state.LastSessionDownloadTime;
            // Both checks report "state", so the exception does not tell a null state apart from a
            // missing InstallationState.
            if (state.InstallationState == null)
                throw new ArgumentNullException("state");
            SetInstallInfo(new InstallationInfo(state.InstallationState, settings, this));
        }

        /// <summary>
        /// The initializer runs at construction, so a new computer's next management task is due at
        /// its creation time.
        /// </summary>
        private DateTime nextInstallationManagementTask = DateTime.Now;

        /// <summary>
        /// Used for a computer seen for the first time: its install info starts with no stored
        /// state.
        /// </summary>
        public SharedComputer(string uniqId)
        {
            SetInstallInfo(new InstallationInfo(this));
            SetUniqId(uniqId);
        }
        public IInstallableItem InstallInfo
        {
            get { return installInfo; }
        }

        private void SetInstallInfo(IInstallableItem x)
        {
            installInfo = x;
        }

        public string ComputerUniqId
        {
            get { return uniqId; }
        }

        private void SetUniqId(string x)
        {
            uniqId = x;
        }
        
        /// <summary>
        /// Returns null when there is no current owner or the current owner carries no settings.
        /// </summary>
        private ComputerSettings GetCurrentSettings()
        {
            if (CurrentOwner == null || CurrentOwner.Data == null)
                return null;
            return CurrentOwner.Data; 
        }

        public string ComputerSource { get { return computerSource; } set { computerSource = value; } }

        public AgentState State
        {
            get
            {
                var result = new AgentState();
                result.UniqId = ComputerUniqId;
                // The name comes from the current owner's settings, else from the install
                // settings, else a placeholder. For example, with no owner and install name "WS7",
                // the name is "WS7".
                result.ComputerName = GetCurrentSettings() == null ?
                    ((InstallInfo.Settings == null) ? "{Account was no specified}" : InstallInfo.Settings.ComputerName) :
                    GetCurrentSettings().ComputerName;
                
                result.CurrentOwner = CurrentOwner != null ? CurrentOwner.OwnerName : null;

                result.LastConnectionTime = lastConnectionTime;
                result.LastConfigurationUpdateTime = lastConfigurationUpdateTime;
                result.LastSessionDownloadTime = lastSessionDownloadTime;

                result.InstallationState = InstallInfo.State;
                return result;
            }
        }

        /// <summary>
        /// Local time, not UTC; the same holds for the two methods below.
        /// </summary>
        public void RegisterConnection()
        {
            lastConnectionTime = DateTime.Now;
            RegisterChange();
        }

        public void RegisterConfigurationUpdate()
        {
            lastConfigurationUpdateTime = DateTime.Now;
            RegisterChange();
        }

        public void RegisterSessionDownload()
        {
            lastSessionDownloadTime = DateTime.Now;
            RegisterChange();
        }



        public DateTime NextInstallationManagementTask
        {
            get { return nextInstallationManagementTask; }
            set { nextInstallationManagementTask = value; }
        }


        private bool isFailed;
        public bool IsFailed { get { return isFailed; } set { isFailed = value; }}

        
        /// <summary>
        /// Each read of State builds a new snapshot, so this check builds two.
        /// </summary>
        public bool IsAboutToUninstall()
        {
            if (State != null)
                return State.IsAboutToUninstall();
            return false;

        }

        /// <summary>
        /// Multi-line banner for logs; State is read twice here, and each read assembles a new
        /// snapshot.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.AppendLine(String.Format("### Computer UniqId {0} ###", ComputerUniqId));
            result.AppendLine(CurrentOwner != null ? CurrentOwner.OwnerName : "No current owner");
            result.AppendLine(State != null ? State.ToString() : "No State");
            result.AppendLine(@"################################################");

            return result.ToString();
        }

    }
}
