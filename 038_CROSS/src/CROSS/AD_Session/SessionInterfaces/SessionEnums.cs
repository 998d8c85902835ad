namespace sessioninterfaces
{
    /// <summary>
    /// The session providers (products) of the suite; the value is the provider order kept in the provider metadata.
    /// </summary>
    public enum eSessionProvider
    {
        none = 0,
        NoNe = none,
        spNone = none,
        MetaDefaultProvider = none,
        Active_Directory = 1,
        ActiveDirectory = Active_Directory,
        ACTIVE_DIRECTORY_WMI = Active_Directory,
        Group_Policies = 2,
        Exchange = 3,
        ScExchProvider = 4,
        ELM = 5,
        ELMVista = 6,
        FS = 7,
        SP = 8,
        Registry = 9,
        VM = 10,
        spVM = VM,
        spVMEnterprise = 11,
        NCM = 12,
        NCM_uber_Reposit = 13,
        Other_Reposits = 14,
        ETP = 15,
        UPM = 16,
        OM = 17,
        DES = 18,
        ACS = 19,
        ACG = 20,
        VSR = 21,
        RealTime = 22,
        espIUT = 23,
        espPen = 24,
        MetaPENADFamiliarProvider = 25,
        eSPNetAuditor = 26,
        eSPOrigLogonLogoffTracker = 27,
        eSPRecentLogonLogoffTracker = 28,
        MetaPENProvider = 29,
        SQL = 30
    }

    /// <summary>
    /// Status of a collected session (snapshot).
    /// </summary>
    public enum SessionStatus
    {
        OK = 0,
        Sucess = OK,
        Completed = OK,
        Warning = 1,
        Error = 2,
        ERROR = Error,
        NODUMP = 3,
        TIMEOUT = 4,
        Unknown = 5,
        In_Process = 6,
        Open = 7,
        NewBase = 8,
        ReadyForReport = 9,
        SentReport = 10,
        Obsoleted = 11
    }

    /// <summary>
    /// Status of a running report.
    /// </summary>
    public enum SessionReportRunnerStatus
    {
        rsRunning = 0,
        rsStopped = 1,
        rsCompleted = 2
    }

    /// <summary>
    /// How a provider's sessions are parameterized.
    /// </summary>
    public enum ProviderParameterStyle
    {
        Raw = 0,
        ELM_Host = 1,
        ELM_IP = 2,
        ELM_EventLogs = 3
    }

    /// <summary>
    /// Result of initializing a session provider.
    /// </summary>
    public enum ProviderInitStatus
    {
        InitializedWithWarning = 1,
        ERROR_NO_DATA = 2
    }
}
