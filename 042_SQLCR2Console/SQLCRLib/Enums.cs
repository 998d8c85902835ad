namespace SQLCRLib
{
    /// <summary>What a report holds: the changes of the servers' objects (snapshots) or the audited table rows (DML).</summary>
    public enum ReportContentType
    {
        SnapshotsReport = 0,
        Brief = SnapshotsReport,
        Permissions = SnapshotsReport,
        DML_Transactions = 1,
        PermissionsAccountsCustomFields = DML_Transactions
    }

    /// <summary>How a report is delivered: in the mail body (as text or HTML) or with a CSV file as well.</summary>
    public enum ReportResultType
    {
        IN_BODY = 0,
        Txt = IN_BODY,
        IN_BODY_AND_CSV = 1,
        Csv = IN_BODY_AND_CSV
    }

    /// <summary>How a server's report ended.</summary>
    public enum ReportResultState
    {
        None = 0,
        Undefined = None,
        Warning,
        Bad,
        NoBaseline,
        NoBaselineSession
    }

    /// <summary>Where a report goes: the screen (with a progress dialog) or a file made from a command line.</summary>
    public enum OutputFormat
    {
        Screen = 0,
        Html = 1,
        Csv = 2,
        File = 3
    }

    /// <summary>The edition that collected the snapshots.</summary>
    public enum EditionType
    {
        Standard = 0,
        Express = 1
    }
}

namespace SQLCRLib.DataObjects
{
    /// <summary>The SQL Server generations whose trace the product sets up.</summary>
    public enum ServerType
    {
        Unknown = 0,
        Server2K,
        Server2K5
    }
}
