/*
 * Groups the repository, SQL reporting, SMTP and schedule settings with an encryption algorithm
 * number into one settings object. Its Update methods pass the request on to SharedData to refresh
 * providers, either directly or with the sender and event arguments of an update event.
 */
namespace EllaVan.ChangeReporterConfigurator
{
	public class Settings: IUpdateSettingsController
	{
		private RepositorySettings _RepositorySettings = new RepositorySettings();
        /// <summary>
        /// Has no setter, so the same instance is kept for the whole lifetime of the settings
        /// object.
        /// </summary>
        private SQLReportingSettings _SQLReportingSettings = new SQLReportingSettings();
		private SMTPSettings _SMTPSettings = new SMTPSettings();
		private ScheduleSettings _ScheduleSettings = new ScheduleSettings();
		/// <summary>
		/// Default algorithm number; the setter accepts any int.
		/// </summary>
		private int _EncryptionAlgorithmType = 3;

        public Settings()
		{
		}


		public void Update()
		{
			SharedData.UpdateProviders();
		}


		public void Update(object sender, UpdateEventArgs e)
		{
			SharedData.UpdateProviders(sender, e);
		}

		public int EncryptionAlgorithmType
		{
			get { return this._EncryptionAlgorithmType; }
			set { this._EncryptionAlgorithmType = value; }
		}

		public RepositorySettings RepositorySettings
		{
			get { return this._RepositorySettings; }
			set { this._RepositorySettings = value; }
		}
        public SQLReportingSettings SQLReportingSettings
        {
            get { return this._SQLReportingSettings; }
        }

        public SMTPSettings SMTPSettings
		{
			get { return this._SMTPSettings; }
			set { this._SMTPSettings = value; }
		}

		public ScheduleSettings ScheduleSettings
		{
			get { return this._ScheduleSettings; }
			set { this._ScheduleSettings = value; }
		}
	}
}
