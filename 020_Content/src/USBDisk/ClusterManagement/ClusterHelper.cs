/*
 * Answers cluster questions about servers in the current domain: whether a name is a cluster or a
 * cluster virtual server, which clusters exist, and, through WMI queries against a cluster, which
 * cluster, nodes or active node go with a resource. The discovery method fixed at construction
 * decides where names come from: a network server enumeration (NetServerLister), directory group
 * membership (DirectoryLookup), or both. The boolean checks trace and swallow lookup failures, so
 * an unreachable source reads as 'not found'. All WMI reads go through GetPropertiesByClusterName,
 * and ParseWmiResult turns reference values into plain names.
 */
using System;
using System.Management;
using System.Collections.Generic;
using EllaVanLib;

namespace FSCRLib.ClusterManagement
{
    public class ClusterHelper
    {
        /// <summary>Different cluster discovery mechanisms</summary>
        public enum DiscoveryMethod
        {
            /// <summary>Use only RAP API calls</summary>
            RapApi,
            /// <summary>Use only LDAP requests for cluster discovery</summary>
            LdapRequest,
            /// <summary>Use both RAP API calls and LDAP requests</summary>
            RapAndLdap
        }


        /// <summary>
        /// The constructor, the only one, always replaces this initial value, so the mode is
        /// whatever the caller passed.
        /// </summary>
        private DiscoveryMethod m_DiscoveryMethod = DiscoveryMethod.RapAndLdap;
        /// <summary>
        /// One lister instance serves every RAP-based lookup made by this helper.
        /// </summary>
        private NetServerLister m_NetFunctions = new NetServerLister();

        public ClusterHelper(DiscoveryMethod dm)
        {
            this.m_DiscoveryMethod = dm;
        }

        #region --IsClusterVirtualServerResource--

        /// <summary>Checks if the specified server is cluster virtual server resource (cluster virtual name) by using specified cluster discovery mechanism</summary>
        public bool IsClusterVirtualServerResource(string serverName)
        {

            bool fRetVal = false;
            // An enum value outside the three members matches no case and leaves the result false.
            switch (m_DiscoveryMethod)
            {
                case DiscoveryMethod.RapApi:
                    fRetVal = IsClusterVirtualServerResourceRap(serverName);
                    break;
                case DiscoveryMethod.LdapRequest:
                    fRetVal = IsClusterVirtualServerResourceLdap(serverName);
                    break;
                case DiscoveryMethod.RapAndLdap:
                    // || short-circuits, so LDAP is queried only when the RAP enumeration finds no
                    // match.
                    fRetVal = IsClusterVirtualServerResourceRap(serverName) || IsClusterVirtualServerResourceLdap(serverName);
                    break;
            }
            return fRetVal;
        }

        /// <summary>Checks if the specified server is cluster virtual server resource (cluster virtual name) RAP API functionality</summary>
        bool IsClusterVirtualServerResourceRap(string serverName)
        {
            List<SERVER_INFO_101> sv101List = new List<SERVER_INFO_101>();

            // On failure the error is traced and the empty list is kept, so a failed enumeration
            // returns false just like a missing name.
            try
            {
                List<SERVER_INFO_101> sv101ListNew = m_NetFunctions.EnumerateServers(NetServerLister.ServerTypeFilter.SvTypeClusterVsNT);
                sv101List = sv101ListNew;
            }
            catch (Exception ex)
            {
                Tracer.TraceInfo(Tracer.Level.DefaultLevel, StringDecoder.DecodeString(1412858683) + ex.ToString());
            }

            foreach (SERVER_INFO_101 sv101 in sv101List)
            {
                // Names compare ordinally and case-insensitively, so 'node1' matches 'NODE1'.
                if (String.Equals(sv101.sv101_name, serverName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>Checks if the specified server is cluster virtual server resource (cluster virtual name) LDAP query functionality</summary>
        bool IsClusterVirtualServerResourceLdap(string serverName)
        {
            DirectoryLookup ldap = new DirectoryLookup();
            List<string> groupMembers = new List<string>();
            try
            {
                // Candidate names are the members of a directory group. Failures are traced and
                // treated as an empty group.
                List<string> groupMembersNew = ldap.GetGroupMemberNames(StringDecoder.DecodeString(1412858736));
                groupMembers = groupMembersNew;
            }
            catch (Exception ex)
            {
                Tracer.TraceInfo(Tracer.Level.DefaultLevel, StringDecoder.DecodeString(1412858707) + ex.ToString());
            }
            foreach (string clusterName in groupMembers)
            {
                if (String.Equals(clusterName, serverName, StringComparison.OrdinalIgnoreCase)) return true;
            }

            return false;
        }

        #endregion

        #region --IsClusterServer--

        /// <summary>Checks if the specified server is a cluster server by using specified cluster discovery mechanism</summary>
        public bool IsClusterServer(string serverName)
        {

            bool fRetVal = false;
            switch (m_DiscoveryMethod)
            {
                case DiscoveryMethod.RapApi:
                    fRetVal = IsClusterServerRap(serverName);
                    break;
                case DiscoveryMethod.LdapRequest:
                    fRetVal = IsClusterServerLdap(serverName);
                    break;
                case DiscoveryMethod.RapAndLdap:
                    // Same order as in IsClusterVirtualServerResource: LDAP runs only when RAP
                    // finds nothing.
                    fRetVal = IsClusterServerRap(serverName) || IsClusterServerLdap(serverName);
                    break;
            }
            return fRetVal;
        }

        /// <summary>Checks if the specified server is cluster - RAP API functionality</summary>
        bool IsClusterServerRap(string serverName)
        {
            List<SERVER_INFO_101> sv101List = new List<SERVER_INFO_101>();

            try
            {
                // Filters on the cluster server type instead of the cluster virtual server type;
                // otherwise this works like IsClusterVirtualServerResourceRap.
                sv101List = m_NetFunctions.EnumerateServers(NetServerLister.ServerTypeFilter.SvTypeClusterNT);
            }
            catch (Exception ex)
            {
                Tracer.TraceInfo(Tracer.Level.DefaultLevel, StringDecoder.DecodeString(1412858601) + ex.ToString());
            }

            foreach (SERVER_INFO_101 sv101 in sv101List)
            {
                if (String.Equals(sv101.sv101_name, serverName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>Checks if the specified server is cluster - LDAP query functionality</summary>
        bool IsClusterServerLdap(string serverName)
        {
            DirectoryLookup ldap = new DirectoryLookup();
            List<string> groupMembers = new List<string>();
            try
            {
                // GetClustersInDomainLdapQuery reads this same group, so the check and the domain
                // listing answer from one membership list.
                List<string> groupMembersNew = ldap.GetGroupMemberNames(StringDecoder.DecodeString(1412858577));
                groupMembers = groupMembersNew;
            }
            catch (Exception ex)
            {
                Tracer.TraceInfo(Tracer.Level.DefaultLevel, StringDecoder.DecodeString(1412858425) + ex.ToString());
            }
            foreach (string clusterName in groupMembers)
            {
                if (String.Equals(clusterName, serverName, StringComparison.OrdinalIgnoreCase)) return true;
            }

            return false;
        }

        #endregion

        #region --GetClustersInDomain--

        /// <summary>Finds clusters in current domain - depending on selected discovering mechanism</summary>
        public List<string> GetClustersInDomain()
        {
            List<string> clusterList = new List<string>();
            // With a single method, exceptions from that source reach the caller. Only the
            // combined mode catches them per source, so one failing source still leaves the
            // other's names.
            switch (m_DiscoveryMethod)
            {
                case DiscoveryMethod.RapApi:
                    clusterList = GetClustersInDomainRap();
                    break;
                case DiscoveryMethod.LdapRequest:
                    clusterList = GetClustersInDomainLdapQuery();
                    break;
                case DiscoveryMethod.RapAndLdap:
                    try
                    {
                        clusterList.AddRange(GetClustersInDomainRap());
                    }
                    catch (Exception ex)
                    {
                        Tracer.TraceFormatInfo(StringDecoder.DecodeString(1412858494), ex);
                    }
                    try
                    {
                        clusterList.AddRange(GetClustersInDomainLdapQuery());
                    }
                    catch (Exception ex)
                    {
                        Tracer.TraceFormatInfo(StringDecoder.DecodeString(1412858277), ex);
                    }
                    break;
            }

            // joining lists and removing duplicates
            Dictionary<string, int> uniqueStorage = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // Deduplicates case-insensitively. Assigning through the indexer to an existing key
            // changes only the value, so the first spelling seen is kept. Example: RAP 'CL1'
            // followed by LDAP 'cl1' and 'CL2' gives 'CL1' and 'CL2'.
            foreach (string s in clusterList)
            {
                uniqueStorage[s] = 1;
            }
            return new List<string>(uniqueStorage.Keys);
        }

        /// <summary>Finds clusters in current domain with RAP APIs</summary>
        List<string> GetClustersInDomainRap()
        {
            // Uses the same cluster type filter as IsClusterServerRap but returns the names
            // directly; exceptions are not caught here.
            return m_NetFunctions.GetServerNames(NetServerLister.ServerTypeFilter.SvTypeClusterNT);
        }

        /// <summary>Finds clusters in current domain with LDAP query</summary>
        List<string> GetClustersInDomainLdapQuery()
        {
            DirectoryLookup ldap = new DirectoryLookup();
            return ldap.GetGroupMemberNames(StringDecoder.DecodeString(1412858577));
        }

        #endregion

        #region --GetClusterNameByResource--

        /// <summary>Returns name of cluster the specified resource belongs to</summary>
        public string GetClusterNameByResource(string resourceName)
        {
            // search resource in all clusters
            foreach (string clusterName in this.GetClustersInDomain())
            {
                // Each call rediscovers the domain's clusters and runs up to three WMI queries per
                // cluster, stopping at the first cluster that matches. Any failure during a query,
                // including a cast or parse error while matching, is traced and the next query is
                // tried.
                Tracer.TraceFormatInfo(StringDecoder.DecodeString(1412858345), clusterName);

                List<ManagementObject> resourcesList = new List<ManagementObject>();

                #region --Get resources list - try 3 types of the resource--

                // The first two queries match the object's own name property. The third matches a
                // reference property parsed by FindObjectByGroupName.
                try
                {
                    resourcesList = GetPropertiesByClusterName(clusterName, StringDecoder.DecodeString(1412858333));

                    if (this.FindObjectByName(resourcesList, resourceName) != null) return clusterName;
                }
                catch (Exception ex)
                {
                    Tracer.TraceFormatInfo(StringDecoder.DecodeString(1412858146),
                        resourceName, clusterName, ex);
                }

                try
                {
                    resourcesList = GetPropertiesByClusterName(clusterName, StringDecoder.DecodeString(1412858213));

                    if (this.FindObjectByName(resourcesList, resourceName) != null) return clusterName;
                }
                catch (Exception ex)
                {
                    Tracer.TraceFormatInfo(StringDecoder.DecodeString(1412858183),
                        resourceName, clusterName, ex);
                }

                try
                {
                    resourcesList = GetPropertiesByClusterName(clusterName, StringDecoder.DecodeString(1412857987));
                    if (this.FindObjectByGroupName(resourcesList, resourceName) != null) return clusterName;
                }
                catch (Exception ex)
                {
                    Tracer.TraceFormatInfo(StringDecoder.DecodeString(1412858107),
                        resourceName, clusterName, ex);
                }

                #endregion

                // Reached only after all three queries miss: a resource name that equals the
                // cluster's own name is returned as is. If no cluster matches, null is returned.
                if (string.Equals(clusterName, resourceName, StringComparison.OrdinalIgnoreCase))
                {
                    Tracer.TraceFormatInfo(StringDecoder.DecodeString(1412857869));
                    return resourceName;
                }
            }
            return null;
        }

        /// <summary>Finds the resource with the specified name in the list</summary>
        public ManagementObject FindObjectByName(List<ManagementObject> resourcesList, string resourceName)
        {
            foreach (ManagementObject resource in resourcesList)
            {
                Tracer.TraceFormatInfo(Tracer.Level.Verbose, StringDecoder.DecodeString(1412857967), resource);
                // The property value is cast to string, so a non-string value throws
                // InvalidCastException, and a null value never equals a non-null name. The first
                // match is returned.
                if (string.Equals((string)resource.GetPropertyValue(StringDecoder.DecodeString(1412861716)), resourceName, StringComparison.OrdinalIgnoreCase))
                    return resource;
            }

            return null;
        }

        /// <summary>Finds the resource whose group corresponds to the specified name</summary>
        public ManagementObject FindObjectByGroupName(List<ManagementObject> resourcesList, string resourceName)
        {
            foreach (ManagementObject resource in resourcesList)
            {
                Tracer.TraceFormatInfo(Tracer.Level.Verbose, StringDecoder.DecodeString(1412857967), resource);
                // ParseWmiResult throws on a null value or on one without '=', so a single
                // malformed object ends the search with an exception instead of being skipped.
                string groupName = ParseWmiResult((string)resource[StringDecoder.DecodeString(1412857934)]);
                if (string.Equals(groupName, resourceName, StringComparison.OrdinalIgnoreCase))
                    return resource;
            }
            return null;
        }

        #endregion

        #region --GetNodesByResource--

        /// <summary>
        /// Collects, from each object whose parsed reference matches the resource, the second
        /// parsed reference. Duplicates are kept, and an empty list means no match. WMI errors
        /// propagate to the caller.
        /// </summary>
        public List<string> GetNodesByResource(string clusterName, string resourceName)
        {
            List<string> possibleOwners = new List<string>();

            // possible owners for the specified resource
            List<ManagementObject> allResources = GetPropertiesByClusterName(clusterName, StringDecoder.DecodeString(1412857947));
            foreach (ManagementObject resource in allResources)
            {
                string resName = ParseWmiResult((string)resource[StringDecoder.DecodeString(1412857934)]);
                if (string.Equals(resName, resourceName, StringComparison.OrdinalIgnoreCase))
                    possibleOwners.Add(ParseWmiResult((string)resource[StringDecoder.DecodeString(1412865971)]));
            }
            return possibleOwners;
        }

        #endregion

        #region --GetActiveNodeByResource--

        /// <summary>Returns name of the active node which hosts the specified cluster resource</summary>
        public string GetActiveNodeByResource(string clusterName, string resourceName)
        {
            List<ManagementObject> allResources = GetPropertiesByClusterName(clusterName, StringDecoder.DecodeString(1412865951));
            foreach (ManagementObject resource in allResources)
            {
                // Reads the two reference properties in the roles opposite to GetNodesByResource:
                // the resource is matched against the property that method adds as an owner, and
                // the other property is returned. The first match wins; null is returned when none
                // matches.
                string resName = ParseWmiResult((string)resource[StringDecoder.DecodeString(1412865971)]);
                if (string.Equals(resName, resourceName, StringComparison.OrdinalIgnoreCase))
                {
                    string readOwner = ParseWmiResult((string)resource[StringDecoder.DecodeString(1412857934)]);
                    return readOwner;
                }
            }
            return null;
        }

        #endregion

        #region --GetPropertiesByClusterName & ParseWmiResult--

        /// <summary>Returns list of management objects queried from the specified cluster</summary>
        public List<ManagementObject> GetPropertiesByClusterName(string clusterName, string resourceName)
        {
            List<ManagementObject> resultsByName = new List<ManagementObject>();

            ConnectionOptions options = new ConnectionOptions();
            // PacketPrivacy asks for encrypted, integrity-checked traffic to the remote WMI
            // service.
            options.Authentication = AuthenticationLevel.PacketPrivacy;
            // The cluster name fills the scope path, and the second argument is placed into the
            // query text.
            ManagementScope scope = new ManagementScope(string.Format(StringDecoder.DecodeString(1412866040), clusterName), options);
            ObjectQuery query = new ObjectQuery(string.Format(StringDecoder.DecodeString(1412866015), resourceName));
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
            ManagementObjectCollection resourceList = searcher.Get();

            // Results are copied into a plain list. Connection and query errors are not caught
            // here and reach the caller.
            foreach (ManagementObject resource in resourceList)
            {
                resultsByName.Add(resource);
            }

            return resultsByName;
        }

        /// <summary>Internal WMI Result parcing function - grabs only the part of the name enclosed in double quotes, removing spaces</summary>
        string ParseWmiResult(string clusterPath)
        {
            // Keeps the text after the first '=', up to any second '=', and trims spaces and
            // double quotes: 'X.Name = "NODE1"' gives 'NODE1'. A value with no '=' throws
            // IndexOutOfRangeException, and null throws NullReferenceException.
            return clusterPath.Split('=')[1].Trim(' ', '\"');
        }

        #endregion

    }
}
