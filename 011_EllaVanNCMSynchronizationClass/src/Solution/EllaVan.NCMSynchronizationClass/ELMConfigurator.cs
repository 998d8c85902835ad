using System;
using System.Collections.Generic;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib;

namespace EllaVan.ELMChangeReporterProvider
{
    /// <summary>
    /// The configuration of the event log manager provider for one managed object, as the console keeps it (XML in the
    /// provider reference): whether agents collect the logs, the daily merging time, and who gets the reports.
    /// </summary>
    public class ELMConfiguration
    {
        public bool UseAgents;
        public DateTime MergingTime = DateTime.MinValue;
        public List<MailAddress> MailAddresses = new List<MailAddress>();
    }

    /// <summary>Reads and writes the XML of an <see cref="ELMConfiguration"/>.</summary>
    public class ELMConfigurator
    {
        private ELMConfiguration configuration = new ELMConfiguration();

        public ELMConfiguration Configuration
        {
            get { return configuration; }
        }

        /// <summary>The configuration of a new managed object.</summary>
        public string DefaultConfiguration
        {
            get { return XmlUtility.Obj2XmlStr(new ELMConfiguration()); }
        }

        /// <summary>Reads a configuration; none (empty) leaves the default one.</summary>
        public void Load(string xml)
        {
            configuration = string.IsNullOrEmpty(xml) ? new ELMConfiguration() : XmlUtility.XmlStr2Obj<ELMConfiguration>(xml);
        }

        public string Save()
        {
            return XmlUtility.Obj2XmlStr(configuration);
        }
    }
}
