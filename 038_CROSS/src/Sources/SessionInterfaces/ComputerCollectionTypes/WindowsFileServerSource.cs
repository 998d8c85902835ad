/*
 * Describes a Windows file server to audit, either whole or as a set of shares. Shares are stored
 * as path tails with the leading \\server prefix removed, so AddUncPath and RemoveUncPath need
 * ServerName set first. GetUncPaths and GetUncPathsExt rebuild full paths from the current server
 * name. Clone and the copy constructor give the copy its own tail list, and equality compares
 * server names only.
 */
using System;
using System.Collections.Generic;

namespace sessioninterfaces.ComputerCollectionTypes
{
    [Serializable]
    public class WindowsFileServerSource : SharedObjectSource
    {
        public WindowsFileServerSource()
        {
        }

        /// <summary>
        /// Copies the tail list so later edits to either object don't affect the other.
        /// </summary>
        public WindowsFileServerSource(WindowsFileServerSource wfss)
        {
            this.serverName = wfss.ServerName;
            this.auditAllShares = wfss.auditAllShares;
            this.uncPathTails = new List<string>(wfss.UncPathTails);
        }

        /// <summary>
        /// Sets auditAllShares to false because a specific share is given; AddUncPath throws if
        /// uncPath does not start with \\ followed by serverName.
        /// </summary>
        public WindowsFileServerSource(string serverName, string uncPath)
        {
            this.serverName = serverName;
            auditAllShares = false;
            AddUncPath(uncPath);
        }

        public override bool Validate(out string str)
        {
            str = String.Empty;
            if (serverName == null || serverName.Trim() == String.Empty)
            {
                str = "Server name is not defined";
                return false;
            }
            // Auditing only selected shares needs at least one share; with auditAllShares set, an
            // empty list is valid.
            if (!auditAllShares && uncPathTails.Count == 0)
            {
                str = "UNC full Path list is empty";
                return false;
            }
            return true;
        }

        public override object Clone()
        {
            // MemberwiseClone shares the list reference, so a fresh list is assigned to keep the
            // clone's shares independent.
            WindowsFileServerSource nwfss = (WindowsFileServerSource)base.MemberwiseClone();
            nwfss.UncPathTails = new List<string>(uncPathTails);
            return nwfss;
        }

        public override string ToStringEx()
        {
            string paths = null;
            if (auditAllShares)
            {
                paths = String.Format("\\\\{0}", serverName);
            }
            else
            {
                // Example: server FS1 with two tails gives \\FS1 ( 2 shares ); with no server name
                // the count is 0.
                paths = String.Format("\\\\{0} ( {1} shares )", serverName, GetUncPathsExt().Count);
            }
            return paths;
        }

        public override string SourceTypeName
        {
            get { return String.Empty; }
        }

        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        public bool AuditAllShares
        {
            get
            {
                return auditAllShares;
            }
            set
            {
                auditAllShares = value;
            }
        }

        /// <summary>
        /// Unlike GetUncPaths, honours auditAllShares by returning only the server root then; both
        /// return an empty list when no server is set. Example: server FS1 and tail \Data give
        /// \\FS1\Data.
        /// </summary>
        public List<string> GetUncPathsExt()
        {
            List<string> ret = new List<string>();

            if (String.IsNullOrEmpty(serverName))
                return ret;

            if (!auditAllShares)
            {
                foreach (var item in uncPathTails)
                {
                    ret.Add(@"\\" + serverName + item);
                }
            }
            else
            {
                ret.Add(@"\\" + serverName);
            }

            return ret;
        }

        /// <summary>
        /// Rebuilds paths from every stored tail regardless of auditAllShares.
        /// </summary>
        public List<string> GetUncPaths()
        {
            List<string> ret = new List<string>();

            if (String.IsNullOrEmpty(serverName))
                return ret;

            foreach (var item in uncPathTails)
            {
                ret.Add(@"\\" + serverName + item);
            }

            return ret;
        }

        public List<string> UncPathTails
        {
            get { return uncPathTails; }
            set { uncPathTails = value; }
        }

        /// <summary>
        /// Example: with server FS1, input \\FS1\Data is stored as tail \Data; the prefix check is
        /// case-sensitive, so \\fs1\Data is rejected.
        /// </summary>
        public void AddUncPath(string userInput)
        {
            if (String.IsNullOrEmpty(serverName))
                throw new InvalidOperationException("Cannot add UNC paths, no server defined");

            if (String.IsNullOrEmpty(userInput) || !userInput.StartsWith(@"\\" + serverName))
                throw new ArgumentException("Path definition must be valid UNC path of target Source Server");

            uncPathTails.Add(userInput.Replace(@"\\" + serverName, String.Empty));
        }

        /// <summary>
        /// Adds in order; if one entry throws, the entries before it stay added.
        /// </summary>
        public void AddUncPath(List<string> userInput)
        {
            foreach(var item in userInput)
            {
                AddUncPath(item);
            }
        }

        public void RemoveUncPath(string userInput)
        {
            if (String.IsNullOrEmpty(serverName))
                throw new InvalidOperationException("Cannot remove UNC paths, no server defined");

            if (String.IsNullOrEmpty(userInput) || !userInput.StartsWith(@"\\" + serverName))
                throw new ArgumentException("Path definition must be valid UNC path of target Source Server");

            // Removes the first matching tail; a path that was never added is ignored.
            uncPathTails.Remove(userInput.Replace(@"\\" + serverName, String.Empty));
        }

        /// <summary>
        /// Compares servername of the other with one of this Source
        /// </summary>
        public override bool Equals(object other)
        {
            // Comparison is ordinal and case-sensitive, and both the share list and the audit-all
            // flag are ignored.
            if (other != null && other.GetType() == this.GetType())
                return String.Equals(serverName, ((WindowsFileServerSource)other).ServerName);
            return false;
        }

        protected string serverName = String.Empty;
        /// <summary>
        /// True by default, so a source built with the parameterless constructor audits all shares
        /// unless set otherwise.
        /// </summary>
        protected bool auditAllShares = true;
        protected List<string> uncPathTails = new List<string>();
    }
}
