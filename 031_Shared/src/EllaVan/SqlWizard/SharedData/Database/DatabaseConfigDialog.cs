using System.Windows.Forms;
using EllaVanLib.WizardFramework;

namespace EllaVan.SqlWizard.SharedData.Database
{
    /// <summary>
    /// The dialog that edits the database and reporting settings a product keeps under
    /// HKLM\Software\EllaVan\&lt;registry path&gt;\Database Settings.
    /// </summary>
    public class DatabaseConfigDialog : WizardSheet
    {
        private readonly IWin32Window owner;
        private readonly string registryPath;

        public DatabaseConfigDialog(string registryPath)
            : this(null, registryPath)
        {
        }

        public DatabaseConfigDialog(IWin32Window owner, string registryPath)
        {
            this.owner = owner;
            this.registryPath = registryPath;
        }

        /// <summary>When set, <see cref="Run"/> checks first whether the product's wizard was ever completed.</summary>
        public bool CheckIsWizardConfigured { get; set; }

        public DialogResult Run()
        {
            return Start(owner);
        }
    }
}
