/*
 * Caches, for each session provider, whether its product code counts as a full version and answers
 * licensing questions from that cache. InitFreeFull creates the shared static table on first use
 * and records one entry per provider. The other methods read the table.
 * GetProvidersForLicensingString and IsProividerFullVersion need the relevant entries to exist
 * first. MBProividerFullVersion bypasses the cache and queries directly.
 */
namespace EllaVan.ChangeReporterSnapIn
{
    using EllaVanLib;
    using sessioninterfaces;
    using System.Collections;
    using System.Collections.Generic;

    public class FullVersionChecker
    {
        /// <summary>
        /// Fixed list of three providers: Registry, FS and SP.
        /// </summary>
        public static List<eSessionProvider> list_exclude_ADRepNode = new List<eSessionProvider>(new eSessionProvider[] { eSessionProvider.Registry, eSessionProvider.FS, eSessionProvider.SP });
        /// <summary>
        /// Maps eSessionProvider to a boxed bool (true = full version); null until the first
        /// InitFreeFull call.
        /// </summary>
        public static Hashtable FreeFullVersionsTable = null;

        /// <summary>
        /// Requires InitFreeFull to have run at least once. Collects the distinct product codes of
        /// providers that are not full versions and joins them, returning an empty string when
        /// there are none.
        /// </summary>
        internal static string GetProvidersForLicensingString()
        {
            Hashtable hashtable = new Hashtable();
            string empty = string.Empty;
            foreach (eSessionProvider local2 in FreeFullVersionsTable.Keys)
            {
                if (!((bool)FreeFullVersionsTable[local2]))
                {
                    string providerProductCode = Shared_Methods.GetProviderProductCode(local2);
                    // Keyed by code, so providers that share a product code appear only once.
                    hashtable[providerProductCode] = providerProductCode;
                }
            }
            foreach (string str2 in hashtable.Keys)
            {
                if (!string.IsNullOrEmpty(empty))
                {
                    // Exactly two codes A and B give "A or B", while three give "A and B and C".
                    // Hashtable order decides the sequence.
                    if (hashtable.Count == 2)
                    {
                        empty = empty + " or ";
                    }
                    else
                    {
                        empty = empty + " and ";
                    }
                }
                empty = empty + hashtable[str2].ToString();
            }
            return empty;
        }

        public static void InitFreeFull(eSessionProvider provider)
        {
            if (FreeFullVersionsTable == null)
            {
                FreeFullVersionsTable = new Hashtable();
            }
            // Calling again for the same provider overwrites its entry with a fresh check.
            FreeFullVersionsTable[provider] = AD_Utils.IsFullVersion(Shared_Methods.GetProviderProductCode(provider));
        }

        public static bool IsAllProvidersFree()
        {
            // With no table yet, every provider is treated as free.
            if (FreeFullVersionsTable == null)
            {
                return true;
            }
            foreach (eSessionProvider local in FreeFullVersionsTable.Keys)
            {
                eSessionProvider provider = local;
                if ((bool)FreeFullVersionsTable[provider])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A provider without an entry makes the unboxing cast fail, so InitFreeFull must have
        /// recorded it.
        /// </summary>
        public static bool IsProividerFullVersion(eSessionProvider provider)
        {
            return ((FreeFullVersionsTable != null) && ((bool)FreeFullVersionsTable[provider]));
        }

        /// <summary>
        /// Does not read or update FreeFullVersionsTable.
        /// </summary>
        public static bool MBProividerFullVersion(eSessionProvider provider)
        {
            return AD_Utils.IsFullVersion(Shared_Methods.GetProviderProductCode(provider));
        }
    }
}
