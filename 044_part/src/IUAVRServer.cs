/*
 * Lets a remote agent connect to the server and get back a connection result.
 */
using UavrAgent.Interfaces;

namespace UavrServer.Interfaces
{
    public interface IUAVRServer
    {
        UAVR.Common.ServerConnectionResultEnum Connect(IUAVRRemoteAgent agent);
    }
}
