/*
 * Runs the server as the Windows service uavr. OnStart exits the process if the license is past
 * its support period. Otherwise it builds the parts in dependency order: task processors first,
 * then the computer registry and the managed object collection, both loaded from their files. Next
 * come two recurring deferred tasks, a configuration tracker whose changes queue reconfiguration
 * tasks, and last the TCP facade for agents and the IPC facade for local tools. OnStop stops the
 * facades, processors and tracker, then saves both stores.
 */
using System;
using System.ServiceProcess;
using EllaVan.ChangeReporterConfigurator;
using Server;
using TaskLib;
using UAVR;
using UAVR.Common;
using UAVR.Common.Helpers;
using UAVR.Configuration;
using UAVR.Facades;
using UAVR.Facades.Interfaces;
using UAVR.ManagedObjectManagement;
using UAVR.ManagedObjectManagement.ComputerIdentification;
using UAVR.ServerLib;
using UAVR.Tasks.Common;
using static UAVR.TraceService;
using UavrServer.ComputerRegistry;
using UavrServer.lib.Configuration;
using UavrServer.ManagedObjectManagement;
using UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UavrServer.Tasks;

namespace Server
{
    public partial class MainService : ServiceBase
    {
        #region Private Fields

        /// <summary>
        /// Stays null, since InitializeComponent creates no components; Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private IpcServerFacade serviceFacade;
        private TcpServerFacade agentFacade;

        private InstantTaskProcessor instantProcessor;
        private CompositeProcessor deferredProcessor;
        private ConfigurationTracker<UavrServerConfiguration> configurationTracker;

        private ManagedObjectCollection managedObjects;
        private GlobalComputerRegistry computerRegistry;

        #endregion

        #region Constructors

        public MainService()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Protected

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">flag to release managed resources</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when called from Dispose(); the base class releases
            // the service's own resources in both cases.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Implementation

        /// <summary>
        /// Sets the name under which the service control manager knows and runs this service.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "uavr";
        }

        protected override void OnStart(string[] args)
        {
            // Subscribed first so that unhandled exceptions from the rest of startup, or later
            // from any thread, are logged.
            AppDomain.CurrentDomain.UnhandledException += CaptureFatalErrors;

            CommonLogger.Info("UAVR service starting");

            #region Check Product's License

            // Environment.Exit ends the whole process with code 1 before any processor, store or
            // listener is created, so OnStart never returns in that case.
            if (ProductInfo.GetLicenseInfo().IsNewerThanSupport)
            {
                CommonLogger.Warning("License has exceeded the period of support, uninstalling service");

                Environment.Exit(1);
            }

            #endregion

            #region Tasks infrastructure

            instantProcessor = new InstantTaskProcessor(TaskLogger, 2);
            instantProcessor.Start();

            // Leaves one processor core free, with at least one worker, plus the configured extra:
            // 4 cores and 2 extra give 3 + 2 = 5 workers, and 1 core with 0 extra gives 1.
            var workersCount = Math.Max(1, Environment.ProcessorCount - 1) + ServerEngineConfiguration.Instance.AdditionalWorkersCount;
            deferredProcessor = new CompositeProcessor(TaskLogger, workersCount,
                ServerEngineConfiguration.Instance.DeferredTaskReadyCheckInterval,
                ServerEngineConfiguration.Instance.DefaultReDeferrPeriod);
            deferredProcessor.Start();

            #endregion

            #region Persistance infrastracture

            computerRegistry = new GlobalComputerRegistry(
                new DefaultPersistanceProvider<SharedComputerRegistryRecord>(GlobalRegistryLogger,
                    FileLocations.AgentStorage));
            // The registry is loaded before the factory is built, because ManagedObjectFactory,
            // the installation task and the facades all use it.
            computerRegistry.Load();

            ManagedObjectFactory factory = new ManagedObjectFactory(ManagedObjectCollectionLogger, computerRegistry, deferredProcessor, new RegistryIdentityProvider());
            managedObjects = new ManagedObjectCollection(ManagedObjectCollectionLogger, factory,
                new DefaultPersistanceProvider<ManagedObjectPersistenceRecord>(ManagedObjectCollectionLogger,
                    FileLocations.ManagedObjectStateStorage));
            // Managed object state is restored after the registry, on which its factory depends.
            managedObjects.LoadState();

            #endregion

            #region Common tasks

            // The installer gets the folder of the running executable as its product path and the
            // license IsFull flag as its web flag, so a full license selects webinstall.xpl.
            deferredProcessor.EnqueueDeferredTask(
                new GenericDeferredTask(TaskLogger,
                    new InstallationManagementTask(computerRegistry, deferredProcessor,
                        new UAVR.AgentInstallation.AgentInstaller(
                            System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName),
                            ProductInfo.GetLicenseInfo().IsFull),
                        new UAVR.Common.InstalledProductsSearcher.InstalledProductSearcherFactory()),
                    ServerEngineConfiguration.Instance.AgentInstallationTaskInterval));

            deferredProcessor.EnqueueDeferredTask(
                new GenericDeferredTask(TaskLogger, new ComputerSourceRefreshTask(managedObjects), ServerEngineConfiguration.Instance.ComputerSourceRefreshInterval));

            #endregion

            #region Reconfiguration

            // Started only after the instant processor and managed objects exist, because
            // ConfigurationChanged queues work that needs both.
            configurationTracker = new ConfigurationTracker<UavrServerConfiguration>(ConfigurationLogger, ConfigurationSettings.EllaVanChangeReporterConfigFilePath, new UAVRConfigurationProvider(ConfigurationLogger), ServerEngineConfiguration.Instance.ConfigurationCheckInterval);
            configurationTracker.Changed += ConfigurationChanged;
            configurationTracker.Start();

            #endregion

            #region Agent's facades and Server's facades

            // Listening starts last, so remote requests arrive only after the stores are loaded
            // and the recurring tasks are queued.
            RegisterFacades();

            #endregion

            CommonLogger.Info("UAVR service started");
        }

        private void CaptureFatalErrors(object sender, UnhandledExceptionEventArgs args)
        {
            // Only logs the exception; this handler cannot stop the runtime from ending the
            // process.
            CommonLogger.Fatal("A fatal error occured", (Exception)args.ExceptionObject);
        }

        protected override void OnStop()
        {
            CommonLogger.Info("UAVR Service stopping");

            // Listeners stop first, so no new remote request starts work while the processors shut
            // down.
            agentFacade.StopListening();
            serviceFacade.StopListening();

            // Both processors are stopped with the correct-stop and interrupt timeouts from the
            // engine configuration.
            instantProcessor.Stop(true, ServerEngineConfiguration.Instance.WorkersCorrectStopTimeout,
                ServerEngineConfiguration.Instance.WorkersInteruptTimeout);
            deferredProcessor.Stop(true, ServerEngineConfiguration.Instance.WorkersCorrectStopTimeout,
                ServerEngineConfiguration.Instance.WorkersInteruptTimeout);

            configurationTracker.Stop();

            // State is saved only after the processors and the tracker have been stopped, so their
            // tasks are no longer changing it during the save.
            managedObjects.SaveState();
            computerRegistry.Save();

            CommonLogger.Info("UAVR Service stopped");
        }

        #region Private

        private void RegisterFacades()
        {
            // Agents reach the server over TCP through UAVRServerHandler, while local tools use
            // IPC, which hosts both the toolbox handler and the managed agents handler.
            UAVRServerHandler agentComminication = new UAVRServerHandler(AgentRequestLogger, computerRegistry, managedObjects);
            agentFacade = new TcpServerFacade(new IServerFacadeHandler[] { agentComminication });
            agentFacade.StartListening();

            ServerToolboxHandler toolboxCommunication = new ServerToolboxHandler(CommonRemoteRequestsLogger, computerRegistry, managedObjects);
            UAVR.Facades.Handlers.ManagedAgentsHandler managedAgentsCommunication = new UAVR.Facades.Handlers.ManagedAgentsHandler(CommonRemoteRequestsLogger, managedObjects);
            serviceFacade = new IpcServerFacade(new IServerFacadeHandler[] { toolboxCommunication, managedAgentsCommunication });
            serviceFacade.StartListening();
        }

        private void ConfigurationChanged(UavrServerConfiguration newConfiguration)
        {
            // Only queues the work; the ReconfigurationTask gets the managed objects and the new
            // configuration and runs on the instant processor.
            instantProcessor.EnqueueTask(new ReconfigurationTask(managedObjects, newConfiguration));
        }

        #endregion

        #endregion
    }
}
