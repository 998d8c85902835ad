/// <summary>What the management console asks of a quiet-mode report (QuietMode.xml in the install folder).</summary>
public class CRVMQuietModeParams
{
    public System.DateTime sess_date1;
    public System.DateTime sess_date2;
    public System.DateTime interval_from;
    public System.DateTime interval_to;
    public string ReportPath;
    public string ConfReportPath;
    public sessioninterfaces.eSessionProvider provider;
    public string VMServername;
}
