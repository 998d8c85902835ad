using System;
using System.Collections.Generic;

namespace UAVR.Common.Errors
{
    public interface IErrorContainer
    {
        bool HasError { get; }
        IEnumerable<Error> Errors { get; }
    }
}

namespace UAVR.Common.Impersonation
{
    public class ImpersonationException : Exception
    {
        public ImpersonationException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace UAVR.Common.InstalledProductsSearcher
{
    public interface IInstalledProductSearcher
    {
        bool CheckIsInstalled(string displayName);
        ProductInfo Find(string displayName);
        void Refresh();
        IEnumerable<ProductInfo> InstalledProducts { get; }
    }

    public interface IInstalledProductSearcherFactory
    {
        IInstalledProductSearcher MakeSearcher(string machineName);
    }

    public class ProductSearchException : Exception
    {
        public ProductSearchException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace UAVR.Helpers
{
    public static class DnsNameResolver
    {
        /// <summary>The host name (FQDN) of a computer name; false where DNS does not know it.</summary>
        public static bool SafeConvertNameToHostname(string name, out string hostName)
        {
            try
            {
                hostName = System.Net.Dns.GetHostEntry(name).HostName;
                return true;
            }
            catch (System.Exception)
            {
                hostName = null;
                return false;
            }
        }

        /// <summary>True when the name (host, FQDN, "." or "localhost") names this computer.</summary>
        public static bool IsLocalComputer(string machineName)
        {
            if (string.IsNullOrEmpty(machineName) || machineName == "." || string.Equals(machineName, "localhost", StringComparison.OrdinalIgnoreCase))
                return true;
            string host = machineName.Split('.')[0];
            return string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace WTS
{
    public enum WTS_CONNECTSTATE_CLASS
    {
        WTSActive, WTSConnected, WTSConnectQuery, WTSShadow, WTSDisconnected, WTSIdle, WTSListen, WTSReset, WTSDown, WTSInit
    }
}
