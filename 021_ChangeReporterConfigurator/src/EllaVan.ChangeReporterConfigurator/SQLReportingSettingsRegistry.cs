/*
 * Connects a SQLReportingSettings object to a registry-backed manager. The constructor builds the
 * manager for the given product, loads the settings from it and subscribes to every change event.
 * From then on, each property assigned on Settings is written straight through to the matching
 * manager property, the password in decoded form. The settings object is assigned only in the
 * constructor, so the subscriptions stay attached for the registry's lifetime.
 */
namespace EllaVan.ChangeReporterConfigurator
{
    using System;

    [Serializable]
    public class SQLReportingSettingsRegistry
    {
        private SQLReportingSettingsRegistryManager manager;

        /// <summary>
        /// The same instance is handed out by Settings, so edits that callers make reach the
        /// handlers below.
        /// </summary>
        private SQLReportingSettings settings;

        public SQLReportingSettingsRegistry(string productCode, string product)
        {
            this.manager = new SQLReportingSettingsRegistryManager(productCode, product);
            this.settings = this.manager.Load();
            // Subscription must follow the load, because the handlers attach to the object that
            // Load returned.
            this.RegisterSQLSettingsObserver();
        }
        public SQLReportingSettings Settings
        {
            get
            {
                return this.settings;
            }
        }

        /// <summary>
        /// Only forwards to the manager, and the event subscriptions on the settings stay in place.
        /// </summary>
        public void ReleaseRegistry()
        {
            this.manager.ReleaseRegistry();
        }

        /// <summary>
        /// Each handler reads the current value back from the settings rather than from the event
        /// arguments, which carry no data.
        /// </summary>
        private void OnDataBaseChanged(object sender, EventArgs e)
        {
            this.manager.DataBase = this.settings.DataBase;
        }

        private void OnIsIntegratedSecurityEnabledChanged(object sender, EventArgs e)
        {
            this.manager.IsIntegratedSecurityEnabled = this.settings.IsIntegratedSecurityEnabled;
        }

        private void OnOverwriteDataSourceChanged(object sender, EventArgs e)
        {
            this.manager.OverwriteDataSource = this.settings.OverwriteDataSource;
        }
        private void OnPasswordChanged(object sender, EventArgs e)
        {
            // Password returns decoded text, so the manager receives plain text rather than the
            // encoded field.
            this.manager.Password = this.settings.Password;
        }
        private void OnSQLReportingEnabledChanged(object sender, EventArgs e)
        {
            this.manager.SQLReportingEnabled = this.settings.SQLReportingEnabled;
        }

        private void OnSQLServerChanged(object sender, EventArgs e)
        {
            this.manager.SQLServer = this.settings.SQLServer;
        }

        private void OnSRSReportManagerChanged(object sender, EventArgs e)
        {
            this.manager.SRSReportManager = this.settings.SRSReportManager;
        }

        private void OnSRSReportServerChanged(object sender, EventArgs e)
        {
            this.manager.SRSReportServer = this.settings.SRSReportServer;
        }

        private void OnUserChanged(object sender, EventArgs e)
        {
            this.manager.User = this.settings.User;
        }

        private void RegisterSQLSettingsObserver()
        {
            this.settings.SQLReportingEnabledChanged += new EventHandler(this.OnSQLReportingEnabledChanged);
            this.settings.SQLServerChanged += new EventHandler(this.OnSQLServerChanged);
            this.settings.DataBaseChanged += new EventHandler(this.OnDataBaseChanged);
            this.settings.SRSReportServerChanged += new EventHandler(this.OnSRSReportServerChanged);
            this.settings.SRSReportManagerChanged += new EventHandler(this.OnSRSReportManagerChanged);
            this.settings.IsIntegratedSecurityEnabledChanged += new EventHandler(this.OnIsIntegratedSecurityEnabledChanged);
            this.settings.UserChanged += new EventHandler(this.OnUserChanged);
            this.settings.PasswordChanged += new EventHandler(this.OnPasswordChanged);
            this.settings.OverwriteDataSourceChanged += new EventHandler(this.OnOverwriteDataSourceChanged);
        }

        /// <summary>
        /// Removal with new delegate instances works because delegates compare equal when their
        /// target and method match.
        /// </summary>
        private void UnregisterSQLSettingsObserver()
        {
            this.settings.SQLReportingEnabledChanged -= new EventHandler(this.OnSQLReportingEnabledChanged);
            this.settings.SQLServerChanged -= new EventHandler(this.OnSQLServerChanged);
            this.settings.DataBaseChanged -= new EventHandler(this.OnDataBaseChanged);
            this.settings.SRSReportServerChanged -= new EventHandler(this.OnSRSReportServerChanged);
            this.settings.SRSReportManagerChanged -= new EventHandler(this.OnSRSReportManagerChanged);
            this.settings.IsIntegratedSecurityEnabledChanged -= new EventHandler(this.OnIsIntegratedSecurityEnabledChanged);
            this.settings.UserChanged -= new EventHandler(this.OnUserChanged);
            this.settings.PasswordChanged -= new EventHandler(this.OnPasswordChanged);
            this.settings.OverwriteDataSourceChanged -= new EventHandler(this.OnOverwriteDataSourceChanged);
        }

    }
}
