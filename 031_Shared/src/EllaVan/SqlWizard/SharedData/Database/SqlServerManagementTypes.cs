using System;

namespace EllaVan
{
    /// <summary>The bitness of the SQL Server WMI provider asked for (the WMI __ProviderArchitecture context value).</summary>
    public enum WMIProviderArchitecture
    {
        x32 = 32,
        x64 = 64
    }

    public enum ServerProtocolType
    {
        NamedPipes,
        SharedMemory,
        TCPIP,
        VIA
    }
}

namespace EllaVan.SqlServerManagement
{
    public partial class SqlServerNotAvailableException
    {
        public SqlServerNotAvailableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public partial class WMIProviderNotAvailableException
    {
        public WMIProviderNotAvailableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
