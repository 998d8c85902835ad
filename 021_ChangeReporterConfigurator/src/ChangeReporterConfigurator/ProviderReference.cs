/*
 * Models one provider attached to a managed object, as stored in the XML configuration. The
 * serialized part is the provider name, schedule task name, managed object name, and two CDATA
 * text blocks. Everything else is looked up live through SharedData.Configurator by ProviderName.
 * Each instance subscribes to the static ChangeReporterNotifier in its constructor and
 * unsubscribes in Dispose. UpdateProvider filters every broadcast down to schedule-task and
 * SQL-reporting actions for this reference. SQL reporting settings are kept per managed object and
 * product code in a lazily created registry controller. The file also holds small exception types
 * and a helper that resolves provider install paths.
 */
namespace EllaVan.ChangeReporterConfigurator
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using CommonHelper;
    using Microsoft.Win32.TaskScheduler;
    using EllaVanLib;
    using EllaVan.ChangeReporterConfigurator.Resources;
    using ChangeReporterProviderInterfaces;
    using System.Drawing;

    /// <summary>
    /// XmlSerializer also writes public read/write properties that have no XmlIgnore, so
    /// IsFilledByUser and Configuration are serialized under their own property names.
    /// </summary>
    [Serializable]
    public class ProviderReference : IChangeReporterProviderClientProxy, IChangeReporterProviderClientProxy2
    {
        private string _strProviderName;
        private string _strConfiguration;
        private string _strProviderScheduleTaskName;
        private string _strProviderManagedObjectName;
        /// <summary>
        /// The SQL-reporting and database members cast this to ManagedObject and read its Name or
        /// ProviderReferences. It must be set before those members are used, or the casts or member
        /// reads throw.
        /// </summary>
        private object _ManagedObject;

        /// <summary>
        /// Created on first access from the managed object name and product code, and never rebuilt
        /// afterwards. A later change to ManagedObject does not redirect it.
        /// </summary>
        private SQLReportingSettingsRegistry _SQLReportingSettingsRegistry;

        private bool _isFilled;

        public ProviderReference()
        {
            _strProviderName = string.Empty;
            _strConfiguration = string.Empty;
            _strProviderScheduleTaskName = string.Empty;
            _strProviderManagedObjectName = string.Empty;

            // XmlSerializer uses this constructor too, so every deserialized reference subscribes.
            // The static event keeps the instance reachable until Dispose removes the handler.
            ChangeReporterNotifier.Notify += this.UpdateProvider;
        }

        [XmlElement(ElementName = "ProviderName")]
        public string ProviderName
        {
            get { return _strProviderName; }
            set { _strProviderName = value; }
        }

        public bool IsFilledByUser
        {
            get
            {
                return _isFilled;
            }
            set
            {
                _isFilled = value;
            }
        }

        [XmlElement(ElementName = "ProviderScheduleTaskName")]
        public string ProviderScheduleTaskName
        {
            get { return _strProviderScheduleTaskName; }
            set { _strProviderScheduleTaskName = value; }
        }

        [XmlElement(ElementName = "ManagedObjectName")]
        public string ManagedObjectName
        {
            get { return _strProviderManagedObjectName; }
            set { _strProviderManagedObjectName = value; }
        }

        /// <summary>
        /// Each read wraps the text in a new CDATA section, so XML special characters in the
        /// configuration are written unescaped. The setter reads value.Value, so it needs a
        /// non-null section. This property shares its backing field with ProviderConfiguration.
        /// </summary>
        public XmlCDataSection Configuration
        {
            get
            {
                XmlDataDocument xdd = new XmlDataDocument();
                XmlCDataSection xcds = xdd.CreateCDataSection(_strConfiguration);
                return xcds;
            }
            set
            {
                _strConfiguration = value.Value;
            }
        }

        /// <summary>
        /// Serializes SharedProviderConfigurationOverride as CDATA in the same way as
        /// Configuration. The setter likewise dereferences the incoming section.
        /// </summary>
        [XmlElement(ElementName="SharedProviderDataOverride")]
        public XmlCDataSection SharedProviderDataOverride
        {
            get
            {
                XmlDataDocument xdd = new XmlDataDocument();
                XmlCDataSection xcds= xdd.CreateCDataSection(this.SharedProviderConfigurationOverride);
                return xcds;
            }
            set
            {
                this.SharedProviderConfigurationOverride = value.Value;
            }
        }

        [XmlIgnore]
        public System.Drawing.Icon ProviderIcon
        {
            // Icon and display name are fetched from the configurator's provider type on every
            // read; nothing is cached here.
            get { return SharedData.Configurator.ProviderType(ProviderName).ProviderIcon; }
        }

        [XmlIgnore]
        public string ProviderDisplayName
        {
            get
            {
                return SharedData.Configurator.ProviderType(ProviderName).ProviderDisplayName;
            }
        }

        [XmlIgnore]
        public Type ProviderFormType 
        {
            get { return SharedData.Configurator.Provider(ProviderName).FormType; }
        }

        [XmlIgnore]
        public Type ProviderViewType 
        {
            get { return SharedData.Configurator.Provider(ProviderName).ViewType; }
        }

        [XmlIgnore]
        public EllaVanLib.TaskScheduler.Task ScheduleTask
        {
            // When the provider is not installed, this logs a warning and yields null. Callers
            // such as DeleteScheduleTask check for null before using the task.
            get
            {
                EllaVanLib.TaskScheduler.Task ret = null;

                if (ProviderChecker.IsInstalled(this))
                {
                    ret = SharedData.Configurator.Provider(ProviderName).ScheduleTask(this);
                }
                else
                {
                    this.TraceUnInstalledProvider();
                    return null;
                }

                return ret;
            }
        }

        [XmlIgnore]
        public IChangeReporterProviderInterfaces ProviderInterfaces
        {
            get { return SharedData.Configurator.ProviderInterfaces(this.ProviderName); }
        }

        [Obsolete("This field is obsolete. For interact with the provider using the interface IChangeReporterProviderProperties instead.")]
        [XmlIgnore]
        public sessioninterfaces.eSessionProvider ProviderOrder
        {
            get
            {
                // Looks up the ordering number in the configurator's MetaProviders by provider
                // name and maps it to the session enum. ProviderPriority returns the same number
                // as a plain int.
                int providerOrder = ((ChangeReporterConfigurator)ChangeReporterConfigurator).MetaProviders[ProviderName].ProviderOrder;
                return sessioninterfaces.Shared_Methods.GetProviderEnumByOrder(providerOrder);
            }
        }

        [XmlIgnore]
        public int ProviderPriority
        {
            // This number is what ProviderInteropController.HasScheduleTask receives when deciding
            // whether this provider type uses a schedule task.
            get { return ProviderMetaInfoAccessor.MetaProviderInfo(this).ProviderOrder; }
        }

        [XmlIgnore]
        public IChangeReporterConfigurator ChangeReporterConfigurator
        {
            get { return SharedData.Configurator; }
        }

        /// <summary>
        /// Gives code the same configuration text as a plain string, while Configuration gives it
        /// to XML as CDATA.
        /// </summary>
        [XmlIgnore]
        public string ProviderConfiguration
        {
            get { return _strConfiguration; }
            set { _strConfiguration = value; }
        }

        [XmlIgnore]
        public string ManagedObjectDisplayName
        {
            get { return ManagedObjectNameConvertor.DisplayName(_strProviderManagedObjectName); }
        }

        [XmlIgnore]
        public object ManagedObject
        {
            get { return _ManagedObject; }
            set { _ManagedObject = value; }
        }

        [XmlIgnore]
        public SQLReportingSettings SQLReportingSettings
        {
            get
            {
                return this.SQLReportingSettingsRegistry.Settings;
            }
        }

        [XmlIgnore]
        public sessioninterfaces.IChangeReporterProviderLicInfo ProviderLicInfo
        {
            get
            {
                return this.ProviderInterfaces.Provider;
            }
        }

        [XmlIgnore]
        public bool UseDefaultSQLReportingSettings
        {
            get
            {
                // The registry location is the "Database Settings" product plus the subkey
                // "<ProductCode>\<managed object name>". For example, product code P1 and object
                // Srv1 give "P1\Srv1", value "use_defaults". Convert.ToBoolean turns nonzero
                // integers into true and a null object into false. Any value it cannot convert
                // falls back to true.
                object value = EllaVanLib.DB_Utils.GetRegistryDBSetting(Product, this.ProviderLicInfo.ProductCode+"\\"+((ManagedObject)ManagedObject).Name, "use_defaults");
                bool ret = true;
                try
                {
                    ret = Convert.ToBoolean(value);
                }
                catch
                {
                    ret = true;
                }
                return ret;
            }
            set
            {
                try
                {
                    // Stores true as 1 and false as 0, which the getter reads back as booleans.
                    // Any failure while writing is swallowed, so the stored flag may stay
                    // unchanged without notice.
                    EllaVanLib.DB_Utils.SetRegistryDBSetting(Product, this.ProviderLicInfo.ProductCode + "\\" + ((ManagedObject)ManagedObject).Name, "use_defaults", Convert.ToInt32(value));
                }
                catch
                {

                }
            }
        }

        [XmlIgnore]
        public SQLReportingSettings CurrentSQLReportingSettings
        {
            get
            {
                SQLReportingSettings currentSqlSettings = null;

                // Chooses the global configuration's SQL settings when use_defaults is on, and
                // this object's registry-backed settings otherwise. In both cases it returns the
                // result of Clone.
                if (this.UseDefaultSQLReportingSettings)
                {
                    currentSqlSettings = (SQLReportingSettings)((ChangeReporterConfigurator)this.ChangeReporterConfigurator).Configuration.Settings.SQLReportingSettings.Clone();
                }
                else
                {
                    currentSqlSettings = (SQLReportingSettings)this.SQLReportingSettings.Clone();

                }
                return currentSqlSettings;
            }

        }

        [XmlIgnore]
        public string SharedProviderConfigurationOverride
        {
            get;
            set;
        }

        /// <summary>
        /// Throws InvalidCastException, naming the interface and provider, when the configurator
        /// finds no T for this provider. SupportsInterface is the non-throwing test.
        /// </summary>
        public T SupportedInterface<T>() where T : class
        {
            T result = SharedData.Configurator.ProviderInterfaces<T>(this.ProviderName);
            if (result == null)
            {
                throw new InvalidCastException("Interface " + typeof(T).ToString() +
                                                    " is not supported by provider " + this.ProviderDisplayName);
            }

            return result;
        }

        public bool SupportsInterface<T>() where T : class
        {
            T result = SharedData.Configurator.ProviderInterfaces<T>(this.ProviderName);
            return result != null;
        }

        /// <summary>
        /// Lets the provider rewrite its schedule task for this reference. When the provider is not
        /// installed, it only logs.
        /// </summary>
        public void Update()
        {
            if (!ProviderChecker.IsInstalled(this))
            {
                this.TraceUnInstalledProvider();
                return;
            }

            SharedData.Configurator.Provider(ProviderName).UpdateScheduleTask(this);
        }

        /// <summary>
        /// Runs for every notifier broadcast on every live reference, so each action is filtered to
        /// this reference. The args must be UpdateEventArgs, or the cast throws. An
        /// UpdateProviderTask action stops here, whether or not it applied. SQL reporting actions
        /// are applied first, and then the provider's own Update still runs.
        /// </summary>
        public void UpdateProvider(object sender, System.EventArgs e)
        {
            if (!ProviderChecker.IsInstalled(this))
            {
                this.TraceUnInstalledProvider();
                return;
            }

            UpdateEventArgs ue = (UpdateEventArgs)e;

            System.Diagnostics.Trace.TraceInformation("event UpdateEventArgs occured. Action type: {0}.", ue.UpdateActionReference.ToString());
            if (CheckUpdateProviderTaskEvent(ue))
            {
                return;
            }
            CheckUpdateSQLReportingEvent(ue);

            System.Diagnostics.Trace.TraceInformation("Try update provider {0} state.", ProviderInterfaces.ProviderType.ProviderName);
            this.ProviderInterfaces.Provider.Update(this, e);
        }

        /// <summary>
        /// Forwards to the provider only when its interfaces also implement
        /// IChangeReporterProviderInterfaces2. UpdateProviderEvent is raised either way, with the
        /// original sender and args.
        /// </summary>
        public void Update(object sender, EventArgs args)
        {
            if (!ProviderChecker.IsInstalled(this))
            {
                this.TraceUnInstalledProvider();
                return;
            }

            var result = SharedData.Configurator.ProviderInterfaces(this.ProviderName) as IChangeReporterProviderInterfaces2;
            if (result != null)
            {
                result.Provider.Update(this, sender, args);
            }

            if (this.UpdateProviderEvent != null)
                this.UpdateProviderEvent(sender, args);
        }

        /// <summary>
        /// The order matters: the schedule task is removed while provider interfaces are still
        /// reachable, then the provider releases its own data, and the shared SQL registry goes
        /// last. Any exception is logged and swallowed, so the steps after a failure are skipped
        /// silently.
        /// </summary>
        public void Release()
        {
            try
            {
                System.Diagnostics.Trace.TraceInformation(String.Format("Release ProviderReference Object. Provider Name: {0}", ProviderName));

                DeleteScheduleTask();

                System.Diagnostics.Trace.TraceInformation(String.Format("Call the Release method in the provider.", ProviderName));
                if (ProviderChecker.IsInstalled(this))
                {
                    this.ProviderInterfaces.Provider.Release(this);
                }
                else
                {
                    this.TraceUnInstalledProvider();
                }

                this.ReleaseSqlReportsSettings();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(String.Format("An error occurred when releasing ProviderReference. Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Releases sql reports settings.
        /// </summary>
        private void ReleaseSqlReportsSettings()
        {
            // Another installed provider on the same managed object with the same product code
            // uses the same registry entry, so that entry is kept.
            if (HasEqualProductCodes())
            {
                return;
            }

            System.Diagnostics.Trace.TraceInformation(String.Format("Try to delete sql reporting registry."));
            this.SQLReportingSettingsRegistry.ReleaseRegistry();
        }

        /// <summary>
        /// Determines whether the current providers has equal product codes and on of them is installed
        /// </summary>
        /// <returns>
        /// true if product codes are the same; otherwise, false.
        /// </returns>
        private bool HasEqualProductCodes()
        {
            // The Where step uses reference inequality, so this instance is excluded even if
            // another entry has equal field values. ManagedObject must be a ManagedObject here, or
            // the member access throws.
            var managedObject = this.ManagedObject as ManagedObject;

            return managedObject.ProviderReferences
                                .Where((providerRef) => providerRef != this)
                                .Any((providerRef) => this.ProductCodesEquals(this, providerRef));
        }

        /// <summary>
        /// Determines whether the product codes of the specified providerRef are equal 
        /// providerRef2 and both of them are installed.
        /// </summary>
        private bool ProductCodesEquals(ProviderReference providerRef, ProviderReference providerRef2)
        {
            // An uninstalled side counts as different, because its license info cannot be queried.
            // The comparison ignores case, so "abc" matches "ABC".
            if (!ProviderChecker.IsInstalled(providerRef) || !ProviderChecker.IsInstalled(providerRef2))
            {
                return false;
            }
            return providerRef.ProviderLicInfo.ProductCode.Equals(providerRef2.ProviderLicInfo.ProductCode, StringComparison.CurrentCultureIgnoreCase);

        }

        public void Refresh()
        {
            this.RefreshSqlSettingsFromRegistry();
        }

        /// <summary>
        /// Refreshes the SQL settings from registry for current managed object
        /// </summary>
        private void RefreshSqlSettingsFromRegistry()
        {
            // Reads fresh values through a new registry controller and copies eight fields onto
            // the object returned by the cached controller, instead of swapping that object.
            SQLReportingSettings reportingSettings = ManagedObjectDatabaseSettingsPathAccessor.RegistryController(((ManagedObject)ManagedObject).Name, this.ProviderLicInfo.ProductCode).Settings;

            this.SQLReportingSettings.SQLReportingEnabled = reportingSettings.SQLReportingEnabled;
            this.SQLReportingSettings.IsIntegratedSecurityEnabled = reportingSettings.IsIntegratedSecurityEnabled;
            this.SQLReportingSettings.User = reportingSettings.User;
            this.SQLReportingSettings.Password = reportingSettings.Password;
            this.SQLReportingSettings.SQLServer = reportingSettings.SQLServer;
            this.SQLReportingSettings.DataBase = reportingSettings.DataBase;
            this.SQLReportingSettings.SRSReportServer = reportingSettings.SRSReportServer;
            this.SQLReportingSettings.SRSReportManager = reportingSettings.SRSReportManager;
        }

        public void UpdateSQLReportingSettings()
        {
            // Applies the global configuration's SQL settings as the defaults for this provider.
            this.UpdateSQLReportingSettings(((ChangeReporterConfigurator)this.ChangeReporterConfigurator).Configuration.Settings.SQLReportingSettings);
        }

        public void UpdateSQLReportingSettings(SQLReportingSettings sqlSettings)
        {
            SQLReportingSettings newSqlReportingSettings = sqlSettings;

            // Nothing changes unless use_defaults is on and a server name is present. The default
            // database name for the product code is set on a clone, not on the passed-in settings.
            if (this.UseDefaultSQLReportingSettings == true
                && !String.IsNullOrEmpty(newSqlReportingSettings.SQLServer))
            {
                SQLReportingSettings currentSettings = (SQLReportingSettings)newSqlReportingSettings.Clone();
                currentSettings.DataBase = EllaVan.ProviderInteropController.ProviderDatabaseController.GetDefaultDatabaseName(this.ProviderLicInfo.ProductCode);

                // The server is checked and the database created before the settings are stored. A
                // failure rethrows, so the stored settings stay as they were.
                this.CreateDatabaseIfNotExists(currentSettings);

                this.UpdateCurrentSQLReportingSettings(currentSettings);
            }
        }

        public void UpdateCustomSQLReportingSettings(SQLReportingSettings settings)
        {
            // Path.Combine joins the managed object name with the product key; for example, "Srv1"
            // gives "Srv1\Database Settings". Unlike the default path, this neither checks
            // use_defaults nor creates a database.
            String prod = Path.Combine(this.ManagedObjectName, this.Product);
            EllaVanLib.DB_Utils.SetShowDBConfigureDialog(prod, this.ProviderLicInfo.ProductName, 0);

            this.InternalUpdateSQLSettings(settings);
        }
        /// <summary>
        /// Raised by Update(object, EventArgs) after the provider, if it supports the second
        /// interface, has been told.
        /// </summary>
        public event UpdateProvider UpdateProviderEvent;

        /// <summary>
        /// Unsubscribes this provider reference from the global notifier events.
        /// </summary>
        internal void Dispose()
        {
            //
            // Чтобы не плодить зомби-объекты необходимо отписаться от глобального события,
            // как только вызван метод dispose этого объекта.
            //
            UnSubscribeNotifierEvents();
        }

        /// <summary>
        /// Проверяет, обработку события UpdateSQLReporting.
        /// </summary>
        private void CheckUpdateSQLReportingEvent(UpdateEventArgs ue)
        {
            // Both actions apply only to providers with an SQL database. Reset first turns
            // use_defaults on, so the condition in UpdateSQLReportingSettings passes and the
            // global defaults are applied.
            if (ue.UpdateActionReference == UpdateActionReference.SQLReportingUpdate && ProviderChecker.HasSqlDatabase(this))
            {
                this.UpdateSQLReportingSettings();
            }

            if (ue.UpdateActionReference == UpdateActionReference.SQLReportingReset && ProviderChecker.HasSqlDatabase(this))
            {
                this.UseDefaultSQLReportingSettings = true;
                this.UpdateSQLReportingSettings();
            }
        }

        /// <summary>
        /// Returns true for any UpdateProviderTask action, so UpdateProvider stops there even when
        /// this reference is not the target.
        /// </summary>
        private Boolean CheckUpdateProviderTaskEvent(UpdateEventArgs ue)
        {
            if (ue.UpdateActionReference != UpdateActionReference.UpdateProviderTask)
            {
                return false;
            }

            if (IsUpdateProviderTaskEventSubscriber(ue))
            {
                System.Diagnostics.Trace.TraceInformation("Update Task event occurred inside current managed object {0}. Invoke Update method.", this.ManagedObjectName);
                this.Update();
            }

            return true;
        }

        /// <summary>
        /// Identifies update provider schedule task event subscriber
        /// </summary>
        private Boolean IsUpdateProviderTaskEventSubscriber(UpdateEventArgs ue)
        {
            if (!EllaVan.ProviderInteropController.ProviderInteropController.HasScheduleTask(this.ProviderInterfaces, this.ProviderPriority))
            {
                return false;
            }

            // After this step and the null branch below, the result is true only when Tag is a
            // ProviderReference on the same managed object and both references resolve the same
            // schedule task name.
            bool flag = (ue.Tag == null || (ue.Tag is ProviderReference && ((ProviderReference)ue.Tag).ManagedObjectName == this.ManagedObjectName));

            if (flag)
            {
                try
                {
                    if (ue.Tag != null)
                    {
                        // ScheduleTask returns null for an uninstalled provider. The resulting
                        // exception is caught below and treated as a non-match.
                        flag &= ((ue.Tag as ProviderReference).ScheduleTask.Name == this.ScheduleTask.Name);
                    }
                    else
                    {
                        flag = false;
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError("Could not retrieve the task name. Error is: {0}", ex.ToString());
                    flag = false;
                }
            }

            return flag;
        }

        private SQLReportingSettingsRegistry SQLReportingSettingsRegistry
        {
            get
            {
                if (_SQLReportingSettingsRegistry == null)
                {
                    // The controller is keyed by managed object name and product code, so the
                    // provider must be installed and ManagedObject set on first access.
                    _SQLReportingSettingsRegistry = ManagedObjectDatabaseSettingsPathAccessor.RegistryController(((ManagedObject)this.ManagedObject).Name, this.ProviderLicInfo.ProductCode);
                }

                return _SQLReportingSettingsRegistry;
            }
        }

        private void DeleteScheduleTask()
        {
            // Provider types without a schedule task have nothing to delete.
            if (!EllaVan.ProviderInteropController.ProviderInteropController.HasScheduleTask(this.ProviderInterfaces, this.ProviderPriority))
            {
                return;
            }

            if (this.ScheduleTask == null)
                return;

            var scheduledTasks = new EllaVanLib.TaskScheduler.ScheduledTasks();

            // Task names are listed with a ".job" suffix; for example, a task named T1 is matched
            // as "T1.job". It is deleted only when that name appears in the list.
            string scheduleTaskName = this.ScheduleTask.Name + ".job";
            var schedules = new List<string>(scheduledTasks.GetTaskNames());

            if (schedules.Contains(scheduleTaskName))
            {
                System.Diagnostics.Trace.TraceInformation(String.Format("Try to delete provider task. Task Name: {0}", scheduleTaskName));
                scheduledTasks.DeleteTask(scheduleTaskName);
            }
        }

        private string Product
        {
            get
            {
                // The fixed product key under which DB_Utils keeps the per-object database
                // settings.
                return "Database Settings";
            }
        }

        private void UpdateCurrentSQLReportingSettings(SQLReportingSettings settings)
        {
            this.InternalUpdateSQLSettings(settings);
        }

        private void InternalUpdateSQLSettings(SQLReportingSettings settings)
        {
            // Both the default and custom update paths end here. All eight fields are copied, and
            // then the SQL settings notifier is fired for this reference.
            this.SQLReportingSettings.DataBase = settings.DataBase;
            this.SQLReportingSettings.SQLReportingEnabled = settings.SQLReportingEnabled;
            this.SQLReportingSettings.SQLServer = settings.SQLServer;
            this.SQLReportingSettings.SRSReportServer = settings.SRSReportServer;
            this.SQLReportingSettings.SRSReportManager = settings.SRSReportManager;
            this.SQLReportingSettings.IsIntegratedSecurityEnabled = settings.IsIntegratedSecurityEnabled;
            this.SQLReportingSettings.User = settings.User;
            this.SQLReportingSettings.Password = settings.Password;

            SendUpdateSQLReportingSettingsEvent();
        }

        private void CreateDatabaseIfNotExists(SQLReportingSettings settings)
        {
            try
            {
                // Checks that the server is reachable with the given credentials before testing
                // the database. Any exception is logged with its stack and rethrown.
                EllaVan.ProviderInteropController.ProviderDatabaseController.CheckSqlServer(settings.SQLServer, settings.IsIntegratedSecurityEnabled, settings.User, settings.Password);

                if (!ValidDatabase(settings))
                {
                    this.CreateDatabase(settings);
                }
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.ToString());
                throw;
            }

        }

        private void CreateDatabase(SQLReportingSettings settings)
        {
            // Builds the database from the provider's DB script, using its product code, DB
            // product code and DB version.
            EllaVan.ProviderInteropController.ProviderDatabaseController.CreateDatabase(this.ProviderLicInfo.DBScriptName, 
                                                                                            settings.SQLServer, 
                                                                                            settings.DataBase, 
                                                                                            settings.IsIntegratedSecurityEnabled, 
                                                                                            settings.User, settings.Password, 
                                                                                            this.ProviderLicInfo.ProductCode,
                                                                                            this.ProviderLicInfo.DB_productCode,
                                                                                            this.ProviderLicInfo.DBversion);
        }

        private bool ValidDatabase(SQLReportingSettings settings)
        {
            bool ret = true;
            // A provider without an SQL database counts as valid, so nothing is created for it.
            if (!ProviderChecker.HasSqlDatabase(this))
            {
                return ret;
            }

            // A missing database is invalid. An existing one is valid only when the version check
            // passes, so CreateDatabase also runs for a database that fails that check.
            if (!EllaVan.ProviderInteropController.ProviderDatabaseController.DatabaseExists(settings.SQLServer, settings.DataBase, settings.IsIntegratedSecurityEnabled, settings.User, settings.Password))
            {
                ret = false;
            }
            else
            {
                ret = EllaVan.ProviderInteropController.ProviderDatabaseController.CheckDatabaseVersion(settings.SQLServer, 
                                                                                                        settings.DataBase, 
                                                                                                        settings.IsIntegratedSecurityEnabled, 
                                                                                                        settings.User, 
                                                                                                        settings.Password,
                                                                                                        this.ProviderLicInfo.ProductCode,
                                                                                                        this.ProviderLicInfo.DB_productCode);
            }

            return ret;
        }

        private void TraceUnInstalledProvider()
        {
            System.Diagnostics.Trace.TraceWarning("The provider '{0}' is uninstalled.", this.ProviderName);
        }

        #region Notifier API

        private void SendUpdateSQLReportingSettingsEvent()
        {
            // Passes the configurator and this reference to UpdateProviderSQLSettingsNotifier, so
            // listeners learn which provider's SQL settings changed.
            UpdateProviderSQLSettingsNotifier.SendEvent(this.ChangeReporterConfigurator as ChangeReporterConfigurator, this);
        }

        private void UnSubscribeNotifierEvents()
        {
            // Undoes the subscription made in the constructor.
            ChangeReporterNotifier.Notify -= this.UpdateProvider;
        }
        
        #endregion
    }

    public class TaskErrorException : Exception
    {

        /// <summary>
        /// Takes the wrapped exception's message and inner exception; the wrapped exception itself
        /// is not kept as InnerException.
        /// </summary>
        public TaskErrorException(Exception exception)
            : base(exception.Message, exception.InnerException)
        {
        }
    }

    public class SMTPErrorException : Exception
    {
        /// <summary>
        /// Set only through the constructor.
        /// </summary>
        private string _Description = String.Empty;

        public SMTPErrorException(string message, string description)
            : base(message)
        {
            this.Description = description;
        }


        public string Description
        {
            get { return _Description; }
            private set { _Description = value; }
        }
    }

    public static class ProviderInstallPathAccessor
    {
        /// <summary>
        /// Resolves the provider's meta info and asks ProviderInteropController for the install
        /// path, using its registry name and provider order.
        /// </summary>
        public static string InstallPath(ProviderReference providerReference)
        {
            Provider providerInfo = MetaProviderInfo(providerReference);

            return EllaVan.ProviderInteropController.ProviderInteropController.InstallPath(providerInfo.RegistryName, providerInfo.ProviderOrder);
        }

        public static string InstallPath(string providerName, ChangeReporterConfigurator configurator)
        {
            Provider providerInfo = ProviderMetaInfoAccessor.MetaProviderInfo(providerName, configurator);

            return EllaVan.ProviderInteropController.ProviderInteropController.InstallPath(providerInfo.RegistryName, providerInfo.ProviderOrder);
        }

        public static string InstallAssemblyPath(ProviderReference providerReference)
        {
            // Path.Combine appends the meta info's AssemblyPath to the install path, so a relative
            // "bin\p.dll" lands under the install folder.
            return Path.Combine(InstallPath(providerReference), MetaProviderInfo(providerReference).AssemblyPath);
        }

        private static Provider MetaProviderInfo(ProviderReference providerReference)
        {
            return ProviderMetaInfoAccessor.MetaProviderInfo(providerReference);
        }
    }

    public class ProvidersNotFoundException : Exception
    {
        /// <summary>
        /// Uses the resource message for missing providers and keeps the cause as InnerException.
        /// </summary>
        public ProvidersNotFoundException(Exception exc)
            :base(ConfiguratorResource.CannotFoundProvidersError, exc)
        {
        }

    }
}
