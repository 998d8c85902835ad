/*
 * Installs an agent on a machine under a given account with string parameters, or uninstalls it by
 * product code.
 */
namespace UAVRServer.AgentInstallation.Interfaces
{
    #region Using Directives

    using System.Collections.Generic;

    using Ellavan.UAVR.ConfigServer;

    #endregion

    public interface IAgentInstaller
    {
        void Install(SecuredAccount account, string machine, Dictionary<string, string> parameters);

        void Uninstall(SecuredAccount account, string machine, string productCode);
    }
}
