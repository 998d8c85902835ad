/*
 * Runs one agent installation per target computer and reports the outcome to the item being
 * installed. Execute takes a per-computer lock and calls the subclass's Perform. Execute then
 * marks the item complete, or turns any exception into a failure message. Subclasses use the
 * helpers to look up the installed agent through a product searcher and to compare its version
 * with the version of the executing assembly.
 */
using System;

using TaskLib;
using System.Threading;
using UAVR.AgentInstallation;
using System.Reflection;
using UAVR.ManagedObjectManagement.ComputerManagement.Installation;
using UAVR.Common;
using UAVR.ServerLib;
using UAVR.Common.InstalledProductsSearcher;
using UAVR.Common.Helpers;
using UAVR.Common.Errors;
using UAVR.Common.Impersonation;

namespace UAVR.Tasks.InstallationTasks
{
    abstract class BaseInstallationTask : BaseTask
    {
        /// <summary>
        /// Creates one product searcher per computer that is queried, in GetInstalledAgentInfo.
        /// </summary>
        protected readonly IInstalledProductSearcherFactory productSearcherFactory;
        protected readonly IInstallableItem installInfo;
        protected readonly IAgentInstaller agentInstaller;

        /// <summary>
        /// Reached only through the private StartTime property.
        /// </summary>
        private DateTime? startTime = null;

        public BaseInstallationTask(IInstallableItem installInfo, IAgentInstaller agentInstaller, IInstalledProductSearcherFactory productSearcherFactory)
            :base(installInfo.Settings.ComputerName, TaskType.INSTALLATION)
        {
            this.productSearcherFactory = productSearcherFactory;
            this.installInfo = installInfo;
            this.agentInstaller = agentInstaller;
        }

        private DateTime? StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public override TaskExecutionStatusEnum Execute()
        {
            TraceService.InstallationTaskLogger.Debug("Running {0} under user {1}", this, installInfo.Settings.Account);
            // string.Intern gives equal computer names the same string object, so Monitor locks on
            // one shared object for each computer across all tasks.
            string computerLock = string.Intern("UAVR_Installation_" + installInfo.Settings.ComputerName);

            // If another installation for the same computer holds the lock, Perform is not run and
            // SUCCESS is returned at once.
            if (Monitor.TryEnter(computerLock))
            {
                try
                {
                    TaskExecutionStatusEnum returnValue = Perform();
                    this.installInfo.Complete();
                    return returnValue;
                }
                catch (Exception ex)
                {
                    TraceService.InstallationTaskLogger.Error("Installation Failed", ex);

                    // Exceptions are checked in order: impersonation, then WMI, then product
                    // search, then any other exception, which falls back to its own message.
                    if (ex is UAVR.Common.Impersonation.ImpersonationException)
                        installInfo.Fail(string.Format(InstallationMessages.LogonFailure, installInfo.Settings.Account));
                    else
                        if (ExceptionHelper.IsWMIException(ex))
                            installInfo.Fail(InstallationMessages.WMIFailure);
                        else
                            if (ex is ProductSearchException)
                                installInfo.Fail(InstallationMessages.ProductSearchFailure);
                            else
                                installInfo.Fail(ex.Message);

                    return TaskExecutionStatusEnum.FAIL;
                }
                finally
                {
                    // Releases the lock on every path out of the try, including the FAIL return.
                    Monitor.Exit(computerLock);
                }
            }
            return TaskExecutionStatusEnum.SUCCESS;
        }
        protected Version GetInstallationVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        protected UAVR.Common.InstalledProductsSearcher.ProductInfo GetInstalledAgentInfo(string computerName)
        {
            IInstalledProductSearcher productSearcher = productSearcherFactory.MakeSearcher(computerName);

            // The product key passed to Find depends on the license, as chosen by
            // GetNetOnlyOrNetAndJava.
            UAVR.Common.InstalledProductsSearcher.ProductInfo installedService = productSearcher.Find(GetNetOnlyOrNetAndJava());

            // Searcher errors are only logged here. The lookup result is still returned, and it
            // may be null.
            if (productSearcher.HasError)
            {
                foreach (Error error in productSearcher.Errors)
                {
                    if(error.HasException)
                        TraceService.InstallationTaskLogger.Error(error.Message, error.Exception);
                    else
                        TraceService.InstallationTaskLogger.Warning(error.Message);
                }
            }

            if (installedService != null)
                TraceService.InstallationTaskLogger.Debug("Current installation on {1} have product {0}", GetNetOnlyOrNetAndJava(), computerName);
            else
                TraceService.InstallationTaskLogger.Debug("Current installation on {1} don't have product {0}", GetNetOnlyOrNetAndJava(), computerName);

            return installedService;
        }

        protected string GetNetOnlyOrNetAndJava()
        {
            // A full license selects the combined product key, and any other license selects the
            // .NET-only key.
            return UAVR.ServerLib.ProductInfo.GetLicenseInfo().IsFull ? @"\.NET_and_Java" : @"\.NET";
        }
        abstract protected TaskExecutionStatusEnum Perform();

        /// <summary>
        /// Compares major, then minor, then build, and ignores revision. For example, installed
        /// 5.2.10 against current 5.2.10 returns true, while installed 5.3.0 against current 5.2.99
        /// returns false.
        /// </summary>
        protected bool VersionSameOrLess(UAVR.Common.InstalledProductsSearcher.ProductInfo si)
        {
            Version current = GetInstallationVersion();
            if (si.Version.Major != current.Major)
                return si.Version.Major < current.Major;
            if (si.Version.Minor != current.Minor)
                return si.Version.Minor < current.Minor;
            return !(si.Version.Build > current.Build);
        }
    }
}
