// The start of the EllaVan Management Console: the snap-in class MMC creates, its root node (which loads the
// configuration and builds the tree of folders, managed objects and settings) and the nodes of the tree.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn;
using EllaVan.SnapInLib;

/// <summary>
/// The snap-in MMC loads: the EllaVan Management Console.
/// </summary>
[SnapInSettings("{8E3C5A47-2B6F-4D1E-9A0C-7F5B3E2D1C24}", DisplayName = "EllaVan Management Console")]
public class ChangeReporterSnapIn : SnapIn
{
    internal static ChangeReporterSnapIn Current;

    public ChangeReporterSnapIn()
    {
        Current = this;
        RootNode = new ProviderNode4();
    }
}

/// <summary>
/// Base of the snap-in's nodes: a name, an icon and (given a control type and a view type) a form view.
/// </summary>
public class NodeBaseElement : BaseScopeNode
{
    protected NodeBaseElement()
        : base(false)
    {
    }

    protected NodeBaseElement(Guid nodeType, string name, Icon icon)
        : base(nodeType, false)
    {
        DisplayName = name;
        NodeIconHelper.ApplyIcon(this, icon);
    }

    public NodeBaseElement(string name, Icon icon, Type controlType, Type viewType)
        : this(name, icon, controlType, viewType, false)
    {
    }

    public NodeBaseElement(string name, Icon icon, Type controlType, Type viewType, bool hideExpandIcon)
        : base(hideExpandIcon)
    {
        DisplayName = name;
        NodeIconHelper.ApplyIcon(this, icon);
        if (controlType != null && viewType != null)
            AddFormView(name, controlType, viewType);
    }

    internal void AddFormView(string name, Type controlType, Type viewType)
    {
        FormViewDescription description = new FormViewDescription();
        description.DisplayName = name;
        description.ControlType = controlType;
        description.ViewType = viewType;
        ViewDescriptions.Add(description);
        ViewDescriptions.DefaultIndex = 0;
    }

    public DialogResult ShowDialog(Form form)
    {
        return SnapIn.Console.ShowDialog(form);
    }

    public DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
        MessageBoxParameters parameters = new MessageBoxParameters();
        parameters.Text = text;
        parameters.Caption = caption;
        parameters.Buttons = buttons;
        parameters.Icon = icon;
        return SnapIn.Console.ShowDialog(parameters);
    }
}

/// <summary>
/// The root of the console: expanding it loads the configuration (021) and builds the folder tree and the settings
/// node; an error that stops the load is shown in its place. It also carries out the requests the views send to
/// all nodes (select a settings node, save a renamed folder).
/// </summary>
internal sealed class ProviderNode4 : NodeBaseElement, IConfigurationHost
{
    private readonly StartUpScopeNode errorReporter;
    private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator;
    private RootScopeNode rootView;
    private readonly List<RootScopeNode> localizedViews = new List<RootScopeNode>();

    public ProviderNode4()
        : base(ConfigurationSettings.EllaVanManagamentConsoleName, UiResources.GetIcon002(), null, null)
    {
        errorReporter = new StartUpScopeNode(this);
        BaseScopeNode.Notify += OnNotify;
    }

    public EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator Configurator
    {
        get { return configurator; }
    }

    public IErrorReporter GetErrorReporter()
    {
        return errorReporter;
    }

    protected override void OnExpand(AsyncStatus status)
    {
        if (configurator != null)
            return;
        try
        {
            EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator loaded = new EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator();
            loaded.Load();
            configurator = loaded;
            Tag = configurator;
            LicenseEnforcer.EnforceLicenses(configurator);
            AddFormView(DisplayName, typeof(PurchaseInfoControl), typeof(RootScopeNode));
            Microsoft.ManagementConsole.Action newFolder = new Microsoft.ManagementConsole.Action(UiResources.GetText091(), string.Empty);
            newFolder.Triggered += (sender, e) => AddFolder();
            ActionsPaneItems.Add(newFolder);
            Children.Add(new FolderNode2(configurator.Configuration.ConfigurationRoot));
            Children.Add(new ReporterRootNode(configurator.Configuration));
            errorReporter.ClearError();
        }
        catch (Exception ex)
        {
            Trace.TraceError("The configuration could not be loaded: {0}", ex);
            errorReporter.ReportError(ex);
        }
    }

    /// <summary>
    /// Passes a change the views made to the nodes it concerns.
    /// </summary>
    public void RefreshNode(NotifyEventArgs args)
    {
        NotifyNodes(this, args);
    }

    private void AddFolder()
    {
        if (rootView == null || configurator == null)
            return;
        rootView.AddFolder();
        configurator.Save();
    }

    private void OnNotify(object sender, NotifyEventArgs args)
    {
        if (configurator == null || SnapIn.RootNode != this)
            return;
        RootScopeNode view = sender as RootScopeNode;
        if (view != null && args.Action == ActionType.ActionViewSelect)
        {
            rootView = view;
            if (!localizedViews.Contains(view))
            {
                localizedViews.Add(view);
                NotifyFormViews(this, new NotifyEventArgs { Action = ActionType.Localize });
            }
        }
        else if (args.Tag is SelectNodeAction && sender is Microsoft.ManagementConsole.View)
        {
            SelectSettingsNode((Microsoft.ManagementConsole.View)sender, (SelectNodeAction)args.Tag);
        }
        else if (args.Action == ActionType.Rename && sender is FolderScopeNode)
        {
            configurator.Save();
        }
    }

    /// <summary>
    /// Selects the settings node a view asks for (the licensing node from a licence link, ...).
    /// </summary>
    private void SelectSettingsNode(Microsoft.ManagementConsole.View view, SelectNodeAction action)
    {
        foreach (ScopeNode node in Children)
        {
            ReporterRootNode settings = node as ReporterRootNode;
            if (settings != null && settings.GetNodeActions().ContainsKey(action))
                view.SelectScopeNode(settings.GetNodeActions()[action]);
        }
    }
}

/// <summary>
/// The configuration root folder: its folders and managed objects.
/// </summary>
internal sealed class FolderNode2 : NodeBaseElement
{
    public static readonly Guid NodeIdInString = new Guid("5D2A8C61-0E4B-4F37-B1A9-3C6E8D7F2A10");

    private readonly Folder folder;
    private bool enumerated;

    public FolderNode2(Folder folder)
        : base(NodeIdInString, folder.Name, UiResources.GetIcon071())
    {
        this.folder = folder;
        Tag = folder;
        AddFormView(folder.Name, typeof(FolderUserControl), typeof(FolderView));
    }

    protected override void OnExpand(AsyncStatus status)
    {
        if (!ReportsExists())
            EnumerateAsync();
    }

    /// <summary>
    /// Fills the node with the folder's folders and managed objects.
    /// </summary>
    public void EnumerateAsync()
    {
        enumerated = true;
        Children.Clear();
        folder.Folders.Sort();
        foreach (Folder child in folder.Folders)
            Children.Add(new FolderScopeNode(folder, child));
        folder.ManagedObjects.Sort();
        foreach (ManagedObject managedObject in folder.ManagedObjects)
            Children.Add(new NodeManagedObject(folder, managedObject));
    }

    /// <summary>
    /// Whether the node holds the folder's content already.
    /// </summary>
    public bool ReportsExists()
    {
        return enumerated;
    }
}

/// <summary>
/// A managed object: its pane, its account property page and, under it, a node per installed provider.
/// </summary>
public sealed class NodeManagedObject : NodeBaseElement, INodeRefresher
{
    private readonly Folder folder;
    private readonly ManagedObject managedObject;

    public NodeManagedObject(Folder folder, ManagedObject managedObject)
        : base(managedObject.DisplayName, managedObject.ManagedObjectIcon, typeof(ManagedObjectUserControl), typeof(ManagedObjectFormView))
    {
        this.folder = folder;
        this.managedObject = managedObject;
        Tag = managedObject;
        EnabledStandardVerbs = StandardVerbs.Delete | StandardVerbs.Properties | StandardVerbs.Refresh;
    }

    public ManagedObject ManagedObject
    {
        get { return managedObject; }
    }

    /// <summary>
    /// Tells the nodes of the managed object's providers that a provider has changed (a collection has ended).
    /// </summary>
    public void RefreshNode(NotifyEventArgs args)
    {
        NotifyEventArgs refresh = new NotifyEventArgs();
        refresh.Action = ActionType.Refresh;
        refresh.Tag = args.Tag;
        NotifyNodes(this, refresh);
    }

    protected override void OnExpand(AsyncStatus status)
    {
        Children.Clear();
        foreach (ProviderReference providerReference in ProviderChecker.GetInstalledProviderReferences(managedObject.ProviderReferences))
        {
            Children.Add(new ProviderNode2(providerReference));
            if (providerReference.SupportsInterface<IUBProviderInterfaces>())
            {
                Children.Add(new ProviderPaneNode(providerReference, "Audit", SnapInContext.GetAuditIcon(), typeof(AuditUserControl), typeof(AuditView)));
                Children.Add(new ProviderPaneNode(providerReference, "Monitoring", SnapInContext.GetMonitorIcon(), typeof(MonitorUserControl), typeof(MonitorListView)));
                Children.Add(new ProviderPaneNode(providerReference, "Advanced", SnapInContext.GetAdvancedIcon(), typeof(AdvancedUserControl), typeof(AdvancedListView)));
            }
        }
    }

    protected override void OnRefresh(AsyncStatus status)
    {
        NotifyFormViews(this, new NotifyEventArgs { Action = ActionType.Refresh, Tag = managedObject });
    }

    protected override void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
    {
        propertyPageCollection.Add(new ManagedObjectPropertyPage(this, managedObject));
    }

    /// <summary>
    /// Deletes the managed object: its providers release their tasks and settings and their licensed items, and the
    /// configuration is saved.
    /// </summary>
    protected override void OnDelete(SyncStatus status)
    {
        if (ShowDialog(string.Format(SecondaryResources.GetSecondaryText016(), managedObject.DisplayName), UiResources.GetText084(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            return;
        try
        {
            managedObject.Release();
            LicenseEnforcer.DeleteManagedObjectItems(managedObject.Name);
            folder.ManagedObjects.Remove(managedObject);
            Parent.Children.Remove(this);
            managedObject.Configuration.Configurator.Save();
        }
        catch (Exception ex)
        {
            MessageDisplay.ShowNodeException(UiResources.GetText027(), ex, this);
        }
    }
}

/// <summary>
/// A pane of a provider of a managed object (the audit, monitoring and advanced settings of a provider that has them).
/// </summary>
internal sealed class ProviderPaneNode : NodeBaseElement
{
    public ProviderPaneNode(ProviderReference providerReference, string name, Icon icon, Type controlType, Type viewType)
        : base(name, icon, controlType, viewType, true)
    {
        Tag = providerReference;
    }
}

/// <summary>
/// Where a feature of the full edition would be: its name, picture and description, and the provider it belongs to.
/// </summary>
internal sealed class FolderInfo
{
    public FolderInfo(string name, Icon icon, Image largeImage, string description, ProviderReference providerReference)
    {
        Name = name;
        Icon = icon;
        LargeImage = largeImage;
        Description = description;
        ProviderReference = providerReference;
    }

    public string Name { get; private set; }

    public Icon Icon { get; private set; }

    public Image LargeImage { get; private set; }

    public string Description { get; private set; }

    public ProviderReference ProviderReference { get; private set; }
}

/// <summary>
/// A node that shows a feature the free edition lacks.
/// </summary>
internal sealed class FolderNode : NodeBaseElement
{
    public FolderNode(FolderInfo folderInfo)
        : base(folderInfo.Name, folderInfo.Icon, typeof(FolderUserControl), typeof(FolderInfoView), true)
    {
        Tag = folderInfo;
    }
}

/// <summary>
/// A node of a provider's reports (its tag is the provider reference): the name of its provider and whether it has
/// properties.
/// </summary>
internal class ChangeReporterScopeNode : NodeBaseElement
{
    /// <summary>Whether the products are licensed as the enterprise edition (set when a provider's licence is read).</summary>
    public static bool IsEnterprise;

    public string GetProviderName()
    {
        return ((ProviderReference)Tag).ProviderDisplayName;
    }

    public bool IsPropertyPageEnabled()
    {
        return (EnabledStandardVerbs & StandardVerbs.Properties) != 0;
    }
}

internal static class NodeFactory
{
    /// <summary>
    /// Adds the node of a managed object under the node of its folder (found under the view's node).
    /// </summary>
    /// <returns>false when the folder's node is not in the tree</returns>
    public static bool AddFolderNode(Microsoft.ManagementConsole.View view, Folder folder, ManagedObject managedObject, out NodeManagedObject node)
    {
        node = null;
        ScopeNode folderNode = FindNode(view.ScopeNode, folder);
        if (folderNode == null)
            return false;
        FolderNode2 rootFolderNode = folderNode as FolderNode2;
        if (rootFolderNode != null && !rootFolderNode.ReportsExists())
            rootFolderNode.EnumerateAsync();
        foreach (ScopeNode child in folderNode.Children)
        {
            if (child.Tag == managedObject)
                node = (NodeManagedObject)child;
        }
        if (node == null)
        {
            node = new NodeManagedObject(folder, managedObject);
            folderNode.Children.Add(node);
        }
        return true;
    }

    private static ScopeNode FindNode(ScopeNode node, Folder folder)
    {
        if (node.Tag == folder)
            return node;
        foreach (ScopeNode child in node.Children)
        {
            ScopeNode found = FindNode(child, folder);
            if (found != null)
                return found;
        }
        return null;
    }
}

/// <summary>
/// The snap-in's icons of the provider panes and the console the snap-in runs in.
/// </summary>
internal static class SnapInContext
{
    public static Icon GetAuditIcon()
    {
        return UiResources.GetIcon040();
    }

    public static Icon GetMonitorIcon()
    {
        return UiResources.GetIcon052();
    }

    public static Icon GetAdvancedIcon()
    {
        return UiResources.GetIcon053();
    }

    /// <summary>The console session: the snap-in MMC has loaded.</summary>
    public static SnapIn session()
    {
        return ChangeReporterSnapIn.Current;
    }
}

internal static class ErrorHandler
{
    public static void HandleException(SnapIn session, Exception exception, Control owner)
    {
        Trace.TraceError("{0}: {1}", session == null ? "snap-in" : session.GetType().Name, exception);
        MessageDisplay.ShowExceptionOnControl(UiResources.GetText026(), exception, owner);
    }
}

internal static class ProviderStateControllerFactory
{
    /// <summary>The state of a provider of a managed object, read from the provider's scheduled task.</summary>
    public static IProviderStateController CreateController(ProviderReference providerReference)
    {
        return new LegacyProviderStateController(new ProviderTaskSettings(providerReference));
    }
}

namespace EllaVan.ChangeReporterSnapIn
{
    internal static class ImageTools
    {
        /// <summary>A hash of an image's pixels: equal images have equal hashes.</summary>
        public static byte[] GetImageHash(Bitmap image)
        {
            using (System.IO.MemoryStream pixels = new System.IO.MemoryStream())
            {
                for (int y = 0; y < image.Height; y++)
                {
                    for (int x = 0; x < image.Width; x++)
                    {
                        int argb = image.GetPixel(x, y).ToArgb();
                        pixels.Write(BitConverter.GetBytes(argb), 0, 4);
                    }
                }
                using (System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create())
                    return sha.ComputeHash(pixels.ToArray());
            }
        }
    }
}
