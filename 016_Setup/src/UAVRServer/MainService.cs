/*
 * Runs the server as a Windows service. OnStart builds the components in dependency order: the
 * event log writer, two task processors, the computer registry, which is loaded and registered in
 * IServiceFactory, then the managed object collection, the deferred tasks, the configuration
 * tracker and the WCF listeners. Most of these share the event log writer and the composite
 * processor. Configuration changes come in through the tracker's Changed event and are queued on
 * the instant processor as a ReconfigurationTask. OnStop stops intake first, then the processors,
 * then persists the registry and collection state. OnStop uses fields set in OnStart, so it relies
 * on OnStart having completed.
 */
using Ellavan.Common.DataPathResolver;
using Ellavan.Interop.ComponentsFactory;
using Ellavan.NAC.SessionInterfaces;
using Ellavan.UAVR.Agent.Interfaces;
using Ellavan.UAVR.Common;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.Common.Helpers;
using Ellavan.UAVR.Common.Messages.MessageParts;
using Ellavan.UAVR.Configuration;
using Ellavan.UAVR.ConfigurationModel;
using Ellavan.UAVR.ConfigServer;
using Ellavan.UAVR.ServerLib;
using Ellavan.UAVR.ServerLib.Configuration;
using Ellavan.UAVR.ServerLib.Configuration.Loaders;
using Ellavan.UAVR.ServerLib.Configuration.Tracker;
using Ellavan.UAVR.ServerLib.EventLog;
using Ellavan.UAVR.Settings;
using Ellavan.UAVR.ThirdPartiApps;
using Ellavan.UAVR.Threading.Common.TasksLib;
using System;
using System.Collections.Concurrent;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceProcess;
using System.Threading;
using System.Xml.Serialization;
using TaskLib;
using UAVR;
using UAVR.AgentStatuses;
using UAVR.Common;
using UAVR.Common.Helpers;
using UAVR.Common.InstalledProductsSearcher;
using UAVR.Configuration;
using UAVR.ConfigurationModel.Enums;
using UAVR.Configuration.UavrConfig.Interfaces;
using UAVR.Configuration.UavrManagementConsoleConfig;
using UAVR.Configuration.UavrServerConfig;
using UAVR.Facades.Handlers;
using UAVR.Server.Interfaces.ConfigMangement;
using UAVR.Server.Interfaces.ServerFacade;
using UAVR.Tasks.Common;
using UAVR.Tasks.ManagedObjectLeaseUI;
using UAVRServer.AgentInstallation;
using UAVRServer.Facades;
using UAVRServer.Facades.Handlers;
using UAVRServer.Interfaces.ConfigurationTrackerClient;
using UAVRServer.ManagedObjectManagement;
using UAVRServer.ManagedObjectManagement.ComputerIdentification;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVRServer.Persistence;
using UAVRServer.Tasks;
using UavrServer.ManagedObjectManagement;
using UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UavrServer.Tasks;
using ILogger = UAVR.Common.ILogger;

namespace UAVRServer
{
    /// <summary>
    /// Наследник ServiceBase, Класс для запуска как службы Windows
    /// </summary>
    public partial class MainService : ServiceBase
    {
        /// <summary>
        /// These fields are assigned in OnStart and read again in OnStop for an ordered shutdown.
        /// </summary>
        private WcfServerFacade wcfServerFacade;
        private InstantTaskProcessor instantTaskProcessor;
        private CompositeProcessor compositeProcessor;
        private ConfigurationTracker<UavrServerConfiguration> configurationTracker;
        private ManagedObjectCollection managedObjectCollection;
        private GlobalComputerRegistry computerRegistry;
        private ILogWriter eventLogWriter;
        private System.ComponentModel.IContainer components = null;

        public MainService()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Действия при запуске службы
        /// </summary>
        protected override void OnStart(string[] args)
        {
            // Registered before any other start step, so an exception that escapes on any thread
            // from here on is logged as fatal with the cannot-start message.
            AppDomain.CurrentDomain.UnhandledException += (x, y) => TraceService.CommonLogger.Fatal(StringResources.ServiceCannotStart, (Exception)y.ExceptionObject);

            // Sets up COM security and FileLocations.DataPathResolver before anything below
            // touches FileLocations.
            InitializeServiceInternals();

            TraceService.CommonLogger.Info(StringResources.Starting);

            EventLogWrapper eventLogWrapper = new EventLogWrapper(GlobalConstants.UavrServiceEventSourceName, GlobalConstants.EventLogLogName);
            // One writer instance is shared by the identity provider, the factory, the collection,
            // the tasks and the tracker, so all their events go to the same log source.
            this.eventLogWriter = new EventLogWriter(
                eventLogWrapper,
                ServerEngineConfiguration.Instance.EventlogMessageSkipDuplicationInterval);
            this.eventLogWriter.AppendRecord(EventsHelper.GetStartServiceEvent());

            instantTaskProcessor = new InstantTaskProcessor(TraceService.TaskLogger);
            this.instantTaskProcessor.Start();

            // Worker count is one less than the core count, but never below one, plus the
            // configured extra; for example 8 cores with AdditionalWorkersCount 2 gives 7 + 2 = 9,
            // and 1 core with 0 extra gives 1.
            int workersCount = Math.Max(1, Environment.ProcessorCount - 1) +
                               ServerEngineConfiguration.Instance.AdditionalWorkersCount;

            compositeProcessor = new CompositeProcessor(
                TraceService.TaskLogger,
                workersCount,
                ServerEngineConfiguration.Instance.DeferredTaskReadyCheckInterval,
                ServerEngineConfiguration.Instance.DefaultReDeferrPeriod);
            this.compositeProcessor.Start();

            computerRegistry = new GlobalComputerRegistry(
                    new DefaultPersistanceProvider<SharedComputerRegistryRecord>(TraceService.GlobalRegistryLogger,
                        FileLocations.AgentStorage));

            // The registry is loaded before it is registered, so code that later resolves
            // IComputerRegistry through IServiceFactory, such as RegistryIdentityProvider, sees
            // the persisted records.
            computerRegistry.Load();

            IServiceFactory.Instance.RegisterService<IComputerRegistry>(computerRegistry);

            AgentStatusByConfigResolver agentStatusByConfigResolver = new AgentStatusByConfigResolver(TraceService.ComputerCollectionLogger);

            ManagedObjectFactory managedObjectFactory = new ManagedObjectFactory(
                TraceService.ManagedObjectCollectionLogger,
                this.computerRegistry,
                this.compositeProcessor,
                new RegistryIdentityProvider(this.eventLogWriter),
                agentStatusByConfigResolver,
                new Ellavan.UAVR.ServerLib.MonitorResourceLock(),
                this.eventLogWriter);

            this.managedObjectCollection = new ManagedObjectCollection(
                TraceService.ManagedObjectCollectionLogger,
                managedObjectFactory,
                new DefaultPersistanceProvider<ManagedObjectPersistenceRecord>(TraceService.ManagedObjectCollectionLogger, FileLocations.ManagedObjectStateStorage),
                this.eventLogWriter);
            // Persisted managed object state is restored before any task that reads the collection
            // is scheduled.
            this.managedObjectCollection.LoadState();

            GenericDeferredTask deferredAgentsInstaller = new GenericDeferredTask(
                TraceService.TaskLogger,
                new InstallationManagementTask(
                    this.computerRegistry,
                    this.compositeProcessor,
                    new AgentInstaller(Path.GetDirectoryName(typeof(MainService).Assembly.Location)),
                    new InstalledProductSearcherFactory(),
                    agentStatusByConfigResolver,
                    this.eventLogWriter),
                ServerEngineConfiguration.Instance.AgentInstallationTaskInterval);

            GenericDeferredTask deferredComputerSourceRefresh = new GenericDeferredTask(TraceService.TaskLogger,
                new ComputerSourceRefreshTask(this.managedObjectCollection, this.eventLogWriter),
                ServerEngineConfiguration.Instance.ComputerSourceRefreshInterval);

            // The tracker is only built here; its Start method is handed to StartServiceTask below
            // and runs on the composite processor, after the Changed handler is attached.
            this.configurationTracker = new ConfigurationTracker<UavrServerConfiguration>(
                TraceService.ConfigurationLogger,
                eventLogWriter,
                new UavrConfigurationProvider(TraceService.ConfigurationLogger, this.eventLogWriter),
                ServerEngineConfiguration.Instance.ConfigurationCheckInterval);

            // Each new configuration is applied through the instant processor to the status
            // resolver and the collection as IConfigurableItem targets, so reconfiguration does
            // not run on the tracker's own thread.
            this.configurationTracker.Changed += (UavrServerConfiguration x) =>
                {
                this.instantTaskProcessor.EnqueueTask(new ReconfigurationTask(x, new IConfigurableItem[] { agentStatusByConfigResolver, this.managedObjectCollection }));
            };

            // Unlike the other deferred tasks, the status updater uses a fixed 30-second period
            // instead of a configured interval.
            GenericDeferredTask deferredStatusUpdater = new GenericDeferredTask(
                TraceService.TaskLogger,
                new UpdateStatusTask(this.managedObjectCollection),
                TimeSpan.FromSeconds(30));

            // The tracker start and the three periodic tasks are passed to one StartServiceTask,
            // so they are scheduled from a worker of the composite processor rather than from
            // OnStart.
            compositeProcessor.EnqueueTask(
                new StartServiceTask(
                    this.configurationTracker.Start,
                    this.compositeProcessor,
                    deferredAgentsInstaller,
                    deferredComputerSourceRefresh,
                    deferredStatusUpdater,
                    eventLogWriter));

            // Listeners open last, after the registry and collection exist, because the request
            // handlers are built over them.
            StartListeners();

            TraceService.CommonLogger.Info(StringResources.Started);
        }

        /// <summary>
        /// Действия при останове службы
        /// </summary>
        protected override void OnStop()
        {
            TraceService.CommonLogger.Info(StringResources.Stopping);

            // Incoming WCF calls are stopped first, so no new work reaches the processors while
            // they drain.
            this.wcfServerFacade.StopListening();

            // Both processors get the same graceful-stop timeout and then the interrupt timeout
            // from ServerEngineConfiguration.
            this.instantTaskProcessor.Stop(true, ServerEngineConfiguration.Instance.WorkersCorrectStopTimeout, ServerEngineConfiguration.Instance.WorkersInteruptTimeout);

            this.compositeProcessor.Stop(true, ServerEngineConfiguration.Instance.WorkersCorrectStopTimeout, ServerEngineConfiguration.Instance.WorkersInteruptTimeout);

            this.configurationTracker.Stop();

            // State is saved only after the processors and tracker have stopped, so it reflects
            // the final task results.
            this.managedObjectCollection.SaveState();

            // Wrapped in SafeMethodHelper.DoSafe with a logging callback, so an error while
            // updating object state is logged and shutdown still reaches the registry save and
            // Dispose.
            SafeMethodHelper.DoSafe(this.managedObjectCollection.UpdateManagedObjectsState, true, x => TraceService.CommonLogger.Error(StringResources.CouldNotMarkConectionInterruption, x));

            this.computerRegistry.Save();

            this.managedObjectCollection.Dispose();

            this.eventLogWriter.AppendRecord(EventsHelper.GetStopServiceEvent());

            TraceService.CommonLogger.Info(StringResources.Stoped);
        }

        private void StartListeners()
        {
            try
            {
                // Agent requests and management requests get separate handlers over the same
                // registry, collection and tracker instances used by the tasks.
                UavrWCFServerHandler wCFServerHandler = new UavrWCFServerHandler(TraceService.AgentRequestLogger, this.computerRegistry, this.managedObjectCollection);

                ManagedAgentsHandler managedAgentsHandler = new ManagedAgentsHandler(TraceService.CommonRemoteRequestsLogger, this.managedObjectCollection, this.configurationTracker);

                this.wcfServerFacade = new WcfServerFacade(wCFServerHandler, managedAgentsHandler);

                this.wcfServerFacade.StartListening();
            }
            catch (Exception ex)
            {
                TraceService.CommonLogger.ErrorInner(StringResources.UnhandledException, ex);
                // The exception is rethrown after logging, so OnStart fails rather than leaving
                // the service running with no listeners.
                throw;
            }
        }

        private void InitializeServiceInternals()
        {
            // COM security is initialized before any other start step in OnStart.
            ComInitializeHelper.InitializeCOMSecurity();

            InitDataPathResolver();

            LogDataPaths();

            // Raises the thread pool cap to 800 worker and 800 I/O completion threads.
            ThreadPool.SetMaxThreads(800, 800);
        }

        private void InitDataPathResolver()
        {
            // The resolver must be assigned before LogDataPaths and any other reader of
            // FileLocations.DataPathResolver.
            FileLocations.DataPathResolver = RegistryDataPathResolver.CreateInstance();
        }

        private void LogDataPaths()
        {
            // A failure to resolve any path is only logged here, so it does not stop the service
            // from starting.
            try
            {
                TraceService.CommonLogger.Info(StringResources.UsingDataPath + FileLocations.DataPathResolver.GetBaseDataPath() +
                                            ").");

                TraceService.CommonLogger.Info(WellKnownDataPath.Logs + StringResources.IsLocatedAt + FileLocations.DataPathResolver.ResolveDataPath(WellKnownDataPath.Logs) +
                                               ").");

                TraceService.CommonLogger.Info(WellKnownDataPath.ShortTerm + StringResources.IsLocatedAt + FileLocations.DataPathResolver.ResolveDataPath(WellKnownDataPath.ShortTerm) +
                                               ").");
            }
            catch (Exception e)
            {
                // The message is formatted with the service name, a line break and the exception
                // text.
                TraceService.CommonLogger.Error(string.Format(StringResources.ServerDataPathResolverProblem, GlobalConstants.UavrServiceEventSourceName, Environment.NewLine, e));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = GlobalConstants.UavrServiceEventSourceName;
        }

        #endregion Component Designer generated code
    }
}
