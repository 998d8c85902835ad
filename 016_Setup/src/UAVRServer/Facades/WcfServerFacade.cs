using System.Collections.Generic;
using UAVR.Facades.Interfaces;

namespace UAVRServer.Facades
{
    internal class WcfServerFacade
    {
        private readonly IEnumerable<IServerFacadeHandler> _handlers;
        public WcfServerFacade(params IServerFacadeHandler[] handlers)
        {
            _handlers = handlers;
        }

        public void StartListening()
        {
            foreach (var hndlr in _handlers)
            {
                hndlr.Register();
            }
        }

        public void StopListening()
        {
            foreach (var hndlr in _handlers)
            {
                hndlr.UnRegister();
            }
        }
    }
}
