/*
 * Holds the server name, share name and server-local path of one network share, and builds the
 * share's UNC path by prefixing the server with two backslashes and combining it with the share
 * and an optional folder through Funcs.Combine. IsPathBelongTo hands that UNC root and a candidate
 * path to ShareHelper for a nesting check. Equals and GetHashCode both treat all three strings
 * case-insensitively, so two instances that differ only in letter case count as the same share in
 * hashed collections.
 */
using System;

namespace FSCRLib.ShareAnalysis
{
    [Serializable]
	public class ShareInfo
    {
        string serverName;

        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }
		
        string shareName;

        public string ShareName
        {
            get { return shareName; }
            set { shareName = value; }
        }

		
		string localPath;

		public string LocalPath
		{
			get { return localPath; }
			set { localPath = value; }
		}
				
		public string GetShareUncPath()
        {
            // An empty folder path yields the root of the share itself, which IsPathBelongTo uses
            // as the parent in its nesting check.
            return GetShareUncPath(String.Empty);
        }

        public string GetShareUncPath(string folderPath)
        {
            return Funcs.Combine(@"\\" + serverName, shareName, folderPath);
        }

        public bool IsPathBelongTo(string path)
        {
            ShareHelper helper = new ShareHelper();
            // A null path returns false before ShareHelper is created or called; otherwise the
            // check runs with its strict flag set to false.
            return path != null && helper.CheckDereferencedPathNesting(GetShareUncPath(), path, false);
        }

        public override bool Equals(object obj)
        {
			if (!(obj is ShareInfo))
			{
				return false;
			}
			
			ShareInfo otherObj = (ShareInfo)obj;
			
			if (otherObj == null)
			{
				return false;
			}

			// All three fields must match ordinally ignoring case, and two null values count as
			// equal.
			return String.Equals(otherObj.ServerName, ServerName, StringComparison.OrdinalIgnoreCase) &&
				String.Equals(otherObj.LocalPath, LocalPath, StringComparison.OrdinalIgnoreCase) &&
				String.Equals(otherObj.ShareName, ShareName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
			// Null fields are hashed as empty strings so hashing never throws, and each part uses
			// the same case-insensitive comparer as Equals.
			return (StringComparer.OrdinalIgnoreCase.GetHashCode(ServerName ?? String.Empty) ^
				StringComparer.OrdinalIgnoreCase.GetHashCode(ShareName ?? String.Empty) ^
				StringComparer.OrdinalIgnoreCase.GetHashCode(LocalPath ?? String.Empty)).GetHashCode();
        }
    }
}
