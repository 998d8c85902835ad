/*
 * Maps a path that lies under one share location onto every location the link can point to.
 * DereferencePath first checks that the path is nested in the link's own SharePath. It then clones
 * each entry of PossibleTargets and swaps the link's path-on-share prefix for that target's
 * path-on-share. Every property starts with a non-null value, so callers can fill the nested share
 * data without creating objects first.
 */
using System;
using System.Collections.Generic;

namespace FSCRLib.ShareAnalysis
{
    public class ShareLink
    {
        /// <summary>
        /// Starts as an empty SharePath, so its Share and PathOnShare can be set directly after
        /// construction.
        /// </summary>
        SharePath path = new SharePath();

        public SharePath SharePath
        {
            get { return path; }
            set { path = value; }
        }
        SharePath target = new SharePath();

        public SharePath CurrentTarget
        {
            get { return target; }
            set { target = value; }
        }

        List<SharePath> possibleTargets = new List<SharePath>();

        public List<SharePath> PossibleTargets
        {
            get
            {
                // Assigning null is allowed, but the next read replaces it with a fresh empty
                // list, so the getter never returns null.
                if (possibleTargets == null)
                {
                    possibleTargets = new List<SharePath>();
                }
                return possibleTargets;
            }
            set { possibleTargets = value; }
        }

        /// <summary>
        /// Dereferences path, changing its server name and share name
        /// </summary>
        /// <param name="link">path that should point to some subfolder in link</param>
        /// <returns>list of dereferenced path, if successfully</returns>
        public List<SharePath> DereferencePath(SharePath link, bool onlyCurrentShareTarget)
        {
            List<SharePath> results = new List<SharePath>();

            // Runs a non-strict nesting test of the UNC form of link against this link's own path;
            // a path outside the link returns an empty list, never null.
            if (SharePath.CheckNesting(link, false))
            {
                SharePath result = null;

                foreach (SharePath posTarget in PossibleTargets)
                {
                    // Clone is a memberwise copy, so the result shares its ShareInfo object with
                    // the possible target and only PathOnShare is given a new value.
                    result = posTarget.Clone();
                    // The link path, the link's own path and the target path are each stripped of
                    // a trailing slash, with null turned into an empty string, and passed to
                    // Funcs.ReplaceCI with a count of 1.
                    result.PathOnShare = Funcs.ReplaceCI(Funcs.RemoveTrailingSlash(link.PathOnShare) ?? String.Empty, Funcs.RemoveTrailingSlash(SharePath.PathOnShare) ?? String.Empty, Funcs.RemoveTrailingSlash(posTarget.PathOnShare) ?? String.Empty, 1);
                    results.Add(result);
                }
            }
            return results;
        }
    }
}
