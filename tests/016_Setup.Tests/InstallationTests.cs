using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.ConfigServer;
using TaskLib;
using UAVR.AgentStatuses;
using UAVR.Common.InstalledProductsSearcher;
using UAVRServer.AgentInstallation;
using UAVRServer.ManagedObjectManagement;
using UAVRServer.Persistence;
using UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UavrServer.Tasks;
using Xunit;

namespace UAVRServer.Tests
{
    /// <summary>The agent deployment of a computer the registry holds as pending, as MainService schedules it.</summary>
    [Collection("ConfigServerFolder")]
    public class InstallationTests
    {
        [Fact]
        public void TheDeploymentTaskRunsToTheWmiLaunchAndRecordsItsFailureInTheComputersState()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uavr-install-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "install.xpl"), "agent package");
            string file = Path.Combine(folder, "ServerAgentStorage.XML");
            var account = new SecuredAccount { Username = "svc", Domain = "CORP", CleanPassword = "secret" };
            UAVR.Common.Helpers.SerializationHelper.Obj2XmlFile(new List<SharedComputerRegistryRecord>
            {
                new SharedComputerRegistryRecord
                {
                    UniqID = "agent-1",
                    Owners = new List<OwnerRecord> { new OwnerRecord { Name = "alpha", ComputerName = "localhost", Account = account } },
                    AgentState = new AgentStateRecord(),
                    InstallInfoRecord = new InstallInfoRecord
                    {
                        ComputerName = "localhost", Account = account, Type = InstallationOperationType.Install,
                        Status = InstallationStatus.Pending, StartTime = DateTime.Now,
                    },
                },
            }, file);
            string directory = Environment.CurrentDirectory;
            var processor = new CompositeProcessor(UAVR.TraceService.TaskLogger, 1, TimeSpan.FromSeconds(1), TimeSpan.FromMinutes(1));
            try
            {
                // The installer copies its package to \\<computer>\ADMIN$: on Linux a folder of that name under the current one.
                Environment.CurrentDirectory = folder;
                var registry = new GlobalComputerRegistry(new DefaultPersistanceProvider<SharedComputerRegistryRecord>(UAVR.TraceService.GlobalRegistryLogger, file));
                registry.Load();
                var events = new Events();
                processor.Start();
                new InstallationManagementTask(registry, processor, new AgentInstaller(folder), new InstalledProductSearcherFactory(),
                    new AgentStatusByConfigResolver(UAVR.TraceService.ComputerCollectionLogger), events).Execute();

                var computer = registry.GetComputerByUniqId("agent-1");
                Assert.True(ServiceTests.WaitFor(() => computer.IsFailed, 30), "the deployment failed");
                Assert.Equal(new[] { InstallationMessages.WMIFailure }, computer.InstallInfo.State.Messages);
                Assert.True(Directory.GetFiles(folder, "*install.xpl", SearchOption.AllDirectories).Length == 2, "the package was copied before the launch");
                Assert.Contains(events.Records, r => r.Message.EndsWith(InstallationMessages.WMIFailure));
            }
            finally
            {
                processor.Stop(true, TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));
                Environment.CurrentDirectory = directory;
                Directory.Delete(folder, true);
            }
        }
    }
}
