/*
 * Holds the root folder of the configuration tree, which takes its display name from a localized
 * resource, and the repository storage settings. The settings are plain properties with defaults
 * and no range checks.
 */
using EllaVan.ChangeReporterConfigurator.Resources;

namespace EllaVan.ChangeReporterConfigurator
{
    public class RootFolder : Folder
    {
        public RootFolder()
            : base()
        {
            // Set after the base constructor runs, so the resource name replaces any name the base
            // class assigned.
            this.Name = ConfiguratorResource.RootNode;
        }
    }

    public class RepositorySettings
    {
        private string _StoreDataPath = string.Empty;
        /// <summary>
        /// Defaults: long-term archiving is enabled with period 24, and session retention is 60;
        /// the setters store any int unchanged.
        /// </summary>
        private bool _LongTermArchivingPeriodEnabled = true;
        private int _LongTermArchivingPeriod = 24;
        private int _SessionRetension = 60;
        public RepositorySettings()
        {
        }


        public string StoreDataPath
        {
            get { return _StoreDataPath; }
            set { _StoreDataPath = value; }
        }


        public bool LongTermArchivingPeriodEnabled
        {
            get { return _LongTermArchivingPeriodEnabled; }
            set { _LongTermArchivingPeriodEnabled = value; }
        }

        public int LongTermArchivingPeriod
        {
            get
            {
                return _LongTermArchivingPeriod;
            }
            set
            {
                _LongTermArchivingPeriod = value;
            }
        }

        public int SessionRetension
        {
            get
            {
                return _SessionRetension;
            }
            set
            {
                _SessionRetension = value;
            }
        }
    }
}
