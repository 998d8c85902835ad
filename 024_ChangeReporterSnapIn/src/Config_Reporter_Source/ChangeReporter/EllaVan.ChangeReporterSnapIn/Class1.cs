/*
 * Builds part of an MMC snap-in for change reporting: the scope-node tree under the root, session
 * nodes with their status, icon and delete handling, name checks for managed objects, error
 * dialogs, and a lookup of providers by object type. ReporterRootNode creates the child nodes from
 * the configuration and keeps a map from SelectNodeAction to node, which SelectNode uses to jump
 * to a node. NodeIconHelper caches icon image indexes by image hash so that identical icons share
 * one SmallImages entry. FormNotifier holds back form-view notifications until a RootScopeNode
 * reports a right click. AssemblyResolver serves assembly load requests from assemblies already
 * loaded in the current AppDomain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;

using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterConfigurator.Validator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn;
using EllaVan.ManagedObjectTypes;
using EllaVan.SnapInLib;
using EllaVanLib;

using sessioninterfaces;
using ResourcesEx = sessioninterfaces.ResourcesEx;

/// <summary>
/// Register and Unregister should be called in pairs: each Register adds the handler once more, and
/// a handler added twice runs twice per failed load.
/// </summary>
internal static class AssemblyResolver
{
    public static void RegisterResolver()
    {
        AttachHandler();
    }
    public static void UnregisterResolver()
    {
        DetachHandler();
    }
    private static void AttachHandler()
    {
        AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
    }
    private static void DetachHandler()
    {
        AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
    }
    /// <summary>
    /// Only looks at assemblies already loaded into the current AppDomain and never loads from
    /// disk; if none matches it returns null, so the runtime's load fails as it would with no
    /// handler.
    /// </summary>
    private static System.Reflection.Assembly OnAssemblyResolve(object _, ResolveEventArgs args)
    {
        Trace.TraceInformation(ResourceStrings.LookupString(2076754209), args.Name);
        System.Reflection.Assembly assembly =
           AppDomain
           .CurrentDomain
           .GetAssemblies()
           .Where(asm => AssemblyNameMatches(args, asm))
           .FirstOrDefault();
        if (assembly != null)
        {
            Trace.TraceInformation(ResourceStrings.LookupString(2076754380),
               assembly.FullName);
        }
        return assembly;
    }
    /// <summary>
    /// Compares the full display name (name, version, culture, public key token) as a whole string,
    /// ignoring case under the current culture, so an assembly with the same simple name but a
    /// different version does not match.
    /// </summary>
    private static bool AssemblyNameMatches(ResolveEventArgs args, System.Reflection.Assembly asm)
    {
        return asm.FullName.Equals(args.Name, StringComparison.CurrentCultureIgnoreCase);
    }
}

internal static class ManagedObjectNameChecker
{
    /// <summary>
    /// Runs the shared configuration-based check first, so it can throw before the type-specific
    /// rule is tried. Virtual servers must match a regex from resources; any other type only needs
    /// to be a valid file name. Failures are thrown as ArgumentException.
    /// </summary>
    public static void ValidateObjectName(global::System.Guid typeGuid, string name,
                           ChangeReporterConfiguration configuration)
    {
        ManagedObjectNameValidator.ValidateName(configuration, name);
        if (typeGuid == ManagedObjectGUID.VirtualServerGuid)
        {
            EnsureVirtualServerName(name);
        }
        else
        {
            EnsureFileName(name);
        }
    }

    private static void EnsureVirtualServerName(string name)
    {
        if (!IsValidVirtualServerName(name))
        {
            throw new ArgumentException(UiResources.GetText077());
        }
    }

    private static bool IsValidVirtualServerName(string name)
    {
        // A new Regex is built on each call from the pattern in resources.
        Regex nameRegex = new Regex(ResourceStrings.LookupString(2076750796));
        return nameRegex.IsMatch(name);
    }
    private static void EnsureFileName(string name)
    {
        if (!IsValidFileName(name))
        {
            throw new ArgumentException(UiResources.GetText076());
        }
    }
    private static bool IsValidFileName(string name)
    {
        // Fails if the name contains any character from Path.GetInvalidFileNameChars, such as '/'
        // or a control character. An empty name passes here.
        return name.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
    }
}

internal static class MessageDisplay
{
    /// <summary>
    /// The WinForms variants write the text to the trace as an error and show a modal MessageBox
    /// over the given owner. The Node variants instead go through the MMC console's ShowDialog.
    /// </summary>
    public static void ShowExceptionOnControl(string message, Exception exception, Control control)
    {
        ShowErrorMessage(message, exception.Message, control);
    }
    public static void ShowErrorMessage(string message, string details, IWin32Window owner)
    {
        ShowFormattedMessage(message, details, owner, MessageBoxIcon.Error);
    }
    public static void ShowExceptionWarning(string message, Exception exception, Control control)
    {
        ShowFormattedMessage(message, exception.Message, control, MessageBoxIcon.Warning);
    }
    public static void ShowErrorOnWindow(string message, IWin32Window owner)
    {
        ShowMessage(owner, MessageBoxIcon.Error, message);
    }
    private static void ShowFormattedMessage(string message, string details, IWin32Window owner, MessageBoxIcon icon)
    {
        // The format resource is given the message, a newline and the details as arguments 0, 1
        // and 2.
        string text = string.Format(UiResources.GetText086(), message, Environment.NewLine, details);
        ShowMessage(owner, icon, text);
    }
    private static void ShowMessage(System.Windows.Forms.IWin32Window owner, MessageBoxIcon icon, string message)
    {
        Trace.TraceError(message);
        MessageBox.Show(owner, message, SecondaryResources.GetSecondaryText008(), MessageBoxButtons.OK, icon);
    }
    /// <summary>
    /// Traces only the exception message and not the combined text; ShowNodeMessage below writes no
    /// trace at all.
    /// </summary>
    public static void ShowNodeException(string message, Exception exception, Node node)
    {
        Trace.TraceError(exception.Message);
        string text = String.Format(UiResources.GetText086(), message, Environment.NewLine, exception.Message);
        Microsoft.ManagementConsole.Advanced.MessageBoxParameters parameters = new global::Microsoft.ManagementConsole.Advanced.MessageBoxParameters();
        parameters.Buttons = MessageBoxButtons.OK;
        parameters.Caption = UiResources.GetText084();
        parameters.Icon = MessageBoxIcon.Error;
        parameters.Text = text;
        node.SnapIn.Console.ShowDialog(parameters);
    }
    public static void ShowNodeMessage(string message, Node node)
    {
        Microsoft.ManagementConsole.Advanced.MessageBoxParameters parameters = new global::Microsoft.ManagementConsole.Advanced.MessageBoxParameters();
        parameters.Buttons = MessageBoxButtons.OK;
        parameters.Caption = UiResources.GetText084();
        parameters.Icon = MessageBoxIcon.Error;
        parameters.Text = message;
        node.SnapIn.Console.ShowDialog(parameters);
    }
}

/// <summary>
/// Root of the snap-in's scope tree. It builds its children from the configuration and records
/// which node serves each SelectNodeAction, so other code can select a node by action.
/// </summary>
internal sealed class ReporterRootNode : NodeBaseElement
{
    private readonly ChangeReporterConfiguration configuration;
    private readonly Dictionary<SelectNodeAction, ScopeNode> nodeActions = new Dictionary<SelectNodeAction, ScopeNode>();
    public ReporterRootNode(ChangeReporterConfiguration configuration) : base(UiResources.GetText147(), UiResources.GetIcon146(), typeof(CommonSettingsUserControl), typeof(SelectableNodeView))
    {
        this.configuration = configuration;
        BuildChildNodes();
    }
    public void SelectNode(SelectNodeAction action)
    {
        // The dictionary indexer throws KeyNotFoundException for an action that was never
        // registered, for example snSQLReporting when the configurator has no SQL reports, so the
        // null check after it only catches a stored null.
        ScopeNode node = GetNodeActions()[action];
        if (node == null) throw new ArgumentException();
        StartUpConsoleNodeSelector selector = new StartUpConsoleNodeSelector();
        selector.SelectNode(this, typeof(SelectableNodeView), node);
    }
    protected override void OnExpand(AsyncStatus status)
    {
        // Rebuilds only when the tree is empty, which keeps the nodes created in the constructor
        // from being added a second time.
        if (Children.Count == 0)
            BuildChildNodes();
    }
    /// <summary>
    /// Child order follows the order of the Add calls: SQL reporting and repository appear only
    /// when the configurator reports those features, and console audit is always last. Every action
    /// key is added with Dictionary.Add, which throws ArgumentException if that key is already
    /// present.
    /// </summary>
    public void BuildChildNodes()
    {
        var repositoryNode = new ChangeReporterNode(configuration);
        var sqlReportingNode = new SqlReportingNode(configuration);
        var smtpNode = new SmtpSettingsNode(configuration);
        var configurationNode = new ConfigurationNode(configuration);
        var licensingNode = new LicensingNode(configuration);
        var consoleAuditNode = new ConsoleAuditNode(configuration);
        if (CommonSettingsController.HasSQLReports(configuration.Configurator))
        {
            Children.Add(sqlReportingNode);
            this.nodeActions.Add(SelectNodeAction.snSQLReporting, sqlReportingNode);
        }
        Children.Add(smtpNode);

        if (CommonSettingsController.HasAuditArchive(configuration.Configurator))
        {
            Children.Add(repositoryNode);
            this.nodeActions.Add(SelectNodeAction.snRepository, repositoryNode);
        }
        Children.Add(configurationNode);
        Children.Add(licensingNode);

        this.nodeActions.Add(SelectNodeAction.snSMTP, smtpNode);

        this.nodeActions.Add(SelectNodeAction.snSchedule, configurationNode);
        this.nodeActions.Add(SelectNodeAction.snLicensing, licensingNode);
        this.nodeActions.Add(SelectNodeAction.snConsoleAudit, consoleAuditNode);
        // Only the first provider that implements ICustomizableSyslogPlatforms adds a syslog node,
        // because of the break; any later such providers are ignored.
        foreach (IChangeReporterProviderInterfaces providerInterfaces in configuration.Configurator.ChangeReporterProviders.Values)
        {
            if (providerInterfaces is ICustomizableSyslogPlatforms)
            {
                ICustomizableSyslogPlatforms syslogPlatforms = providerInterfaces as ICustomizableSyslogPlatforms;
                ScopeNode syslogNode = (ScopeNode)syslogPlatforms.GetSyslogNode(configuration);
                Children.Add(syslogNode);
                this.nodeActions.Add(SelectNodeAction.snSyslogPlatform, syslogNode);
                break;
            }
        }
        Children.Add(consoleAuditNode);
    }
    public Dictionary<SelectNodeAction, ScopeNode> GetNodeActions()
    {
        return nodeActions;
    }
}

internal static class NodeIconHelper
{
    /// <summary>
    /// Returns 0 without touching the node when icon is null. Otherwise the icon is scaled to 16x16
    /// and its index in the snap-in's SmallImages is set as both the normal and selected image of
    /// the node.
    /// </summary>
    public static int ApplyIconToNode(ScopeNode node, Icon icon, bool forceNew)
    {
        if (icon == null) return 0;
        SnapIn snapIn = (SnapIn)node.SnapIn;
        int imageIndex = -1;
        Icon smallIcon = new Icon(icon, 16, 16);
        // Without forceNew, a bitmap hash acts as the cache key: an icon with the same pixels
        // reuses the index stored in ImagesLibrary, and a new one is appended and recorded. With
        // forceNew it is always appended and never recorded.
        if (!forceNew)
        {
            byte[] hashBytes = ImageTools.GetImageHash(smallIcon.ToBitmap());
            Encoding encoding = Encoding.UTF8;
            string hash = encoding.GetString(hashBytes);
            if (sessioninterfaces.ImagesLibrary.ContainsKey(hash))
            {
                imageIndex = (int)sessioninterfaces.ImagesLibrary.GetValue(hash);
            }
            else
            {
                snapIn.SmallImages.Add(smallIcon);
                // The new image is the last one in the list, so with two images already present it
                // gets index 2.
                imageIndex = snapIn.SmallImages.Count - 1;
                sessioninterfaces.
                   ImagesLibrary.Add(hash, imageIndex);
            }
        }
        else
        {
            snapIn.SmallImages.Add(smallIcon);
            imageIndex = snapIn.SmallImages.Count - 1;
        }
        node.ImageIndex = imageIndex;
        node.SelectedImageIndex = imageIndex;
        return imageIndex;
    }
    public static int ApplyIcon(ScopeNode node, Icon icon)
    {
        return ApplyIconToNode(node, icon, false);
    }
    /// <summary>
    /// Returns null when the snap-in's root node does not implement IConfigurationHost.
    /// </summary>
    public static IConfigurationHost GetRootNode(global::Microsoft.ManagementConsole.Node node)
    {
        IConfigurationHost rootNode = ((SnapIn)node.SnapIn).RootNode as IConfigurationHost;
        return rootNode;
    }
}

internal static class ProviderLookup
{
    /// <summary>
    /// The sequence is lazy: the filter runs each time it is enumerated, so it reflects the
    /// provider dictionary at that moment and not at the time of the call.
    /// </summary>
    public static IEnumerable<IChangeReporterProviderInterfaces> GetProvidersForType(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator,
      System.Guid managedObjectTypeGuid)
    {
        return SelectProviders(changeReporterConfigurator, managedObjectTypeGuid);
    }
    public static int CountProvidersForType(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator,
      System.Guid managedObjectTypeGuid)
    {
        // Count enumerates every provider and tests each one's descriptors; zero means no provider
        // handles this type.
        return GetProvidersForType(changeReporterConfigurator, managedObjectTypeGuid).Count();
    }

    private static IEnumerable<IChangeReporterProviderInterfaces> SelectProviders(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator,
      System.Guid managedObjectTypeGuid)
    {
        IEnumerable<KeyValuePair<string, IChangeReporterProviderInterfaces>> matching =
           changeReporterConfigurator.ChangeReporterProviders
           .Where(entry => SupportsType(entry.Value, managedObjectTypeGuid));
        IEnumerable<IChangeReporterProviderInterfaces> providers = matching.Select(entry => entry.Value);
        return providers;
    }
    private static bool SupportsType(IChangeReporterProviderInterfaces providerInterfaces, Guid managedObjectTypeGuid)
    {
        // A provider matches when any of its ManagedObjectTypeDescriptors has exactly the
        // requested type GUID.
        return providerInterfaces.Provider.ManagedObjectTypeDescriptors.Exists(entry => entry.TypeGUID == managedObjectTypeGuid);
    }
}

/// <summary>
/// Scope node for one reporting session, tagged with the session. Its list columns show the managed
/// object name, the status text and the provider name, in that order.
/// </summary>
internal sealed class SessionNode : NodeBaseElement
{
    private IChangeReporterSession initialSession;
    private IChangeReporterSession session;
    private ProviderReference providerReference;
    public SessionNode(ProviderReference providerReference, IChangeReporterSession initialSession, IChangeReporterSession session, string name)
        : base(name, GetStatusIcon(session.Status), typeof(SessionUserControl), typeof(SessionScopeNode), true)
    {
        this.providerReference = providerReference; this.initialSession = initialSession; this.session = session;
        base.Tag = this.session;
        base.DisplayName = FormatDisplayName(session);
        // The managed object display name is passed through XmlConvert.DecodeName, which turns
        // escapes such as _x0020_ back into the characters they stand for.
        base.SubItemDisplayNames.Add(System.Xml.XmlConvert.DecodeName(providerReference.ManagedObjectDisplayName));
        base.SubItemDisplayNames.Add(GetStatusText(session.Status));
        base.SubItemDisplayNames.Add(providerReference.ProviderDisplayName);
        // Delete is the only standard verb offered, which routes the console's delete command to
        // OnDelete.
        base.EnabledStandardVerbs = StandardVerbs.Delete;
    }
    private string FormatDisplayName(IChangeReporterSession session)
    {
        var generated = session.DateTimeGenerated;
        // DateTimeGenerated is converted to local time, and four resource format strings each turn
        // it into one piece of the name.
        var localTime = generated.ToLocalTime();
        string displayName = string.Format(UiResources.GetText139(), localTime.ToString(ResourceStrings.LookupString(2076750336)),
                                   localTime.ToString(ResourceStrings.LookupString(2076750355)),
                                   localTime.ToString(ResourceStrings.LookupString(2076750368)), localTime.ToString(ResourceStrings.LookupString(2076750379)));
        return displayName;
    }
    private string GetStatusText(SessionStatus status)
    {
        string text = null;
        switch (status)
        {
            case SessionStatus.NewBase: text = ResourceStrings.LookupString(2076750396); break;
            case SessionStatus.ReadyForReport: text = ResourceStrings.LookupString(2076750530); break;
            case SessionStatus.SentReport: text = ResourceStrings.LookupString(2076750544); break;
            case SessionStatus.Obsoleted: text = ResourceStrings.LookupString(2076750564); break;
            // A status not listed here gets an empty status column.
            default: text = string.Empty; break;
        }
        return text;
    }
    private static Icon GetStatusIcon(SessionStatus status)
    {
        Icon icon = null;
        switch (status)
        {
            case SessionStatus.NewBase: icon = UiResources.GetIcon142(); break;
            case SessionStatus.ReadyForReport: icon = UiResources.GetIcon143(); break;
            case SessionStatus.SentReport: icon = UiResources.GetIcon137(); break;
            case SessionStatus.Obsoleted: icon = UiResources.GetIcon137(); break;
            // Unknown statuses share the NewBase icon, and SentReport and Obsoleted share one
            // icon, so the icon alone does not tell those two apart.
            default: icon = UiResources.GetIcon142(); break;
        }
        return icon;
    }
    public ProviderReference GetProviderReference()
    {
        return providerReference;
    }
    public IChangeReporterSession GetSession()
    {
        return session;
    }
    public IChangeReporterSession GetInitialSession()
    {
        return initialSession;
    }
    /// <summary>
    /// Asks for a Yes/No confirmation in the console. Only on Yes does the provider delete the
    /// session, after which a Delete notification tagged with this node's ProviderReference goes
    /// out to the other nodes. On No nothing changes.
    /// </summary>
    protected override void OnDelete(SyncStatus status)
    {
        MessageBoxParameters parameters = new global::Microsoft.ManagementConsole.Advanced.MessageBoxParameters();
        parameters.Caption = UiResources.GetText084();
        parameters.Buttons = MessageBoxButtons.YesNo;
        parameters.Icon = MessageBoxIcon.Question;
        parameters.Text = string.Format(SecondaryResources.GetSecondaryText016(), string.Format(ResourcesEx.SessionLabel.ToLower(), GetSession().Name));
        if (SnapIn.Console.ShowDialog(parameters) == System.Windows.Forms.DialogResult.Yes)
        {
            this.providerReference.ProviderInterfaces.Provider.DeleteSession(this.providerReference, this.GetSession());
            NotifyEventArgs notifyArgs = new NotifyEventArgs();
            notifyArgs.Tag = this.GetProviderReference();
            notifyArgs.Action = ActionType.Delete; base.NotifyNodes(this, notifyArgs);
        }
    }
}

/// <summary>
/// Relays refresh notifications to the form views of one scope node. Notify sends nothing until the
/// notifier has been activated, and that happens the first time a RootScopeNode raises
/// AfterRightClickInFormView after Attach.
/// </summary>
internal sealed class FormNotifier
{
    private bool isActive;
    private BaseScopeNode node;
    /// <summary>
    /// Attach must run before activation can happen, because it both stores the target node and
    /// subscribes to the static BaseScopeNode.Notify event.
    /// </summary>
    public void Attach(BaseScopeNode scopeNode)
    {
        SetNode(scopeNode);
        Subscribe();
    }
    public void NotifyUpdated()
    {
        Notify(ActionType.Refresh);
    }
    public void NotifyDeleted()
    {
        Notify(ActionType.PropertiesApplied);
    }
    /// <summary>
    /// Calls made before activation are dropped, not queued.
    /// </summary>
    private void Notify(ActionType action)
    {
        if (IsActive())
        {
            NotifyEventArgs notifyArgs = new NotifyEventArgs();
            notifyArgs.Action = action;
            GetNode().NotifyFormViews(GetNode(), notifyArgs);
        }
    }
    private void Subscribe()
    {
        BaseScopeNode.Notify += new BaseScopeNode.NotifyEventHandler(OnNotify);
    }
    private void Unsubscribe()
    {
        // A new delegate still removes the one added in Subscribe, because delegate equality
        // compares target and method.
        BaseScopeNode.Notify -= new BaseScopeNode.NotifyEventHandler(OnNotify);
    }
    private void OnNotify(object sender, NotifyEventArgs args)
    {
        // Checks the exact runtime type, so a subclass of RootScopeNode does not activate the
        // notifier. After the first match it unsubscribes, making activation one-time and
        // permanent.
        if (args.Action == ActionType.AfterRightClickInFormView && sender.GetType() == typeof(RootScopeNode))
        {
            SetActive(true);
            Unsubscribe();
        }
    }
    private BaseScopeNode GetNode()
    {
        return node;
    }
    private void SetNode(BaseScopeNode scopeNode)
    {
        node = scopeNode;
    }
    private bool IsActive()
    {
        return isActive;
    }
    private void SetActive(bool value)
    {
        isActive = value;
    }
}
