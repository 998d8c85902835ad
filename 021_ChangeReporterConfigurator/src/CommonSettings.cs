/*
 * Holds the configurator's serializable configuration model and the code that pushes settings out
 * to providers. ProvidersCommonSettingsController, once given a configurator, walks the current
 * configuration's folder tree and updates each provider reference whose name is a loaded meta
 * provider, tracing and skipping failures. SMTP and audit-archive changes go first through
 * ProviderInteropController and fall back to a full provider update when that call returns false.
 * SQLReportingSettingsRegistryManager reads and writes reporting settings in the registry on every
 * property access. ProviderConfigurator builds Provider descriptions by deserializing the XML
 * files in the providers folder.
 */
namespace EllaVan.ChangeReporterConfigurator
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using System.Security;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using Microsoft.Win32;
	using EllaVan.ChangeReporterProviderInterfaces;
	using EllaVan.CommonHelper;
	using EllaVan.ProviderInteropController;
	using EllaVanLib;
	using Resources;

	/// <summary>
	/// Captures ConfigurationSettings.EllaVanManagamentConsoleSec once, at construction. Sec is an
	/// explicit interface member, so it is reachable only through an IConsoleSec reference and does
	/// not see later changes to that setting.
	/// </summary>
	public class ExportingValues : IConsoleSec
	{
		private string _sec = "";

		public ExportingValues()
		{
			_sec = ConfigurationSettings.EllaVanManagamentConsoleSec;
		}

		string IConsoleSec.Sec
		{
			get
			{
				return _sec;
			}
		}
	}

	/// <summary>
	/// Initialize must run before any other method, because every public method reads
	/// _configurator.
	/// </summary>
	internal class ProvidersCommonSettingsController
	{
		private ChangeReporterConfigurator _configurator;

		public ProvidersCommonSettingsController()
		{
		}

		public void Initialize(ChangeReporterConfigurator configurator)
		{
			_configurator = configurator;
		}

		/// <summary>
		/// Walks the whole configuration tree and calls Update on each matching provider reference.
		/// The overload taking sender and args forwards them to UpdateProvider instead.
		/// </summary>
		public void ApplyCommonSettings()
		{
			ApplyCommonSettings(_configurator.Configuration.ConfigurationRoot);
		}

		public void ApplyCommonSettings(object sender, UpdateEventArgs e)
		{
			ApplyCommonSettings(_configurator.Configuration.ConfigurationRoot, sender, e);
		}

		/// <summary>
		/// Visits every provider reference that ConfigurationEnumerator yields, without the
		/// MetaProviders check that ApplyManagedObject applies.
		/// </summary>
		public void UpdateAuditArchiveSettings()
		{
			ConfigurationEnumerator.Enumerate(_configurator.Configuration, (providerRef) =>
				UpdateAuditArchiveSettings(providerRef));
		}

		public void UpdateSMTPSettings()
		{
			ConfigurationEnumerator.Enumerate(_configurator.Configuration, (providerRef) =>
				UpdateSMTPSettings(providerRef));
		}


		private void UpdateSMTPSettings(ProviderReference providerReference)
		{
			var smtp = _configurator.Configuration.Settings.SMTPSettings;
			// A true result from the interop call means nothing more is done here. On false, the
			// provider gets a full Update through the legacy path.
			if (ProviderInteropController.SMTPSettingsChanged(providerReference.ProviderInterfaces,
					providerReference, smtp.ServerName,
					smtp.Port, smtp.FromAddress,
					smtp.UseSmtpAuthChecked, smtp.UseSSL,
					smtp.UseSSLImpliced, smtp.UserName,
					smtp.FIPSUnencryptedUserPassword))
			{
				// No action - see the condition above
			}
			else
			{
				LegacyUpdateSMTPSettings(providerReference);
			}
		}

		private void LegacyUpdateSMTPSettings(ProviderReference providerReference)
		{
			ApplyProviderReference(providerReference);
		}

		private void UpdateAuditArchiveSettings(ProviderReference providerreference)
		{
			var settings = _configurator.Configuration.Settings.RepositorySettings;
			// Passes the repository's store path, the long-term archiving flag and period, and
			// session retention. A false result sends the provider through the legacy path.
			if (ProviderInteropController.AuditArchiveSettingsChanged(providerreference.ProviderInterfaces, 
					providerreference, settings.StoreDataPath,
					settings.LongTermArchivingPeriodEnabled, settings.LongTermArchivingPeriod,
					settings.SessionRetension))
			{
				// No action - see the condition above
			}
			else
			{
				LegacyUpdateAuditArchiveSettings(providerreference);
			}
		}


		/// <summary>
		/// Runs two independent steps: UpdateProvider with a Repository action whose Tag is the
		/// current RepositorySettings, then a plain Update. Each step catches and traces its own
		/// error, so the second still runs if the first fails.
		/// </summary>
		private void LegacyUpdateAuditArchiveSettings(ProviderReference providerreference)
		{
			var args = new UpdateEventArgs();
			args.UpdateActionReference = UpdateActionReference.Repository;
			args.Tag = _configurator.Configuration.Settings.RepositorySettings;
			ApplyProviderReference(providerreference, this, args);
			ApplyProviderReference(providerreference);
		}

		#region Private methods

		/// <summary>
		/// Works depth-first: a folder's own managed objects are applied before recursing into its
		/// subfolders, so a parent is updated ahead of its children.
		/// </summary>
		private void ApplyCommonSettings(Folder rootFolder)
		{
			ApplyManagedObjects(rootFolder);

			foreach (var folder in rootFolder.Folders)
			{
				ApplyCommonSettings(folder);
			}
		}

		private void ApplyCommonSettings(Folder rootFolder, object sender, UpdateEventArgs e)
		{
			ApplyManagedObjects(rootFolder, sender, e);

			foreach (var folder in rootFolder.Folders)
			{
				ApplyCommonSettings(folder, sender, e);
			}
		}

		private void ApplyManagedObjects(Folder folder)
		{
			foreach (var managedObject in folder.ManagedObjects)
			{
				ApplyManagedObject(managedObject);
			}
		}

		private void ApplyManagedObjects(Folder folder, object sender, UpdateEventArgs e)
		{
			foreach (var managedObject in folder.ManagedObjects)
			{
				ApplyManagedObject(managedObject, sender, e);
			}
		}

		private void ApplyManagedObject(ManagedObject managedObject)
		{
			foreach (var providerReference in managedObject.ProviderReferences)
			{
				// References to providers not present in MetaProviders are skipped silently.
				if (_configurator.MetaProviders.ContainsKey(providerReference.ProviderName))
				{
					ApplyProviderReference(providerReference);
				}
			}
		}

		private void ApplyManagedObject(ManagedObject managedObject, object sender, UpdateEventArgs e)
		{
			foreach (var providerReference in managedObject.ProviderReferences)
			{
				if (_configurator.MetaProviders.ContainsKey(providerReference.ProviderName))
				{
					ApplyProviderReference(providerReference, sender, e);
				}
			}
		}

		/// <summary>
		/// Any exception from Update is traced with the provider name and swallowed, so one failing
		/// provider does not stop the rest of the walk.
		/// </summary>
		private void ApplyProviderReference(ProviderReference providerReference)
		{
			try
			{
				providerReference.Update();
			}
			catch (Exception error)
			{
				Trace.TraceError("Error: Cannot apply provider {0} settings. {1}", providerReference.ProviderName, error.ToString());
			}
		}

		private void ApplyProviderReference(ProviderReference providerReference, object sender, UpdateEventArgs e)
		{
			try
			{
				providerReference.UpdateProvider(sender, e);
			}
			catch (Exception error)
			{
				Trace.TraceError("Error: Cannot apply provider {0} settings. {1}", providerReference.ProviderName, error.ToString());
			}
		}

		#endregion
	}

	/// <summary>
	/// Serialized with the root element ChangeReporterConfiguration. The folder tree is written as
	/// ManagedObjectsConfiguration and the settings as CommonSettings.
	/// </summary>
	[Serializable]
	[XmlRoot("ChangeReporterConfiguration", Namespace = null, IsNullable = false)]
	public class ChangeReporterConfiguration
	{
		/// <summary>
		/// Defaults to an empty RootFolder and a new Settings, so a fresh instance has no null
		/// sections unless a setter assigns null.
		/// </summary>
		private Folder _ConfigurationRoot = new RootFolder();
		private Settings _Settings = new Settings();

		public ChangeReporterConfiguration()
		{
		}

		[XmlElement(ElementName = "ManagedObjectsConfiguration")]
		public Folder ConfigurationRoot
		{
			get { return _ConfigurationRoot; }
			set
			{
				_ConfigurationRoot = value;
			}
		}
		[XmlElement(ElementName = "CommonSettings")]
		public Settings Settings
		{
			get
			{
				return _Settings;
			}
			set
			{
				_Settings = value;
			}
		}

		/// <summary>
		/// Not serialized; it returns the shared SharedData.Configurator, so every configuration
		/// instance reports the same configurator.
		/// </summary>
		[XmlIgnore]
		public ChangeReporterConfigurator Configurator
		{
			get
			{
				return SharedData.Configurator;
			}
		}
	}

	public class NoCriticalError
	{
		public Exception _Exception;

		public NoCriticalError(Exception exc)
		{
			Exception = exc;
		}
		public Exception Exception
		{
			get { return _Exception; }
			private set { _Exception = value; }
		}

	}

	public class ExceptionEventArgs : EventArgs
	{
		public Exception exception;

		public ExceptionEventArgs(Exception exception)
		{
			this.exception = exception;
		}
	}

	/// <summary>
	/// Plain XML-serializable description of one provider, filled by ProviderConfigurator from a
	/// provider's .xml file. String fields default to empty, so elements absent from the file read
	/// as empty strings rather than null.
	/// </summary>
	public class Provider
	{
		private int _nProviderOrder;
		private string _strProviderName = string.Empty;
		private string _strProviderType = string.Empty;
		private string _strProviderAssemblyName = string.Empty;
		private string _strProviderDisplayName = string.Empty;
		private string _strProviderAssemblyPath = string.Empty;
		private string _RegistryName = string.Empty;


		public Provider()
		{
		}

		#region XmlElement ElementName = "Provider"

		[XmlElement(ElementName = "ProviderName")]
		public string ProviderName
		{
			get
			{
				return _strProviderName;
			}
			set
			{
				_strProviderName = value;
			}
		}

		[XmlElement(ElementName = "ProviderType")]
		public string ProviderType
		{
			get
			{
				return _strProviderType;
			}
			set
			{
				_strProviderType = value;
			}
		}

		[XmlElement(ElementName = "AssemblyName")]
		public string AssemblyName
		{
			get
			{
				return _strProviderAssemblyName;
			}
			set
			{
				_strProviderAssemblyName = value;
			}
		}

		[XmlElement(ElementName = "AssemblyPath")]
		public string AssemblyPath
		{
			get
			{
				return _strProviderAssemblyPath;
			}
			set
			{
				_strProviderAssemblyPath = value;
			}
		}

		[XmlElement(ElementName = "ProviderDisplayName")]
		public string ProviderDisplayName
		{
			get
			{
				return _strProviderDisplayName;
			}
			set
			{
				_strProviderDisplayName = value;
			}
		}

		[XmlElement(ElementName = "ProviderOrder")]
		public int ProviderOrder
		{
			get
			{
				return _nProviderOrder;
			}
			set
			{
				_nProviderOrder = value;
			}
		}

		[XmlElement(ElementName = "RegistryName")]
		public string RegistryName
		{
			get
			{
				return _RegistryName;
			}
			set
			{
				_RegistryName = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Each setting property reads or writes the registry on every access through DB_Utils, keyed
	/// by the product and product code given to the constructor. Nothing is cached between calls.
	/// </summary>
	[Serializable]
	public class SQLReportingSettingsRegistryManager
	{
		/// <summary>
		/// These are the registry value names used for each setting. The RegName properties let
		/// callers substitute other names before reading or writing.
		/// </summary>
		private string _SQLReportingEnabledRegName = "ar_enabled";
		private string _SQLServerRegName = "server";
		private string _DataBaseRegName = "database";
		private string _SRSReportServerRegName = "report_server";
		private string _SRSReportManagerRegName = "report_manager";
		private string _IntergratedSecurityEnabledRegName = "integrated";
		private string _UserRegName = "username";
		private string _PasswordRegName = "password";
		private string _OverwriteDataSource = "overwrite_datasource";

		string productCode;
		string product;

		public SQLReportingSettingsRegistryManager(string productCode, string product)
		{
			this.productCode = productCode;
			this.product = product;
		}

		#region Properties
		public string SQLReportingEnabledRegName
		{
			get
			{
				return _SQLReportingEnabledRegName;
			}
			set
			{
				_SQLReportingEnabledRegName = value;
			}
		}

		public string SQLServerRegName
		{
			get
			{
				return _SQLServerRegName;
			}
			set
			{
				_SQLServerRegName = value;
			}
		}

		public string DataBaseRegName
		{
			get
			{
				return _DataBaseRegName;
			}
			set
			{
				_DataBaseRegName = value;
			}
		}

		public string SRSReportServerRegName
		{
			get
			{
				return _SRSReportServerRegName;
			}
			set
			{
				_SRSReportServerRegName = value;
			}
		}

		public string SRSReportManagerRegName
		{
			get
			{
				return _SRSReportManagerRegName;
			}
			set
			{
				_SRSReportManagerRegName = value;
			}
		}

		public string IntergratedSecurityEnabledRegName
		{
			get
			{
				return _IntergratedSecurityEnabledRegName;
			}
			set
			{
				_IntergratedSecurityEnabledRegName = value;
			}
		}

		public string OverwriteDataSourceRegName
		{
			get
			{
				return _OverwriteDataSource;
			}
			set
			{
				_OverwriteDataSource = value;
			}
		}

		public string UserRegName
		{
			get
			{
				return _UserRegName;
			}
			set
			{
				_UserRegName = value;
			}
		}

		public string PasswordRegName
		{
			get
			{
				return _PasswordRegName;
			}
			set
			{
				_PasswordRegName = value;
			}
		}

		#endregion

		/// <summary>
		/// The productCode parameter hides the field of the same name; every caller in this class
		/// passes the field.
		/// </summary>
		private object LoadSetting(string productCode, string settingName)
		{
			return DB_Utils.GetRegistryDBSetting(product, productCode, settingName);
		}

		private void SaveSetting(string productCode, string name, object value)
		{
			DB_Utils.SetRegistryDBSetting(product, productCode, name, value);
		}

		#region Methods
		/// <summary>
		/// The value is stored as 1 or 0 via Convert.ToInt32(bool). Reading returns false both when
		/// the value is absent, since Convert.ToBoolean(null) is false, and when the conversion
		/// throws.
		/// </summary>
		public bool SQLReportingEnabled
		{
			get
			{
				bool retVal = false;
				try
				{
					retVal = Convert.ToBoolean(LoadSetting(productCode, SQLReportingEnabledRegName));
				}
				catch
				{
					retVal = false;
				}
				return retVal;
			}
			set
			{
				SaveSetting(productCode, SQLReportingEnabledRegName, Convert.ToInt32(value)); ;
			}
		}

		public string SQLServer
		{
			get
			{
				// A missing value yields null, while a stored value of a non-string type makes the
				// cast throw.
				return (string)LoadSetting(productCode, SQLServerRegName);
			}
			set
			{
				SaveSetting(productCode, SQLServerRegName, value);
			}
		}

		public string DataBase
		{
			get
			{
				return (string)LoadSetting(productCode, DataBaseRegName);
			}
			set
			{
				SaveSetting(productCode, DataBaseRegName, value);

			}
		}

		public string SRSReportServer
		{
			get
			{
				return (string)LoadSetting(productCode, SRSReportServerRegName);
			}
			set
			{
				SaveSetting(productCode, SRSReportServerRegName, value);

			}
		}

		public string SRSReportManager
		{
			get
			{
				return (string)LoadSetting(productCode, SRSReportManagerRegName);
			}
			set
			{
				SaveSetting(productCode, SRSReportManagerRegName, value);
			}
		}

		public string User
		{
			get
			{
				return (string)LoadSetting(productCode, UserRegName);
			}
			set
			{
				SaveSetting(productCode, UserRegName, value);
			}
		}

		public string Password
		{
			get
			{
				// The setter stores the result of AD_Utils.EncodeString and the getter returns
				// AD_Utils.DecodeString of what is stored, so a value written by other code must
				// use the same encoding.
				return AD_Utils.DecodeString((string)LoadSetting(productCode, PasswordRegName));
			}
			set
			{
				SaveSetting(productCode, PasswordRegName, AD_Utils.EncodeString(value));
			}
		}

		public bool OverwriteDataSource
		{
			get
			{
				bool retVal = false;
				try
				{
					var value = LoadSetting(productCode, OverwriteDataSourceRegName);
					// Unlike the other flags, an absent value reads as true, and a conversion
					// failure also yields true; an explicitly stored 0 gives false.
					retVal = value == null || Convert.ToBoolean(value);
				}
				catch
				{
					retVal = true;
				}
				return retVal;
			}
			set
			{
				SaveSetting(productCode, OverwriteDataSourceRegName, Convert.ToInt32(value)); ;
			}
		}

		/// <summary>
		/// Deletes the product code's whole registry subtree. The key name is absolute, so the
		/// HKEY_LOCAL_MACHINE\ prefix is stripped to get a path relative to Registry.LocalMachine;
		/// for example, HKEY_LOCAL_MACHINE\A\B becomes A\B. Nothing happens when
		/// GetWorkedRegistryKey returns null.
		/// </summary>
		public void ReleaseRegistry()
		{
			RegistryKey reg = EllaVanLib.DB_Utils.GetWorkedRegistryKey(string.Empty, productCode, true);
			if (reg != null)
			{
				Registry.LocalMachine.DeleteSubKeyTree(reg.Name.Replace(@"HKEY_LOCAL_MACHINE\", ""));
			}
		}

		/// <summary>
		/// A conversion failure yields true here, but an absent value still reads false through
		/// Convert.ToBoolean(null).
		/// </summary>
		public bool IsIntegratedSecurityEnabled
		{
			get
			{
				bool retVal = false;
				try
				{
					retVal = Convert.ToBoolean(LoadSetting(productCode, IntergratedSecurityEnabledRegName));
				}
				catch
				{
					retVal = true;
				}
				return retVal;
			}
			set
			{
				SaveSetting(productCode, IntergratedSecurityEnabledRegName, Convert.ToInt32(value)); ;
			}
		}
		#endregion

		/// <summary>
		/// Makes one registry read per property, so the snapshot reflects the registry at the
		/// moment of the call.
		/// </summary>
		public SQLReportingSettings Load()
		{
			return new SQLReportingSettings()
			{
				SQLReportingEnabled = this.SQLReportingEnabled,
				SQLServer = this.SQLServer,
				DataBase = this.DataBase,
				SRSReportServer = this.SRSReportServer,
				SRSReportManager = this.SRSReportManager,
				IsIntegratedSecurityEnabled = this.IsIntegratedSecurityEnabled,
				User = this.User,
				Password = this.Password,
				OverwriteDataSource = this.OverwriteDataSource,
			};
		}
		/// <summary>
		/// Writes each property in turn with no rollback, so if one write throws, the earlier
		/// values are already saved.
		/// </summary>
		public void Save(SQLReportingSettings settings)
		{
			this.SQLReportingEnabled = settings.SQLReportingEnabled;
			this.SQLServer = settings.SQLServer;
			this.DataBase = settings.DataBase;
			this.SRSReportServer = settings.SRSReportServer;
			this.SRSReportManager = settings.SRSReportManager;
			this.IsIntegratedSecurityEnabled = settings.IsIntegratedSecurityEnabled;
			this.User = settings.User;
			this.Password = settings.Password;
			this.OverwriteDataSource = settings.OverwriteDataSource;
		}
	}

	/// <summary>
	/// Tag carries an action-specific payload, for example the RepositorySettings object that
	/// LegacyUpdateAuditArchiveSettings sends with UpdateActionReference.Repository.
	/// </summary>
	public class UpdateEventArgs : System.EventArgs
	{
		private object tag;
		public UpdateActionReference UpdateActionReference
		{
			get
			{
				return updateActionReference;
			}
			set
			{
				updateActionReference = value;
			}
		}
		private UpdateActionReference updateActionReference;
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}
	}

	public class ProviderConfigurator
	{
		/// <summary>
		/// Each Load call appends to this same list and returns it, so a second call adds the
		/// providers again.
		/// </summary>
		private List<Provider> _Providers = new List<Provider>();

		public ProviderConfigurator()
		{
		}

		public List<Provider> Load()
		{
			return LoadProviders();
		}

		#region Private methods

		private string[] LoadProvidersMetaInfo()
		{
			try
			{
				// Only a missing directory is converted to ProvidersNotFoundException; other I/O
				// errors propagate unchanged.
				return Directory.GetFiles(ConfigurationSettings.GetChangeReporterProvidersRootPath(), "*.xml");
			}
			catch (DirectoryNotFoundException error)
			{
				throw new ProvidersNotFoundException(error);
			}
		}

		private List<Provider> LoadProviders()
		{
			string[] providersMetaInfo = LoadProvidersMetaInfo();
			foreach (string providerMetaInfo in providersMetaInfo)
			{
				Provider provider = LoadProvider(providerMetaInfo);
				if (provider != null)
				{
					_Providers.Add(provider);
				}
			}
			return _Providers;
		}

		/// <summary>
		/// Returns null for an empty file and for any exception while opening or deserializing.
		/// LoadProviders therefore skips unreadable provider files rather than aborting the whole
		/// load.
		/// </summary>
		private Provider LoadProvider(string providerFile)
		{
			Provider nextProvider = null;
			try
			{
				XmlSerializer xs = new XmlSerializer(typeof(Provider));
				using (FileStream fs = new FileStream(providerFile, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					if (fs.Length > 0)
					{
						nextProvider = (Provider)xs.Deserialize(fs);
					}
				}
			}
			catch (Exception)
			{
			}
			return nextProvider;
		}
		#endregion
	}
}
