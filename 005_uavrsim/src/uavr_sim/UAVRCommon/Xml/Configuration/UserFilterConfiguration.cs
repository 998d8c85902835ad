/*
 * Holds include and exclude lists of user entries, each switched on by its own flag, and exposes
 * each list as plain SID strings.
 */
namespace Configuration
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class UserFilterConfiguration
    {
        public UserFilterConfiguration()
        {
            useIncludeFilter = false;
            useExcludeFilter = false;
        }

        public bool useIncludeFilter;
        public bool useExcludeFilter;

        public List<UserFilterEntry> includeFilter = new List<UserFilterEntry>();
        public List<UserFilterEntry> excludeFilter = new List<UserFilterEntry>();

        /// <summary>
        /// <para>no include filter = record all users</para>
        /// <para>else recordonly specified users</para>
        /// </summary>
        public bool includeAll
        {
            // True whenever the include filter is off, whatever includeFilter holds; with the
            // filter on and no entries, this is false and includeSids is empty, so callers must
            // test includeAll rather than whether the list is empty.
            get { return !useIncludeFilter; }
        }

        public List<string> includeSids
        {
            get
            {
                // Each read builds a new list in entry order and keeps duplicates and null SIDs;
                // the list stays empty while the flag is off, even if entries exist.
                List<string> res = new List<string>();
                if(useIncludeFilter)
                {
                    foreach(UserFilterEntry e in includeFilter)
                    {
                        res.Add(e.sid);
                    }
                }
                return res;
            }
        }

        public List<string> excludeSids
        {
            get
            {
                // Same rule as includeSids: a disabled exclude filter yields an empty list.
                List<string> res = new List<string>();
                if (useExcludeFilter)
                {
                    foreach (UserFilterEntry e in excludeFilter)
                    {
                        res.Add(e.sid);                        
                    }
                }
                return res;
            }
        }
    }
}
