namespace UavrAgent.Interfaces
{
    /// <summary>
    /// The agent's side of the connection that an agent hands to IUAVRServer.Connect (the agent program is not in the tree).
    /// </summary>
    public interface IUAVRRemoteAgent
    {
    }
}
