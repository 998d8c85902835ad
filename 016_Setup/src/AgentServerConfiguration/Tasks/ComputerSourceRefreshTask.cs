/*
 * Runs as a single, non-repeating asynchronous task that saves the managed objects' state,
 * refreshes their computers, and then updates their monitored item statuses. Any failure is logged
 * and written to the event log as a warning. The task still reports success.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Ellavan.UAVR.Common.EventLog;
using static UAVR.TraceService;
using TaskLib;
using UavrServer.ManagedObjectManagement;
using StringResources = UAVR.StringResources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace UavrServer.Tasks
{
	public class ComputerSourceRefreshTask : BaseTask
	{
		private readonly ManagedObjectCollection moCollection;
		private readonly ILogWriter eventLog;
		
		public ComputerSourceRefreshTask(ManagedObjectCollection moCollection, ILogWriter logWriter) : base("SourceQueryTask", TaskType.NonRepeatableAsync)
		{
			this.moCollection = moCollection;
			this.eventLog = logWriter;
		}

		public override TaskExecutionStatusEnum Execute()
		{
			try
			{
				// State is saved first, before the refresh, which can take a while;
				// RefreshComputerStatus waits for every refresh, so monitored items update only
				// after all have finished.
				moCollection.SaveState();
				moCollection.RefreshComputerStatus();
				moCollection.UpdateMonitoredItems();
			}
			catch (Exception exception)
			{
				ConfigurationLogger.Error(string.Format("[ComputerSourceRefreshTask.Execute]:Failed:{0}", (object)this.ToString()), exception);
				this.eventLog.AppendRecord(Ellavan.UAVR.Common.EventLog.EventsHelper.GetCommonWarningWithoutMoEvent(string.Format(StringResources.UnableToUpdateConfiguration, exception.Message)));
			}
			// Returned even after a caught exception, so the scheduler never sees this task fail.
			return TaskExecutionStatusEnum.DoneSuccess;
		}
	}
}
