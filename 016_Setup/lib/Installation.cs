// Generation B's agent installer and its installation tasks, missing from the tree: written from their callers
// (MainService, InstallationManagementTask) after generation A's AgentInstaller, BaseInstallationTask and
// InstallationTask. The installer copies the agent package to the computer's ADMIN$ share and starts it through WMI
// (Win32_Process.Create); on Linux the WMI call fails, and the task records that failure in the computer's state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.ConfigServer;
using TaskLib;
using UAVR;
using UAVR.Common.Errors;
using UAVR.Common.Helpers;
using UAVR.Common.InstalledProductsSearcher;
using UAVR.ServerLib;
using ProductInfo = UAVR.Common.InstalledProductsSearcher.ProductInfo;
using UAVRServer.AgentInstallation.Interfaces;
using UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces;

namespace UAVRServer.AgentInstallation
{
    internal static class InstallationMessages
    {
        public const string ComputerOffline = "The computer is offline.";
        public const string WMIFailure = "The installer could not be started through WMI.";
        public const string ProductSearchFailure = "The installed products of the computer could not be read.";
        public const string CopyingFilesError = "Can't copy files to remote host to work with them: {0}.";
        public const string InstallationFailureLocalized = "The command '{0}' ended with exit code {1}.";
    }

    public class AgentInstaller : IAgentInstaller
    {
        private const int InstallationTimeoutInMinutes = 5;

        private readonly string productFilesPath;

        public AgentInstaller(string productFilesPath)
        {
            this.productFilesPath = productFilesPath;
        }

        public void Install(SecuredAccount account, string machine, Dictionary<string, string> parameters)
        {
            string package = Path.Combine(productFilesPath, "install.xpl");
            string remoteFolder = @"\\" + machine + @"\ADMIN$\Temp\RME_" + machine;
            try
            {
                Directory.CreateDirectory(remoteFolder);
                File.Copy(package, Path.Combine(remoteFolder, Path.GetFileName(package)), true);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(InstallationMessages.CopyingFilesError, remoteFolder), ex);
            }

            string command = string.Format("rworkers.exe \"{0}\" install rs", @"C:\Windows\Temp\RME_" + machine + @"\" + Path.GetFileName(package));
            if (parameters != null)
                foreach (var item in parameters)
                    command += string.Format(" p_{0} \"{1}\"", item.Key, EscapeArgument(item.Value));
            RunRemote(account, machine, command);
        }

        public void Uninstall(SecuredAccount account, string machine, string productCode)
        {
            RunRemote(account, machine, string.Format("msiexec.exe /x \"{0}\" /qn", productCode));
        }

        private static void RunRemote(SecuredAccount account, string machine, string command)
        {
            var options = new ConnectionOptions();
            if (account != null && !string.IsNullOrEmpty(account.Username))
            {
                options.Username = account.AccountName;
                options.Password = account.CleanPassword;
            }
            var scope = new ManagementScope(@"\\" + machine + @"\root\cimv2", options);
            scope.Connect();
            using (var process = new ManagementClass(scope, new ManagementPath("Win32_Process"), null))
            {
                ManagementBaseObject result = process.InvokeMethod("Create", process.GetMethodParameters("Create"), null);
                uint code = (uint)result["ReturnValue"];
                if (code != 0)
                    throw new Exception(string.Format(InstallationMessages.InstallationFailureLocalized, command, code));
                uint processId = (uint)result["ProcessId"];
                DateTime deadline = DateTime.Now.AddMinutes(InstallationTimeoutInMinutes);
                var query = new ObjectQuery("SELECT ProcessId FROM Win32_Process WHERE ProcessId = " + processId);
                using (var searcher = new ManagementObjectSearcher(scope, query))
                    while (searcher.Get().Count > 0 && DateTime.Now < deadline)
                        Thread.Sleep(1000);
            }
        }

        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }
    }
}

namespace UAVRServer.Tasks.InstallationTasks
{
    using UAVRServer.AgentInstallation;

    public abstract class BaseInstallationTask : BaseTask
    {
        protected readonly IComputer computer;
        protected readonly IAgentInstaller agentInstaller;
        private readonly IInstalledProductSearcherFactory productSearcherFactory;
        private readonly ILogWriter logWriter;

        protected BaseInstallationTask(IComputer computer, IAgentInstaller agentInstaller, IInstalledProductSearcherFactory productSearcherFactory, ILogWriter logWriter, TaskType type)
            : base(computer.InstallInfo.Settings.ComputerName, type)
        {
            this.computer = computer;
            this.agentInstaller = agentInstaller;
            this.productSearcherFactory = productSearcherFactory;
            this.logWriter = logWriter;
        }

        public override TaskExecutionStatusEnum Execute()
        {
            string computerLock = string.Intern("UAVR_Installation_" + computer.InstallInfo.Settings.ComputerName);
            if (!Monitor.TryEnter(computerLock))
                return TaskExecutionStatusEnum.Success;
            try
            {
                Perform();
                computer.InstallInfo.Complete();
                return TaskExecutionStatusEnum.Success;
            }
            catch (Exception ex)
            {
                TraceService.InstallationTaskLogger.Error("Installation failed", ex);
                string message = ExceptionHelper.IsWMIException(ex) || ex is PlatformNotSupportedException || ex is NotImplementedException
                    ? InstallationMessages.WMIFailure
                    : ex is ProductSearchException ? InstallationMessages.ProductSearchFailure : ex.Message;
                computer.InstallInfo.Fail(message);
                computer.IsFailed = true;
                logWriter.AppendRecord(EventsHelper.GetCommonWarningWithoutMoEvent(computer + ": " + message));
                return TaskExecutionStatusEnum.Failed;
            }
            finally
            {
                Monitor.Exit(computerLock);
            }
        }

        protected abstract void Perform();

        protected ProductInfo GetInstalledAgentInfo()
        {
            return productSearcherFactory.MakeSearcher(computer.InstallInfo.Settings.ComputerName).Find(ProductClass.ProductNameUAVR);
        }
    }

    public class InstallationTask : BaseInstallationTask
    {
        public InstallationTask(IComputer computer, IAgentInstaller agentInstaller, IInstalledProductSearcherFactory productSearcherFactory, ILogWriter logWriter)
            : base(computer, agentInstaller, productSearcherFactory, logWriter, TaskType.InstallationTask)
        {
        }

        protected override void Perform()
        {
            ProductInfo installed = GetInstalledAgentInfo();
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            if (installed != null && installed.Version >= version)
                return;
            agentInstaller.Install(computer.InstallInfo.Settings.Account, computer.InstallInfo.Settings.ComputerName, new Dictionary<string, string>
            {
                { "IS_INSTALL", "1" },
                { "LOCAL_MANAGED_OBJECT_NAME", Environment.MachineName },
                { "LOCAL_MANAGED_OBJECT_PORT_NUMBER", ServerSettings.ServerPort.ToString() },
                { "CONF_RUNMODE", "1" }
            });
        }
    }

    public class UnInstallationTask : BaseInstallationTask
    {
        public UnInstallationTask(IComputer computer, IAgentInstaller agentInstaller, IInstalledProductSearcherFactory productSearcherFactory, ILogWriter logWriter)
            : base(computer, agentInstaller, productSearcherFactory, logWriter, TaskType.UnInstallationTask)
        {
        }

        protected override void Perform()
        {
            ProductInfo installed = GetInstalledAgentInfo();
            if (installed != null)
                agentInstaller.Uninstall(computer.InstallInfo.Settings.Account, computer.InstallInfo.Settings.ComputerName, installed.ProductCode);
        }
    }
}
