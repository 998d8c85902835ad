/*
 * Defines a scope node that shows a quick report for one provider reference, keeping that
 * reference as its Tag and its configurator cast to ChangeReporterConfigurator. For a VSR provider
 * the default display name is replaced.
 */
using Microsoft.ManagementConsole;

using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;
using EllaVanLib;
using EllaVanLib.ChangeReporterResources;

using sessioninterfaces;

sealed class ProviderNode3 : NodeBaseElement
{
    private ProviderReference m_ProviderReference;
    private ChangeReporterConfigurator changeReporter;
    public ProviderNode3(ProviderReference providerReference) :
        base(UiResources.GetText118(), UiResources.GetIcon119(), typeof(QuickReportUserControl), typeof(QuickReportFormView), true)
    {
        m_ProviderReference = providerReference;
        // The cast throws if the reference's configurator is of another type.
        changeReporter = (ChangeReporterConfigurator)m_ProviderReference.ChangeReporterConfigurator;
        Tag = m_ProviderReference;

        // Only the VSR provider order gets this alternate display name; all others keep the base
        // text.
        if (m_ProviderReference.ProviderOrder == eSessionProvider.VSR)
            DisplayName = UiResources.GetText065();
    }

    public ProviderReference GetProviderReference()
    {
        return m_ProviderReference;
    }        
}
