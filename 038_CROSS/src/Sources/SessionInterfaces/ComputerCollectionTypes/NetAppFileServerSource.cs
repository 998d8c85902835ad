using System;
using System.Collections.Generic;
using System.Text;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// A NetApp filer audited as a file server: its hosts, the account and the folders its audit logs go to.
    /// </summary>
    [Serializable]
    public class NetAppFileServerSource : WindowsFileServerSource
    {
        public enum ConnectionType
        {
            Auto = 0,
            Https = 1,
            Http = 2
        }

        private ConnectionType conType = ConnectionType.Auto;
        private List<string> netAppFilerList = new List<string>();
        private string login = String.Empty;
        private string password = String.Empty;
        private string shareLogPath = String.Empty;
        private string localLogPath = String.Empty;

        public ConnectionType ConType
        {
            get { return conType; }
            set { conType = value; }
        }

        /// <summary>Host names or IPs of the filers.</summary>
        public List<string> NetAppFilerList
        {
            get { return netAppFilerList; }
            set { netAppFilerList = value; }
        }

        public string Login
        {
            get { return login; }
            set { login = value; }
        }

        /// <summary>The password, encrypted with <see cref="EllaVanEncription"/>.</summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string ShareLogPath
        {
            get { return shareLogPath; }
            set { shareLogPath = value; }
        }

        public string LocalLogPath
        {
            get { return localLogPath; }
            set { localLogPath = value; }
        }

        public override object Clone()
        {
            NetAppFileServerSource clone = (NetAppFileServerSource)base.Clone();
            clone.NetAppFilerList = new List<string>(netAppFilerList);
            return clone;
        }

        /// <summary>The settings as lines for a summary page.</summary>
        public string NetAppInfoToString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(ToStringEx());
            if (netAppFilerList.Count > 0)
                text.AppendLine("Filers: " + String.Join(", ", netAppFilerList.ToArray()));
            text.AppendLine("Connection type: " + conType);
            text.AppendLine("Login: " + login);
            text.AppendLine("Local log folder: " + localLogPath);
            text.Append("Shared log folder: " + shareLogPath);
            return text.ToString();
        }
    }

    /// <summary>
    /// An EMC Celerra audited as a file server.
    /// </summary>
    [Serializable]
    public class CelerraFileServerSource : WindowsFileServerSource
    {
    }
}
