using System.Collections.Generic;
using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// Checks NetApp settings against the filers (implemented by the provider that audits NetApp).
    /// </summary>
    public interface INetAppVerifier
    {
        NetAppReport VerifyNetApp(NetAppFileServerSource source);
    }

    /// <summary>
    /// The problems a NetApp verification found.
    /// </summary>
    public class NetAppReport
    {
        private readonly List<NetAppReportItem> problemList = new List<NetAppReportItem>();

        public List<NetAppReportItem> ProblemList
        {
            get { return problemList; }
        }
    }

    /// <summary>
    /// One problem of a NetApp verification.
    /// </summary>
    public class NetAppReportItem
    {
        private readonly string text;
        private readonly MessageBoxIcon icon;

        public NetAppReportItem(string text, MessageBoxIcon icon)
        {
            this.text = text;
            this.icon = icon;
        }

        public string Text
        {
            get { return text; }
        }

        public MessageBoxIcon Icon
        {
            get { return icon; }
        }
    }

    /// <summary>
    /// A connection type with its display name, for the protocol list.
    /// </summary>
    public class ConnectionProtocol
    {
        private readonly NetAppFileServerSource.ConnectionType connectionType;
        private readonly string name;

        public ConnectionProtocol(NetAppFileServerSource.ConnectionType connectionType, string name)
        {
            this.connectionType = connectionType;
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public NetAppFileServerSource.ConnectionType ConnectionTypeValue
        {
            get { return connectionType; }
        }
    }
}
