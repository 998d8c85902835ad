using System.Collections.Generic;
using System.Collections;
using EllaVanLib;

/*
 Purpose this class is to check wheteher the product is full version or free version.
 */ 

namespace sessioninterfaces
{
    /// <summary>
    /// This class is to check whether the product is in full version or free version.
    /// </summary>
    public class FullVersionChecker
    {
        public static List<eSessionProvider> list_exclude_ADRepNode = new List<eSessionProvider>(new eSessionProvider[] { eSessionProvider.espIUT, eSessionProvider.espPen });


        /// <summary>
        /// This table indicates whether for a given product (actually any eSessionProvider) full version is specified by serial, 
        /// or the product is free, or license is expired
        /// </summary>
        public static Hashtable FreeFullVersionsTable = null;



        /// <summary>
        /// Gets a list of freeware provider names or expired provider names.
        /// </summary>
        /// <returns>return a list of freeware provider names or expired provider names in a string</returns>
        public static string GetFreeOrExpiredProviderNames()
        {
            // Keyed by product code, so providers that share a code are listed once.
            Hashtable ht_full = new Hashtable();
            string strFullProvider = string.Empty;

            string strFullName = "";

            // InitFreeFull must have run at least once. Until then the table is null and this loop
            // throws.
            foreach (eSessionProvider key in FreeFullVersionsTable.Keys)
            {
                // Only entries stored as false count, meaning free or expired.
                if (!(bool)FreeFullVersionsTable[key])
                {
                    strFullName = Shared_Methods.GetProviderProductCode(key);
                    ht_full[strFullName] = strFullName;
                }

            }
            // Two names give "A or B", and three or more give "A | B | C". Hashtable order is
            // unspecified, so name order can vary. With no free entries the result is an empty
            // string.
            foreach (string key in ht_full.Keys)
            {
                if (!string.IsNullOrEmpty(strFullProvider))
                {
                    if (ht_full.Count == 2)
                    {
                        strFullProvider += " or ";
                    }
                    else
                    {
                        strFullProvider += " | ";
                    }
                }
                strFullProvider += ht_full[key];
            }

            return strFullProvider;
        }

        /// <summary>
        /// Init the Hashtable
        /// </summary>
        public static void InitFreeFull(eSessionProvider provider)
        {
            // The table is created on the first call and then shared by every later call.
            if (null == FreeFullVersionsTable)
            {
                FreeFullVersionsTable = new Hashtable();
            }

            // The result is taken once, here. Calling again for the same provider overwrites its
            // entry with a fresh check.
            FreeFullVersionsTable[provider] = AD_Utils.IsFullVersion(Shared_Methods.GetProviderProductCode(provider));
        }


        /// <summary>
        /// Checks whether all of the providers are free versions.
        /// </summary>
        public static bool IsAllProvidersFree()
        {
            if (null == FreeFullVersionsTable)
            {
                // With no providers registered, everything counts as free.
                return true;
            }

            foreach (eSessionProvider provider in FreeFullVersionsTable.Keys)
            {
                if ((bool)FreeFullVersionsTable[provider])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks whether the given provider is a full version.
        /// </summary>
        public static bool IsProividerFullVersion(eSessionProvider provider)
        {
            if (null == FreeFullVersionsTable)
            {
                return false;
            }

            // The provider must have been passed to InitFreeFull. A missing entry comes back as
            // null, and unboxing it to bool throws.
            return (bool)FreeFullVersionsTable[provider];
        }

        public static bool MBProividerFullVersion(eSessionProvider provider)
        {
            // Checks directly every time, without reading or updating FreeFullVersionsTable.
            return AD_Utils.IsFullVersion(Shared_Methods.GetProviderProductCode(provider));
        }
    }
}
