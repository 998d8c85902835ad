/*
 * Builds and drives the console scope node for one provider, plus helpers for removing a provider
 * and for configuration views. Creating a ProviderNode2 checks the provider's license, writes
 * branding into the About settings and starts an update check. On expand or refresh it rebuilds
 * its children from exported nodes, SQL reports, ad hoc reports, subscriptions and gathering
 * sessions; when free-version constraints apply, it adds FolderNodes in place of the report and
 * subscription roots. ProviderActions confirms removal, releases the license, drops the reference
 * from its ManagedObject and detaches the scope node. ConfigurationView raises its registered
 * handlers each time it is shown.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterSnapIn;
using EllaVanLib;
using sessioninterfaces;

internal static class ProviderActions
{
    /// <summary>
    /// Any answer other than Yes leaves both the provider and the console tree unchanged.
    /// </summary>
    public static void ConfirmRemoveProvider(ScopeNode scopeNode, ProviderReference providerReference)
    {
        MessageBoxParameters parameters = new MessageBoxParameters();
        parameters.Caption = UiResources.GetText084();
        parameters.Buttons = System.Windows.Forms.MessageBoxButtons.YesNo;
        parameters.Icon = System.Windows.Forms.MessageBoxIcon.Question;
        parameters.Text = String.Format(SecondaryResources.GetSecondaryText016(), scopeNode.DisplayName);

        System.Windows.Forms.DialogResult result = scopeNode.SnapIn.Console.ShowDialog(parameters);
        if (result == System.Windows.Forms.DialogResult.Yes)
        {
            RemoveProvider(scopeNode, providerReference);
        }
    }

    /// <summary>
    /// A provider that ProviderChecker does not report as installed is skipped entirely: it is not
    /// released, and its web license items are kept.
    /// </summary>
    public static void ReleaseIfInstalled(ProviderReference providerReference)
    {
        if( ProviderChecker.IsInstalled(providerReference) )
        {
            // 1-provider -> release license
            providerReference.Release();
            ReleaseWebLicense(providerReference);
        }
    }

    /// <summary>
    /// Deletes license items keyed by the managed object name and the ProductCode from
    /// ProviderLicInfo.
    /// </summary>
    private static void ReleaseWebLicense(ProviderReference providerReference)
    {
        LicenseEnforcer.DeleteProviderItems(providerReference.ManagedObjectName,
                                            providerReference.ProviderLicInfo.ProductCode);
    }

    /// <summary>
    /// The steps run in order: release the license, drop the reference from its ManagedObject, then
    /// detach the node. An exception stops the later steps, and any earlier release is not undone.
    /// </summary>
    private static void RemoveProvider(ScopeNode scopeNode, ProviderReference providerReference)
    {
        // release
        Trace.TraceInformation(String.Format(ResourceStrings.LookupString(2076770274), providerReference.ProviderName));
        ReleaseIfInstalled(providerReference);
        
        // remove
        ManagedObject mo = providerReference.ManagedObject as ManagedObject;
        // If the reference's managed object is not a ManagedObject, removal stops here, after the
        // license has already been released above.
        if (mo == null)
            throw new ArgumentException(String.Format(ResourceStrings.LookupString(2076770214)), providerReference.ProviderName);
        Trace.TraceInformation(String.Format(ResourceStrings.LookupString(2076754008), providerReference.ProviderName));
        mo.ProviderReferences.Remove(providerReference);

        // update Change Reporter Snap-In
        Trace.TraceInformation(String.Format(ResourceStrings.LookupString(2076753983)));
        // Removing the node from its parent's Children takes it out of the console tree; a node
        // with no parent throws here.
        scopeNode.Parent.Children.Remove(scopeNode);
    }
}

/// <summary>
/// The scope node's Tag must hold a ChangeReporterConfiguration, and the dialog helpers need the
/// scope node to be a LicensingNode.
/// </summary>
internal sealed class ConfigurationView : Microsoft.ManagementConsole.FormView
{
    public delegate void ShowHandler();

    /// <summary>
    /// Handlers are added and removed through AddShowHandler and RemoveShowHandler and are invoked,
    /// with no arguments, on every OnShow.
    /// </summary>
    private event ShowHandler RefreshEvent;
    public void AddShowHandler(ShowHandler refreshEvent)
    {
        this.RefreshEvent += refreshEvent;
    }
    public void RemoveShowHandler(ShowHandler refreshEvent)
    {
        this.RefreshEvent -= refreshEvent;
    }

    protected override void OnInitialize(Microsoft.ManagementConsole.AsyncStatus status)
    {
        base.OnInitialize(status);
    }

    public ChangeReporterConfiguration GetConfiguration()
    {
        return (ChangeReporterConfiguration)((Microsoft.ManagementConsole.Node)this.ScopeNode).Tag;
    }

    protected override void OnShow()
    {
        // Null when no handler was ever added or all were removed.
        if (this.RefreshEvent != null)
            this.RefreshEvent();
    }
    
    /// <summary>
    /// Shows the specified form as a modal dialog.
    /// </summary>
    /// <param name="form">The form to show.</param>
    /// <returns>One of the <see cref="System.Windows.Forms.DialogResult"/> values.</returns>
    public System.Windows.Forms.DialogResult ShowDialog2(System.Windows.Forms.Form form)
    {
        // The cast throws InvalidCastException when the view's scope node is not a LicensingNode.
        return ((LicensingNode)this.ScopeNode).ShowDialog(form);
    }

    /// <summary>
    /// Displays a customized message box to the user.
    /// </summary>
    /// <param name="caption">The caption text to display.</param>
    /// <param name="text">The message text to display.</param>
    /// <param name="buttons">One of the <see cref="System.Windows.Forms.MessageBoxButtons"/> values that specifies which buttons to display.</param>
    /// <param name="icon">One of the <see cref="System.Windows.Forms.MessageBoxIcon"/> values that specifies which icon to display.</param>
    /// <returns>One of the <see cref="System.Windows.Forms.DialogResult"/> values.</returns>
    public System.Windows.Forms.DialogResult ShowMessageDialog(
        string caption,
        string text,
        System.Windows.Forms.MessageBoxButtons buttons,
        System.Windows.Forms.MessageBoxIcon icon)
    {
        return ((LicensingNode)this.ScopeNode).ShowDialog(caption, text, buttons, icon);
    }
}

/// <summary>
/// Scope node for one provider: its Tag is the ProviderReference, and Refresh is its only enabled
/// standard verb.
/// </summary>
internal sealed class ProviderNode2 : NodeBaseElement, IRefreshable
{
    /// <summary>
    /// Set by CheckProviderLicense; stays null when that check throws, and About then receives
    /// null.
    /// </summary>
    private LicenseHelper licenseHelper = null;
    private ProviderReference providerReference = null;
    /// <summary>
    /// Starts as None and changes only through SetLicType after a license check.
    /// </summary>
    private LicenseType _licenseType = LicenseType.None;

    public ProviderNode2(ProviderReference provider)
        : base(provider.ProviderDisplayName,
               provider.ProviderIcon,
               provider.ProviderFormType,
               provider.ProviderViewType,
               false)
    {
        providerReference = provider;
        this.Tag = providerReference;
        this.EnabledStandardVerbs = StandardVerbs.Refresh;
        // License check, branding and the update check all run at construction, before the node is
        // ever expanded.
        LoadProvider();
    }

    /// <summary>
    /// All three steps share one try. If a step throws, the steps after it are skipped and the
    /// error is only traced, so the node is still created. Branding uses the licenseHelper that
    /// step 1 sets.
    /// </summary>
    private void LoadProvider()
    {
        try
        {
            CheckProviderLicense(); // step #1
            LoadBrandingInformation(); // step #2
            StartProductUpdate(); // step #3
        }
        catch (Exception exception)
        {
            Trace.TraceError(exception.ToString());
        }
    }

    private void CheckProviderLicense()
    {
        EllaVan.ChangeReporterSnapIn.LicenseController licenseController = new EllaVan.ChangeReporterSnapIn.LicenseController();
        // The callback calls ShowSupportExparation on the helper it receives; the controller's
        // LicenseType is read only after CheckLicense returns.
        licenseHelper = 
            licenseController.CheckLicense(
                providerReference,
                helper => helper.ShowSupportExparation());
        // UpdatecompanyLicense reads licenseHelper.isEnterprise, so a null helper throws here and
        // the later steps are skipped.
        UpdatecompanyLicense(licenseController.LicenseType);
    }

    /// <summary>
    /// Returns null when LoadFile throws, for example for a missing file or a relative path; that
    /// null is passed on to About.SetProductInfoByAssembly.
    /// </summary>
    public System.Reflection.Assembly LoadProviderAssembly()
    {
        System.Reflection.Assembly assembly = null;
        string path = ProviderInstallPathAccessor.InstallAssemblyPath(providerReference);

        try
        {
            assembly = Assembly.LoadFile(path);
        }
        catch (Exception exception)
        {
            Trace.TraceError(exception.ToString());
        }

        return assembly;
    }

    protected override void OnExpand(AsyncStatus status)
    {
        // Runs outside the try, so its exceptions are not traced or shown by the handler below.
        LoadBrandingInformation();
        try
        {
            Refresh();
            // The license action is added here rather than in Refresh, which clears only Children.
            AddProviderActions();
        }
        catch (Exception exception)
        {
            Trace.TraceError(ResourceStrings.LookupString(2076752665), exception);
            MessageDisplay.ShowNodeException(UiResources.GetText015(), exception, this);
        }
    }

    /// <summary>
    /// Unlike OnExpand, a failure here is shown but not traced, and branding and actions are left
    /// as they are.
    /// </summary>
    protected override void OnRefresh(AsyncStatus status)
    {
        try
        {
            Refresh();
        }
        catch (Exception exception)
        {
            MessageDisplay.ShowNodeException(UiResources.GetText015(), exception, this);
        }
    }

    private void LicenseActionHandlerClick(object sender, ActionEventArgs e)
    {
        // The cast needs an int Tag. Only id 1, set in AddProviderActions, is handled; other ids
        // return immediately.
        int actionId = (int)((ActionsPaneItem)e.Action).Tag;
        if (actionId != 1) return;

        // Branding and the update check are redone before About opens, because other ProviderNode2
        // instances write the same About fields when they load.
        LoadBrandingInformation();
        StartProductUpdate();

        EllaVanLib.About.bShowChangeLicenseButton = true;
        About.Show();
    }

    private void StartProductUpdate()
    {
        // The cast throws InvalidCastException when the provider object does not implement
        // IChangeReporterProviderLicInfo.
        string productName = ((IChangeReporterProviderLicInfo)providerReference.ProviderInterfaces.Provider).ProductName;
        string productCode = ((IChangeReporterProviderLicInfo)providerReference.ProviderInterfaces.Provider).ProductCode;
        // About.productCode holds the update URL part stored by LoadBrandingInformation, so
        // branding must run first; the provider's own product code is passed separately.
        Updater updater = new Updater(productName, About.productCode, About.version, productCode, true, this);
        updater.StartUpdate(About.licenseHelperInfo, false);
    }

    /// <summary>
    /// SetProductTypeAndStatus and SetCheckLicenseInfo receive licenseHelper, so
    /// CheckProviderLicense needs to run before this for them to get a non-null value.
    /// </summary>
    private void LoadBrandingInformation()
    {
        string stUrl = 
            EllaVan.ProviderInteropController.ProviderInteropController.ProductOrderUrlPart(providerReference.ProviderInterfaces,
                                                                                          providerReference.ProviderPriority);

        // step #2
        string codeUrl = 
            EllaVan.ProviderInteropController.ProviderInteropController.ProductUpdateUrlPart(
                providerReference.ProviderInterfaces,
                ProviderMetaInfoAccessor.MetaProviderInfo(providerReference).RegistryName,
                providerReference.ProviderPriority);

        System.Reflection.Assembly assembly = LoadProviderAssembly();
        About.SetProductInfoByAssembly(assembly);
        // Stores the update URL part that StartProductUpdate later passes to Updater.
        About.productCode = codeUrl;
        About.iconImage = SecondaryResources.GetSecondaryIcon009().ToBitmap();

        About.SetProductTypeAndStatus(licenseHelper);
        About.SetUrlsDefault(stUrl);
        About.SetTechSupportDefault();
        About.SetCheckLicenseInfo(licenseHelper);

        About.bShowChangeLicenseButton = true;
        About.bShowUpdSettingsBtn = true;
    }

    /// <summary>
    /// Publishes licenseHelper.isEnterprise through ChangeReporterScopeNode.IsEnterprise; a null
    /// helper throws here.
    /// </summary>
    private void UpdatecompanyLicense(LicenseType licenseType)
    {
        SetLicType(licenseType);
        ChangeReporterScopeNode.IsEnterprise = licenseHelper.isEnterprise;
    }

    private void AddProviderActions()
    {
        Microsoft.ManagementConsole.Action licenseAction = new Microsoft.ManagementConsole.Action(UiResources.GetText148(), string.Empty);
        licenseAction.Triggered += LicenseActionHandlerClick;
        // 1 is the id that LicenseActionHandlerClick checks for.
        licenseAction.Tag = 1;
        this.ActionsPaneItems.Add(licenseAction);
    }
    
    /// <summary>
    /// Clears every child, then re-adds each group in a fixed order, so exported nodes come first
    /// and gathering sessions last. Nodes from earlier expands are discarded.
    /// </summary>
    private void Refresh()
    {
        Trace.TraceInformation(String.Format(ResourceStrings.LookupString(2076752851), providerReference.ProviderName));

        this.Children.Clear();
        {
            AddProviderNodeExporterNodes();
            AddSQLReportNodes();
            AddAdhocReportNodes();
            AddSubscriptionNodes();
            AddGatheringSessionsNodes();
        }

        Trace.TraceInformation(String.Format(ResourceStrings.LookupString(2076752890), providerReference.ProviderName));
    }

    /// <summary>
    /// When free-version constraints apply, a FolderNode built from NodeReportFolder's root name,
    /// icons and feature description is added, whether or not the provider has SQL reports.
    /// </summary>
    private void AddSQLReportNodes()
    {
        if (HasFreeVersionConstraints())
        {
            AddRootSubscriptionNode(new FolderInfo
            (EllaVan.SQLReportViewer.NodeReportFolder.RootName,
             EllaVan.SQLReportViewer.NodeReportFolder.RootIcon,
             EllaVan.SQLReportViewer.NodeReportFolder.LargeImage,
             EllaVan.SQLReportViewer.NodeReportFolder.FeatureDescription,
             providerReference
             ));
        }
        else if (EllaVan.ProviderInteropController.ProviderInteropController.HasSQLReports(providerReference.ProviderInterfaces, providerReference.ProviderPriority))
        {
            this.Children.Add(new EllaVan.SQLReportViewer.NodeReportFolder(providerReference.ProviderLicInfo, providerReference));
        }
    }

    private void AddAdhocReportNodes()
    {
        if (EllaVan.ProviderInteropController.ProviderInteropController.HasAdhocReports(providerReference.ProviderInterfaces, providerReference.ProviderPriority))
        {
            this.Children.Add(new ProviderNode3(this.providerReference));
        }
    }

    /// <summary>
    /// Follows the same rule as the SQL reports: constraints yield a FolderNode, and otherwise the
    /// real root is added only for providers supporting IChangeReporterSubscriptionProvider.
    /// </summary>
    private void AddSubscriptionNodes()
    {
        if (HasFreeVersionConstraints())
        {
            AddRootSubscriptionNode(new FolderInfo
            (EllaVan.SQLReportViewer.Subscription.NodeRootSubscription.RootName,
             EllaVan.SQLReportViewer.Subscription.NodeRootSubscription.RootIcon,
             EllaVan.SQLReportViewer.Subscription.NodeRootSubscription.LargeImage,
             EllaVan.SQLReportViewer.Subscription.NodeRootSubscription.FeatureDescription,
             providerReference
             ));
        }
        else if (providerReference.SupportsInterface<IChangeReporterSubscriptionProvider>())
        {
            // The cast requires the configurator to be the concrete ChangeReporterConfigurator;
            // any other implementation throws.
            ChangeReporterConfiguration chConfig = ((EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator)providerReference.ChangeReporterConfigurator).Configuration;
            this.Children.Add(new EllaVan.SQLReportViewer.Subscription.NodeRootSubscription(chConfig, providerReference));
        }
    }

    private void AddGatheringSessionsNodes()
    {
        if (EllaVan.ProviderInteropController.ProviderInteropController.HasGatheringSessions(providerReference.ProviderInterfaces, providerReference.ProviderPriority))
        {
            this.Children.Add(new ProviderNode(providerReference));
        }
    }

    /// <summary>
    /// Each caller queries it separately, so every Refresh evaluates it twice.
    /// </summary>
    private bool HasFreeVersionConstraints()
    {
        return EllaVan.ProviderInteropController.ProviderInteropController.HasFreeVersionConstraints(this.providerReference.ProviderInterfaces,
                                                                                                     ProviderMetaInfoAccessor.MetaProviderInfo(providerReference).RegistryName,
                                                                                                     providerReference.ProviderPriority);
    }

    public LicenseType GetLicenseType()
    {
        return this._licenseType;
    }

    private void SetLicType(LicenseType type)
    {
        this._licenseType = type;
    }

    private void AddRootSubscriptionNode(FolderInfo folderInfo)
    {
        this.Children.Add(new FolderNode(folderInfo));
    }
    
    /// <summary>
    /// The exporter is sought on the interfaces object first and then on its Provider when that
    /// object implements IChangeReporterProviderInterfaces2; if neither is an exporter, nothing is
    /// added.
    /// </summary>
    private void AddProviderNodeExporterNodes()
    {
        IChangeReporterProviderNodeExporter nodeExporter = providerReference.ProviderInterfaces as IChangeReporterProviderNodeExporter;
        if (nodeExporter == null)
        {
            IChangeReporterProviderInterfaces2 providerInterfaces2 = providerReference.ProviderInterfaces as IChangeReporterProviderInterfaces2;
            if (providerInterfaces2 != null)
            {
                nodeExporter = providerInterfaces2.Provider as IChangeReporterProviderNodeExporter;
            }
        }

        if (nodeExporter != null)
        {
            ScopeNodeCollection nodes =
                (ScopeNodeCollection)nodeExporter.SnapInNodes((IChangeReporterProviderClientProxy2)providerReference, this);
            Children.AddRange(nodes.ToArray());
        }
    }

    /// <summary>
    /// Refreshes only children whose display name equals UiResources.GetText104(), and each of
    /// those must implement IRefreshable; this node's own child list is not rebuilt.
    /// </summary>
    void IRefreshable.Refresh()
    {
        foreach (ScopeNode node in this.Children)
        {
            if (node.DisplayName == UiResources.GetText104())
            {
                ((IRefreshable)node).Refresh();
            }
        }
    }
}
