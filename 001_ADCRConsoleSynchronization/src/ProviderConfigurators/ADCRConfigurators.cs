using System;
using System.Collections.Generic;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib;

namespace EllaVan.ADChangeReporterProvider
{
    /// <summary>
    /// The configuration of the Active Directory provider for one domain, as the console keeps it (XML in the provider
    /// reference): who gets the reports, whether the agents collect, and when the daily report goes out.
    /// </summary>
    public class ADCRConfiguration
    {
        public List<MailAddress> MailAddresses = new List<MailAddress>();
        public bool UseAgents;
        public DateTime ReportingTime = DateTime.Today.AddHours(3);
    }

    public class ADCRConfigurator : XmlConfigurator<ADCRConfiguration>
    {
    }

    /// <summary>Reads and writes the XML of a provider's configuration; none (empty) is the default one.</summary>
    public class XmlConfigurator<T> where T : new()
    {
        private T configuration = new T();

        public T Configuration
        {
            get { return configuration; }
        }

        /// <summary>The configuration of a new managed object.</summary>
        public string DefaultConfiguration
        {
            get { return XmlUtility.Obj2XmlStr(new T()); }
        }

        public void Load(string xml)
        {
            configuration = string.IsNullOrEmpty(xml) ? new T() : XmlUtility.XmlStr2Obj<T>(xml);
        }

        public string Save()
        {
            return XmlUtility.Obj2XmlStr(configuration);
        }
    }
}

namespace EllaVan.GPChangeReporterProvider
{
    /// <summary>The configuration of the Group Policy provider for one domain: whether it collects, how, and who gets its reports.</summary>
    public class GPCRConfiguration
    {
        public List<MailAddress> MailAddresses = new List<MailAddress>();
        public bool UseAgents;
        public bool EnableProvider = true;
    }

    public class GPCRConfigurator : EllaVan.ADChangeReporterProvider.XmlConfigurator<GPCRConfiguration>
    {
    }
}

namespace EllaVan.ExchangeChangeReporterProvider
{
    /// <summary>The configuration of the Exchange provider for one domain: whether it collects, how, and who gets its reports.</summary>
    public class EXCRConfiguration
    {
        public List<MailAddress> MailAddresses = new List<MailAddress>();
        public bool UseAgents;
        public bool EnableProvider;
    }

    public class EXCRConfigurator : EllaVan.ADChangeReporterProvider.XmlConfigurator<EXCRConfiguration>
    {
    }
}
