/*
 * Applies the stored server configuration to each configurable item in array order, passing the
 * same configuration object to all of them. Success is returned once every item has been
 * reconfigured. The first exception stops the loop and leaves later items untouched; it is logged,
 * and Failed is returned.
 */
namespace UavrServer.Tasks
{
    using System;

    using static UAVR.TraceService;

    using TaskLib;

    using Ellavan.UAVR.ServerLib.Configuration;

    using UAVRServer.ManagedObjectManagement;

    public class ReconfigurationTask : BaseTask
    {
        private readonly IConfigurableItem[] configurableItems;
        private readonly UavrServerConfiguration configuration;

        public ReconfigurationTask(UavrServerConfiguration config, IConfigurableItem[] configurableItems)
            : base(Resources.ReconfigurationTask, TaskType.ReconfigurationTask)
        {
            configuration = config;
            this.configurableItems = configurableItems;
        }

        public override TaskExecutionStatusEnum Execute()
        {
            try
            {
                var list = configurableItems;

                // An empty array succeeds at once, while a null array throws on Length and ends up
                // as Failed.
                for (int i = 0; i < list.Length; i++)
                {
                    list[i].PerformReconfiguration(configuration);
                }

                return TaskExecutionStatusEnum.Success;
            }
            catch (Exception ex)
            {
                ConfigurationLogger.Error(String.Format(Resources.InternalErrorOccuredDuringReconfigurationItemsWillBeReconfiguratedLater, this), ex);
                return TaskExecutionStatusEnum.Failed;
            }
        }
    }
}
