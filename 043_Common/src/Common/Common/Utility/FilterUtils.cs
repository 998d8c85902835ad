/*
 * Turns ';'-separated wildcard patterns into one anchored regular expression, in which * matches
 * any run of characters and ? matches any single character.
 */
using System;
using System.Collections.Generic;


namespace UAVR.Common
{
    public static class FilterUtils
    {
        /// <summary>
        /// Converts wildcard string to regex string.
        /// </summary>
        /// <param name="wildcardstring">The string containing the wildcards.</param>
        /// <returns>The regex equivalent of the string containing the wildcards.</returns>
        public static string WildcardToRegex(string wildcardstring)
        {
            string s = wildcardstring;
            // Dots are escaped before ? and * are replaced, so the dots those replacements add
            // stay regex wildcards. Example: *.log becomes ^.*?\.log$.
            s = s.Replace(".", @"\.");
            s = s.Replace("(", @"\(");
            s = s.Replace(")", @"\)");
            s = s.Replace("[", @"\[");
            s = s.Replace("]", @"\]");
            s = s.Replace("{", @"\{");
            s = s.Replace("}", @"\}");
            s = s.Replace("$", @"\$");
            s = s.Replace("^", "[^]");
            s = s.Replace("?", ".");
            s = s.Replace("*", ".*?");
            

            // An empty pattern becomes ^.*$, which matches anything.
            if (s.Length == 0)
                s = ".*";

            return "^" + s + "$";
        }

        public static string WildcardListToRegex(string filter)
        {
            List<string> lst = new List<string>();
            // Example: '*.txt; *.log' gives (^.*?\.txt$)|(^.*?\.log$). Blank entries are dropped,
            // and an empty filter gives an empty string.
            foreach (string wildcard in filter.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                lst.Add(string.Format(@"({0})", WildcardToRegex(wildcard.Trim())));
            }
            return string.Join("|", lst.ToArray());
        }

    }
}
