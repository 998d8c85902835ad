// The lost strings of ManagedAgentsHandler (an obfuscator's Loc class, missing from the tree), as a lookup table: the
// console's endpoint address of the agent list and the handler's trace messages, inferred from their use.
namespace UAVR.Facades.Handlers
{
    internal static class Loc
    {
        internal const string pce = "net.pipe://localhost/UAVRServer/ManagedAgents";
        internal const string cbe = "UAVR Server managed agents listener started";
        internal const string cfe = "GetAgentCollection for managed object {0}";
        internal const string cge = "Managed object {0} not found";
        internal const string che = "Managed object '{0}' is not found.";
        internal const string cde = "GetAgentCollection returns {0} agents of managed object {1}";
    }
}
