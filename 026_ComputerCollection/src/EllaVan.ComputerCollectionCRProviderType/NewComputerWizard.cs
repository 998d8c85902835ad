using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVanLib.WizardFramework;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.Properties;

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
    /// <summary>
    /// The wizard that adds objects to the scope of a Computer Collection: the platform (SelectTypeWizardPage), the
    /// platform's page, the summary. The objects it made are in SharedObjects once it finished.
    /// </summary>
    public class NewComputerWizard : WizardSheet
    {
        private bool importMode = false;
        private string importFile = null;
        private Platform platform;
        private SharedObjectSource source;
        private List<Platform> avaliblePlatforms;
        private List<DiscoverySharedObject> sharedObjects = new List<DiscoverySharedObject>();
        private List<DiscoverySharedObject> disallowedSharedObjects = new List<DiscoverySharedObject>();
        private List<ProviderReference> providerReferences = new List<ProviderReference>();

        public NewComputerWizard(List<Platform> avaliblePlatforms, List<DiscoverySharedObject> disallowedSharedObjects, List<ProviderReference> providerReferences)
        {
            this.avaliblePlatforms = avaliblePlatforms;
            this.disallowedSharedObjects = disallowedSharedObjects;
            this.providerReferences = providerReferences;
            Title = SR.NewTitle;
            Name = "NewComputerWizard";
            ClientSize = new Size(464, 501);
            AddPage(new SelectTypeWizardPage(this));
        }

        /// <summary>
        /// Whether the object may be added beside the objects already there; says so when it is one of them.
        /// </summary>
        public static bool IsAllowedToAdd(List<DiscoverySharedObject> disallowedSharedObjects, DiscoverySharedObject sharedObject)
        {
            if (disallowedSharedObjects == null || !disallowedSharedObjects.Contains(sharedObject))
                return true;
            MessageBox.Show(DiscoveryRes.STR_ERROR_CONTAINER_ALREADY_EXISTS, ResStrings.CH, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        public List<Platform> AvaliblePlatforms
        {
            get { return avaliblePlatforms; }
        }

        public bool ImportMode
        {
            get { return importMode; }
            set { importMode = value; }
        }

        public string ImportFile
        {
            get { return importFile; }
            set { importFile = value; }
        }

        public Platform Platform
        {
            get { return platform; }
            set { platform = value; }
        }

        public SharedObjectSource Source
        {
            get { return source; }
            set { source = value; }
        }

        public List<DiscoverySharedObject> SharedObjects
        {
            get { return sharedObjects; }
        }

        public List<ProviderReference> ProviderReferences
        {
            get { return providerReferences; }
        }

        public List<DiscoverySharedObject> DisallowedSharedObjects
        {
            get { return disallowedSharedObjects; }
        }
    }

    /// <summary>Orders the platforms of the wizard's list: the standard ones first, then by name.</summary>
    public class PlatformComparer : IComparer<Platform>
    {
        public int Compare(Platform x, Platform y)
        {
            if (x.IsSyslog != y.IsSyslog)
                return x.IsSyslog ? 1 : -1;
            return Platform.CompareByName(x, y);
        }
    }
}
