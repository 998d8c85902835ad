/*
 * Models what share analysis learns about servers: a Node pairs per-server data with share data.
 * LocalPath identifies a path on one server, and its equality ignores case and a trailing slash,
 * so equal paths hash alike and can serve as keys. PathLink maps one local path to the local paths
 * it can lead to, and DereferencePath rewrites any path nested under it onto each possible target.
 */
using System;
using System.Collections.Generic;

namespace FSCRLib.ShareAnalysis
{
    /// <summary>
    /// Disk is 0, so a Disk value is found by equality, not by testing a bit.
    /// </summary>
    [Flags]
    public enum ShareType : uint
    {
        Disk = 0,
        Printer = 1
    }

    /// <summary>
    /// A server met while the task's paths are analysed: what is known of the server and of its shares.
    /// </summary>
    public class Node
    {
        ServerData serverData = new ServerData();
        public ServerData ServerData
        {
            get { return serverData; }
            set { serverData = value; }
        }

        ShareData shareData = new ShareData();
        public ShareData ShareData
        {
            get { return shareData; }
            set { shareData = value; }
        }
    }

    public class ServerData
    {
        string serverName;
        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        /// <summary>
        /// Starts empty; the setter replaces the whole list, so callers may fill it in place or
        /// swap it.
        /// </summary>
        List<PathLink> pathLinks = new List<PathLink>();
        public List<PathLink> PathLinks
        {
            get { return pathLinks; }
            set { pathLinks = value; }
        }

        FSCRLib.VolumeManagement.VolumesMap volumesMap;
        public FSCRLib.VolumeManagement.VolumesMap VolumesMap
        {
            get { return volumesMap; }
            set { volumesMap = value; }
        }
    }

    public class ShareData
    {
        List<ShareInfo> info = new List<ShareInfo>();
        public List<ShareInfo> Info
        {
            get { return info; }
            set { info = value; }
        }

        List<ShareLink> shareLinks = new List<ShareLink>();
        public List<ShareLink> ShareLinks
        {
            get { return shareLinks; }
            set { shareLinks = value; }
        }
    }

    /// <summary>
    /// A path on a server's own disks.
    /// </summary>
    public class LocalPath
    {
        string serverName;
        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        string pathOnServer;
        public string PathOnServer
        {
            get { return pathOnServer; }
            set { pathOnServer = value; }
        }

        /// <summary>
        /// Server names and paths are compared case-insensitively after RemoveTrailingSlash, so S1
        /// with C:\Data\ equals s1 with c:\data.
        /// </summary>
        public override bool Equals(object obj)
        {
            LocalPath other = obj as LocalPath;
            if (other == null)
                return false;
            return String.Equals(other.ServerName, ServerName, StringComparison.OrdinalIgnoreCase) &&
                String.Equals(Funcs.RemoveTrailingSlash(other.PathOnServer), Funcs.RemoveTrailingSlash(PathOnServer), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Hashes the same normalised forms that Equals compares, with null mapped to an empty
        /// string, so equal objects hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(ServerName ?? String.Empty) ^
                StringComparer.OrdinalIgnoreCase.GetHashCode(Funcs.RemoveTrailingSlash(PathOnServer) ?? String.Empty);
        }
    }

    /// <summary>
    /// A local path that leads to other local paths (a clustered disk owned by one of several nodes), as ShareLink does for shares.
    /// </summary>
    public class PathLink
    {
        LocalPath path = new LocalPath();
        public LocalPath LocalPath
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// When null, DereferencePath uses every possible target even if only the current one is
        /// asked for.
        /// </summary>
        LocalPath target;
        public LocalPath CurrentTarget
        {
            get { return target; }
            set { target = value; }
        }

        List<LocalPath> possibleTargets = new List<LocalPath>();
        public List<LocalPath> PossibleTargets
        {
            get { return possibleTargets; }
            set { possibleTargets = value; }
        }

        /// <summary>
        /// Returns one rewritten path per chosen target; the list is empty when link is on another
        /// server, fails the nesting check, or there are no possible targets.
        /// </summary>
        public List<LocalPath> DereferencePath(LocalPath link, bool onlyCurrentTarget)
        {
            List<LocalPath> results = new List<LocalPath>();
            ShareHelper helper = new ShareHelper();
            if (!String.Equals(link.ServerName, LocalPath.ServerName, StringComparison.OrdinalIgnoreCase) ||
                !helper.CheckDereferencedPathNesting(LocalPath.PathOnServer, link.PathOnServer, false))
                return results;
            foreach (LocalPath posTarget in PossibleTargets)
            {
                // With onlyCurrentTarget set and a current target known, only the possible target
                // equal to it is used.
                if (onlyCurrentTarget && CurrentTarget != null && !posTarget.Equals(CurrentTarget))
                    continue;
                LocalPath result = new LocalPath();
                result.ServerName = posTarget.ServerName;
                // This link's own path is swapped for the target's path inside link's path, and
                // the server is taken from the target.
                result.PathOnServer = Funcs.ReplaceCI(Funcs.RemoveTrailingSlash(link.PathOnServer), Funcs.RemoveTrailingSlash(LocalPath.PathOnServer), Funcs.RemoveTrailingSlash(posTarget.PathOnServer), 1);
                results.Add(result);
            }
            return results;
        }
    }
}
