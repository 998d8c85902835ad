/*
 * Declares one parameterless, void Update method as the whole contract.
 */
using System.Windows.Forms;

namespace EllaVan.ChangeReporterConfigurator
{
    public interface IUpdateSettingsController
    {
        void Update();

    }
}
