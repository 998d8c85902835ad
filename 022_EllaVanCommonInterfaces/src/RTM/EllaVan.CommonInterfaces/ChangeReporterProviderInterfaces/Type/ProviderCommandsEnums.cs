using System;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    /// <summary>
    /// Command codes for TryExecuteCommand. No member is 0, so default(SupportedCommandsType)
    /// matches no command. Implementers receive these numbers, so existing values must not be
    /// renumbered.
    /// </summary>
    public enum SupportedCommandsType
    {
        /// <summary>
        /// Represents <see cref="EllaVan.ChangeReporterProviderInterfaces.SetAccountParameter"/>.
        /// </summary>
        SetAccount = 0x1,
        /// <summary>
        /// Represents <see cref="EllaVan.ChangeReporterProviderInterfaces.ManagedObjectCreatedParameter"/>.
        /// </summary>
        ManagedObjectCreated = 0x2,
        /// <summary>
        /// Represents <see cref="EllaVan.ChangeReporterProviderInterfaces.ProviderSQLSettingsChangedParameter"/>.
        /// </summary>
        ProviderSQLSettingsChanged = 0x3,
        /// <summary>
        /// Represents <see cref="EllaVan.ChangeReporterProviderInterfaces.ProviderReportLinkClickedParameter"/>.
        /// </summary>
        ProviderReportLinkClicked = 0x4,
        /// <summary>
        /// Represents <see cref="EllaVan.ChangeReporterProviderInterfaces.SetProviderLicenseParameter"/>.
        /// </summary>
        SetProviderLicense = 0x5,
        /// <summary>
        /// Represents <see cref="EllaVan.ChangeReporterProviderInterfaces.AuditArchiveSettingsChangedParameter"/>.
        /// </summary>
        AuditArchiveSettingsChanged = 0x6,
        /// <summary>
        /// Represents <see cref="EllaVan.ChangeReporterProviderInterfaces.SMTPSettingsChangedParameter"/>.
        /// </summary>
        SMTPSettingsChanged = 0x7,
        /// <summary>
        /// Represents <see cref="EllaVan.ChangeReporterProviderInterfaces.ManagedObjectProvidersChangedParameter"/>.
        /// </summary>
        ManagedObjectProvidersChanged = 0x8,
        /// <summary>
        /// Represents <see cref="ReadProviderConsoleAuditInfoParameter"/>.
        /// </summary>
        ReadProviderConsoleAuditInfo = 0x9,
        /// <summary>
        /// Represents <see cref="ProviderConsoleAuditConfigured"/>.
        /// </summary>
        ProviderConsoleAuditConfigured = 0xa,
        /// <summary>
        /// Represents <see cref="AutoAuditConfiguredParameter"/>.
        /// </summary>
        /// <remarks>
        /// This command should be used from the configuration console.
        /// </remarks>
        ProviderAutoAuditConfigured = 0xb,
        /// <summary>
        /// Represents <see cref="OriginalComputerAuditConfiguredParameter"/>.
        /// </summary>
        ProviderOriginalComputerAuditConfigured = 0xc,
        /// <summary>
        /// Represents <see cref="GroupMembershipAuditConfigured"/>.
        /// </summary>
        ProviderGroupMembershipAuditConfigured = 0xd,

        /// <summary>
        /// Aliases share the value of the member they name. A switch cannot list an alias and its
        /// target as separate cases, because that is a duplicate case label. Enum.ToString on a
        /// shared value may return either name.
        /// </summary>
        ProviderCreated = ManagedObjectCreated,
        ProviderReportLink = ProviderReportLinkClicked,
        SetProviderLicenseType = SetProviderLicense,
        AuditArchiveSettingsChangedType = AuditArchiveSettingsChanged,
        SMTPSettingsChangedType = SMTPSettingsChanged,
        ManagedObjectProvidersChangedType = ManagedObjectProvidersChanged,
        /// <summary>
        /// This alias and ManagedObjectProvidersChangedType both equal 0x8.
        /// </summary>
        ManagedObjectProvidersConfigurationChanged = ManagedObjectProvidersChanged,
        AutoAuditConfigured = ProviderAutoAuditConfigured,
        OriginalComputerAuditConfigured = ProviderOriginalComputerAuditConfigured,
        GroupMembershipAuditConfigured = ProviderGroupMembershipAuditConfigured
    }

    /// <summary>
    /// Property codes for TryGetPropertyValue. The T requested must match the type named in each
    /// member's summary, such as bool, int, string, DateTime or Image. Keep values stable, since
    /// implementers switch on them.
    /// </summary>
    public enum SupportedPropertiesType
    {
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether SQL reports feature is supported by the provider or not.
        /// </summary>
        SQLReports = 0x1,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether Adhoc reports feature is supported by the provider or not.
        /// </summary>
        AdhocReports = 0x2,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether Audit archive feature is supported by the provider or not.
        /// </summary>
        AuditArchive = 0x3,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether Schedule task feature is supported by the provider or not.
        /// </summary>
        ScheduledTask = 0x4,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether Gathering sessions feature is supported by the provider or not.
        /// </summary>
        GatheringSessions = 0x5,
        /// <summary>
        /// Represents a value of type <see cref="int"/> which identifies status of the provider 
        /// ( <see cref="EllaVan.ChangeReporterProviderInterfaces.ExpiredLicenseType"/>).
        /// </summary>
        ProviderStatus = 0x6,
        /// <summary>
        /// Represents a value of type <see cref="string"/> which identifies description of the provider status.
        /// </summary>
        ProviderStatusDescription = 0x7,
        /// <summary>
        /// Represents a value of type <see cref="DateTime"/> which identifies provider intallation date.
        /// </summary>
        IntallDate = 0x8,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether the provider instance is 
        /// free version of the product or not.
        /// </summary>
        FreeVersionConstraints = 0x9,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether user can start provider instance or not.
        /// </summary>
        CanStartProvider = 0xa,
        /// <summary>
        /// Represents a value of type <see cref="string"/> which identifies product order URL part.
        /// </summary>
        ProductOrderUrlPart = 0xb,
        /// <summary>
        /// Represents a value of type <see cref="string"/> which identifies product update URL part.
        /// </summary>
        ProductUpdateUrlPart = 0xc,
        /// <summary>
        /// Represents a value of type <see cref="Image"/> which identifies provider advertise picture
        /// </summary>
        ProviderAdvertisePicture = 0xd,
        /// <summary>
        /// Represents a value of type <see cref="Boolean"/> which identifies whether native console audit is supported
        /// </summary>
        ConsoleAudit = 0xe,
        /// <summary>
        /// Represents a value of type <see cref="Boolean"/> which identifies whether Auto Audit feature for Active Directory is supported
        /// </summary>
        AutoAudit = 0xf,
        /// <summary>
        /// Represents a value of type <see cref="Boolean"/> which identifies whether Original Computer Audit feature for Group Policy is supported
        /// </summary>
        OriginalComputerAudit = 0x10,
        /// <summary>
        /// Represents a value of type <see cref="Boolean"/> which identifies whether Group Membership Audit feature for Active Directory is supported
        /// </summary>
        GroupMembershipAudit = 0x11,

        /// <summary>
        /// Aliases from here on repeat earlier values and are not new properties. A new property
        /// needs a value not yet taken; the members declared further down continue numbering after
        /// 0x11.
        /// </summary>
        HasSQLReportsType = SQLReports,
        HasAdhocReportsType = AdhocReports,
        HasAuditArchiveSettings = AuditArchive,
        HasScheduleTask = ScheduledTask,
        HasGatherSessions = GatheringSessions,
        ProviderInstallDate = IntallDate,
        /// <summary>
        /// ProviderInstallDate and RegistrationDateType both resolve to IntallDate (0x8).
        /// </summary>
        RegistrationDateType = IntallDate,
        HasFreeVersionConstraints = FreeVersionConstraints,
        ProductOrderUrlPartType = ProductOrderUrlPart,
        ProductUpdateUrlPartType = ProductUpdateUrlPart,
        ProductAdvertisePictureType = ProviderAdvertisePicture,
        HasConsoleAudit = ConsoleAudit,
        HasAutoAudit = AutoAudit,
        HasOriginalComputerAudit = OriginalComputerAudit,
        HasGroupMembershipAudit = GroupMembershipAudit,
        /// <summary>
        /// Represents a value of type <see cref="string"/> which identifies the state of the provider service.
        /// </summary>
        ProviderServiceStatus = 0x12,
        /// <summary>
        /// Represents a value of type <see cref="Image"/> shown in the header of the provider configuration.
        /// </summary>
        ProviderConfigHeaderImage = 0x13,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether native console audit is enabled.
        /// </summary>
        IsConsoleAuditEnabled = ConsoleAudit,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether the quick report is enabled.
        /// </summary>
        IsQuickReportEnabled = 0x15,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether the change history is loaded.
        /// </summary>
        LoadChangeHistory = 0x16,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether the subscription settings are loaded.
        /// </summary>
        LoadSubscriptionSettings = 0x17,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether computer collection is enabled.
        /// </summary>
        ComputerCollectionEnabled = 0x18,
        /// <summary>
        /// Represents a value of type <see cref="bool"/> which identifies whether the analyzer check box is shown.
        /// </summary>
        ShowAnalyzerCheckbox = 0x19,
        /// <summary>
        /// Represents a value of type <see cref="string"/>: the tooltip of the built-in change history.
        /// </summary>
        BuiltInChangeHistoryTooltip = 0x1a,
        /// <summary>
        /// Represents a value of type <see cref="string"/>: the tooltip of the built-in subscription.
        /// </summary>
        BuiltInSubscriptionTooltip = 0x1b,
    }
}
