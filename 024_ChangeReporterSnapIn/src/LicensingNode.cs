/*
 * Defines a licensing scope node that carries the change reporter configuration as its Tag and
 * subscribes to the link click of the license enforcement control. When that link is clicked
 * inside a console view, the handler resets license enforcement and reselects this node so its
 * pane is rebuilt.
 */
using System.Windows.Forms;

using Microsoft.ManagementConsole;

using EllaVan.SQLReportViewer;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;
using EllaVanLib;
using EllaVan.CommonHelper.Highlighting;
using EllaVanLib.ChangeReporterResources;
using EllaVan.ProviderInteropController;
using Action = System.Action;
using sessioninterfaces;

sealed class LicensingNode : NodeBaseElement
{
    private ChangeReporterConfiguration m_ChangeReporterConfigurator;

    public LicensingNode(ChangeReporterConfiguration changeReporterConfigurator)
        : base(UiResources.GetText079(), UiResources.GetIcon078(), typeof(LicensingUserControl), typeof(ConfigurationView), true)
    {
        m_ChangeReporterConfigurator = changeReporterConfigurator;
        Tag = m_ChangeReporterConfigurator;

        // The subscription is made once per node instance, in the constructor, so every created
        // LicensingNode reacts to the link click.
        LicenseEnforcementUserControl.LinkClick += LicenseUpdateClickHandler;
    }

    private void LicenseUpdateClickHandler(object sender, System.EventArgs e)
    {
        // Only clicks whose sender is a console View are acted on; any other sender is ignored.
        Microsoft.ManagementConsole.View currentView = sender as Microsoft.ManagementConsole.View;
        if (currentView != null)
        {
            // Enforcement is reset before the node is reselected, so the rebuilt pane reflects the
            // new license state.
            LicenseEnforcer.ResetEnforcement();
            currentView.SelectScopeNode(this); //reload this pane
            
        }
    }
}
