namespace EllaVan.ChangeReporterRealTime.Wizard
{
    /// <summary>
    /// Texts of the new rule wizard's summary, kept in the library's Strings resource.
    /// </summary>
    internal static class Resource
    {
        static string Get(string name)
        {
            return Resources2.GetResourceManager().GetString(name, Resources2.GetCulture());
        }

        internal static string wizatd_lastpage_02 { get { return Get("wizatd_lastpage_02"); } }
        internal static string rprt_title_strRuleName { get { return Get("rprt_title_strRuleName"); } }
        internal static string rprt_title_strRuleDescription { get { return Get("rprt_title_strRuleDescription"); } }
        internal static string rprt_title_strIncludingFilters { get { return Get("rprt_title_strIncludingFilters"); } }
        internal static string rprt_title_strRecipients { get { return Get("rprt_title_strRecipients"); } }
    }
}
