/*
 * Provides a console form view that coordinates with scope nodes through a notifier and exposes
 * three lock-free handler lists for shown, hidden and shutdown. The notifier is subscribed in
 * OnShow and unsubscribed in OnHide and OnShutdown, so node notifications reach the view only
 * while it is shown. Its callback selects scope nodes, activates folder views and turns Localize
 * notifications into OnRefreshRequested. A selection flag, set true by OnInitialize and false
 * after OnShutdown, gates node selection so requests outside that window are ignored.
 */
using System;
using System.Diagnostics;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterSnapIn;
using EllaVan.SnapInLib;

/// <summary>
/// A Management Console Framework Form View that notifies other scope nodes
/// </summary>
class NotifyingFormView : FormView
{
    #region View Activate Notification based on special Events

    /// <summary>
    /// Handlers are invoked in OnShow after the notifier is subscribed and the view change is
    /// announced.
    /// </summary>
    public delegate void ViewShownHandler();

    /// <summary>
    /// Null until the first handler is added, and null again once the last one is removed.
    /// </summary>
    private ViewShownHandler _activateEvents;
    public void AddShownHandler(ViewShownHandler handler)
    {
        ViewShownHandler itemToAdd = _activateEvents;

        ViewShownHandler itemCompareTo;
        // Lock-free add: combine with a snapshot, then swap only if the field still holds that
        // snapshot; if another thread replaced it in between, CompareExchange returns the newer
        // value and the loop retries with it.
        do
        {
            itemCompareTo = itemToAdd;
            ViewShownHandler itemCombined = (ViewShownHandler)Delegate.Combine(itemCompareTo, handler);
            itemToAdd = System.Threading.Interlocked.CompareExchange(ref _activateEvents,
                                                                        itemCombined,
                                                                        itemCompareTo);
        }
        while (itemToAdd != itemCompareTo);
    }

    public void RemoveShownHandler(ViewShownHandler handler)
    {
        // Same retry loop as adding; removing a handler that is not in the list leaves the field
        // unchanged, and removing the last one sets it to null.
        ViewShownHandler itemToRemove = _activateEvents;

        ViewShownHandler itemCompareTo;
        do
        {
            itemCompareTo = itemToRemove;
            ViewShownHandler itemCombined = (ViewShownHandler)Delegate.Remove(itemCompareTo, handler);
            itemToRemove = System.Threading.Interlocked.CompareExchange(ref _activateEvents,
                                                                        itemCombined,
                                                                        itemCompareTo);
        }
        while (itemToRemove != itemCompareTo);
    }
    #endregion
    #region Controls Disabled notification

    /// <summary>
    /// Handlers run in OnHide after the notifier has been unsubscribed.
    /// </summary>
    public delegate void ViewHiddenHandler();
    private ViewHiddenHandler _disablingEvents = null;
    public void AddHiddenHandler(ViewHiddenHandler handler)
    {
        ViewHiddenHandler itemToAdd = _disablingEvents;

        ViewHiddenHandler itemCompareTo;
        do
        {
            itemCompareTo = itemToAdd;
            ViewHiddenHandler itemCombined = (ViewHiddenHandler)Delegate.Combine(itemCompareTo, handler);
            itemToAdd = System.Threading.Interlocked.CompareExchange(ref _disablingEvents,
                                                                        itemCombined,
                                                                        itemCompareTo);
        }
        while (itemToAdd != itemCompareTo);
    }

    public void RemoveHiddenHandler(ViewHiddenHandler handler)
    {
        ViewHiddenHandler itemToRemove = _disablingEvents;

        ViewHiddenHandler itemCompareTo;
        do
        {
            itemCompareTo = itemToRemove;
            ViewHiddenHandler itemCombined = (ViewHiddenHandler)Delegate.Remove(itemCompareTo, handler);
            itemToRemove = System.Threading.Interlocked.CompareExchange(ref _disablingEvents,
                                                                        itemCombined,
                                                                        itemCompareTo);
        }
        while (itemToRemove != itemCompareTo);
    }
    #endregion
    #region Controls Shutdown notification

    /// <summary>
    /// Handlers run in OnShutdown after unsubscribing and before the base shutdown.
    /// </summary>
    public delegate void ViewShutdownHandler();
    private ViewShutdownHandler _shutdownEvents = null;
    public void AddShutdownHandler(ViewShutdownHandler handler)
    {
        ViewShutdownHandler itemToAdd = _shutdownEvents;

        ViewShutdownHandler itemCompareTo;
        do
        {
            itemCompareTo = itemToAdd;
            ViewShutdownHandler itemCombined = (ViewShutdownHandler)Delegate.Combine(itemCompareTo, handler);
            itemToAdd = System.Threading.Interlocked.CompareExchange(ref _shutdownEvents,
                                                                        itemCombined,
                                                                        itemCompareTo);
        }
        while (itemToAdd != itemCompareTo);
    }

    public void RemoveShutdownHandler(ViewShutdownHandler handler)
    {
        ViewShutdownHandler itemToRemove = _shutdownEvents;

        ViewShutdownHandler itemCompareTo;
        do
        {
            itemCompareTo = itemToRemove;
            ViewShutdownHandler itemCombined = (ViewShutdownHandler)Delegate.Remove(itemCompareTo, handler);
            itemToRemove = System.Threading.Interlocked.CompareExchange(ref _shutdownEvents,
                                                                        itemCombined,
                                                                        itemCompareTo);
        }
        while (itemToRemove != itemCompareTo);
    }
    #endregion



    #region BaseScopeNode notification
    /// <summary>
    /// Created once in the constructor and subscribed or unsubscribed as the view is shown, hidden
    /// or shut down.
    /// </summary>
    private IFormViewNotifier notifier;

    /// <summary>
    /// Initializes a new instance of the <see cref="FormView"/> class.
    /// </summary>
    public NotifyingFormView()
        : base()
    {
        // The callback's if and else-if branches are exclusive, but the switch below runs for
        // every notification regardless of which branch matched.
        this.notifier = new FormViewNotifier(this, delegate(object sender, NotifyEventArgs args)
        {
            // A select request from any scope node is honored only while selection is allowed.
            if (sender is ScopeNode && args.Action == ActionType.NodeSelect)
            {
                this.SelectNodeIfAllowed(sender as ScopeNode);
            }
            else if (this is FolderView && sender == (object)this.ScopeNode && args.Action == ActionType.MakeActive && args.Tag is string)
            {
                (this as FolderView).MakeActive(args.Tag.ToString());
            }

            switch (args.Action)
            {
                case ActionType.Localize:
                    OnRefreshRequested();
                    break;
            }
        });
    }

    /// <summary>
    /// Sends the notification event to the scope node of this view and indirectly to all scopes who have registered for it
    /// </summary>
    /// <param name="actionType">Type of the action.</param>
    /// <param name="tag">The tag.</param>
    public void SendNotification(ActionType actionType, object tag)
    {
        // When the scope node is not a NodeBaseElement the notification is dropped without error.
        NodeBaseElement node = ScopeNode as NodeBaseElement;
        if (node != null)
        {
            NotifyEventArgs args = new NotifyEventArgs();
            args.Action = actionType;
            args.Tag = tag;
            node.NotifyNodes(this, args);
        }
    }

    /// <summary>
    /// ScopeNode must be a BaseScopeNode here; unlike SendNotification there is no check, so any
    /// other node type makes the cast throw.
    /// </summary>
    protected void NotifyViewChanged()
    {
        NotifyEventArgs args = new NotifyEventArgs();
        args.Action = ActionType.ActionViewSelect;
        args.Tag = this;
        ((BaseScopeNode)ScopeNode).NotifyNodes(this, args);
    }
    #endregion


    /// <summary>
    /// Called when the <see cref="View"/> is shown.
    /// </summary>
    protected override void OnShow()
    {
        Trace.TraceInformation("==== DoLocalize ==== for {0}", GetType().FullName);
        // Subscribing first lets notifications triggered by the announcement and handlers below
        // reach this view.
        notifier.Subscribe();
        NotifyViewChanged();
        if (_activateEvents != null)
            _activateEvents();
        
        base.OnShow();
    }

    /// <summary>
    /// Called when the <see cref="View"/> is hidden.
    /// </summary>
    protected override void OnHide()
    {
        Trace.TraceInformation("======== DoDelocalize ======= for {0}", GetType().FullName);
        // Unsubscribes before running hidden handlers, so a hidden view no longer reacts to node
        // notifications.
        notifier.Unsubscribe();
        if (_disablingEvents != null)
            _disablingEvents();
        base.OnHide();
    }

    /// <summary>
    /// Called when the console creates the <see cref="ViewBase" />.
    /// The initialize event is always called on the main UI thread so it is safe to work with controls.
    /// </summary>
    protected override void OnInitialize( AsyncStatus status )
    {
        base.OnInitialize( status );
        // Selection becomes allowed only after base initialization, so select requests arriving
        // earlier are ignored.
        SetSelectionAllowed(true);           
    }

    /// <summary>
    /// Called when the view is closed.
    /// The Shutdown event is always called on the main UI thread so it is safe to work with controls.
    /// </summary>
    protected override void OnShutdown( SyncStatus status )
    {
        notifier.Unsubscribe();
        if (_shutdownEvents != null)
            _shutdownEvents();
        
        base.OnShutdown( status );
        // Cleared after the base shutdown so later select requests on a closed view are ignored.
        SetSelectionAllowed(false);
    }

    /// <summary>
    /// Called when a refresh is requested on the node
    /// </summary>
    protected virtual void OnRefreshRequested()
    { }

    /// <summary>
    /// Despite its name, this field is the selection-allowed flag read by IsSelectionAllowed and
    /// written by SetSelectionAllowed.
    /// </summary>
    private bool _setWaitCursorOnLocalize = false;
    internal void SelectNodeIfAllowed(ScopeNode scopeNode)
    {
        if (!IsSelectionAllowed())
            return;
        SelectScopeNode(scopeNode);
    }

    internal bool IsSelectionAllowed()
    {
        return _setWaitCursorOnLocalize;
    }

    internal void SetSelectionAllowed(bool value)
    {
        _setWaitCursorOnLocalize = value;
    }
}
