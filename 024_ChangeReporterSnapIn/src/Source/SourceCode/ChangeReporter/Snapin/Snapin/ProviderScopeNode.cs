/*
 * Scope node whose delete request passes the node and its stored provider reference to
 * ProviderActions.ConfirmRemoveProvider; the reference is set only through a private setter.
 */
using Microsoft.ManagementConsole;

using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;


internal sealed class ProviderScopeNode : NodeBaseElement
{
    private ProviderReference providerReference;

    protected override void OnDelete(SyncStatus status)
    {
        ProviderActions.ConfirmRemoveProvider(this, GetProviderReference());
    }

    private ProviderReference GetProviderReference()
    {
        return this.providerReference;
    }

    private void SetProviderReference(ProviderReference providerReference)
    {
        this.providerReference = providerReference;
    }
}
