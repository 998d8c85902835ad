/*
 * An MMC form view that exposes its scope node's client proxy and raises registered handlers
 * whenever it is shown. Initialization reads the proxy from the scope node's Tag, so
 * GetClientProxy returns null until then. Handlers are added and removed without locks.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ServiceProcess;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;

using EllaVan.ChangeReporterProviderInterfaces;

internal sealed class ChangeReporterView : FormView
{
    private EventHandler showView;
    private IChangeReporterProviderClientProxy _iCRProviderClientProxy;

    public ChangeReporterView()
    {

    }

    #region Public Methods

    /// <summary>
    /// The combine is retried until CompareExchange finds the field unchanged, so concurrent adds
    /// or removes are not lost.
    /// </summary>
    public void AddShown(EventHandler e)
    {
        EventHandler handler2;
        EventHandler showView = this.showView;
        do
        {
            handler2 = showView;
            EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, e);
            showView = Interlocked.CompareExchange<EventHandler>(ref this.showView, handler3, handler2);
        }
        while (showView != handler2);
    }

    /// <summary>
    /// Uses the same retry loop; removing a handler that was never added leaves the list as it was.
    /// </summary>
    public void RemoveShown(EventHandler e)
    {
        EventHandler handler2;
        EventHandler showView = this.showView;
        do
        {
            handler2 = showView;
            EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, e);
            showView = Interlocked.CompareExchange<EventHandler>(ref this.showView, handler3, handler2);
        }
        while (showView != handler2);
    }

    #endregion

    #region Protected Methods

    protected override void OnInitialize(AsyncStatus e)
    {
        base.OnInitialize(e);
        InitValues();
    }


    #endregion

    #region Private Methods

    private void InitValues()
    {
        // The cast throws if Tag holds another type; a null Tag leaves the proxy null.
        this._iCRProviderClientProxy = (IChangeReporterProviderClientProxy)ScopeNode.Tag;
    }

    #endregion


    protected override void OnShow()
    {
        // With no registered handler, showing the view does nothing.
        if (this.showView != null)
        {
            this.showView(this, EventArgs.Empty);
        }
    }


    public IChangeReporterProviderClientProxy GetClientProxy()
    {
        return this._iCRProviderClientProxy;
    }
}
