/*
 * Fills in default values on a change-reporter configuration in a fixed order. It first sets a
 * repository path if none is set, then checks that the report delivery schedule task can be
 * reached, then copies SQL reporting settings from the registry. The schedule check can be run on
 * another thread through the supplied synchronization context. Its outcome is kept in
 * ScheduleSettingsException and reported afterwards through NoCriticalErrors. SQL reporting
 * failures are only traced. All private steps read _CRConfiguration, so Create must set it before
 * calling them.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Collections.Generic;

namespace EllaVan.ChangeReporterConfigurator
{
	internal class DefaultSettingsCreator
    {
        /// <summary>
        /// Holds the failure from the latest schedule check. Null means the check succeeded or has
        /// not run yet.
        /// </summary>
        private Exception _ScheduleSettingsException;
        private ChangeReporterConfiguration _CRConfiguration;


        public DefaultSettingsCreator()
        {
        }

        public void Create(ChangeReporterConfiguration CRConfiguration, 
                           ISynchronizationContext synchronizationContext)
        {
            _CRConfiguration = CRConfiguration;
            CreateRepositorySettings();
            CreateScheduleSettings(synchronizationContext);
            CreateSQLReportingSettings();
        }

        /// <summary>
        /// Returns at most one entry. The list is empty when the schedule check succeeded, and also
        /// before Create has been called, because the field starts out null.
        /// </summary>
        public List<NoCriticalError> NoCriticalErrors()
        {
            var result = new List<NoCriticalError>();

            if (!IsScheduleSettingsSuccessCreated())
                result.Add(new NoCriticalError(ScheduleSettingsException));

            return result;
        }

        internal bool IsScheduleSettingsSuccessCreated()
        {
            return ScheduleSettingsException == null;
        }

        internal Exception ScheduleSettingsException 
        {
            get
            {
                return _ScheduleSettingsException;
            }
            set
            {
                _ScheduleSettingsException = value;
            }
        }

        
        void CreateRepositorySettings()
        {
			Trace.TraceInformation("Create repository settings.");
			var CRPath = _CRConfiguration.Settings.RepositorySettings.StoreDataPath;
			// Only a null or empty path is replaced. A path that is already configured is left as
			// it is.
			if (string.IsNullOrEmpty(CRPath))
				_CRConfiguration.Settings.RepositorySettings.StoreDataPath = ConfigurationSettings.GetChangeReporterRepositoryPath();
		}

		void CreateScheduleSettings(ISynchronizationContext synchronizationContext)
		{
			Trace.TraceInformation("Create schedule settings.");
			// With a null context, or when no marshalling is needed, the task check runs directly
			// on the calling thread.
			if (synchronizationContext != null && synchronizationContext.SynchContext.InvokeRequired)
			{
				SyncCreateScheduleSettings(synchronizationContext);
				return;
			}

            CreateScheduleTask();
        }

		private void SyncCreateScheduleSettings(ISynchronizationContext synchronizationContext)
		{
			// The lambda ignores its parameter and works on this through the closure. The object
			// array passed to Invoke only supplies the one argument that the
			// Action<DefaultSettingsCreator> signature needs.
			Action<DefaultSettingsCreator> action = (defaultSettingsCreator) =>
			{
				CreateScheduleTask();
			};

			synchronizationContext.SynchContext.Invoke(action, new object[]{this});
		}

        private void CreateScheduleTask()
        {
            try
            {
                // Reading the property is the whole check. The value is unused, and any exception
                // thrown by the getter counts as failure.
                var scheduleTask = _CRConfiguration.Settings.ScheduleSettings.ReportDeliveryScheduleTask;
                // Resetting to null clears a failure left by an earlier Create, so a retry that
                // succeeds reports no error.
                ScheduleSettingsException = null;
            }
            catch (Exception exc)
            {
                Trace.TraceError("Could not get access to report delivery task. Error is: {0}", new object[] { exc.Message });
                // The original exception is wrapped in TaskErrorException. NoCriticalErrors later
                // passes it on as a NoCriticalError.
                ScheduleSettingsException = new TaskErrorException(exc);
            }
        }

        void CreateSQLReportingSettings()
        {
			Trace.TraceInformation("Create sql reporting settings.");
			SQLReportingSettingsRegistryManager sqlReportingRegistryManager = new SQLReportingSettingsRegistryManager(ConfigurationSettings.EllaVanManagamentConsoleName, "Database Settings");
            try
            {
                // If Load throws, no field is copied and the configuration's SQL reporting values
                // stay as they were. The error is only traced and never appears in
                // NoCriticalErrors.
                var sqlReportingSettings = sqlReportingRegistryManager.Load();

                _CRConfiguration.Settings.SQLReportingSettings.SQLReportingEnabled = sqlReportingSettings.SQLReportingEnabled;
                _CRConfiguration.Settings.SQLReportingSettings.SQLServer = sqlReportingSettings.SQLServer;
                _CRConfiguration.Settings.SQLReportingSettings.SRSReportServer = sqlReportingSettings.SRSReportServer;
                _CRConfiguration.Settings.SQLReportingSettings.SRSReportManager = sqlReportingSettings.SRSReportManager;
                _CRConfiguration.Settings.SQLReportingSettings.IsIntegratedSecurityEnabled = sqlReportingSettings.IsIntegratedSecurityEnabled;
                _CRConfiguration.Settings.SQLReportingSettings.User = sqlReportingSettings.User;
                _CRConfiguration.Settings.SQLReportingSettings.Password = sqlReportingSettings.Password;
            }
            catch (Exception exc)
            {
                Trace.TraceError("CreateSQLReportingSettings error: " + exc.Message);
            }
        }
    }
}
