using System.Collections.Generic;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib;

namespace EllaVan.VMI3ChangeReporterProvider
{
    /// <summary>
    /// The configuration of the VMware change reporter provider for one managed object, as the console keeps it (XML in
    /// the provider reference): who gets the reports, and the vCenter/ESX server with its account.
    /// </summary>
    public class VMICRConfiguration
    {
        public List<MailAddress> MailAddresses = new List<MailAddress>();
        public string VM_UserName = string.Empty;
        public string VM_UserPass = string.Empty;
        public string VM_URL = string.Empty;
    }

    /// <summary>Reads and writes the XML of a <see cref="VMICRConfiguration"/>.</summary>
    public class VMICRConfigurator
    {
        private VMICRConfiguration configuration = new VMICRConfiguration();

        public VMICRConfiguration Configuration
        {
            get { return configuration; }
        }

        /// <summary>The configuration of a new managed object.</summary>
        public string DefaultConfiguration
        {
            get { return XmlUtility.Obj2XmlStr(new VMICRConfiguration()); }
        }

        /// <summary>Reads a configuration; none (empty) leaves the default one.</summary>
        public void Load(string xml)
        {
            configuration = string.IsNullOrEmpty(xml) ? new VMICRConfiguration() : XmlUtility.XmlStr2Obj<VMICRConfiguration>(xml);
        }

        public string Save()
        {
            return XmlUtility.Obj2XmlStr(configuration);
        }
    }
}

/// <summary>The names under which the console knows the VMware change reporter provider.</summary>
internal static class ReportCenter2
{
    public const string VMI3ChangeReporterNameOld = "Change Reporter for VI3";
}
