using System;
using System.Collections.Generic;
using System.DirectoryServices;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// A source that discovers the computers of an Active Directory scope.
    /// </summary>
    [Serializable]
    public abstract class ADSource : SharedObjectSource
    {
        public abstract List<string> GetComputers();

        /// <summary>DNS host names (or names) of the computer objects under the LDAP path.</summary>
        protected static List<string> FindComputers(string ldapPath)
        {
            List<string> computers = new List<string>();
            using (DirectoryEntry root = new DirectoryEntry(ldapPath))
            using (DirectorySearcher searcher = new DirectorySearcher(root, "(objectCategory=computer)", new[] { "dNSHostName", "name" }))
            {
                searcher.PageSize = 1000;
                foreach (SearchResult result in searcher.FindAll())
                {
                    string property = result.Properties.Contains("dNSHostName") ? "dNSHostName" : "name";
                    computers.Add(result.Properties[property][0].ToString());
                }
            }
            return computers;
        }

        protected static string LdapPath(string distinguishedName)
        {
            return distinguishedName.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase) ? distinguishedName : "LDAP://" + distinguishedName;
        }
    }

    /// <summary>
    /// The computers of an AD container (distinguished name).
    /// </summary>
    [Serializable]
    public class ADContainerSource : ADSource
    {
        private string container = String.Empty;
        private string canonicalName = String.Empty;

        public ADContainerSource()
        {
        }

        public ADContainerSource(string container, string canonicalName)
        {
            this.container = container;
            this.canonicalName = canonicalName;
        }

        public string Container
        {
            get { return container; }
            set { container = value; }
        }

        /// <summary>The container as shown to the user, e.g. corp.local/Servers.</summary>
        public string CanonicalName
        {
            get { return canonicalName; }
            set { canonicalName = value; }
        }

        public override List<string> GetComputers()
        {
            return FindComputers(LdapPath(container));
        }

        public override bool Validate(out string str)
        {
            bool valid = !String.IsNullOrEmpty(container);
            str = valid ? String.Empty : "AD container is not defined";
            return valid;
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }

        public override string SourceTypeName
        {
            get { return "AD Container"; }
        }

        public override bool Equals(object other)
        {
            if (other != null && other.GetType() == this.GetType())
                return String.Equals(container, ((ADContainerSource)other).Container, StringComparison.OrdinalIgnoreCase);
            return false;
        }

        public override int GetHashCode()
        {
            return container == null ? 0 : container.ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return String.IsNullOrEmpty(canonicalName) ? container : canonicalName;
        }
    }

    /// <summary>
    /// The computers of an organizational unit (distinguished name).
    /// </summary>
    [Serializable]
    public class OUSource : ADContainerSource
    {
        public override string SourceTypeName
        {
            get { return "OU"; }
        }
    }

    /// <summary>
    /// The computers of an AD domain (DNS name).
    /// </summary>
    [Serializable]
    public class ADDomainSource : ADSource
    {
        private string domain = String.Empty;

        public string Domain
        {
            get { return domain; }
            set { domain = value; }
        }

        public override List<string> GetComputers()
        {
            return FindComputers(LdapPath(domain));
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }

        public override string SourceTypeName
        {
            get { return "AD Domain"; }
        }

        public override string ToString()
        {
            return domain;
        }
    }

    /// <summary>
    /// The servers of an AD site.
    /// </summary>
    [Serializable]
    public class ADSiteSource : ADSource
    {
        private string site = String.Empty;

        public string Site
        {
            get { return site; }
            set { site = value; }
        }

        public override List<string> GetComputers()
        {
            List<string> servers = new List<string>();
            using (DirectoryEntry rootDse = new DirectoryEntry("LDAP://RootDSE"))
            {
                string configuration = rootDse.Properties["configurationNamingContext"].Value.ToString();
                using (DirectoryEntry root = new DirectoryEntry(LdapPath(String.Format("CN=Servers,CN={0},CN=Sites,{1}", site, configuration))))
                using (DirectorySearcher searcher = new DirectorySearcher(root, "(objectClass=server)", new[] { "dNSHostName", "name" }))
                {
                    foreach (SearchResult result in searcher.FindAll())
                    {
                        string property = result.Properties.Contains("dNSHostName") ? "dNSHostName" : "name";
                        servers.Add(result.Properties[property][0].ToString());
                    }
                }
            }
            return servers;
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }

        public override string SourceTypeName
        {
            get { return "AD Site"; }
        }

        public override string ToString()
        {
            return site;
        }
    }
}
