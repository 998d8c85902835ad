/*
 * Shared base for remoting-exposed facade handlers: instances never expire under remoting leases,
 * subclasses supply Register, and UnRegister disconnects the object from remoting by default.
 */
using System;
using UAVR.Facades.Interfaces;
using System.Runtime.Remoting;

namespace UAVR.Facades.Handlers
{
    /// <summary>
    /// Base implementation of IServerFacadeHandler
    /// </summary>
    abstract class BaseHandler : MarshalByRefObject, IServerFacadeHandler
    {
        #region properties

        /// <summary>
        /// A null lease keeps the object alive until disconnected.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        #region methods

        public abstract void Register();

        public virtual void UnRegister()
        {
            bool disconnectResult = RemotingServices.Disconnect(this);
        }

        #endregion
    }
}
