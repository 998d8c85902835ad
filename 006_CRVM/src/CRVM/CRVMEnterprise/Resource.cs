/// <summary>Names the settings of the VMware change reporter share with the other parts.</summary>
internal static class Resource
{
    /// <summary>Follows CmdLineParser.SEPARATOR between the e-mail addresses a field shows.</summary>
    public const string SEPARATOR = " ";

    /// <summary>The registry key of a server's database settings (DB_Utils).</summary>
    public const string dbCrvm = "Database Settings";
}
