/*
 * Bundles a grouping, a session query and two flags; detailed output is on by default.
 */
using UAVR.Common;

namespace UAVR.ServerLib.AdHocReports
{
    public class ReportParameters
    {
        public bool skipTransform;
        public Grouping grouping;
        public bool isDetailed = true;
        public SessionQuery query;
    }
}
