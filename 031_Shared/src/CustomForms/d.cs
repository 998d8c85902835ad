/// <summary>
/// The default values and captions of the reporting configuration page.
/// </summary>
internal static class d
{
    internal static string eb()
    {
        return "Reporting Configuration Wizard";
    }

    internal static string eh()
    {
        return "\\SQLEXPRESS";
    }

    internal static string ei()
    {
        return "5";
    }

    internal static string ej()
    {
        return "http://";
    }

    internal static string ek()
    {
        return "/Reports_SQLEXPRESS";
    }

    internal static string el()
    {
        return "/ReportServer_SQLEXPRESS";
    }

    internal static string em()
    {
        return "Checking parameters...";
    }
}
