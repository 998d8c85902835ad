using System;
using System.Collections.Generic;
using System.DirectoryServices;
using ADCRLib.EllaVanRegistry;
using sessioninterfaces;
using Microsoft.Win32;

namespace ADCRLib.EllaVanRegistry
{
    public enum RegistryKeys
    {
        MaxThreadNumberForScripts,
        DomainDNS
    }

    /// <summary>
    /// The AD change reporter's settings in the registry: HKLM\Software\EllaVan\[product], a managed object's under
    /// its encoded name there.
    /// </summary>
    public static class RegistryMethods
    {
        public static string GetEncodedManagedObjectName(string managedObject)
        {
            return Shared_Methods.ConvertNormalToEncodedManObjName(managedObject);
        }

        /// <summary>A value of the product key, or of a managed object's key (and a subkey of it); empty when it is not there.</summary>
        public static string GetRegistryKey(string managedObject, string subKey, string valueName)
        {
            string keyName = @"Software\EllaVan\" + Shared_Methods.GetProviderProductCode(eSessionProvider.Active_Directory);
            if (!string.IsNullOrEmpty(managedObject))
                keyName += "\\" + GetEncodedManagedObjectName(managedObject);
            if (!string.IsNullOrEmpty(subKey))
                keyName += "\\" + subKey;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                object value = key == null ? null : key.GetValue(valueName);
                return value == null ? string.Empty : value.ToString();
            }
        }
    }
}

namespace ADCRLib.Configurations.DomainConfiguration
{
    /// <summary>The settings of the audited domains.</summary>
    public class DomainConfiguration
    {
        /// <summary>The DNS name of a domain: the DomainDNS value of its managed object's key, else the name itself.</summary>
        public string GetDomainDNS(string domain)
        {
            string dns = RegistryMethods.GetRegistryKey(domain, string.Empty, RegistryKeys.DomainDNS.ToString());
            return string.IsNullOrEmpty(dns) ? domain : dns;
        }
    }
}

namespace ADCRLib.Configurations.DomainConfiguration.MethodsProviders
{
    public static class DCHelper
    {
        private const string DomainControllersFilter = "(&(objectCategory=computer)(userAccountControl:1.2.840.113556.1.4.803:=8192))";

        /// <summary>The DNS names of the domain's controllers, as the domain's LDAP directory lists them.</summary>
        public static IEnumerable<string> GetDomainControllersSuperMethod(string domainDns)
        {
            List<string> controllers = new List<string>();
            using (DirectoryEntry domain = new DirectoryEntry("LDAP://" + domainDns))
            using (DirectorySearcher searcher = new DirectorySearcher(domain, DomainControllersFilter, new string[] { "dNSHostName", "cn" }))
            using (SearchResultCollection results = searcher.FindAll())
            {
                foreach (SearchResult result in results)
                {
                    ResultPropertyValueCollection name = result.Properties["dNSHostName"];
                    controllers.Add(name.Count != 0 ? (string)name[0] : (string)result.Properties["cn"][0]);
                }
            }
            return controllers;
        }
    }
}
