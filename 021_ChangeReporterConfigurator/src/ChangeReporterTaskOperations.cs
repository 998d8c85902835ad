/*
 * Defines the event data and exceptions used around provider scheduled tasks. One event argument
 * pairs a provider reference with its previous and current task status. A timeout exception type
 * sits beside an exception for a disabled task, whose message names the provider.
 */
namespace EllaVan.ChangeReporterConfigurator
{
	using System;
	using System.Xml.Serialization;
	using Microsoft.Win32.TaskScheduler;
	using EllaVan.ChangeReporterConfigurator.Resources;
	using EllaVanLib.TaskScheduler;

	public class ProviderTaskStatusChangedEventArgs : EventArgs
	{
		private ProviderReference providerReference;
		private EllaVanLib.TaskScheduler.TaskStatus lastStatus;
		private EllaVanLib.TaskScheduler.TaskStatus currentStatus;

		/// <summary>
		/// All three values are fixed here and the class exposes only getters, so handlers cannot
		/// alter them.
		/// </summary>
		public ProviderTaskStatusChangedEventArgs(ProviderReference providerReference, EllaVanLib.TaskScheduler.TaskStatus lastStatus, EllaVanLib.TaskScheduler.TaskStatus currentStatus)
		{
			this.providerReference = providerReference;
			this.lastStatus = lastStatus;
			this.currentStatus = currentStatus;
		}

		public EllaVanLib.TaskScheduler.TaskStatus LastStatus
		{
			get
			{
				return lastStatus;
			}
		}

		public EllaVanLib.TaskScheduler.TaskStatus CurrentStatus
		{
			get
			{
				return currentStatus;
			}
		}

		public ProviderReference Provider
		{
			get
			{
				return providerReference;
			}
		}
	}
	
	/// <summary>
	/// Deriving from System.TimeoutException lets callers that catch TimeoutException handle
	/// scheduling timeouts as well.
	/// </summary>
	public class ScheduleTaskTimeoutException : System.TimeoutException
	{
		public ScheduleTaskTimeoutException()
			: base()
		{
		}

		public ScheduleTaskTimeoutException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class DisabledTaskException : Exception
	{
		public DisabledTaskException(string provideName)
			: base(FormatError(provideName))
		{
			
		}

		/// <summary>
		/// Builds the message before the base constructor runs, by inserting the provider name into
		/// the localized DisabledTaskExceptionMessage format string.
		/// </summary>
		private static string FormatError(string providerName)
		{
			return string.Format(ConfiguratorResource.DisabledTaskExceptionMessage, providerName);
		}
	}
}
