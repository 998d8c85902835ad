using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ellavan.UAVR.Agent.Interfaces;
using Configuration;
using UAVR.Common;

namespace UAVRServer
{
    /// <inheritdoc cref="Ellavan.UAVR.Agent.Interfaces.IUAVRRemoteAgent" />
    internal class ClntUAVRAgent : ClientBase<IUAVRRemoteAgent>, IUAVRRemoteAgent
    {
        public ClntUAVRAgent(System.ServiceModel.Channels.Binding binding, EndpointAddress address) : base(binding, address)
        {
        }

        /// <inheritdoc cref="Ellavan.UAVR.Agent.Interfaces.IUAVRRemoteAgent.Version" />
        public Version Version => Channel.Version;

        /// <inheritdoc cref="Ellavan.UAVR.Agent.Interfaces.IUAVRRemoteAgent.GetConfigurationHash" />
        public byte[] GetConfigurationHash() => Channel.GetConfigurationHash();

        /// <inheritdoc cref="Ellavan.UAVR.Agent.Interfaces.IUAVRRemoteAgent.UpdateConfiguration" />
        public void UpdateConfiguration(AgentConfiguration configuration) => Channel.UpdateConfiguration(configuration);

        #region UAVR 10

        public IEnumerable<string> GetSessionList()
            => Channel.GetSessionList();

        public SessionInfo GetSessionInfo(string sessionId)
            => Channel.GetSessionInfo(sessionId);

        public IEnumerable<string> GetSessionFileList(string sessionId)
            => Channel.GetSessionFileList(sessionId);

        public SessionFileInfo GetSessionFileInfo(string sessionId, string fileName)
            => Channel.GetSessionFileInfo(sessionId, fileName);

        public int ReadSessionFile(string sessionId, string fileName, long offset, int count, out byte[] data)
            => Channel.ReadSessionFile(sessionId, fileName, offset, count, out data);

        public bool DeleteSession(string sessionId)
            => Channel.DeleteSession(sessionId);
        #endregion
    }
}
