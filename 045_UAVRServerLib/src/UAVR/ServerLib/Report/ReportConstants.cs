namespace UAVR.ServerLib.Report
{
    public static class ReportConstants
    {
        public const string HtmlReportExtension = ".html";
    }
}
