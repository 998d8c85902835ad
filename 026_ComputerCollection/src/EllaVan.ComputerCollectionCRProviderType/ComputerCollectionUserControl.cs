/*
 * Shows the computer list of one shared ManagedObject and saves it back whenever it changes. The
 * object comes in through the SharedTag setter, which also subscribes RefreshData to
 * SPConfChanged. OnShow calls LoadConfig, which has the controller parse the configuration and
 * then gives it to the child computersUserControl. Each ComputersChangedEvent from the child calls
 * SaveConfig. SaveConfig writes through the controller, updates every provider reference and then
 * writes the Updated state to shared memory.
 */
using System.Windows.Forms;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;
using EllaVan.ChangeReporterConfigurator;
using sessioninterfaces.ComputerCollectionTypes;
using EllaVan.ChangeReporterCommonTypes;
using EllaVanLib;
using EllaVanLib.SharedMemory;


namespace EllaVan.ComputerCollectionCRProviderType
{
    public partial class ComputerCollectionUserControl : EllavanUserControl, IEllaVanFormView
    {
        /// <summary>
        /// Set only through the SharedTag setter; LoadConfig and SaveConfig both dereference it, so
        /// it must be set before either runs.
        /// </summary>
        private ManagedObject SharedObject;
        private ComputerConfigurationController configurationModel = new ComputerConfigurationController();

        public ComputerCollectionUserControl()
        {
            InitializeComponent();
            SetLanguage();
            Dock = DockStyle.Fill;
        }

        public void LoadConfig()
        {
            // load configuration
            configurationModel.Load(this.SharedObject);

            // set config to controls
            SetConfigToControls();
        }


        /// <summary>
        /// Runs on SPConfChanged, so the view reloads whenever the shared configuration changes
        /// elsewhere.
        /// </summary>
        private void RefreshData()
        {
            LoadConfig();
        }

        public void SaveConfig()
        {
            configurationModel.Save(this.SharedObject);
            // Save Overriding configuration
            foreach (ProviderReference pr in this.SharedObject.ProviderReferences)
            {
                // Each reference is first notified with event args that carry the shared object,
                // and then updated with no arguments.
                pr.Update(this,new ComputerCollectionEventArgs(SharedObject));
                pr.Update();
            }

            // Written only after every provider reference has been updated.
            SharedMemoryClass sharedMemory = new SharedMemoryClass(Const.SHARED_MEMORY);
            sharedMemory.WriteToSM((int)StateObject.Updated);
        }

        private void SetConfigToControls()
        {
            computersUserControl.InitializeComputerCollectionControl(configurationModel.Configurator.Configuration,SharedObject);
            // Removing before adding leaves one subscription however many times LoadConfig runs;
            // otherwise one edit would trigger SaveConfig once per earlier load.
            computersUserControl.ComputersChangedEvent -= new SpecifyComputersUserControl.ComputersChanged(ComputersChangedHandler);
            computersUserControl.ComputersChangedEvent += new SpecifyComputersUserControl.ComputersChanged(ComputersChangedHandler);
        }

        /// <summary>
        /// There is no separate apply step: every change in the child control is saved at once.
        /// </summary>
        public void ComputersChangedHandler()
        {
            SaveConfig();
        }

        internal void SetLanguage()
        {
            // Called after InitializeComponent, so these texts replace the ones the designer set.
            label2.Text = ComputerCollectionTexts.CRWindowInitialScopeTitle;
            configSharedCfgButton.Text = ComputerCollectionTexts.CRWindowConfigurationButton;
            label22.Text = ComputerCollectionTexts.CRWindowInitialScopeDescription;
        }


    }
}
