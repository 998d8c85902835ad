/*
 * Lists gathering sessions as one flat set of console children, walking every folder of the
 * configuration and every provider reference of each managed object. A reference is asked for a
 * session provider only if its provider is known to the configurator's meta providers and it
 * passes the interop controller's gathering session check. Each session then becomes a SessionNode
 * linked to the session added before it. Expand, refresh and the IRefreshable Refresh all rebuild
 * the children from scratch. A removed SessionNode is also dropped from here through the notify
 * event.
 */
using System;
using System.Collections.Generic;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;
using EllaVan.SnapInLib;
using Microsoft.ManagementConsole;
using System.Xml.Serialization;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;
using System.Diagnostics;
using EllaVan.ProviderInteropController;

class ProviderListScopeNode : NodeBaseElement, IRefreshable
{
    ProviderReference providerRef = null;
    ChangeReporterConfiguration configuration = null;

    public ProviderListScopeNode(ChangeReporterConfiguration configuration)
        : base(UiResources.GetText005(), UiResources.GetIcon141(), null, null)
    {
        this.configuration = configuration;
        EnabledStandardVerbs = StandardVerbs.Refresh;
        MmcListViewDescription description = new MmcListViewDescription();
        description.DisplayName = ResourceStrings.LookupString(2076746446);
        description.ViewType = typeof(ResultListView);

        description.Options = MmcListViewOptions.ExcludeScopeNodes;
        ViewDescriptions.Add(description);
        ViewDescriptions.DefaultIndex = 0;

        BaseScopeNode.Notify += delegate(object sender, NotifyEventArgs e)
        {
            // Only Remove notifications sent by a SessionNode matter here. The child to drop is
            // matched by display name, and only the first match is removed.
            if (sender is SessionNode && (ActionType.Remove == e.Action))
            {
                SessionNode nodeToRemove = sender as SessionNode;
                ScopeNode nodeToDelete = null;
                foreach (ScopeNode node in Children)
                {
                    if (node.DisplayName == nodeToRemove.DisplayName)
                    {
                        nodeToDelete = node;
                        break;
                    }
                }
                if (null != nodeToDelete)
                    Children.Remove(nodeToDelete);
            }
        };
    }

    protected override void OnRefresh(AsyncStatus status)
    {
        try
        {
            // Any failure during the rebuild is shown on this node instead of being thrown;
            // OnExpand has no such handling.
            Children.Clear();
            RefreshUI();
        }
        catch (Exception ex)
        {
            MessageDisplay.ShowNodeException(UiResources.GetText015(), ex, this);
        }
    }

    protected override void OnExpand(AsyncStatus status)
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        Children.Clear();
        FillChildren(configuration.ConfigurationRoot);
    }

    /// <summary>
    /// Walks depth first: a folder's own managed objects are handled before its subfolders.
    /// </summary>
    void FillChildren(Folder folder)
    {
        foreach (ManagedObject MO in folder.ManagedObjects)
        {
            FillMOProviders(MO);
        }

        foreach (Folder folderItem in folder.Folders)
        {
            FillChildren(folderItem);
        }
    }

    private void FillMOProviders(ManagedObject MO)
    {
        foreach (var prRef in MO.ProviderReferences)
        {
            if (prRef.ChangeReporterConfigurator.MetaProviders.ContainsKey(prRef.ProviderName))
            {
                // The field ends up holding the last known provider reference seen, whether or not
                // that reference had sessions.
                providerRef = prRef;
                if (HasRequiredProviderInterfaces(prRef))
                    FillGatheringSessions(prRef);                        
            }
        }
    }

    private bool HasRequiredProviderInterfaces(ProviderReference prRef)
    {
        return ProviderInteropController.HasGatheringSessions(prRef.ProviderInterfaces, prRef.ProviderPriority);
    }

    private void FillGatheringSessions(ProviderReference prRef)
    {
        IChangeReporterSessionProvider sessionProvider = prRef.ProviderInterfaces.Provider.InitializeSessionProvider(prRef);
        if (null != sessionProvider)
        {
            IChangeReporterSession last = null;
            // last only advances when a node was added, so a skipped session is never passed on as
            // the previous one. For example, with sessions A, B and C where B fails, C gets A as
            // its previous session.
            foreach (IChangeReporterSession item in sessionProvider.Sessions)
            {
                if (AddManagedObject(prRef, last, item))
                    last = item;
            }
        }
    }

    private bool AddManagedObject(ProviderReference prRef, IChangeReporterSession prev, IChangeReporterSession item)
    {
        string name = "";
        try
        {
            // Reading the name can throw too, so it sits inside the try; any failure is traced as
            // a warning and reported as false.
            name = item.Name;
            Children.Add(new SessionNode(prRef, prev, item, name));
        }
        catch (Exception ex)
        {
            Trace.TraceWarning(ResourceStrings.LookupString(2076746456) + ex.ToString());
            return false;
        }
        return true;
    }

    #region Refresh

    public void Refresh()
    {
        RefreshUI();
    }
    #endregion
}
