/*
 * Describes one location as a share plus a path relative to that share. It can render the location
 * as a UNC path through its ShareInfo or as a server-local path built from the share's local
 * folder. Equality and hashing both use the UNC path without a trailing slash, compared ignoring
 * case, so "\\srv\docs\a\" and "\\SRV\docs\a" are equal. CheckNesting hands both UNC forms to
 * ShareHelper, and Clone gives a shallow copy.
 */
using System;

namespace FSCRLib.ShareAnalysis
{
    public class SharePath
    {
        public SharePath()
        {
        }

        /// <summary>
        /// Starts non-null, so GetUncPath and GetLocalPath can be called on a freshly built
        /// instance.
        /// </summary>
        ShareInfo share = new ShareInfo();

        public ShareInfo Share
        {
            get { return share; }
            set { share = value; }
        }

        string pathOnShare;

        public string PathOnShare
        {
            get { return pathOnShare; }
            set { pathOnShare = value; }
        }

        public string GetUncPath()
        {
            return Share.GetShareUncPath(pathOnShare);
        }
	
		public LocalPath GetLocalPath()
		{
			LocalPath newLocalPath = new LocalPath();
			newLocalPath.ServerName = Share.ServerName;
			// The result pairs the share's server with the share's local folder combined with the
			// relative path.
			newLocalPath.PathOnServer = Funcs.Combine(share.LocalPath, pathOnShare);
			return newLocalPath;
		}

		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is SharePath))
			{
				return false;
			}

			// Both sides are turned into UNC paths and stripped of one trailing slash before the
			// case-insensitive comparison.
			return string.Equals(Funcs.RemoveTrailingSlash(((SharePath)obj).GetUncPath()),
				Funcs.RemoveTrailingSlash(GetUncPath()), StringComparison.OrdinalIgnoreCase);
		}

        public override int GetHashCode()
        {
            // A null result from RemoveTrailingSlash is hashed as an empty string so hashing
            // cannot throw.
            string uncPathWithoutTrailingSlash = Funcs.RemoveTrailingSlash(GetUncPath()) ?? String.Empty;
            return StringComparer.OrdinalIgnoreCase.GetHashCode(uncPathWithoutTrailingSlash);
        }

        public bool CheckNesting(SharePath subPath, bool strict)
        {
            ShareHelper helper = new ShareHelper();
            // subPath must not be null, since its UNC path is read before the check.
            return helper.CheckDereferencedPathNesting(GetUncPath(), subPath.GetUncPath(), strict);
        }		

        public SharePath Clone()
        {
            // The copy still refers to the same ShareInfo object, so changing
            // clone.Share.ServerName also changes the original.
            return (SharePath)MemberwiseClone();
        }
    }
}
