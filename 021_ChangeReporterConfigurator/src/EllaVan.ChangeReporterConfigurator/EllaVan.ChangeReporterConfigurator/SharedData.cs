/*
 * Holds one configurator in static state for the whole application and forwards provider updates
 * to its common-settings controller. Both UpdateProviders overloads do nothing until Initialize
 * has been given a non-null configurator.
 */
using System.Windows.Forms;

namespace EllaVan.ChangeReporterConfigurator
{
    internal static class SharedData
	{
        private static ChangeReporterConfigurator _Configurator;

        /// <summary>
        /// The last call wins. Passing null puts the class back into the uninitialized state.
        /// </summary>
        public static void Initialize(ChangeReporterConfigurator configurator)
        {
            _Configurator = configurator;
        }
		
		public static bool IsInitialized
		{
			get
			{
				return _Configurator != null;
			}
		}
		
		public static ChangeReporterConfigurator Configurator
		{
			get
			{
				return _Configurator;
			}
		}

        public static void UpdateProviders()
        {
            if (!IsInitialized)
                return;

            // The current cursor is saved so it can be restored after the wait cursor is shown
            // while the settings are applied.
            var defaultCurrentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            
            Configurator.ProvidersCommonSettingsController.ApplyCommonSettings();

            Cursor.Current = defaultCurrentCursor;
        }

        /// <summary>
        /// This overload has an event-handler signature. It forwards sender and arguments unchanged
        /// and does not switch to the wait cursor.
        /// </summary>
        public static void UpdateProviders(object sender, UpdateEventArgs e)
        {
            if (!IsInitialized)
                return;


            Configurator.ProvidersCommonSettingsController.ApplyCommonSettings(sender, e);
        }
	}
}
