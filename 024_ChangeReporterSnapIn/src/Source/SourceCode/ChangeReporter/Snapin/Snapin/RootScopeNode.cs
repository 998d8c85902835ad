using System;
using System.Diagnostics;

using Microsoft.ManagementConsole;

using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;
using EllaVan.SnapInLib;


/// <summary>
/// Root of the SnapIn tree
/// </summary>
internal sealed class RootScopeNode : NotifyingFormView
{
    /// <summary>
    /// Identifies the properties action in its Triggered handler.
    /// </summary>
    private const int PropertiesActionTag = 1;

    protected override void OnRefreshRequested()
    {
        // Controls without IControlUpdater are skipped. The actions pane items are added on every
        // refresh request.
        IControlUpdater confControl = this.Control as IControlUpdater;
        if (confControl != null)
        {
            confControl.UpdateControl();
        }

        AddActionsPaneItems();
    }


    protected override void OnInitialize(AsyncStatus status)
    {
        base.OnInitialize(status);
    }

    protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
    {
        // Do nothing
    }

    #region service methods
    #region Actions Pane

    /// <summary>
    /// Adds the properties action to the actions pane.
    /// </summary>
    private void AddActionsPaneItems()
    {
        Microsoft.ManagementConsole.Action propertiesAction = new Microsoft.ManagementConsole.Action(UiResources.GetText092(), String.Empty);
        propertiesAction.Tag = PropertiesActionTag;

        // hook up pane events 
        propertiesAction.Triggered += delegate(object sender, ActionEventArgs e)
        {
            // The unboxing cast needs the tag to be a boxed int. Any other tag type throws
            // InvalidCastException.
            switch ((int)e.Action.Tag)
            {
                case PropertiesActionTag:
                    {
                        ShowConfiguration();
                    }
                    break;
            }
        };

        // add actions to action collection
        this.ActionsPaneItems.Add(propertiesAction);
    }

    #endregion
    #endregion

    /// <summary>
    /// Returns the configurator stored in the snap-in root node
    /// </summary>
    /// <returns></returns>
    public EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator GetConfigurator()
    {
        EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator returnValue = null;

        // Read from the snap-in root node, so every node sees the same configurator. Any other tag
        // type gives null.
        object tmp = ScopeNode.SnapIn.RootNode.Tag;
        if (tmp is EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator)
        {
            returnValue = tmp as EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator;
        }

        return returnValue;
    }

    public ICredentialSource GetConfigNode()
    {
        return ScopeNode as ICredentialSource;
    }

    /// <summary>
    /// Return Reporting node
    /// </summary>
    /// <returns></returns>
    private FolderNode2 GetReportingAndConfigurationNode()
    {
        FolderNode2 returnValue = null;

        // Only direct children are searched. The first child of the folder type wins, and null is
        // returned when none matches.
        foreach (ScopeNode node in ScopeNode.Children)
        {
            if (node.NodeType == FolderNode2.NodeIdInString)
            {
                returnValue = node as FolderNode2;
                break;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Starts creation of a new managed object in the configuration root
    /// </summary>
    public void ShowConfiguration()
    {
        // Needs the root tag to hold a configurator, otherwise this call throws.
        ManagedObjectCreation.CreateManagedObject(new ConsoleDialogService(SnapIn.Console), GetConfigurator(), GetConfigurator().Configuration.ConfigurationRoot, AddFolderToView, ShowError);
    }

    /// <summary>
    /// Add folder to Scope Pane
    /// </summary>
    /// <param name="parent">Parent Folder</param>
    /// <param name="newFolderTag">Newly created subfolder</param>
    private void AddFolderToView(Folder parent, ManagedObject newFolderTag)
    {
        RootScopeNode providerNode = this;

        NodeManagedObject newFolderNode;
        // Add folder node
        if (!NodeFactory.AddFolderNode(providerNode, parent, newFolderTag, out newFolderNode) || newFolderNode == null)
        {
            return;
        }

        if (IsSelectionAllowed())
        {
            Trace.TraceInformation("AddReportingOrConfigurationFolder - provider expanded, expand new folder ... ");
            providerNode.SelectScopeNode(newFolderNode);
        }
    }

    private void ShowError(string message, Exception exc)
    {
        var messageText = message;
        MessageDisplay.ShowExceptionOnControl(messageText, exc, this.Control);
    }

    /// <summary>
    /// Redraw the scope pane and resultpane of a node to reflect changes to the underlying data
    /// </summary>
    /// <param name="notifyEventArgs"></param>
    public void OnNotify(EllaVan.SnapInLib.NotifyEventArgs notifyEventArgs)
    {
        // Notifications only reach RefreshNode when this view's node is a ProviderNode4.
        ProviderNode4 nodeToRefresh = this.ScopeNode as ProviderNode4;
        if (nodeToRefresh != null)
        {
            nodeToRefresh.RefreshNode(notifyEventArgs);
        }
    }

    /// <summary>
    /// Adds an existing managed object to the configuration root
    /// </summary>
    /// <param name="managedObject"></param>
    public void EditManagedObject(ManagedObject managedObject)
    {
        var folderTag = GetConfigurator().Configuration.ConfigurationRoot;
        ManagedObjectCreation.AddExistingManagedObject(new ConsoleDialogService(SnapIn.Console), managedObject, folderTag, GetConfigurator(), AddFolderToView, ShowError);
    }

    /// <summary>
    /// Creates a new folder in the configuration root and adds its node
    /// </summary>
    public void AddFolder()
    {

        Folder providerRoot = GetConfigurator().Configuration.ConfigurationRoot;

        // Without a configuration root no folder is created.
        if (providerRoot != null)
        {
            // The folder node is enumerated only when ReportsExists is false. Both calls throw
            // when no FolderNode2 child exists.
            if (!ReportsExists())
            {
                GetReportingAndConfigurationNode().EnumerateAsync();
            }

            // Create new folder object without Id
            Folder newFolder = new Folder();
            // The folder joins the model before its node is built over it.
            newFolder.Name = UiResources.GetText091();
            providerRoot.Folders.Add(newFolder);

            // Create new folder node
            FolderScopeNode folderNode = new FolderScopeNode(providerRoot, newFolder);
            GetReportingAndConfigurationNode().Children.Add(folderNode);

            if (IsSelectionAllowed())
            {
                base.SelectScopeNode(folderNode);
            }
        }

    }

    /// <summary>
    /// Returns whether the report node is contained within the scope node collection
    /// </summary>
    /// <returns></returns>
    private bool ReportsExists()
    {
        return GetReportingAndConfigurationNode().ReportsExists();
    }        
}
