/*
 * Form view whose only data access casts the scope node's Tag to a ChangeReporterConfiguration;
 * the cast throws if Tag holds another type.
 */
using Microsoft.ManagementConsole;

using EllaVan.ChangeReporterConfigurator;


internal sealed class ConfigurationScopeNode : NotifyingFormView
{
    protected override void OnInitialize(AsyncStatus status)
    {
        base.OnInitialize(status);
    }

    public ChangeReporterConfiguration GetConfiguration()
    {
        return (ChangeReporterConfiguration)ScopeNode.Tag;
    }

    protected override void OnHide()
    {
    }
}
