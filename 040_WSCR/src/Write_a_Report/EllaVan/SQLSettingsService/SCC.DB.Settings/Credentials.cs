/// <summary>The account given for the report server (empty: the current account).</summary>
internal sealed class Credentials
{
    public string UserName = string.Empty;
    public string Password = string.Empty;
}

/// <summary>The texts of the report server's credential prompt.</summary>
internal static class StringResources
{
    /// <summary>{0}: the report server.</summary>
    public static string GetWarningText()
    {
        return "The report server {0} refused the current account. Enter an account that can manage its reports.";
    }

    public static string GetMessageText()
    {
        return "Report server credentials";
    }
}
