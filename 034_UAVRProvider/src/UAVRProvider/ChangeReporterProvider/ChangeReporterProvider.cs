/*
 * Acts as a plug-in provider for a change-reporting host. The host queries it through interface
 * properties and through two dictionaries that the overrides fill, mapping each supported property
 * kind and each command kind to a generic handler. Command handlers do several jobs: they make
 * sure a network share exists for session storage under the configured data path, record the
 * license type that the setup wizard later reads, report console-audit status back through the
 * parameter object, and open a video player when a report hyperlink is clicked. The only mutable
 * state is the cached player window and the license type, both held per provider instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;

using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ComputerCollectionCRProviderType;
using EllaVan.ManagedObjectTypes;
using EllaVan.ProviderCommonHelper;
using EllaVan.CommonHelper;
using EllaVan.Shared.ChangeReporterProvider;
using Paths = EllaVan.SubscriptionHelper.Configuration.Paths;
using EllaVan.UAVRProvider.Forms;
using EllaVan.UAVRProvider.Forms.Wizard;
using EllaVan.UAVRProvider.Helpers;
using EllaVanLib.ImageTools;
using EllaVanLib.TaskScheduler;
using EllaVanLib.WizardFramework;

using UAVR.Common.Helpers;
using UAVR.ServerLib.Database;
using UAVR.ServerLib.Share;

using UavrServer.Interfaces;

using sessioninterfaces;

namespace EllaVan.UAVRProvider
{
    public class ChangeReporterProvider : ProviderPropertiesImpl, IChangeReporterSQLRetensionProvider<SQLRetensionSettings>, EllaVan.ChangeReporterProviderInterfaces.IChangeReporterIconPresenter, EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProvider, EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderInterfaces, EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderInterfaces2, EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderType, EllaVan.ChangeReporterProviderInterfaces.IChangeReporterSubscriptionProvider, EllaVan.ChangeReporterProviderInterfaces.ILicensedItemsCounter, EllaVan.ChangeReporterProviderInterfaces.IProductVersion, IChangeReporterProviderLicInfo
    {
        #region Private fields
        /// <summary>
        /// Cached video player window, created lazily by OpenVideoPlayer. It is reset to null from
        /// its FormClosed handler so that a closed window is never handed out again.
        /// </summary>
        WMPForm wmpForm = null;
        /// <summary>
        /// Remains null until a SetProviderLicense command arrives. Until then WizardPages treats
        /// the license as unknown and omits the users page.
        /// </summary>
        ProductLicenseType licenseType = null;
        /// <summary>
        /// Backs the four version properties below; every version number is read from this object
        /// rather than computed here.
        /// </summary>
        ProductVersionImpl productVersionImpl = new ProductVersionImpl();
        /// <summary>
        /// Answers both explicit IChangeReporterProviderInterfaces2 members. The second-generation
        /// provider and provider-type queries are therefore served by this separate object, not by
        /// this class.
        /// </summary>
        ComputerCollectionProvider changeReporterProviderInterfaces2Impl = new ComputerCollectionProvider();
        #endregion

        #region Public properties
        /// <summary>
        /// Read-only to callers; the value changes only through SetLicenseType, which is reached
        /// from ExecuteSetProviderLicense.
        /// </summary>
        public EllaVan.ChangeReporterProviderInterfaces.ProductLicenseType LicenseType
        {
            get { return licenseType; }
        }
        private void SetLicenseType(EllaVan.ChangeReporterProviderInterfaces.ProductLicenseType licenseType)
        {
            this.licenseType = licenseType;
        }
        public int MajorVersion
        {
            get { return productVersionImpl.MajorVersion; }
        }

        public int MinorVersion
        {
            get { return productVersionImpl.MinorVersion; }
        }

        public int EMCMajorVersion
        {
            get { return productVersionImpl.EMCMajorVersion; }
        }

        public int EMCMinorVersion
        {
            get { return productVersionImpl.EMCMinorVersion; }
        }
        /// <summary>
        /// Provider and ProviderType both return this same instance, because the class implements
        /// those interfaces itself.
        /// </summary>
        public IChangeReporterProvider Provider
        {
            get { return this; }
        }

        public IChangeReporterProviderType ProviderType
        {
            get { return this; }
        }

        string EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderType.ProviderDescription
        {
            get { return DisplayResources.DisplayText06(); }
        }

        string EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderType.ProviderDisplayName
        {
            get { return DisplayResources.DisplayText07(); }
        }

        /// <summary>
        /// Builds a new 16x16 Icon from the resource image on every read, so each caller gets its
        /// own instance.
        /// </summary>
        Icon EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderType.ProviderIcon
        {
            get { return new Icon(ImageResources.GetUAVR16Icon(), new System.Drawing.Size(16, 16)); }
        }

        public string ProviderName
        {
            get { return DisplayResources.DisplayText07(); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Deleting a session needs no provider-side cleanup; the call returns without doing
        /// anything.
        /// </summary>
        public void DeleteSession(EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderClientProxy clientProxy, IChangeReporterSession session)
        {
        }

        public Type FormType
        {
            get { return typeof(MainFormControl); }
        }

        public Type ViewType
        {
            get { return typeof(ChangeReporterView); }
        }

        /// <summary>
        /// Sessions, report runners, scheduled tasks and the session and quick-report controls are
        /// not provided; these members throw NotSupportedException, so the host must not call them
        /// for this provider.
        /// </summary>
        public IChangeReporterSessionProvider InitializeSessionProvider(IChangeReporterProviderClientProxy clientProxy)
        {
            throw new NotSupportedException();
        }

        public IChangeReporterSessionReportRunner InitializeSessionReportRunner(IChangeReporterProviderClientProxy clientProxy)
        {
            throw new NotSupportedException();
        }

        public List<IManagedObjectTypeDescriptor> ManagedObjectTypeDescriptors
        {
            // Returns a fresh one-element list on each read, describing only the
            // computer-collection managed object type.
            get { return new List<IManagedObjectTypeDescriptor>() { new IManagedObjectTypeDescriptor(ManagedObjectGUID.ComputerCollectionGuid, DisplayResources.DisplayText01(), DisplayResources.GetIconResource(), SharedRecources.ComputerCollectionDescription) }; }
        }

        /// <summary>
        /// Loads a UAVRConfigurator from the proxy's configuration string and builds a heading
        /// line. It then adds the mail configuration's own text, or a localized fallback line when
        /// that text is null or empty, and ends with a blank line. For example, with heading H and
        /// empty mail text the result is H, fallback, blank line, each ending in
        /// Environment.NewLine.
        /// </summary>
        public string ProviderConfigStringRepresentation(EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderClientProxy clientProxy)
        {
            UAVRConfigurator configurator = new UAVRConfigurator();
            configurator.Load(clientProxy.ProviderConfiguration);
            Configuration.ServerConfiguration cfg = configurator.Configuration;
            StringBuilder stringRepresentationBuilder = new StringBuilder();
            stringRepresentationBuilder.AppendLine(LocalizedStrings.LocalizedString16());
            if (String.IsNullOrEmpty(cfg.mailCfg.ConfigStringRepresentation))
            {
                stringRepresentationBuilder.AppendLine(LocalizedStrings.LocalizedString15());
            }
            else
            {
                stringRepresentationBuilder.AppendLine(cfg.mailCfg.ConfigStringRepresentation);
            }
            stringRepresentationBuilder.AppendLine();
            return stringRepresentationBuilder.ToString();
        }

        /// <summary>
        /// An empty array and an empty caption mean no task-panel content is offered.
        /// </summary>
        public string[] ProviderTaskDescription
        {
            get { return new string[0]; }
        }

        public string ProviderTaskPanelCaption
        {
            get { return String.Empty; }
        }

        public void Release(IChangeReporterProviderClientProxy clientProxy)
        {
        }

        public Task ScheduleTask(IChangeReporterProviderClientProxy clientProxy)
        {
            throw new NotSupportedException();
        }

        public UserControl SessionControl
        {
            get { throw new NotSupportedException(); }
        }

        public void Update(EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderClientProxy clientProxy, EventArgs e)
        {
            // The cast requires e to be an UpdateEventArgs; an argument of any other type makes
            // the cast throw InvalidCastException before any check runs.
            UpdateEventArgs eventArgs = (UpdateEventArgs)e;
            UpdateActionReference updateActionRef = eventArgs.UpdateActionReference;
            // Only the ManagedObjectUpdated action is handled; every other update action returns
            // immediately.
            if (updateActionRef != UpdateActionReference.ManagedObjectUpdated)
                return;
            String managedObjectName = clientProxy.ManagedObjectName;
            String configuration = clientProxy.ProviderConfiguration;
        }

        public void UpdateScheduleTask(IChangeReporterProviderClientProxy clientProxy)
        {
        }

        /// <summary>
        /// Page order is fixed: the users page, when present, comes before the notify page. The
        /// users page is added only when a license is known and has no free-version constraints. So
        /// a null license (before SetProviderLicense) or a free license yields the notify page
        /// alone.
        /// </summary>
        public List<WizardPage> WizardPages(WizardSheet wizard, IChangeReporterProviderClientProxy ClientProxy)
        {
            List<WizardPage> pages = new List<WizardPage>();

            if (LicenseType != null && !LicenseType.HasFreeVersionConstraints)
            {
                pages.Add(new ProviderWizardPageUsers(wizard, ClientProxy));
            }
            pages.Add(new ProviderWizardPageNotify(wizard, ClientProxy));

            return pages;
        }
        /// <summary>
        /// Explicit implementation: callers that go through IChangeReporterProviderInterfaces2 get
        /// the collection provider, while the public Provider property returns this instance.
        /// </summary>
        IChangeReporterProvider2 IChangeReporterProviderInterfaces2.Provider
        {
            get { return changeReporterProviderInterfaces2Impl; }
        }

        IChangeReporterProviderType2 IChangeReporterProviderInterfaces2.ProviderType
        {
            get { return changeReporterProviderInterfaces2Impl; }
        }

        string IChangeReporterProviderLicInfo.DBScriptName
        {
            get { return UAVR.ServerLib.Properties.Resources.DBScriptName; }
        }

        /// <summary>
        /// The product code and database version are stored as resource strings and parsed on each
        /// read; a non-integer resource value makes int.Parse throw FormatException.
        /// </summary>
        int IChangeReporterProviderLicInfo.DB_productCode
        {
            get { return int.Parse(UAVR.ServerLib.Properties.Resources.DBProductCode); }
        }

        int IChangeReporterProviderLicInfo.DBversion
        {
            get { return int.Parse(UAVR.ServerLib.Properties.Resources.DBVersion); }
        }

        object IChangeReporterProviderLicInfo.ExternalValue
        {
            get { throw new System.NotSupportedException(); }
        }

        string IChangeReporterProviderLicInfo.ProductCode
        {
            get { return DisplayResources.DisplayText05(); }
        }

        string[] IChangeReporterProviderLicInfo.ProductCodes
        {
            // Splits on commas without trimming, so a resource such as "A, B" yields "A" and " B"
            // with the leading space kept.
            get { return DisplayResources.DisplayText08().Split(','); }
        }

        string IChangeReporterProviderLicInfo.ProductName
        {
            get { return DisplayResources.DisplayText04(); }
        }

        /// <summary>
        /// Maps the requested enum value to a pixel size, and any value not listed falls back to
        /// 16x16. Every size is produced from the same 16-pixel source image, resized by the Icon
        /// constructor.
        /// </summary>
        public Icon GetIcon(IconSize iconSize)
        {
            Size size;
            switch (iconSize)
            {
                case IconSize.Size16:
                    size = new Size(16, 16);
                    break;
                case IconSize.Size24:
                    size = new Size(24, 24);
                    break;
                case IconSize.Size36:
                    size = new Size(32, 32);
                    break;
                default:
                    size = new Size(16, 16);
                    break;
            }
            return new Icon(ImageResources.GetUAVR16Icon(), size);
        }

        /// <summary>
        /// Hands the host a new delegate on each read; the host supplies the item list when it
        /// invokes the counter.
        /// </summary>
        public LicensedItemsCounter ItemsCounter
        {
            get { return new LicensedItemsCounter(CountLicensedItems); }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// The licensed count is simply the number of entries in the list; a null list throws.
        /// </summary>
        private int CountLicensedItems(List<LicensedItem> itemsCounter)
        {
            return itemsCounter.Count;
        }

        /// <summary>
        /// Looks up the install date by the same product-code text that
        /// IChangeReporterProviderLicInfo.ProductCode returns.
        /// </summary>
        private DateTime GetProviderInstallDate()
        {
            return InstallDataAccessor.InstallDate(DisplayResources.DisplayText05());
        }

        /// <summary>
        /// Each entry binds a property kind to a generic getter that converts its value to the
        /// caller's TReturn through GetPropValue. Dictionary.Add throws ArgumentException on a
        /// repeated key, so each kind may appear only once here.
        /// </summary>
        protected override void GetSupportedProperties<TReturn>(Dictionary<SupportedPropertiesType, GetPropValueFunc<TReturn>> dict)
        {
            dict.Add(SupportedPropertiesType.IsConsoleAuditEnabled, GetProvidesProviderConsoleAuditEnabled<TReturn>);
            dict.Add(SupportedPropertiesType.LoadSubscriptionSettings, GetProvidesLoadSubscriptionSettings<TReturn>);
            dict.Add(SupportedPropertiesType.ProviderInstallDate, GetProviderInstallDate<TReturn>);
            dict.Add(SupportedPropertiesType.ComputerCollectionEnabled, GetComputerCollectionEnabled<TReturn>);
            dict.Add(SupportedPropertiesType.LoadChangeHistory, GetProvidesLoadChangeHistory<TReturn>);
            dict.Add(SupportedPropertiesType.ProviderStatus, GetProviderStatus<TReturn>);
            dict.Add(SupportedPropertiesType.ProviderServiceStatus, GetProviderServiceStatus<TReturn>);
            dict.Add(SupportedPropertiesType.IsQuickReportEnabled, GetIsQuickReportEnabled<TReturn>);
            dict.Add(SupportedPropertiesType.BuiltInChangeHistoryTooltip, GetBuiltInChangeHistoryTooltip<TReturn>);
            dict.Add(SupportedPropertiesType.BuiltInSubscriptionTooltip, GetBuiltInSubscriptionTooltip<TReturn>);
            dict.Add(SupportedPropertiesType.ProviderConfigHeaderImage, GetProviderConfigHeaderImage<TReturn>);
            dict.Add(SupportedPropertiesType.ShowAnalyzerCheckbox, GetShowAnalyzerCheckbox<TReturn>);
        }
        /// <summary>
        /// Supplies the bitmap shown as the header of the provider configuration page.
        /// </summary>
        private Bitmap GetProviderConfigHeaderImage()
        {
            return DisplayResources.GetBitmapResource();
        }

        #region Window service
        /// <summary>
        /// Reads the service state on each call. The four pending states map to localized texts,
        /// and any other state is shown by its enum name, for example Running or Stopped.
        /// </summary>
        private string GetProviderStatus()
        {
            ServiceControllerStatus status = InstanceHolder.GetInstance().GetServiceState();
            switch (status)
            {
                case ServiceControllerStatus.StartPending:
                    return LocalizedStrings.LocalizedString29();
                case ServiceControllerStatus.StopPending:
                    return LocalizedStrings.LocalizedString30();
                case ServiceControllerStatus.PausePending:
                    return LocalizedStrings.LocalizedString27();
                case ServiceControllerStatus.ContinuePending:
                    return LocalizedStrings.LocalizedString25();
                default:
                    return InstanceHolder.GetInstance().GetServiceState().ToString();
            }

        }

        /// <summary>
        /// Two-way summary: Running gets one localized description and every other state, including
        /// the pending ones, gets the other.
        /// </summary>
        public string GetProviderStatusDescription()
        {
            ServiceControllerStatus status = InstanceHolder.GetInstance().GetServiceState();

            switch (status)
            {
                case ServiceControllerStatus.Running:
                    return LocalizedStrings.LocalizedString28();
                default:
                    return LocalizedStrings.LocalizedString26();
            }
        }
        #endregion
        /// <summary>
        /// Each entry binds a command kind to a generic handler; as with properties, a repeated
        /// kind would make Add throw.
        /// </summary>
        protected override void GetSupportedCommands<TReturn>(Dictionary<SupportedCommandsType, ExecuteCommandFunc<TReturn>> dict)
        {
            dict.Add(SupportedCommandsType.ProviderCreated, ExecuteProviderCreated<TReturn>);
            dict.Add(SupportedCommandsType.ProviderReportLink, ExecuteProviderReportLink<TReturn>);
            dict.Add(SupportedCommandsType.SetProviderLicense, ExecuteSetProviderLicense<TReturn>);
            dict.Add(SupportedCommandsType.AuditArchiveSettingsChanged, ExecuteAuditArchiveSettingsChanged<TReturn>);
            dict.Add(SupportedCommandsType.ManagedObjectProvidersConfigurationChanged, ExecuteManagedObjectProvidersConfigurationChanged<TReturn>);
            dict.Add(SupportedCommandsType.ProviderConsoleAuditConfigured, ExecuteProviderConsoleAuditConfigured<TReturn>);
            dict.Add(SupportedCommandsType.ReadProviderConsoleAuditInfo, ExecuteReadProviderConsoleAuditInfo<TReturn>);

        }

        /// <summary>
        /// Appends the session-storage subfolder to the given path and makes sure a share exists
        /// for that folder. Any exception, including one from Path.Combine on a null path, is
        /// traced and swallowed, so the calling command handler carries on.
        /// </summary>
        private void CreateSessionArchiveShare(string path)
        {
            try
            {
                string sessionStoragePath = Path.Combine(path, Consts.SessionStorageSubfolder);
                AuditArchiveShare.EnsureShareExists(sessionStoragePath);
            }
            catch (Exception ex)
            {
                Trace.TraceError(Strings.Failed_to_create_share_to_the_folder__0__with_error__1, path, ex.Message);
            }
        }

        /// <summary>
        /// Input of another type is ignored silently here, whereas the other handlers throw
        /// ArgumentException.
        /// </summary>
        private void ExecuteAuditArchiveSettingsChanged<T>(T input) where T : EllaVan.ChangeReporterProviderInterfaces.ICommandInputParameter
        {
            AuditArchiveSettingsChangedParameter arg = input as AuditArchiveSettingsChangedParameter;
            if (arg != null)
            {
                Trace.TraceInformation(Strings.ExecuteAuditArchiveSettingsChanged__0, arg.Path);
                CreateSessionArchiveShare(arg.Path);
            }
        }

        /// <summary>
        /// Acts only when a configurator can be obtained from the proxy. The stored data path is
        /// normalized by FixPath before the share is created, and the configuration is saved
        /// afterwards. Because share failures are swallowed, Save runs even when the share could
        /// not be created.
        /// </summary>
        private void ExecuteManagedObjectProvidersConfigurationChanged<T>(T input) where T : EllaVan.ChangeReporterProviderInterfaces.ICommandInputParameter
        {
            ManagedObjectProvidersChangedParameter arg = input as ManagedObjectProvidersChangedParameter;
            if (arg != null)
            {
                EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator;
                if (InterfaceDescoveryHelper.TryGetConfigurator(arg.ProviderProxy, out configurator))
                {
                    CreateSessionArchiveShare(FilePathHelper.FixPath(configurator.Configuration.Settings.RepositorySettings.StoreDataPath));
                    configurator.Save();
                }
            }
        }

        /// <summary>
        /// The database-connection step runs before the share is created, and both use the same
        /// proxy.
        /// </summary>
        private void ExecuteProviderConsoleAuditConfigured<T>(T input) where T : EllaVan.ChangeReporterProviderInterfaces.ICommandInputParameter
        {
            ProviderConsoleAuditConfigured arg = input as ProviderConsoleAuditConfigured;
            if (arg == null)
                throw new ArgumentException();
            ProviderKeys.OnDBConnectionConfigured(arg.ProviderProxy);
            CreateShare(arg.ProviderProxy);
        }

        private void ExecuteReadProviderConsoleAuditInfo<T>(T input) where T : EllaVan.ChangeReporterProviderInterfaces.ICommandInputParameter
        {
            ReadProviderConsoleAuditInfoParameter arg = input as ReadProviderConsoleAuditInfoParameter;
            if (arg == null)
                throw new ArgumentException();
            // Handlers return nothing, so the result goes back to the caller by writing the audit
            // status into the parameter object itself: true maps to AuditEnabled and false to
            // AuditDisabled.
            arg.AuditStatus = ProviderKeys.EnableProviderConsoleAuditStatus(arg.ProviderProxy) ? ReadProviderConsoleAuditInfoParameter.ConsoleAuditStatus.AuditEnabled : ReadProviderConsoleAuditInfoParameter.ConsoleAuditStatus.AuditDisabled;
        }

        /// <summary>
        /// Creating a provider only needs its session archive share; a wrong parameter type throws
        /// ArgumentException.
        /// </summary>
        private void ExecuteProviderCreated<T>(T input) where T : EllaVan.ChangeReporterProviderInterfaces.ICommandInputParameter
        {
            ManagedObjectCreatedParameter arg = input as ManagedObjectCreatedParameter;
            if (arg == null)
                throw new ArgumentException();
            CreateShare(arg.ProviderProxy);
        }

        /// <summary>
        /// Unlike the configuration-changed handler, this does not save the configurator. If no
        /// configurator is found for the proxy, it does nothing.
        /// </summary>
        private void CreateShare(EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderClientProxy clientProxy)
        {
            EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator;

            if (InterfaceDescoveryHelper.TryGetConfigurator(clientProxy, out configurator))
            {
                CreateSessionArchiveShare(FilePathHelper.FixPath(configurator.Configuration.Settings.RepositorySettings.StoreDataPath));
            }
        }

        /// <summary>
        /// Returns the open player if there is one, otherwise creates a new one. The FormClosed
        /// handler clears the field, because a form shown modelessly is disposed when it closes and
        /// must not be reused.
        /// </summary>
        private WMPForm OpenVideoPlayer()
        {
            if (wmpForm == null)
            {
                wmpForm = new WMPForm();
                wmpForm.FormClosed += delegate(object sender, FormClosedEventArgs e) { wmpForm = null; };
            }
            return wmpForm;
        }

        /// <summary>
        /// Parses the hyperlink, and for a valid link loads the file at the given position into the
        /// player. The player is shown, owned by the caller's window handle, only if it is not
        /// already visible. Each OpenVideoPlayer call here returns the same instance, since the
        /// first call stores it in the field.
        /// </summary>
        private void ExecuteProviderReportLink<T>(T input) where T : EllaVan.ChangeReporterProviderInterfaces.ICommandInputParameter
        {
            ProviderReportLinkParameter arg = input as ProviderReportLinkParameter;
            if (arg == null)
                throw new ArgumentException();
            Trace.TraceInformation(String.Format(Strings.ExecuteProviderReportLink__0__1__2, arg.ManagedObject, arg.ProviderName, arg.Hyperlink));
            UAVRParsedLink parsedLink = new UAVRParsedLink(arg.Hyperlink);
            if (parsedLink.IsValid)
            {
                OpenVideoPlayer().SetVideo(parsedLink.FilePath, parsedLink.Position);
                if (!OpenVideoPlayer().Visible)
                    OpenVideoPlayer().Show(arg.WindowHandle);
            }
            else
                Trace.TraceInformation(String.Format(Strings.ExecuteProviderReportLink__0__1__2, arg.ManagedObject, arg.ProviderName, arg.Hyperlink));
        }

        /// <summary>
        /// Stores the license type that WizardPages checks; a parameter of another type throws
        /// ArgumentException.
        /// </summary>
        private void ExecuteSetProviderLicense<T>(T input) where T : EllaVan.ChangeReporterProviderInterfaces.ICommandInputParameter
        {
            SetProviderLicenseParameter arg = input as SetProviderLicenseParameter;
            if (arg == null)
                throw new ArgumentException();
            SetLicenseType(arg.LicenseType);
        }
        #endregion

        #region IChangeReporterSubscriptionProvider Members

        /// <summary>
        /// Builds the subscription folder from the managed object name together with the product
        /// code resource.
        /// </summary>
        public string GetSubscriptionDataPath(IChangeReporterProviderClientProxy clientProxy)
        {
            return Paths.ProviderSubscriptionsFolder.GetPath(clientProxy.ManagedObjectName, UAVR.ServerLib.Properties.Resources.ProductCode);
        }

        #endregion

        #region IChangeReporterIconPresenter Members

        public UserControl QuickReportControl
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region IChangeReporterSQLRetensionProvider<SQLRetensionSettings> Members

        /// <summary>
        /// Creates DbSettings for this managed object's name and returns its retention setting.
        /// </summary>
        public SQLRetensionSettings RetensionSettings(IChangeReporterProviderClientProxy clientProxy)
        {
            DbSettings dbSettings = new DbSettings(clientProxy.ManagedObjectName);
            return dbSettings.RetentionSetting;
        }

        #endregion

        /// <summary>
        /// Fixed capability answers: console audit, subscription-settings loading and the analyzer
        /// checkbox report true, while computer collection, change-history loading and quick report
        /// report false.
        /// </summary>
        private TReturn GetProvidesProviderConsoleAuditEnabled<TReturn>()
        {
            return GetPropValue<TReturn, bool>(true);
        }

        private TReturn GetProvidesLoadSubscriptionSettings<TReturn>()
        {
            return GetPropValue<TReturn, bool>(true);
        }

        /// <summary>
        /// Reads the install date again on every property request; nothing is cached.
        /// </summary>
        private TReturn GetProviderInstallDate<TReturn>()
        {
            return GetPropValue<TReturn, DateTime>(GetProviderInstallDate());
        }

        private TReturn GetComputerCollectionEnabled<TReturn>()
        {
            return GetPropValue<TReturn, bool>(false);
        }

        private TReturn GetProvidesLoadChangeHistory<TReturn>()
        {
            return GetPropValue<TReturn, bool>(false);
        }

        /// <summary>
        /// ProviderStatus gives the detailed state text and ProviderServiceStatus gives the two-way
        /// description. Both read the service state at the moment of the call.
        /// </summary>
        private TReturn GetProviderStatus<TReturn>()
        {
            return GetPropValue<TReturn, string>(GetProviderStatus());
        }

        private TReturn GetProviderServiceStatus<TReturn>()
        {
            return GetPropValue<TReturn, string>(GetProviderStatusDescription());
        }

        private TReturn GetIsQuickReportEnabled<TReturn>()
        {
            return GetPropValue<TReturn, bool>(false);
        }

        /// <summary>
        /// Both the change-history and the subscription tooltips use the same display text.
        /// </summary>
        private TReturn GetBuiltInChangeHistoryTooltip<TReturn>()
        {
            return GetPropValue<TReturn, string>(DisplayResources.DisplayText03());
        }

        private TReturn GetBuiltInSubscriptionTooltip<TReturn>()
        {
            return GetPropValue<TReturn, string>(DisplayResources.DisplayText03());
        }

        private TReturn GetProviderConfigHeaderImage<TReturn>()
        {
            return GetPropValue<TReturn, Bitmap>(GetProviderConfigHeaderImage());
        }

        private TReturn GetShowAnalyzerCheckbox<TReturn>()
        {
            return GetPropValue<TReturn, bool>(true);
        }
    }
}
