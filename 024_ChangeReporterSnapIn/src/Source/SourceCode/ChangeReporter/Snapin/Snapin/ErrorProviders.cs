/*
 * Form view that supplies an error title and error text for a provider node. The title is a fixed
 * resource string. The text is the message of the error reported by the ProviderNode4 behind the
 * view's scope node.
 */
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterSnapIn;

#region Providers

/// <summary>
/// Error provider based on the provider scope node
/// </summary>
internal sealed class ErrorInfoProvider : NotifyingFormView, IChangeReporterFormErrorProvider
{
    protected override void OnInitialize(AsyncStatus status)
    {
        base.OnInitialize(status);
    }

    private ProviderNode4 GetProviderNode()
    {
        return ScopeNode as ProviderNode4;
    }

    internal IErrorReporter GetErrorSource()
    {
        return GetProviderNode().GetErrorReporter();
    }

    #region IChangeReporterFormErrorProvider Members

    public string ErrorTitle
    {
        get
        {
            return SecondaryResources.GetSecondaryText003();
        }
    }

    public string ErrorText
    {
        get
        {
            return GetErrorSource().GetError().Message;
        }
    }

    #endregion
}

#endregion
