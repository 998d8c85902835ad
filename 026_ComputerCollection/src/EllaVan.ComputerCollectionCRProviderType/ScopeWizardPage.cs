using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVanLib.WizardFramework;

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
    /// <summary>
    /// The page of the new managed object wizard where the scope of a Computer Collection is listed and changed; the
    /// scope is saved into the managed object when the wizard moves on.
    /// </summary>
    public class ScopeWizardPage : WizardPage
    {
        private readonly ManagedObject managedObject;
        private readonly ComputerConfigurationController controller = new ComputerConfigurationController();
        private readonly SpecifyComputersUserControl computersUserControl = new SpecifyComputersUserControl();

        public ScopeWizardPage(WizardSheet wizard, ManagedObject managedObject) : base(wizard)
        {
            this.managedObject = managedObject;
            Headline = ComputerCollectionTexts.CRWindowInitialScopeTitle;
            computersUserControl.Dock = DockStyle.Fill;
            computersUserControl.Name = "computersUserControl";
            Controls.Add(computersUserControl);
            Size = new System.Drawing.Size(560, 330);
            controller.Load(managedObject);
            computersUserControl.InitializeComputerCollectionControl(controller.Configurator.Configuration, managedObject);
        }

        public override bool OnNext()
        {
            controller.Save(managedObject);
            return base.OnNext();
        }

        public override bool OnFinish()
        {
            controller.Save(managedObject);
            return base.OnFinish();
        }
    }
}
