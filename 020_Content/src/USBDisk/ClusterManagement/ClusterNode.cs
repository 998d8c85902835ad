using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FSCRLib.ShareAnalysis;

namespace FSCRLib.ClusterManagement
{
    /// <summary>
    /// SERVER_INFO_101 of netapi32 NetServerEnum.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SERVER_INFO_101
    {
        public int sv101_platform_id;
        public string sv101_name;
        public int sv101_version_major;
        public int sv101_version_minor;
        public int sv101_type;
        public string sv101_comment;
    }

    /// <summary>
    /// A cluster's virtual server: its shares live on the node that owns the resource now, or on any possible owner.
    /// </summary>
    public class ClusterNode : Node
    {
        string clusterName;
        List<string> resources = new List<string>();
        ClusterHelper helper = new ClusterHelper(ClusterHelper.DiscoveryMethod.RapAndLdap);

        public static ClusterNode BuildNode(string virtualServerName)
        {
            ClusterNode node = new ClusterNode();
            node.ServerData.ServerName = virtualServerName;
            node.clusterName = node.helper.GetClusterNameByResource(virtualServerName);
            if (node.clusterName == null)
                throw new ArgumentException("No cluster holds the resource " + virtualServerName);
            node.resources.Add(virtualServerName);
            return node;
        }

        /// <summary>Windows 2003 (version 5.x) clusters name each file share as a resource of its own.</summary>
        public bool IsW2k3()
        {
            foreach (SERVER_INFO_101 sv101 in new NetServerLister().EnumerateServers(NetServerLister.ServerTypeFilter.SvTypeClusterNT))
            {
                if (String.Equals(sv101.sv101_name, clusterName, StringComparison.OrdinalIgnoreCase))
                    return sv101.sv101_version_major == 5;
            }
            return false;
        }

        public void AddResource(string resourceName)
        {
            if (!resources.Contains(resourceName))
                resources.Add(resourceName);
        }

        public PathLink FillPathLinkByLocalPath(string shareName, string localPath)
        {
            PathLink link = new PathLink();
            link.LocalPath.ServerName = ServerData.ServerName;
            link.LocalPath.PathOnServer = localPath;
            string active = null;
            foreach (string resource in resources)
            {
                foreach (string owner in helper.GetNodesByResource(clusterName, resource))
                {
                    LocalPath target = new LocalPath();
                    target.ServerName = owner;
                    target.PathOnServer = localPath;
                    if (!link.PossibleTargets.Contains(target))
                        link.PossibleTargets.Add(target);
                }
                if (active == null)
                    active = helper.GetActiveNodeByResource(clusterName, resource);
            }
            if (active != null)
            {
                link.CurrentTarget = new LocalPath();
                link.CurrentTarget.ServerName = active;
                link.CurrentTarget.PathOnServer = localPath;
            }
            return link;
        }
    }
}
