/*
 * Installs the agent on a remote computer, under the item's account when that account is valid. It
 * first checks for .NET over WMI. It then installs only when no agent is found, or when the
 * installed agent's version is not newer than this build.
 */
namespace UAVR.Tasks.InstallationTasks
{
    using System.Collections.Generic;
    using UAVR.AgentInstallation;
    using UAVR.ManagedObjectManagement.ComputerManagement.Installation;
    using UAVR.ServerLib;
    using UAVR.Common.InstalledProductsSearcher;

    internal class InstallationTask : BaseInstallationTask
    {
               /// <summary>
               /// Passed unchanged to the agent installer. The machine name and port are read once,
               /// when the task is constructed, and they identify this server to the agent.
               /// </summary>
               private readonly Dictionary<string, string> instalProperties = new Dictionary<string, string> { 
            {"IS_INSTALL",  "1"}, 
            {"LOCAL_MANAGED_OBJECT_NAME", System.Environment.MachineName}, 
            {"LOCAL_MANAGED_OBJECT_PORT_NUMBER", ServerSettings.ServerPort.ToString()},
            {"CONF_RUNMODE", "1"}
        };

        public InstallationTask(IInstallableItem installInfo, IAgentInstaller agentInstaller, IInstalledProductSearcherFactory productSearcherFactory) :
            base(installInfo, agentInstaller, productSearcherFactory)
        {
        }

        private void InstallAgent()
        {
            // Runs before any product lookup, so a computer without .NET fails with
            // DotNetInstallationRequired and nothing is installed.
            if (!RemoteComputerInspector.DetectDotNetViaWMI(installInfo.Settings.Account.AccountName, installInfo.Settings.Account.CleanPassword, installInfo.Settings.ComputerName))
                throw new System.Exception(InstallationMessages.DotNetInstallationRequired);

            UAVR.Common.InstalledProductsSearcher.ProductInfo currentInstallation = GetInstalledAgentInfo(installInfo.Settings.ComputerName);

            // A missing agent or a same-or-older version leads to installation. A newer installed
            // version is only logged with a warning, and the task still succeeds.
            if (currentInstallation == null || VersionSameOrLess(currentInstallation))
                agentInstaller.Install(this.installInfo.Settings.Account, this.installInfo.Settings.ComputerName, instalProperties);
            else
                TraceService.InstallationTaskLogger.Warning("Installation on {0} skipped due already installed version with greater number", installInfo.Settings.ComputerName);

       }

        protected override TaskExecutionStatusEnum Perform()
        {
            // An invalid account means the work runs under the current process identity. Otherwise
            // the whole installation, including the WMI check, runs impersonated.
            if (!UavrServer.lib.Configuration.SecuredAccount.IsValid(installInfo.Settings.Account))
                InstallAgent();
            else
                using (UAVR.Common.Impersonation.Impersonator im = new UAVR.Common.Impersonation.Impersonator(installInfo.Settings.Account.Username, installInfo.Settings.Account.Domain, installInfo.Settings.Account.CleanPassword))
                {
                    InstallAgent();
                }

            return TaskExecutionStatusEnum.SUCCESS;

        }

        public override string ToString()
        {
            return string.Format("Installation Task {0} {1}", base.TaskID, base.TaskType);
        }
    }
}
