/*
 * Keeps the account used by the report-delivery scheduled task and builds that task on demand. The
 * password is serialized encrypted in a CDATA element and is also saved through
 * ScheduleAccountPasswordController. Reading it reloads from that controller, so it reflects
 * storage rather than only the last value set. Each read of ReportDeliveryScheduleTask opens the
 * task or creates it. A task that already has an account and application is returned unchanged;
 * otherwise its settings are filled in and the task is saved.
 */
namespace EllaVan.ChangeReporterConfigurator
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;

    using EllaVanLib;
    using EllaVanLib.TaskScheduler;

    public class ScheduleSettings
    {
        private string _AccountName = string.Empty;
        /// <summary>
        /// Holds the encrypted form, taken from the XML element or from InternalLoadPassword.
        /// </summary>
        private string _AccountPassword = string.Empty;

        private ScheduledTasks _scheduledTasks;
        /// <summary>
        /// The task last opened or created by CommonTask. RefreshTask closes it before rebuilding.
        /// </summary>
        private Task _ReportDeliveryScheduleTask;

        public ScheduleSettings()
        {

        }

        public void Run()
        {
            
        }

        [XmlIgnore]
        public Task ReportDeliveryScheduleTask
        {
            // Nothing is cached: every read opens or creates the task again.
            get { return CommonTask(); }
        }

        public void RefreshReportDeliveryScheduleTask()
        {
            this.RefreshTask();
        }

        [XmlElement(ElementName = "AccountName")]
        public string AccountName
        {
            get { return _AccountName; }
            set
            {
                _AccountName = value;
            }
        }

        [XmlIgnore]
        public string AccountPassword
        {
            get
            {
                // Goes through the CDATAPassword getter, which reloads the password from the
                // controller, then decrypts it.
                return sessioninterfaces.EllaVanEncription.Decrypt(this.Convert(this.CDATAPassword));

            }
            set
            {
                // Stores the encrypted value for XML and, separately, saves the plain value
                // through the controller.
                this.CDATAPassword = this.Convert(
                    sessioninterfaces.EllaVanEncription.Encrypt(value));
                ScheduleAccountPasswordController.Save(global::EllaVan.ChangeReporterConfigurator.ConfigurationSettings.EllaVanManagamentConsoleSec, value, false);
            }
        }

        private string Convert(XmlCDataSection cdata)
        {
            return cdata.Value;
        }

        private XmlCDataSection Convert(string value)
        {
            XmlDataDocument xdd = new XmlDataDocument();
            return xdd.CreateCDataSection(value);
        }

        private string InternalLoadPassword()
        {
            string ret = string.Empty;

            // The controller receives the currently held encrypted value and reports which storage
            // the password came from.
            var passwordInfo = ScheduleAccountPasswordController.LoadPassword(
                global::EllaVan.ChangeReporterConfigurator.ConfigurationSettings.EllaVanManagamentConsoleSec, _AccountPassword, false);

            ret = passwordInfo.Password;

            if (passwordInfo.LoadFrom == ScheduleAccountPasswordController.LoadFrom.LegacyStorage)
            {
                // A password found in legacy storage is encrypted before return. Passwords from
                // other storage are returned as given.
                ret = sessioninterfaces.EllaVanEncription.Encrypt(ret);
            }

            return ret;
        }

        [XmlElement(ElementName = "AccountPassword")]
        public XmlCDataSection CDATAPassword
        {
            get
            {
                // Every serialization reloads the password, overwriting the field.
                _AccountPassword = InternalLoadPassword();

                return this.Convert(this._AccountPassword);
            }
            set
            {
                // A null section is ignored, so the previous password is kept.
                if (value != null)
                {
                    _AccountPassword = value.Value;
                }
            }
        }

        public bool IsAccountEstablished()
        {
            String result = this.AccountName;
            result = result.Trim();

            // A name made only of spaces, such as "   ", counts as not established.
            return (result.Length != 0);
        }

        private void RefreshTask()
        {
            if (this._ReportDeliveryScheduleTask != null)
            {
                this._ReportDeliveryScheduleTask.Close();
                this._ReportDeliveryScheduleTask = null;
            }
            this.CommonTask();
        }

        private Task CommonTask()
        {
            this._ReportDeliveryScheduleTask = null;

            try
            {
                System.Diagnostics.Trace.TraceInformation("Try to open the schedule task: {0}.", ConfigurationSettings.EllaVanChangeReporterTaskName);
                _ReportDeliveryScheduleTask = ScheduledTasks.OpenTask(ConfigurationSettings.EllaVanChangeReporterTaskName);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Open schedule task error: " + ex.Message);
            }

            if (_ReportDeliveryScheduleTask != null)
            {
                try
                {
                    System.Diagnostics.Trace.TraceInformation("Try to access an account name of schedule task.");
                    // An existing task that already has an account and an application is returned
                    // as it is, without trigger changes or saving. Otherwise the code falls
                    // through to create it.
                    if (!String.IsNullOrEmpty(_ReportDeliveryScheduleTask.AccountName) && !String.IsNullOrEmpty(_ReportDeliveryScheduleTask.ApplicationName))
                    {
                        return _ReportDeliveryScheduleTask;
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError("Getting schedule task error: " + ex.Message);
                }
            }

            try
            {
                System.Diagnostics.Trace.TraceInformation("Create the schedule task.");
                // If creation fails, the code opens the task again. An error while opening is
                // rethrown; if opening returns null, the original creation error is thrown
                // instead.
                _ReportDeliveryScheduleTask = ScheduledTasks.CreateTask(ConfigurationSettings.EllaVanChangeReporterTaskName);
            }
            catch (Exception createError)
            {
                try
                {
                    System.Diagnostics.Trace.TraceInformation("Try to open the schedule task again.");
                    _ReportDeliveryScheduleTask = ScheduledTasks.OpenTask(ConfigurationSettings.EllaVanChangeReporterTaskName);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError("Open schedule task error: " + ex.Message);
                    throw;
                }
                if (_ReportDeliveryScheduleTask == null)
                    throw createError;
            }

            _ReportDeliveryScheduleTask.ApplicationName = ConfigurationSettings.EllaVanChangeReporterTasksRunnerApplication; 
            try
            {
                // A failure to set the working directory is only logged; the task is still saved.
                _ReportDeliveryScheduleTask.WorkingDirectory = ConfigurationSettings.GetChangeReporterInstallPath();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Set schedule working directory error: " + ex.Message);
            }
            
            // A default DailyTrigger is added only when the task has no triggers, so existing
            // triggers are kept.
            if (_ReportDeliveryScheduleTask.Triggers.Count == 0)
            {
                _ReportDeliveryScheduleTask.Triggers.Clear();
                _ReportDeliveryScheduleTask.Triggers.Add(new DailyTrigger(3, 0, 1));
            }

            if (!String.IsNullOrEmpty(this.AccountName) && !String.IsNullOrEmpty(this.AccountPassword))
            {
                System.Diagnostics.Trace.TraceInformation("Try to set the account information '{0}' of schedule task.",this.AccountName);
                // Account information is set only when both the name and the decrypted password
                // are non-empty. The password passes through AD_Utils.DecodeString first.
                _ReportDeliveryScheduleTask.SetAccountInformation(this.AccountName, EllaVanLib.AD_Utils.DecodeString(this.AccountPassword));
            }
			
            // Runs before Save, so its adjustments to the task's work time are saved with it.
            ScheduleTaskWorkTimeController.Check(_ReportDeliveryScheduleTask);

            System.Diagnostics.Trace.TraceInformation("Save the schedule task.");
            _ReportDeliveryScheduleTask.Save();
            System.Diagnostics.Trace.TraceInformation("The schedule task is saved.");

            return _ReportDeliveryScheduleTask;
        }

        private ScheduledTasks ScheduledTasks
        {
            get
            {
                return this.GetScheduledTasks();
            }
        }   

        private ScheduledTasks GetScheduledTasks()
        {
            // Creates one ScheduledTasks instance on first use and reuses it for later opens and
            // creates.
            if (this._scheduledTasks == null)
            {
                this._scheduledTasks = new ScheduledTasks();
            }

            return this._scheduledTasks;
        }
    }

}
