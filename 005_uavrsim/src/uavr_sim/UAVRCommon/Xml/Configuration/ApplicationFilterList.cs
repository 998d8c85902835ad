/*
 * Holds an on/off flag and the entries of one application filter list, and renders those entries
 * as display text.
 */
namespace Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable]
    public class ApplicationFilterList
    {
        public bool enabled = false;
        public List<ApplicationFilterItem> appList = new List<ApplicationFilterItem>();

        public override string ToString()
        {
            var items = new string[appList.Count];
            for (int i = 0; i < appList.Count; i++)
	        {
		        items[i] = appList[i].ToString();
	        }
            // A disabled list prints "<disabled>" whatever it holds; an enabled but empty list
            // gives an empty string.
            return enabled ? string.Join(", ", items) : "<disabled>";
        }
    }
}
