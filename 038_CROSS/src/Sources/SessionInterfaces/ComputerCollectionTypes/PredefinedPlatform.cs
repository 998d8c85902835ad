namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// The built-in platforms; the value is the platform ID kept in the configuration.
    /// </summary>
    public enum PredefinedPlatform
    {
        ExchangeServer = 1,
        ExchangeOnline = 2,
        SharePointFarm = 3,
        ActiveDirectory = 4,
        VMwarevCenter = 5,
        SQLServer = 6,
        HPEServers = 7,
        DellServers = 8,
        VMwareESX = 9,
        WindowsFileServer = 10,
        SQLSyslog = 11
    }
}
