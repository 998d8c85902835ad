using System.Collections.Generic;
using System.Windows.Forms;
using UAVR.ServerLib;
using UAVR.ServerLib.AdHocReports;

namespace EllaVan.UAVRProvider.Helpers
{
    public static class HelpFunc
    {
        /// <summary>The report's query as the report viewer's heading shows it.</summary>
        public static string HumanReadableQueryFromParameters(ReportParameters parameters)
        {
            SessionQuery q = parameters.query;
            var parts = new List<string>();
            parts.Add(string.Format("From {0:g} to {1:g}", q.from.ToLocalTime(), q.to.ToLocalTime()));
            parts.Add("servers: " + Names(q.servers));
            parts.Add("users: " + Names(q.users));
            if (q.Application != null && q.Application.Count > 0)
                parts.Add("applications: " + Names(q.Application));
            if (!string.IsNullOrEmpty(q.Text))
                parts.Add("text: \"" + q.Text + "\"");
            parts.Add("grouped " + parameters.grouping.ToString().Replace("By", "by ").ToLowerInvariant() + (parameters.isDetailed ? ", detailed" : string.Empty));
            return string.Join("; ", parts.ToArray());
        }

        private static string Names(List<string> names)
        {
            return names == null || names.Count == 0 ? "all" : string.Join(", ", names.ToArray());
        }
    }
}

namespace EllaVan.UAVRProvider
{
    public static class FlagHolder
    {
        /// <summary>Turns the controls on or off together.</summary>
        public static void SetEnabled(List<Control> controls, bool enabled)
        {
            foreach (Control control in controls)
                control.Enabled = enabled;
        }
    }
}
