using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib.TaskScheduler;
using EllaVanLib.WizardFramework;
using sessioninterfaces;

namespace EllaVan.OrgUnitCRProviderType
{
	/// <summary>
	/// The provider that brings the "Organizational Unit" managed-object type to the console (meta file
	/// OrgUnitCRProvider.xml). It collects nothing itself: what it does not support answers NotSupportedException.
	/// Its version is its assembly's; it tells the console it has no scheduled task, gathering sessions or reports, and
	/// answers null where the console asks for its task, sessions and pane.
	/// </summary>
	public class OrgUnitCRProvider : IChangeReporterProviderInterfaces, IChangeReporterProvider, IChangeReporterProviderType, IProductVersion, IChangeReporterProviderProperties
	{
		public bool TryGetPropertyValue<T>(SupportedPropertiesType property, out T value)
		{
			value = default(T);
			switch (property)
			{
				case SupportedPropertiesType.ScheduledTask:
				case SupportedPropertiesType.GatheringSessions:
				case SupportedPropertiesType.SQLReports:
				case SupportedPropertiesType.AdhocReports:
				case SupportedPropertiesType.AuditArchive:
					value = (T)(object)false;
					return true;
			}
			return false;
		}

		public bool TryExecuteCommand<T>(SupportedCommandsType type, T parameters) where T : ICommandInputParameter
		{
			return false;
		}

		private static readonly Version version = typeof(OrgUnitCRProvider).Assembly.GetName().Version;

		public int MajorVersion
		{
			get { return version.Major; }
		}

		public int MinorVersion
		{
			get { return version.Minor; }
		}

		public int EMCMajorVersion
		{
			get { return version.Major; }
		}

		public int EMCMinorVersion
		{
			get { return version.Minor; }
		}

		public IChangeReporterProvider Provider
		{
			get { return this; }
		}

		public IChangeReporterProviderType ProviderType
		{
			get { return this; }
		}

		public string ProviderName
		{
			get { return "OrgUnitCRProvider"; }
		}

		public string ProviderDescription
		{
			get { return ResourceStrings.GetTypeDescription(); }
		}

		public string ProviderDisplayName
		{
			get { return ResourceStrings.GetTypeName(); }
		}

		public Icon ProviderIcon
		{
			get { return ResourceStrings.GetIcon(); }
		}

		public List<IManagedObjectTypeDescriptor> ManagedObjectTypeDescriptors
		{
			get { return new List<IManagedObjectTypeDescriptor>() { new OrgUnitManagedObjectTypeDescriptor() }; }
		}

		public string[] ProviderTaskDescription
		{
			get { return new string[0]; }
		}

		public string ProviderTaskPanelCaption
		{
			get { return String.Empty; }
		}

		public List<WizardPage> WizardPages(WizardSheet wizard, IChangeReporterProviderClientProxy ClientProxy)
		{
			return new List<WizardPage>();
		}

		public string ProviderConfigStringRepresentation(IChangeReporterProviderClientProxy clientProxy)
		{
			return String.Empty;
		}

		public void UpdateScheduleTask(IChangeReporterProviderClientProxy clientProxy)
		{
		}

		public void Update(IChangeReporterProviderClientProxy clientProxy, EventArgs e)
		{
		}

		public void Release(IChangeReporterProviderClientProxy clientProxy)
		{
		}

		public void DeleteSession(IChangeReporterProviderClientProxy clientProxy, IChangeReporterSession session)
		{
		}

		public Task ScheduleTask(IChangeReporterProviderClientProxy clientProxy)
		{
			return null;
		}

		public IChangeReporterSessionProvider InitializeSessionProvider(IChangeReporterProviderClientProxy clientProxy)
		{
			return null;
		}

		public IChangeReporterSessionReportRunner InitializeSessionReportRunner(IChangeReporterProviderClientProxy clientProxy)
		{
			throw new NotSupportedException();
		}

		public Type FormType
		{
			get { return null; }
		}

		public Type ViewType
		{
			get { return null; }
		}

		public UserControl SessionControl
		{
			get { throw new NotSupportedException(); }
		}

		public UserControl QuickReportControl
		{
			get { throw new NotSupportedException(); }
		}

		public string[] ProductCodes
		{
			get { return new string[] { ProductCode }; }
		}

		public string ProductName
		{
			get { return ProviderDisplayName; }
		}

		public int DB_productCode
		{
			get { throw new NotSupportedException(); }
		}

		public string ProductCode
		{
			get { return ProviderName; }
		}

		public int DBversion
		{
			get { throw new NotSupportedException(); }
		}

		public object ExternalValue
		{
			get { throw new NotSupportedException(); }
		}

		public string DBScriptName
		{
			get { throw new NotSupportedException(); }
		}
	}
}
