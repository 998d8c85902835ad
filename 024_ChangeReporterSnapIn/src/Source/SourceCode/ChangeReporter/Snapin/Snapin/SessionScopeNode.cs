using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using sessioninterfaces;

#region Change Reporter Session Owner
/// <summary>
/// Provides access to the session and provider of the owning session node
/// </summary>
internal sealed class SessionScopeNode : NotifyingFormView
{
    /// <summary>
    /// Returns session
    /// </summary>
    /// <returns></returns>
    public IChangeReporterSession GetActiveSession()
    {
        // Each accessor casts the scope node to SessionNode and throws InvalidCastException when
        // it is another type.
        return ((SessionNode)this.ScopeNode).GetSession();
    }

    /// <summary>
    /// Returns the initial session
    /// </summary>
    /// <returns></returns>
    public IChangeReporterSession GetPendingSession()
    {
        // The pending session comes from GetInitialSession, not from the GetSession call used for
        // the active one.
        return ((SessionNode)this.ScopeNode).GetInitialSession();
    }

    /// <summary>
    /// Return provider reference
    /// </summary>
    public ProviderReference GetProvider()
    {
        return ((SessionNode)this.ScopeNode).GetProviderReference();
    }

    protected override void OnInitialize(AsyncStatus status)
    {
        base.OnInitialize(status);
    }
}
#endregion
