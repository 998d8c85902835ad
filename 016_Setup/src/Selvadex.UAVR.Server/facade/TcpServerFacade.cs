/*
 * Exposes server handlers over a .NET Remoting TCP channel on ServerSettings.ServerPort.
 * StartListening registers the channel and then each handler, and StopListening unregisters only
 * the handlers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using UAVR.Facades.Interfaces;
using UAVR.ServerLib;

namespace UAVR.Facades
{
    class TcpServerFacade
    {
        #region Private Fields

        /// <summary>
        /// Built when the facade is constructed, so the port in use is the
        /// ServerSettings.ServerPort value at that moment.
        /// </summary>
        private readonly IDictionary tcpProperties = new Hashtable
        {
            {"portName", "rme-toolbox-"},
            {"port", ServerSettings.ServerPort}
        };

        private readonly IEnumerable<IServerFacadeHandler> communications;

        #endregion

        #region Constructors

        public TcpServerFacade(IEnumerable<IServerFacadeHandler> communications)
        {
            this.communications = communications;
        }

        #endregion

        #region Public Implementation

        public void StartListening()
        {
            // With custom errors off, remote callers receive full exception details instead of a
            // generic error.
            RemotingConfiguration.CustomErrorsMode = CustomErrorsModes.Off;

            var bf = new BinaryServerFormatterSinkProvider
            {
                TypeFilterLevel = TypeFilterLevel.Full,
            };

            // A null client sink provider leaves the client side at its default, while the server
            // side deserializes with the full type filter.
            var channel = new TcpChannel(tcpProperties, null, bf);

            // Registered with ensureSecurity false, so Remoting adds no authentication or
            // encryption on this channel.
            ChannelServices.RegisterChannel(channel, false);

            registerCommunications();
        }

        private void registerCommunications()
        {
            foreach (var communication in communications)
                communication.Register();
        }

        public void StopListening()
        {
            foreach (var communication in communications)
                communication.UnRegister();
        }

        #endregion
    }

}
