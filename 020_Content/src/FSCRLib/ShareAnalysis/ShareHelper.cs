/*
 * Turns user-typed UNC paths into SharePath objects and builds a list of Node objects, one per
 * server, holding each server's shares, DFS links and cluster path links. That node list is the
 * shared state: the CollectNodeInfo overloads fill it, recursing into every link target they find,
 * and the later lookups only see servers it already holds. The usual order is BuildSharePaths,
 * then BuildNodeList. Next come GetDfsEffectivePathList, ConvertSharePathToLocal or the security
 * log location methods. These follow share links and then path links depth-first until each chain
 * reaches a final local path. Volume maps are attached to the nodes by a remote WMI run, or are
 * saved to and loaded from per-server XML files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Threading;
using FSCRLib.ClusterManagement;
using FSCRLib.RemoteExec;
using FSCRLib.therealL.complextypes;
using FSCRLib.therealL;
using FSCRLib.VolumeManagement;

namespace FSCRLib.ShareAnalysis
{
    // This class provides set of methods for easier manipulation of share paths.
    public class ShareHelper
    {
        #region share path manipulation
        /// <summary>
        /// Both paths first pass through Funcs.RemoveTrailingSlash, then the sub path must start
        /// with the super path, ignoring case. Since &amp;&amp; binds tighter than ||, the test
        /// reads (not strict and equal) or (longer and the next char is a backslash). For example,
        /// with super "\\srv\share", sub "\\srv\share\dir" is nested, while "\\srv\shareX" is not,
        /// because the char at index 11 is 'X'. In strict mode equal paths return false. Null or
        /// empty input returns false.
        /// </summary>
        public bool CheckDereferencedPathNesting(string superPath, string subPath, bool strict)
        {
            if (String.IsNullOrEmpty(superPath) || String.IsNullOrEmpty(subPath))
                return false;
            superPath = Funcs.RemoveTrailingSlash(superPath);
            subPath = Funcs.RemoveTrailingSlash(subPath);
            if (subPath.StartsWith(superPath, StringComparison.OrdinalIgnoreCase))
            {
                if (!strict && String.Equals(superPath, subPath, StringComparison.OrdinalIgnoreCase) ||
                    subPath.Length > superPath.Length && subPath[superPath.Length] == '\\') return true;
            }
            return false;
        }

        //check whether dereferenced paths are equal
        public bool CheckDereferencedPathEquality(string firstPath, string secondPath)
        {
            // Only null is rejected here, so two empty strings compare as equal. The comparison
            // ignores case after trailing slashes are removed.
            if (firstPath == null || secondPath == null)
                return false;

            firstPath = Funcs.RemoveTrailingSlash(firstPath);
            secondPath = Funcs.RemoveTrailingSlash(secondPath);

            if (String.Equals(firstPath, secondPath, StringComparison.OrdinalIgnoreCase)) return true;

            return false;
        }

        /// <summary>
        /// Strips backslashes from both ends and splits on backslash, so "\\srv\share\dir" gives
        /// "srv" and "srv" alone also gives "srv".
        /// </summary>
        public string GetServerPart(string sharePath)
        {
            if (String.IsNullOrEmpty(sharePath))
                return String.Empty;

            string[] parts = sharePath.Trim(new char[] { '\\' }).Split(new char[] { '\\' });
            if (parts.Length > 0)
                return parts[0];
            else return String.Empty;
        }

        /// <summary>
        /// Uses the same split as GetServerPart and takes the second piece, so "\\srv\share\dir"
        /// gives "share". "\\srv" gives an empty string, which BuildSharePathsForSharelessPath
        /// takes to mean that no share was given.
        /// </summary>
        public string GetSharePart(string sharePath)
        {
            if (String.IsNullOrEmpty(sharePath))
                return String.Empty;

            string[] parts = sharePath.Trim(new char[] { '\\' }).Split(new char[] { '\\' });
            if (parts.Length > 1)
                return parts[1];
            else return String.Empty;
        }

        /// <summary>
        /// Rebuilds the "\\server\share" prefix from the path's own parts and removes it, then
        /// trims backslashes from the rest. For example, "\\srv\share\a\b" gives "a\b", and a bare
        /// share root gives an empty string.
        /// </summary>
        public string GetPathPart(string sharePath)
        {
            if (String.IsNullOrEmpty(sharePath))
                return String.Empty;

            string pathPart = sharePath.Replace(Funcs.Combine(@"\\" + GetServerPart(sharePath), GetSharePart(sharePath)), String.Empty);
            return pathPart.Trim(new[] { '\\' });
        }

        /// <summary>
        /// Returns null for null arguments, and throws ArgumentException when the node and the path
        /// name different servers. Otherwise it returns the first ShareInfo on the node whose share
        /// name matches, ignoring case, or null if none does.
        /// </summary>
        public ShareInfo GetShareInfoBySharePath(Node shareNode, SharePath sharePath)
        {
            ShareInfo current = null;
            ShareInfo result = null;
            if (shareNode == null || sharePath == null)
                return result;
            if (!String.Equals(shareNode.ServerData.ServerName, sharePath.Share.ServerName,
                               StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Parameter mismatch (received: shareNode.ServerData.ServerName=" +
                                            shareNode.ServerData.ServerName + ", sharePath.Share.ServerName=" +
                                            sharePath.Share.ServerName);
            foreach (ShareInfo candidate in shareNode.ShareData.Info)
            {
                current = candidate;
                if (String.Equals(current.ShareName, sharePath.Share.ShareName, StringComparison.OrdinalIgnoreCase))
                {
                    result = current;
                    break;
                }
            }
            return result;
        }


        //find all links located in collected share paths
        public List<SharePath> FindLinksInPaths(List<Node> nodeList, List<SharePath> sharePaths)
        {
            List<SharePath> result = new List<SharePath>();
            foreach (SharePath sharePath in sharePaths)
            {
                result.AddRange(FindLinksInPaths(nodeList, sharePath));
            }
            return result;
        }

        //find all links located in supplied path
        public List<SharePath> FindLinksInPaths(List<Node> nodeList, SharePath sharePath)
        {
            Dictionary<SharePath, int> found = new Dictionary<SharePath, int>();
            Node node = GetNodeByServerName(nodeList, sharePath.Share.ServerName);
            if (node == null)
                return new List<SharePath>(found.Keys);
            List<ShareLink> pathLinks = GetShareLinksBelowSharePath(node.ShareData.ShareLinks, sharePath);
            foreach (ShareLink link in pathLinks)
            {
                found[link.SharePath] = 1;
                List<SharePath> sharePaths = FindLinksInPaths(nodeList, link.SharePath);
                foreach (SharePath innerLink in sharePaths)
                {
                    found[innerLink] = 1;
                }
            }
            return new List<SharePath>(found.Keys);
        }

        //find all links which are above specified node
        public List<ShareLink> GetShareLinksAboveSharePath(List<ShareLink> shareLinks, SharePath sharePath)
        {
            List<ShareLink> result = new List<ShareLink>();
            if (shareLinks == null || sharePath == null)
                return result;
            foreach (ShareLink link in shareLinks)
            {
                if (link.SharePath.CheckNesting(sharePath, false))
                    result.Add(link);
            }
            return result;
        }

        //find all links which are below specified node
        public List<ShareLink> GetShareLinksBelowSharePath(List<ShareLink> shareLinks, SharePath sharePath)
        {
            List<ShareLink> result = new List<ShareLink>();
            if (shareLinks == null || sharePath == null)
                return result;
            foreach (ShareLink link in shareLinks)
            {
                if (sharePath.CheckNesting(link.SharePath, true))
                    result.Add(link);
            }
            return result;
        }

        #endregion

        #region Node list routines
        /// <summary>
        /// Expands the paths with every DFS link under them, then resolves each one to all possible
        /// local targets, not just the current ones. It collects each target server's node once,
        /// matching by server name.
        /// </summary>
        public List<Node> GetPossibleSecurityLogLocation(List<Node> nodeList, List<SharePath> sharePaths)
        {
            // ShareHelper has no fields, so a new instance behaves the same as this one.
            ShareHelper helper = new ShareHelper();
            List<Node> results = new List<Node>();
            List<SharePath> paths = helper.GetDfsEffectivePathList(nodeList, sharePaths);
            foreach (SharePath path in paths)
            {
                List<LocalPath> localPaths = ConvertSharePathToLocal(nodeList, path, false, false);
                foreach (LocalPath localPath in localPaths)
                {
                    Node node = GetNodeByServerName(nodeList, localPath.ServerName);
                    if (GetNodeByServerName(results, localPath.ServerName) == null)
                        results.Add(node);
                }
            }
            return results;
        }

        /// <summary>
        /// Same walk as GetPossibleSecurityLogLocation, but only the current share and local
        /// targets are followed. Servers missing from nodeList are skipped.
        /// </summary>
        public List<Node> GetCurrentSecurityLogLocation(List<Node> nodeList, List<SharePath> sharePaths)
        {
            ShareHelper helper = new ShareHelper();
            List<Node> results = new List<Node>();
            List<SharePath> paths = helper.GetDfsEffectivePathList(nodeList, sharePaths);
            foreach (SharePath path in paths)
            {
                List<LocalPath> localPaths = ConvertSharePathToLocal(nodeList, path, true, true);
                foreach (LocalPath localPath in localPaths)
                {
                    Node node = GetNodeByServerName(nodeList, localPath.ServerName);
                    if (node != null)
                    {
                        if (!results.Contains(node))
                            results.Add(node);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Linear scan that returns the first node whose server name matches, ignoring case, or
        /// null if none does. nodeList must not be null.
        /// </summary>
        public Node GetNodeByServerName(List<Node> nodeList, string serverName)
        {
            foreach (Node current in nodeList)
            {
                if (String.Equals(current.ServerData.ServerName, serverName, StringComparison.OrdinalIgnoreCase))
                    return current;
            }
            return null;
        }
        #endregion

        #region path conversion
        /// <summary>
        /// Maps the string to a SharePath through the node list's known shares, then resolves it
        /// like the SharePath overload.
        /// </summary>
        public List<LocalPath> ConvertSharePathToLocal(List<Node> nodeList, string sharePath,
                                                       bool onlyCurrentShareTarget, bool onlyCurrentLocalTarget)
        {
            SharePath path = ConvertToSharePath(nodeList, sharePath);
            return ConvertSharePathToLocal(nodeList, path, onlyCurrentShareTarget, onlyCurrentLocalTarget);
        }

        /// <summary>
        /// Starts a chain holding just the given path and lets FindOrder enumerate every chain of
        /// link dereferences. The last element of each chain is a final target. If no link applies,
        /// the only chain is the start itself, so the input path is returned as its own target.
        /// </summary>
        public List<SharePath> FindShareTarget(List<Node> nodeList, SharePath sharePath, bool onlyCurrentShareTarget)
        {
            List<SharePath> result = new List<SharePath>();
            SharePathChain start = new SharePathChain();
            start.GetSharePathList().Add(sharePath);
            List<SharePathChain> allPaths = FindOrder(nodeList, start, onlyCurrentShareTarget);
            foreach (SharePathChain path in allPaths)
            {
                if (path.GetSharePathList().Count > 0)
                    result.Add(path.GetSharePathList()[path.GetSharePathList().Count - 1]);
            }
            return result;
        }

        /// <summary>
        /// Depth-first walk that takes the chain's last path and looks up its server node. For
        /// every share link on that server it dereferences the path, and each result yields a
        /// copied chain plus that item, which is walked further. For example, if A leads to B, and
        /// B leads to both C and D, the chains returned are [A,B,C] and [A,B,D]. An empty node list
        /// or an empty chain yields no chains at all.
        /// </summary>
        private List<SharePathChain> FindOrder(List<Node> nodeList, SharePathChain startPath, bool onlyCurrent)
        {
            List<SharePathChain> results = new List<SharePathChain>();
            if (nodeList == null || nodeList.Count == 0 || startPath.GetSharePathList() == null || startPath.GetSharePathList().Count == 0)
                return results;
            bool added = false;
            SharePath sharePath = startPath.GetSharePathList()[startPath.GetSharePathList().Count - 1];
            Node serverNode = null;
            if (sharePath != null && sharePath.Share != null)
                serverNode = GetNodeByServerName(nodeList, sharePath.Share.ServerName);

            if (serverNode != null)
            {
                foreach (ShareLink link in serverNode.ShareData.ShareLinks)
                {
                    foreach (SharePath item in link.DereferencePath(sharePath, onlyCurrent))
                    {
                        // An item already in the chain is skipped, so a loop of links ends instead
                        // of recursing forever. The check relies on SharePath's equality.
                        if (!startPath.GetSharePathList().Contains(item))
                        {
                            SharePathChain branch = new SharePathChain();
                            branch.GetSharePathList().AddRange(startPath.GetSharePathList());
                            if (added)
                            {
                                branch = new SharePathChain();
                                branch.GetSharePathList().AddRange(startPath.GetSharePathList());
                            }
                            else
                                added = true;
                            branch.GetSharePathList().Add(item);
                            results.AddRange(FindOrder(nodeList, branch, onlyCurrent));
                        }
                    }
                }
            }

            // No deeper chain came out of this path, either because no link matched or because
            // every result was already in the chain. So this chain is a complete answer.
            if (results.Count == 0)
                results.Add(startPath);
            return results;
        }

        /// <summary>
        /// Local counterpart of FindShareTarget: it follows the server's path links instead of
        /// share links and returns the last local path of each chain.
        /// </summary>
        public List<LocalPath> FindLocalTarget(List<Node> nodeList, LocalPath localPath, bool onlyCurrentLocalTarget)
        {
            List<LocalPath> result = new List<LocalPath>();
            LocalPathChain start = new LocalPathChain();
            start.GetLocalPathList().Add(localPath);
            List<LocalPathChain> allPaths = FindOrder(nodeList, start, onlyCurrentLocalTarget);
            foreach (LocalPathChain path in allPaths)
            {
                if (path.GetLocalPathList().Count > 0)
                    result.Add(path.GetLocalPathList()[path.GetLocalPathList().Count - 1]);
            }
            return result;
        }

        /// <summary>
        /// Mirrors the SharePath FindOrder, walking ServerData.PathLinks of the chain's last
        /// server.
        /// </summary>
        private List<LocalPathChain> FindOrder(List<Node> nodeList, LocalPathChain startPath, bool onlyCurrent)
        {
            List<LocalPathChain> results = new List<LocalPathChain>();
            if (nodeList == null || nodeList.Count == 0 || startPath.GetLocalPathList() == null || startPath.GetLocalPathList().Count == 0)
                return results;
            bool added = false;
            LocalPath sharePath = startPath.GetLocalPathList()[startPath.GetLocalPathList().Count - 1];
            Node serverNode = null;
            if (sharePath != null)
                serverNode = GetNodeByServerName(nodeList, sharePath.ServerName);

            if (serverNode != null)
            {
                foreach (PathLink link in serverNode.ServerData.PathLinks)
                {
                    foreach (LocalPath item in link.DereferencePath(sharePath, onlyCurrent))
                    {
                        if (!startPath.GetLocalPathList().Contains(item))
                        {
                            LocalPathChain branch = new LocalPathChain();
                            branch.GetLocalPathList().AddRange(startPath.GetLocalPathList());
                            if (added)
                            {
                                branch = new LocalPathChain();
                                branch.GetLocalPathList().AddRange(startPath.GetLocalPathList());
                            }
                            else
                                added = true;
                            branch.GetLocalPathList().Add(item);
                            results.AddRange(FindOrder(nodeList, branch, onlyCurrent));
                        }
                    }
                }
            }

            if (results.Count == 0)
                results.Add(startPath);
            return results;
        }

        /// <summary>
        /// Resolves in two stages. First it finds the share-level targets through DFS links. Then
        /// it converts each target to its local path and follows path links from there. Each flag
        /// limits its own stage to current targets only.
        /// </summary>
        public List<LocalPath> ConvertSharePathToLocal(List<Node> nodeList, SharePath sharePath, bool onlyCurrentShareTarget, bool onlyCurrentLocalTarget)
        {
            List<LocalPath> result = new List<LocalPath>();
            List<SharePath> shareTarget = FindShareTarget(nodeList, sharePath, onlyCurrentShareTarget);
            foreach (SharePath target in shareTarget)
            {
                result.AddRange(FindLocalTarget(nodeList, target.GetLocalPath(), onlyCurrentLocalTarget));
            }
            return result;
        }

        /// <summary>
        /// Normalizes each entry and drops those that come back null or empty, such as blank lines.
        /// </summary>
        public List<string> ConvertToUncPath(List<string> userInput)
        {
            List<string> resultingList = new List<string>();
            foreach (string path in userInput)
            {
                string result = ConvertToUncPath(path);
                if (!String.IsNullOrEmpty(result))
                    resultingList.Add(result);
            }
            return resultingList;
        }

        /// <summary>
        /// Enumerates the server's shares through NetApiHelper as SHARE_INFO_2 records. With the
        /// flags set, names ending in "$" (such as "C$" or "ADMIN$") are skipped, as are entries
        /// carrying the printer type bit. Each kept record becomes a ShareInfo carrying server
        /// name, share name and local path.
        /// </summary>
        public List<ShareInfo> GetSharesOnServer(string serverName, bool excludeAdminShares, bool excludePrinters)
        {
            List<ShareInfo> results = new List<ShareInfo>();
            NetApiHelper api = new NetApiHelper();
            List<SHARE_INFO_2> shares = api.EnumerateShare<SHARE_INFO_2>(serverName);
            foreach (SHARE_INFO_2 record in shares)
            {
                if (excludeAdminShares && record.shi_netname.EndsWith("$"))
                    continue;
                if (excludePrinters && (record.shi_type & ShareType.Printer) != 0)
                    continue;
                ShareInfo newItem = new ShareInfo();
                newItem.ServerName = serverName;
                newItem.ShareName = record.shi_netname;
                newItem.LocalPath = record.shi_path;
                results.Add(newItem);
            }
            return results;
        }

        /// <summary>
        /// Gives distinct server names, ignoring case. Setting an existing key through the indexer
        /// keeps its first-seen casing.
        /// </summary>
        public List<string> GetServerList(List<SharePath> sharePaths)
        {
            Dictionary<string, int> servers = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (SharePath sharePath in sharePaths)
            {
                servers[sharePath.Share.ServerName] = 1;
            }

            return new List<string>(servers.Keys);
        }

        /// <summary>
        /// Same as the SharePath overload, with server names parsed from the UNC strings.
        /// </summary>
        public List<string> GetServerList(List<string> uncPaths)
        {
            Dictionary<string, int> servers = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (string path in uncPaths)
            {
                servers[GetServerPart(path)] = 1;
            }

            return new List<string>(servers.Keys);
        }

        /// <summary>
        /// Builds a new list without the named server's paths, leaving the input list unchanged.
        /// </summary>
        public List<SharePath> RemoveServer(List<SharePath> sharePaths, string serverName)
        {
            List<SharePath> results = new List<SharePath>();
            foreach (SharePath sharePath in sharePaths)
            {
                if (!String.Equals(sharePath.Share.ServerName, serverName, StringComparison.OrdinalIgnoreCase))
                    results.Add(sharePath);
            }
            return results;
        }

        /// <summary>
        /// A null list gives an empty result. Matching ignores case.
        /// </summary>
        public List<SharePath> FilterSharePathsByServer(List<SharePath> sharePaths, string serverName)
        {
            List<SharePath> results = new List<SharePath>();
            if (sharePaths == null)
                return results;
            foreach (SharePath sharePath in sharePaths)
            {
                if (String.Equals(sharePath.Share.ServerName, serverName, StringComparison.OrdinalIgnoreCase))
                    results.Add(sharePath);
            }
            return results;
        }

        public List<LocalPath> FilterLocalPathsByServer(List<LocalPath> localPaths, string serverName)
        {
            List<LocalPath> results = new List<LocalPath>();
            foreach (LocalPath localPath in localPaths)
            {
                if (String.Equals(localPath.ServerName, serverName, StringComparison.OrdinalIgnoreCase))
                    results.Add(localPath);
            }
            return results;
        }

        /// <summary>
        /// Keeps the UNC strings whose server part matches, ignoring case.
        /// </summary>
        private List<string> FilterPathsByServer(List<string> userInput, string serverName)
        {
            List<string> filteredList = new List<string>();
            foreach (string candidate in userInput)
            {
                string path = candidate;
                if (String.Equals(GetServerPart(path), serverName, StringComparison.OrdinalIgnoreCase))
                {
                    filteredList.Add(path);
                }
            }
            return filteredList;
        }

        /// <summary>
        /// Keeps the UNC strings whose share part matches, ignoring case.
        /// </summary>
        private List<string> FilterPathsByShare(List<string> userInput, string shareName)
        {
            List<string> filteredList = new List<string>();
            foreach (string candidate in userInput)
            {
                string path = candidate;
                if (String.Equals(GetSharePart(path), shareName, StringComparison.OrdinalIgnoreCase))
                {
                    filteredList.Add(path);
                }
            }
            return filteredList;
        }

        /// <summary>
        /// Reduces each path to its "\\server\share" root, without duplicates and ignoring case.
        /// For example, "\\srv\share\a" and "\\SRV\Share\b" collapse to one entry.
        /// </summary>
        public List<string> GetSharePaths(List<string> uncPaths)
        {
            Dictionary<string, int> shares = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (string sharePath in uncPaths)
            {
                string path = sharePath;
                string newPath = Funcs.Combine(@"\\" + GetServerPart(path), GetSharePart(path));
                shares[newPath] = 0;
            }
            return new List<string>(shares.Keys);
        }

        /// <summary>
        /// Fills the SharePath from the parsed string first, with LocalPath null. Then it asks the
        /// server for the share's details, and the returned name and local path replace the parsed
        /// ones.
        /// </summary>
        public SharePath ConvertToSharePath(string path, List<string> errorList)
        {
            SharePath sharePath = new SharePath();
            NetApiHelper api = new NetApiHelper();
            string serverName = GetServerPart(path);
            sharePath.Share = new ShareInfo();
            sharePath.Share.ServerName = serverName;
            sharePath.Share.ShareName = GetSharePart(path);
            sharePath.Share.LocalPath = null;
            sharePath.PathOnShare = GetPathPart(path);
            try
            {
                ShareInfo502 shareInfo = api.GetShareInfo(serverName, GetSharePart(path));
                sharePath.Share.ShareName = shareInfo.shi_netname;
                sharePath.Share.LocalPath = shareInfo.shi_path;
            }
            catch (Exception exc)
            {
                // On failure the parsed-only SharePath is still returned, and the message is added
                // to errorList as "path: message". errorList must be non-null whenever this branch
                // runs.
                errorList.Add(path + ": " + exc.Message);
                Tracer.TraceFormatInfo("Cannot convert '{0}' to share path: {1}", path, exc);
            }
            return sharePath;
        }

        /// <summary>
        /// Matches the path against the ShareInfo entries already collected for its server. Because
        /// the loop does not break, the last share that contains the path wins. It returns null
        /// when no share matches.
        /// </summary>
        public SharePath ConvertToSharePath(List<Node> nodeList, string path)
        {
            SharePath result = null;
            if (nodeList == null || path == null)
                return null;
            string serverName = GetServerPart(path);
            Node node = GetNodeByServerName(nodeList, serverName);
            foreach (ShareInfo info in node.ShareData.Info)
            {
                if (CheckDereferencedPathNesting(info.GetShareUncPath(), path, false))
                {
                    result = new SharePath();
                    result.Share = info;
                    result.PathOnShare = GetPathPart(path);
                }
            }
            return result;
        }

        /// <summary>
        /// First entry for the server, ignoring case, or null.
        /// </summary>
        public LocalPath SelectLocalPathByServer(List<LocalPath> localPaths, string serverName)
        {
            foreach (LocalPath current in localPaths)
            {
                if (String.Equals(current.ServerName, serverName, StringComparison.OrdinalIgnoreCase))
                    return current;
            }
            return null;
        }

        /// <summary>
        /// For a path with no share part, such as "\\srv", it enumerates the server's shares and
        /// makes a SharePath for each. These carry only the Share, with no path on it. Other paths
        /// are converted one by one, and a dictionary drops repeats.
        /// </summary>
        private List<SharePath> BuildSharePathsForSharelessPath(List<string> uncPaths, bool excludeAdminShares,
                                                                 bool excludePrinters, List<string> errorList)
        {
            Dictionary<SharePath, int> results = new Dictionary<SharePath, int>();
            foreach (string path in uncPaths)
            {
                try
                {
                    if (String.IsNullOrEmpty(GetSharePart(path)))
                    {
                        string serverName = GetServerPart(path);
                        List<ShareInfo> sharesOnServer = GetSharesOnServer(serverName, excludeAdminShares, excludePrinters);
                        foreach (ShareInfo shareOnServer in sharesOnServer)
                        {
                            SharePath newSharePath = new SharePath();
                            newSharePath.Share = shareOnServer;
                            results[newSharePath] = 1;
                        }
                    }
                    else
                    {
                        SharePath newSharePath = ConvertToSharePath(path, errorList);
                        results[newSharePath] = 1;
                    }
                }
                catch (Exception exc)
                {
                    // An exception here is only traced and never added to errorList. The loop goes
                    // on, so one unreachable server does not stop the rest.
                    Tracer.TraceFormatInfo("Cannot convert '{0}' to share path: {1}", path, exc);
                }
            }
            return new List<SharePath>(results.Keys);
        }

        /// <summary>
        /// Returns null when the server has no node. Otherwise it returns the node's map, which may
        /// itself be null before FillVolumesMaps or LoadVolumesMaps runs.
        /// </summary>
        public FSCRLib.VolumeManagement.VolumesMap GetVolumesMapByServer(List<Node> nodeList, string serverName)
        {
            FSCRLib.VolumeManagement.VolumesMap result = null;
            Node node = GetNodeByServerName(nodeList, serverName);
            if (node != null)
            {
                result = node.ServerData.VolumesMap;
            }
            return result;
        }
        #endregion

        #region node routines
        public void CollectNodeInfo(List<Node> nodes, List<SharePath> sharePaths)
        {
            foreach (SharePath path in sharePaths)
            {
                CollectNodeInfo(nodes, path);
            }
        }

        /// <summary>
        /// Returns the input paths first, then every link path found beneath them. The input list
        /// is copied, not changed.
        /// </summary>
        public List<SharePath> GetDfsEffectivePathList(List<Node> nodeList, List<SharePath> sharePaths)
        {
            ShareHelper helper = new ShareHelper();
            List<SharePath> results = new List<SharePath>(sharePaths);
            results.AddRange(helper.FindLinksInPaths(nodeList, sharePaths));
            return results;
        }

        /// <summary>
        /// Normalizes the input to UNC form and builds share paths with admin shares and printers
        /// excluded.
        /// </summary>
        public List<SharePath> BuildSharePaths(List<string> userInput, List<string> errorList)
        {
            List<string> uncPaths = ConvertToUncPath(userInput);
            return BuildSharePathsForSharelessPath(uncPaths, true, true, errorList);
        }

        /// <summary>
        /// Same as the two-argument overload, but keeps only input paths on the named server before
        /// querying any server.
        /// </summary>
        public List<SharePath> BuildSharePaths(List<string> userInput, string serverName, List<string> errorList)
        {
            List<string> uncPaths = ConvertToUncPath(userInput);
            uncPaths = FilterPathsByServer(uncPaths, serverName);
            return BuildSharePathsForSharelessPath(uncPaths, true, true, errorList);
        }

        /// <summary>
        /// Starts from an empty list, so every server reached by the paths or their links gets a
        /// node.
        /// </summary>
        public List<Node> BuildNodeList(List<SharePath> sharePaths)
        {
            List<Node> results = new List<Node>();
            CollectNodeInfo(results, sharePaths);
            return results;
        }

        /// <summary>
        /// Finds or creates the node for the path's server, then records the share and follows its
        /// DFS and cluster links recursively. Nodes are added to the list before any recursion, so
        /// link targets on the same server reuse the same node.
        /// </summary>
        public void CollectNodeInfo(List<Node> nodes, SharePath sharePath)
        {
            DfsHelper dh = new DfsHelper();
            ClusterHelper clusterHelper = new ClusterHelper(ClusterHelper.DiscoveryMethod.RapAndLdap);
            Node node = GetNodeByServerName(nodes, sharePath.Share.ServerName);
            if (node == null)
            {
                try
                {
                    // A cluster virtual server gets a ClusterNode. If the cluster check or the
                    // build throws, it is traced, and the plain Node below is used instead.
                    if (clusterHelper.IsClusterVirtualServerResource(sharePath.Share.ServerName))
                    {
                        Tracer.TraceFormatInfo("DEBUG: possible cluster: FAST MODE: '{0}'", sharePath.Share.ServerName);
                        ClusterNode clusterNode = ClusterNode.BuildNode(sharePath.Share.ServerName);
                        node = clusterNode;
                    }
                }
                catch (Exception exc)
                {
                    Tracer.TraceFormatInfo("WARNING: cannot read '{0}' cluster config: {1}", 
                                           sharePath.Share.ServerName, exc);
                }
                if (node == null)
                {
                    node = new Node();
                    node.ServerData = new ServerData();
                    node.ServerData.ServerName = sharePath.Share.ServerName;
                }
                nodes.Add(node);
            }
            // A share already recorded on the node means this path was processed before, so
            // nothing more is done. This also ends loops of DFS links.
            ShareInfo shareInfo = GetShareInfoBySharePath(node, sharePath);
            if (shareInfo == null)
            {
                shareInfo = sharePath.Share;
                // The share is recorded before its links are followed, so a link leading back to
                // it stops on the second visit.
                node.ShareData.Info.Add(shareInfo);
                List<ShareLink> dfsLinks = null;
                // try resolving DFS links
                try
                {
                    // If the enumeration throws, no links are added. If a later recursive call
                    // throws, the links are already stored but the remaining targets are skipped.
                    // Either way the cluster step below still runs.
                    dfsLinks = dh.EnumerateDfsLinks(shareInfo);
                    node.ShareData.ShareLinks.AddRange(dfsLinks);
                    foreach (ShareLink link in dfsLinks)
                    {
                        CollectNodeInfo(nodes, link.PossibleTargets);
                    }
                }
                catch (Exception exc1)
                {
                    Tracer.TraceInfo(Tracer.Level.DefaultLevel, "DFS analysis failed for '" + shareInfo.GetShareUncPath() +
                                                       "': " + exc1.ToString());
                }
                // try resolving clustered shares
                try
                {
                    // For cluster nodes, the share's local path is turned into a PathLink whose
                    // targets are then collected. On W2k3 clusters the share is first added as a
                    // resource.
                    if (node is ClusterNode)
                    {
                        ClusterNode clusterNode = (ClusterNode)node;
                        if (clusterNode.IsW2k3())
                        {
                            clusterNode.AddResource(shareInfo.ShareName);
                        }
                        PathLink link = clusterNode.FillPathLinkByLocalPath(shareInfo.ShareName, shareInfo.LocalPath);
                        node.ServerData.PathLinks.Add(link);
                        CollectNodeInfo(nodes, link.PossibleTargets);
                    }
                }
                catch (Exception exc2)
                {
                    Tracer.TraceInfo(Tracer.Level.DefaultLevel, "Clustered share analysis failed: " + exc2);
                }
            }
        }

        /// <summary>
        /// Passes each local path to the single LocalPath overload, in order.
        /// </summary>
        public void CollectNodeInfo(List<Node> nodes, List<LocalPath> localPaths)
        {
            foreach (LocalPath path in localPaths)
            {
                CollectNodeInfo(nodes, path);
            }
        }

        /// <summary>
        /// Only makes sure a plain node exists for the server. No shares or links are collected for
        /// local paths.
        /// </summary>
        public void CollectNodeInfo(List<Node> nodes, LocalPath localPath)
        {
            Node node = GetNodeByServerName(nodes, localPath.ServerName);
            if (node == null)
            {
                node = new Node();
                node.ServerData = new ServerData();
                node.ServerData.ServerName = localPath.ServerName;
                nodes.Add(node);
            }
        }
        #endregion

        #region volumes map routines
        /// <summary>
        /// Fetches each node's map over WMI. A failure is only traced and leaves that node's
        /// current map in place. A run that yields no report sets the map to null.
        /// </summary>
        public void FillVolumesMaps(List<Node> nodeList)
        {
            foreach (Node node in nodeList)
            {
                try
                {
                    node.ServerData.VolumesMap = GetVolumesMapWmi(node.ServerData.ServerName);
                }
                catch (Exception exc2)
                {
                    Tracer.TraceInfo(Tracer.Level.DefaultLevel, "Quota scan failed on '" + node.ServerData.ServerName + "': " + exc2);
                }
            }
        }

        /// <summary>
        /// Only nodes that still lack a map are loaded. The file name is built from the server
        /// name, so server "FS1" reads "FS1_volmap.xml" in saveToDir.
        /// </summary>
        public void LoadVolumesMaps(List<Node> nodeList, string saveToDir)
        {
            foreach (Node node in nodeList)
            {
                if (node.ServerData.VolumesMap == null)
                    node.ServerData.VolumesMap =
                        Funcs.LoadFromXml<FSCRLib.VolumeManagement.VolumesMap>(
                            Funcs.Combine(saveToDir, string.Format("{0}_volmap.xml", node.ServerData.ServerName)));
            }
        }

        /// <summary>
        /// Writes only nodes that have a map, using the same "&lt;server&gt;_volmap.xml" naming
        /// that LoadVolumesMaps reads.
        /// </summary>
        public void SaveVolumesMaps(List<Node> nodeList, string saveToDir)
        {
            foreach (Node node in nodeList)
            {
                if (node.ServerData.VolumesMap != null)
                    Funcs.SaveToXml(node.ServerData.VolumesMap,
                                    Funcs.Combine(saveToDir, string.Format("{0}_volmap.xml", node.ServerData.ServerName)));
            }
        }

        /// <summary>
        /// Sends withdll.exe and two DLLs from the process directory to the server through
        /// RemoteExecWMI and runs it there on a separate thread. The thread loads report.xml from
        /// the target path and then deletes that directory. The caller waits up to 180000 ms, three
        /// minutes. If the thread is still running after that, the method returns whatever result
        /// holds at that moment, usually null.
        /// </summary>
        public FSCRLib.VolumeManagement.VolumesMap GetVolumesMapWmi(string serverName)
        {
            FSCRLib.VolumeManagement.VolumesMap result = null;
            string tempDir = Funcs.GetProcessDirectory();
            RemoteExecWMI remoteExec = new
                FSCRLib.RemoteExec.RemoteExecWMI(
                serverName,
                Funcs.Combine(tempDir, "withdll.exe"),
                FileLocation.OnLocalMachine);
            remoteExec.AdditionalFiles.Add(Funcs.Combine(tempDir, "VFModuleNC.dll"));
            remoteExec.AdditionalFiles.Add(Funcs.Combine(tempDir, "quotaex.dll"));
            remoteExec.impersonationLevel = ImpersonationLevel.Impersonate;

            Thread th = new Thread(delegate()
                                       {
                                           try
                                           {
                                               // A failed remote run is only traced. The report
                                               // check and the cleanup below still run.
                                               remoteExec.Run(true, true, false, null);
                                           }
                                           catch (Exception exc1)
                                           {
                                               Tracer.TraceFormatInfo(
                                                   "Exception thrown while executing remote program on '{0}': {1}",
                                                   serverName, exc1);
                                           }
                                           string fileName = Funcs.Combine(remoteExec.TargetPath, "report.xml");
                                           Tracer.TraceFormatInfo("Copied to local destination, checking for '{0}'", fileName);
                                           if (File.Exists(fileName))
                                           {
                                               result =
                                                   Funcs.LoadFromXml<FSCRLib.VolumeManagement.VolumesMap>(
                                                       fileName);
                                               Tracer.TraceFormatInfo("'{0}' file found and successfully loaded", fileName);
                                           }

                                           #region  Clean up
                                           try
                                           {
                                               Tracer.TraceFormatInfo(
                                                   "Removing temporary directory after ws02 run: [{0}]",
                                                   remoteExec.TargetPath);
                                               // Deletes the whole target directory recursively. A
                                               // failure to delete is only traced.
                                               Directory.Delete(remoteExec.TargetPath, true);
                                           }
                                           catch (Exception exc)
                                           {
                                               Tracer.TraceFormatInfo(
                                                   "Cannot remove temporary directory for ws02 result '{0}': {1}",
                                                   remoteExec.TargetPath, exc);
                                           }
                                           #endregion
                                       });
            // A background thread does not keep the process alive, so a hung remote run left
            // behind after the timeout cannot block exit.
            th.IsBackground = true;
            th.Start();
            try
            {
                th.Join(180000);
                if (th.IsAlive)
                    Tracer.TraceFormatInfo("Thread still works: '{0}'", serverName);
            }
            catch (Exception exc2)
            {
                Tracer.TraceFormatInfo("Exception cached while trying to join background thread: [{0}] exc={1}", serverName, exc2);
            }
            return result;
        }
        #endregion

        #region userInput processing routines
        /// <summary>
        /// After Funcs.TrimEmptyChars, an empty result gives null. Otherwise all leading and
        /// trailing backslashes are stripped and exactly two are put in front. For example,
        /// "srv\share" and "\\\srv\share\" both become "\\srv\share".
        /// </summary>
        public string ConvertToUncPath(string userInput)
        {
            userInput = Funcs.TrimEmptyChars(userInput);
            string temp;
            if (!String.IsNullOrEmpty(userInput))
                temp = userInput.Trim(new[] { '\\' });
            else
                return null;
            userInput = temp;
            return @"\\" + userInput;
        }
        #endregion

        /// <summary>
        /// Holds one chain of share paths for FindOrder. GetSharePathList returns the live list, so
        /// adding to it changes the chain in place, and each branch therefore starts from a copy.
        /// </summary>
        private sealed class SharePathChain
        {
            private List<SharePath> _sharePaths = new List<SharePath>();

            public List<SharePath> GetSharePathList()
            {
                return _sharePaths;
            }

            public void SetSharePathList(List<SharePath> sharePaths)
            {
                _sharePaths = sharePaths;
            }
        }

        /// <summary>
        /// Local path counterpart of SharePathChain. Its getter likewise hands out the live list.
        /// </summary>
        private sealed class LocalPathChain
        {
            private List<LocalPath> _localPaths = new List<LocalPath>();

            public List<LocalPath> GetLocalPathList()
            {
                return _localPaths;
            }

            public void SetLocalPathList(List<LocalPath> localPaths)
            {
                _localPaths = localPaths;
            }
        }
    }
}
