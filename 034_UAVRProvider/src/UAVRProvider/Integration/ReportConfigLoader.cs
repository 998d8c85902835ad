/*
 * Collects one ReportingSetting for each provider reference found anywhere in the configurator's
 * folder tree and offers lookups over that flat list. The list is filled lazily: the first read of
 * Settings calls Refresh, which walks the configuration root recursively. Later reads reuse the
 * list until Refresh is called again. Each ReportingSetting takes its values from a
 * ProviderReference at load time, so later reassignments of those properties show only after a
 * refresh.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;

namespace EllaVan.UAVRProvider.Integration
{
	public class ReportConfigLoader
	{
	    readonly ChangeReporterConfigurator.ChangeReporterConfigurator _configurator;
	    /// <summary>
	    /// Null until the first Refresh. After that, Refresh clears and refills this same instance,
	    /// so a list reference a caller already holds sees the reload.
	    /// </summary>
	    List<ReportingSetting> _resultList;

        public ReportConfigLoader(ChangeReporterConfigurator.ChangeReporterConfigurator configuration)
        {
            _configurator = configuration;
        }

	    public void Refresh()
        {
            if (_resultList == null)
                _resultList = new List<ReportingSetting>();
            else
                _resultList.Clear();

            GetReportingSettingsFromFolder(_configurator.Configuration.ConfigurationRoot);
        }

	    /// <summary>
	    /// Returns the first setting whose names both match, compared ordinally, or null if none
	    /// match. Going through Settings loads the list on first use.
	    /// </summary>
	    public ReportingSetting Find(string mo, string providerName)
	    {
	        return Settings.Find(
	            a => (a.moName == mo && 
	                a.providerName == providerName)
	        );
	    }

		public ImageList GetProviderImageList()
        {
            var result = new ImageList();
            
            // Grouping by display name keeps one icon for each name, taken from the first setting
            // in list order, so ToDictionary never meets a duplicate key. For example, two
            // providers both shown as "A" give a single image keyed "A".
            var dictionary = Settings
                .GroupBy(a => a.providerDisplayName)
                .ToDictionary(a1 => a1.Key, a1 => a1.First().providerIcon);

            foreach (var kvp in dictionary)
                result.Images.Add(kvp.Key, kvp.Value);

            return result;
        }

        /// <summary>
        /// List of reporting settings loaded
        /// </summary>
	    public List<ReportingSetting> Settings 
        { 
            get
            {
                if (_resultList == null)
                    Refresh();

                return _resultList;
            }
        }

        #region Private methods

	    /// <summary>
	    /// Depth first: a folder's own objects are added before those of its subfolders, and this
	    /// order decides which entry Find and the icon grouping pick first.
	    /// </summary>
	    void GetReportingSettingsFromFolder(Folder folder)
        {
            foreach (ManagedObject mo in folder.ManagedObjects)
            {
                ParseManagedObject(mo);
            }
            foreach (var innerFolder in folder.Folders)
            {
                GetReportingSettingsFromFolder(innerFolder);
            }
        }

        void ParseManagedObject(ManagedObject mo)
        {
            _resultList.AddRange(mo.ProviderReferences.Select(a => new ReportingSetting(a)));
        }

	    #endregion
	}

	/// <summary>
	/// Immutable snapshot of one provider reference, flattened for lookup and display.
	/// </summary>
	public class ReportingSetting
    {        
        public readonly SQLReportingSettings sqlSettings;
        public readonly Icon providerIcon;
        public readonly string providerName;
        public readonly string providerDisplayName;
        public readonly string moName;
        public readonly string moDisplayName;
        public readonly int dbProductCode;

        public ReportingSetting(ProviderReference pr)
        {
            this.sqlSettings = pr.SQLReportingSettings;
            this.providerIcon = pr.ProviderIcon;
            this.providerDisplayName = pr.ProviderDisplayName;
            this.providerName = pr.ProviderName;
            this.moName = pr.ManagedObjectName;
            this.moDisplayName = pr.ManagedObjectDisplayName;
            // The provider object must implement sessioninterfaces.IChangeReporterProviderLicInfo;
            // otherwise the cast throws InvalidCastException, which ends the whole Refresh.
            this.dbProductCode = ((sessioninterfaces.IChangeReporterProviderLicInfo)pr.ProviderInterfaces.Provider).DB_productCode;
        }

        /// <summary>
        /// False when the reference carried no SQL settings, so callers can test it without a null
        /// check.
        /// </summary>
        public bool ReportingEnabled { get { return sqlSettings != null && sqlSettings.SQLReportingEnabled; } }
	}
}
