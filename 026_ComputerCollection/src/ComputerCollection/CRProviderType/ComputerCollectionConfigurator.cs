using System.Collections.Generic;
using EllaVanLib;
using sessioninterfaces.ComputerCollectionTypes;

namespace EllaVan.ComputerCollectionCRProviderType
{
    /// <summary>
    /// The scope of a Computer Collection managed object, as kept in its shared provider configuration (and in each
    /// provider reference's override): the discovery objects, and the legacy shared objects of older versions.
    /// </summary>
    public class ComputerCollectionConfiguration
    {
        public const string strTypeShare = "File Share";
        public const string strTypeClusterVirtualServer = "Cluster Virtual Server";

        public List<DiscoverySharedObject> DiscoverySharedObjects = new List<DiscoverySharedObject>();
        public List<SharedObject> SharedObjects = new List<SharedObject>();
    }

    /// <summary>Reads and writes the XML of a <see cref="ComputerCollectionConfiguration"/>.</summary>
    public class ComputerCollectionConfigurator
    {
        private ComputerCollectionConfiguration configuration = new ComputerCollectionConfiguration();

        public ComputerCollectionConfiguration Configuration
        {
            get { return configuration; }
        }

        /// <summary>The configuration of a new managed object: an empty scope.</summary>
        public string DefaultConfiguration
        {
            get { return XmlUtility.Obj2XmlStr(new ComputerCollectionConfiguration()); }
        }

        /// <summary>Reads a configuration; none (empty) gives the empty scope.</summary>
        public void Load(string xml)
        {
            configuration = string.IsNullOrEmpty(xml) ? new ComputerCollectionConfiguration() : XmlUtility.XmlStr2Obj<ComputerCollectionConfiguration>(xml);
        }

        public string Save()
        {
            return XmlUtility.Obj2XmlStr(configuration);
        }
    }
}
