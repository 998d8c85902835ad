using System.Windows.Forms;
using EllaVan.SqlWizard.CommonWizard;
using EllaVan.SqlWizard.CommonWizard.Pages;
using EllaVanLib.WizardFramework;

namespace EllaVan.SqlWizard.SharedData.Database
{
    /// <summary>
    /// Edits the database and reporting settings a product keeps under
    /// HKLM\Software\EllaVan\&lt;registry path&gt;\Database Settings: the wizard's configuration page, then its result.
    /// </summary>
    public class DatabaseConfigDialog : CommonSqlWizard
    {
        private readonly IWin32Window owner;

        public DatabaseConfigDialog(string registryPath)
            : this(null, registryPath)
        {
        }

        public DatabaseConfigDialog(IWin32Window owner, string registryPath)
            : base(owner, registryPath)
        {
            this.owner = owner;
            RemovePage(0);
            AddPage(ConfiguringPage.GetConfigurationPage(this, true));
            WelcomePage.TheAfterLastPageForDynamicSetup = new WizardPage();
            AddPage(WelcomePage.TheAfterLastPageForDynamicSetup);
        }

        /// <summary>When set, <see cref="Run"/> answers OK only when the settings were checked and saved.</summary>
        public bool CheckIsWizardConfigured { get; set; }

        public DialogResult Run()
        {
            DialogResult result = Start(owner);
            if (CheckIsWizardConfigured && !WizardResult.Configured)
                return DialogResult.Cancel;
            return result;
        }
    }
}
