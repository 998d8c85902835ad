/*
 * Exposes server handlers to local clients over a .NET Remoting IPC channel. StartListening first
 * registers one IPC channel with a binary formatter that accepts every serializable type. It then
 * calls Register on each handler. StopListening calls UnRegister on each handler.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using UAVR.Common.Helpers;
using UAVR.Facades.Interfaces;

namespace UAVR.Facades
{
    class IpcServerFacade
    {
        #region Private Fields

        /// <summary>
        /// The channel listens on the IPC port named rme-toolbox-, does not ask for exclusive use
        /// of that name, and admits only callers in the local administrators group.
        /// </summary>
        private readonly IDictionary ipcProperties = new Hashtable
                                                         {
                                                             {"portName", "rme-toolbox-"},
                                                             {"exclusiveAddressUse", "false"},
                                                             {"authorizedGroup", SecurityHelper.AdministratorsGroupName}
                                                         };

        /// <summary>
        /// Handlers are registered in the order given and all share the one channel created in
        /// registerChannels.
        /// </summary>
        private readonly IEnumerable<IServerFacadeHandler> communications;

        #endregion

        #region Constructors

        public IpcServerFacade(IEnumerable<IServerFacadeHandler> communications)
        {
            this.communications = communications;
        }

        #endregion

        #region Public Implementation

        public void StartListening()
        {
            registerChannels();
            registerCommunications();
        }

        #endregion

        #region Private Implementation

        private void registerCommunications()
        {
            foreach (var communication in communications)
                communication.Register();
        }

        private void registerChannels()
        {
            // TypeFilterLevel.Full lets the server deserialize every type sent to it, including
            // object references, instead of the low default set.
            var bf = new BinaryServerFormatterSinkProvider
            {
                TypeFilterLevel = TypeFilterLevel.Full,
            };

            var configProvider = new BinaryClientFormatterSinkProvider();
            var channel = new IpcChannel(ipcProperties, configProvider, bf);
            // The second argument asks Remoting to secure the channel.
            System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(channel, true);
        }

        public void StopListening()
        {
            foreach (var communication in communications)
                communication.UnRegister();
        }
        #endregion
    }

}
