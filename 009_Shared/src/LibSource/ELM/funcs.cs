/*
 * Static helpers for license handling: reading a product's install path from the registry, testing
 * bit flags, reading a stored boolean through LSA_Utils, counting distinct computers among
 * licensed items, and building an event-log file name. The methods share no state and can be
 * called in any order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using sessioninterfaces;
using RepositoryLib;
using EllaVanLib;

namespace ELMLib
{
    public class funcs
    {
        public static string get_path(string productcode)
        {
            string resul = "";
            // The Wow6432Node key is tried first and the plain key only if that is absent; an
            // empty string is returned when neither key exists or InstallPath is unset.
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Wow6432Node\\EllaVan\\" + productcode);
            if (rk == null)
                rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\EllaVan\\" + productcode);
            if (rk != null)
                resul = rk.GetValue("InstallPath", "").ToString();
            return resul;
        }

        public static bool IsFlag(uint uFlags, uint f)
        {
            // True only when every bit of f is set in uFlags: uFlags 0b0110 with f 0b0100 gives
            // true, f 0b0101 gives false, and f 0 always gives true.
            return (f == (f & uFlags));
        }

        public static bool IsSubProduct()
        {
            try
            {
                EllaVanLib.LSA_Utils lsa = new EllaVanLib.LSA_Utils("NLR");
                bool res;
                string rdata = lsa.ReadPrivateData();
                // An empty value, non-boolean text or any exception all give false.
                if (!String.IsNullOrEmpty(rdata) && bool.TryParse(rdata, out res))
                {
                    return res;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public static int GetLicensedItemsCount(List<LicensedItem> items)
        {
            //get only computers
            items = items.FindAll(item => item.Type.Equals("computer", StringComparison.OrdinalIgnoreCase));
            //removing duplicates
            List<LicensedItem> its = new List<LicensedItem>();
            // Each later item whose name matches an earlier one, ignoring case, is queued for
            // removal, so the first of each name remains: names A, a, B count as 2.
            for (int i = 0; i < items.Count; i++)
            {
                for (int j = i + 1; j < items.Count; j++)
                {
                    if (items[i].Name.Equals(items[j].Name, StringComparison.InvariantCultureIgnoreCase))
                        its.Add(items[j]);
                }
            }
            foreach (LicensedItem it in its)
            {
                items.Remove(it);
            }
            return items.Count;
        }

        public static string EvtFileName(string compName, string eventLog, DateTime dateFrom, DateTime dateTo)
        {
            string result;
            // A double underscore separates the two date parts.
            result = compName + "_" + eventLog + "_" + EllaVanLib.AD_Utils.ConstructFileName(dateFrom) + "__" + EllaVanLib.AD_Utils.ConstructFileName(dateTo);
            return result;
        }
    }
}
