/*
 * An MMC form view that runs registered parameterless callbacks each time it is shown, and reads
 * the provider reference and change-reporter configuration from its scope node. Callbacks are kept
 * in one multicast delegate that is swapped atomically, so add and remove need no lock.
 */
using System;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;
using EllaVanLib;
using EllaVanLib.ChangeReporterResources;
using EllaVanLib.UserLog;
using EllaVan.SnapInLib;
using SessionInterfaces;
using System.Windows.Forms;
using EllaVanProviders;
using EllaVanLib.GUIHelpers;
using EllaVan.CommonHelper;
using EllaVanLib.Controls;

/// <summary>
/// A Management Console Framework Form View
/// </summary>

sealed class QuickReportFormView : NotifyingFormView
{
    #region View Activate Notification based on special Events

    public delegate void QuickReportShownHandler();

    /// <summary>
    /// Holds every registered handler as one multicast delegate; null when none are registered. It
    /// is replaced as a whole, never changed in place.
    /// </summary>
    private QuickReportShownHandler _activateEvents;
    public void AddShownHandler(QuickReportShownHandler handler)
    {
        QuickReportShownHandler itemToAdd = _activateEvents;

        QuickReportShownHandler itemCompareTo;
        // Retry loop: CompareExchange stores the new list only if the field still holds the list
        // read before; if another thread changed it first, the newer list is returned and combined
        // again.
        do
        {
            itemCompareTo = itemToAdd;
            QuickReportShownHandler itemCombined = (QuickReportShownHandler)Delegate.Combine(itemCompareTo, handler);
            itemToAdd = System.Threading.Interlocked.CompareExchange(ref _activateEvents,
                                                                        itemCombined,
                                                                        itemCompareTo);
        }
        while (itemToAdd != itemCompareTo);
    }

    public void RemoveShownHandler(QuickReportShownHandler handler)
    {
        QuickReportShownHandler itemToRemove = _activateEvents;

        QuickReportShownHandler itemCompareTo;
        do
        {
            itemCompareTo = itemToRemove;
            // Delegate.Remove drops the last matching entry, leaves the list unchanged if the
            // handler is absent, and gives null when the last handler is removed.
            QuickReportShownHandler itemCombined = (QuickReportShownHandler)Delegate.Remove(itemCompareTo, handler);
            itemToRemove = System.Threading.Interlocked.CompareExchange(ref _activateEvents,
                                                                        itemCombined,
                                                                        itemCompareTo);
        }
        while (itemToRemove != itemCompareTo);
    }
    #endregion

    /// <summary>
    /// Called when the console creates the <see cref="ViewBase" />.
    /// </summary>
    protected override void OnInitialize( AsyncStatus status )
    {
        base.OnInitialize( status );
    }

    protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
    {
        base.OnAction(action, status);
    }

    /// <summary>
    /// Called when the <see cref="View"/> is shown.
    /// </summary>
    protected override void OnShow()
    {
        // Handlers run before the base show logic; without the null check, showing with no
        // handlers would throw.
        if (_activateEvents != null)
            _activateEvents();
        
        base.OnShow();
    }

    public ProviderReference GetProviderReference()
    {
        // The scope node must be a ProviderNode3, or the cast throws InvalidCastException.
        return ((ProviderNode3)ScopeNode).GetProviderReference();
    }

    public ChangeReporterConfiguration GetConfiguration()
    {
        // The provider's configurator must be a ChangeReporterConfigurator for this cast to
        // succeed.
        return ((ChangeReporterConfigurator)GetProviderReference().ChangeReporterConfigurator).Configuration;
    }
}
