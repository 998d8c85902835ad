/*
 * Contract for installing an agent on a named machine with a parameter dictionary, and for
 * uninstalling it by product code.
 */
using System.Collections.Generic;
using UavrServer.lib.Configuration;

namespace UAVR.AgentInstallation
{
	public interface IAgentInstaller
	{
		void Install(SecuredAccount account, string machine,
			Dictionary<string, string> parameters);

		void Uninstall(SecuredAccount account, string machine, string productCode);
	}
}
