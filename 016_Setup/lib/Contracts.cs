// The WCF contracts between the UAVR server and its agents (namespaces Ellavan.UAVR.Server.Interfaces and
// Ellavan.UAVR.Agent.Interfaces), missing from the tree: written from the server's handler and its agent client in 016.
// The agent is another program; the server's audit archive item (Ellavan.UAVR.AuditArchive.ItemInfo) is here too.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Configuration;
using UAVR.Common;

namespace Ellavan.UAVR.Server.Interfaces
{
    /// <summary>An agent tells the server that it is up and on which port its own service listens.</summary>
    [ServiceContract]
    public interface IUAVRServer
    {
        [OperationContract(IsOneWay = true)]
        void Connect(string uniqId, int port);
    }
}

namespace Ellavan.UAVR.Agent.Interfaces
{
    /// <summary>The agent's service, which the server calls back: its version and configuration, and its sessions.</summary>
    [ServiceContract]
    public interface IUAVRRemoteAgent
    {
        Version Version { [OperationContract] get; }

        [OperationContract]
        byte[] GetConfigurationHash();

        [OperationContract]
        void UpdateConfiguration(AgentConfiguration configuration);

        [OperationContract]
        IEnumerable<string> GetSessionList();

        [OperationContract]
        SessionInfo GetSessionInfo(string sessionId);

        [OperationContract]
        IEnumerable<string> GetSessionFileList(string sessionId);

        [OperationContract]
        SessionFileInfo GetSessionFileInfo(string sessionId, string fileName);

        [OperationContract]
        int ReadSessionFile(string sessionId, string fileName, long offset, int count, out byte[] data);

        [OperationContract]
        bool DeleteSession(string sessionId);
    }
}

namespace Ellavan.UAVR.AuditArchive
{
    /// <summary>The configuration item (computer source) that a computer, and so its sessions, came from.</summary>
    [Serializable]
    public class ItemInfo
    {
        public string Id { get; set; }

        public string ItemType { get; set; }

        public string ItemValue { get; set; }
    }
}
