// The snap-in's views of folders, managed objects, gathering sessions and provider panes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn;
using EllaVan.SnapInLib;

/// <summary>
/// The view of a folder: its content, with the actions that add a folder or a managed object to it.
/// </summary>
internal sealed class FolderView : NotifyingFormView
{
    protected override void OnInitialize(AsyncStatus status)
    {
        base.OnInitialize(status);
        Microsoft.ManagementConsole.Action newFolder = new Microsoft.ManagementConsole.Action(UiResources.GetText091(), string.Empty);
        newFolder.Triggered += (sender, e) => AddFolder();
        Microsoft.ManagementConsole.Action newManagedObject = new Microsoft.ManagementConsole.Action(UiResources.GetText092(), string.Empty);
        newManagedObject.Triggered += (sender, e) => AddManagedObject();
        ActionsPaneItems.Add(newFolder);
        ActionsPaneItems.Add(newManagedObject);
    }

    public Folder GetFolder()
    {
        return (Folder)ScopeNode.Tag;
    }

    /// <summary>
    /// Marks the item of that name in the folder's content.
    /// </summary>
    public void MakeActive(string name)
    {
        ((FolderUserControl)Control).SelectItem(name);
    }

    private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator GetConfigurator()
    {
        return NodeIconHelper.GetRootNode(ScopeNode).Configurator;
    }

    private void AddFolder()
    {
        Folder folder = new Folder();
        folder.Name = UiResources.GetText091();
        for (int i = 2; GetFolder().IsFolderExists(folder.Name); i++)
            folder.Name = UiResources.GetText091() + " " + i;
        GetFolder().Folders.Add(folder);
        GetConfigurator().Save();
        FolderScopeNode node = new FolderScopeNode(GetFolder(), folder);
        ScopeNode.Children.Add(node);
        ((FolderUserControl)Control).UpdateControl();
        SelectNodeIfAllowed(node);
    }

    private void AddManagedObject()
    {
        ManagedObjectCreation.CreateManagedObject(new ConsoleDialogService(SnapIn.Console), GetConfigurator(), GetFolder(),
            delegate(Folder folder, ManagedObject managedObject)
            {
                NodeManagedObject node;
                ((FolderUserControl)Control).UpdateControl();
                if (NodeFactory.AddFolderNode(this, folder, managedObject, out node))
                    SelectNodeIfAllowed(node);
            },
            delegate(string message, Exception exception) { MessageDisplay.ShowExceptionOnControl(message, exception, Control); });
    }
}

/// <summary>
/// The view of a managed object: its pane asks it for the node and for the handlers of its life.
/// </summary>
internal sealed class ManagedObjectFormView : NotifyingFormView
{
    public delegate void RefreshHandler();

    private RefreshHandler refreshHandlers;

    protected override void OnInitialize(AsyncStatus status)
    {
        base.OnInitialize(status);
        BaseScopeNode.Notify += OnNodeNotify;
        AddShutdownHandler(() => BaseScopeNode.Notify -= OnNodeNotify);
    }

    public void AddRefreshHandler(RefreshHandler handler)
    {
        refreshHandlers += handler;
    }

    public INodeRefresher GetTreeNodeViewTag()
    {
        return (INodeRefresher)ScopeNode;
    }

    /// <summary>
    /// Lets the user choose which of the providers of the managed object's type watch it.
    /// </summary>
    public void ChangeProviders()
    {
        ManagedObject managedObject = GetTreeNodeViewTag().ManagedObject;
        ProviderChoiceList choice = new ProviderChoiceList(managedObject, ProviderLookup.GetProvidersForType(managedObject.Configuration.Configurator, managedObject.ManagedObjectTypeGUID));
        using (Form form = new Form())
        {
            form.Text = ResourceStrings.LookupString(2076741896).TrimEnd('.');
            form.ClientSize = new Size(420, 260);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            choice.Dock = DockStyle.Fill;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            form.Controls.Add(choice);
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            if (SnapIn.Console.ShowDialog(form) != DialogResult.OK || !choice.Apply())
                return;
        }
        foreach (ProviderReference providerReference in ProviderChecker.GetInstalledProviderReferences(managedObject.ProviderReferences))
        {
            providerReference.ManagedObjectName = managedObject.Name;
            providerReference.Update();
            EllaVan.ProviderInteropController.ProviderInteropController.SetAccount(managedObject.CurrentAccountName, managedObject.CurrentAccountPassword, providerReference.ProviderInterfaces, providerReference, providerReference.ProviderPriority);
            EllaVan.ProviderInteropController.ProviderInteropController.ManagedObjectProvidersChanged(providerReference.ProviderInterfaces, providerReference);
        }
        managedObject.Configuration.Configurator.Save();
    }

    private void OnNodeNotify(object sender, NotifyEventArgs args)
    {
        if (sender == ScopeNode && args.Action == ActionType.Refresh && refreshHandlers != null)
            refreshHandlers();
    }
}

/// <summary>
/// The gathering sessions of a provider, as rows of the list.
/// </summary>
internal sealed class SessionListView : ResultListView
{
    protected override void OnShow()
    {
        ResultNodes.Clear();
        foreach (ScopeNode session in ScopeNode.Children)
        {
            ResultNode row = new ResultNode();
            row.DisplayName = session.DisplayName;
            row.ImageIndex = session.ImageIndex;
            foreach (string text in session.SubItemDisplayNames)
                row.SubItemDisplayNames.Add(text);
            row.Tag = session;
            ResultNodes.Add(row);
        }
    }
}

/// <summary>
/// The view of a provider's audit pane (and, below, of its monitoring and advanced panes): the pane's provider, and
/// the call its control makes to lay itself out again when the view is refreshed.
/// </summary>
internal class AuditView : NotifyingFormView
{
    public delegate void UpdateLogAuditOption();

    private UpdateLogAuditOption updateLogAuditOption;

    public void UpdateLogAuditOptionCallback(UpdateLogAuditOption callback)
    {
        updateLogAuditOption = callback;
    }

    /// <summary>The provider of the managed object whose pane this is.</summary>
    public ProviderReference GetMonitoringManager()
    {
        return (ProviderReference)ScopeNode.Tag;
    }

    /// <summary>Sends a request of the pane (open the licensing, ...) to the console's nodes.</summary>
    public void RaiseUIChangedEvent(ActionType action, SelectNodeAction node)
    {
        SendNotification(action, node);
    }

    protected override void OnRefreshRequested()
    {
        if (updateLogAuditOption != null)
            updateLogAuditOption();
    }
}

internal sealed class MonitorListView : AuditView
{
}

internal sealed class AdvancedListView : AuditView
{
}
