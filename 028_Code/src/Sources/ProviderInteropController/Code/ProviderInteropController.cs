/*
 * Routes the host's queries and notifications to change-reporter providers. It prefers each
 * provider's own property and command interface and falls back to the legacy interop layer,
 * addressed by provider order. Properties are read through TryGetPropertyValue and commands run
 * through TryExecuteCommand. Both return false for a provider that lacks
 * IChangeReporterProviderProperties, and in most methods that false is what sends the call down
 * the legacy path. Exceptions from a provider's command handler are wrapped in
 * ProviderCommandHandlerException with the provider's name. The audit features and notification
 * commands have no legacy path. ProviderDatabaseController passes SQL Server and database calls
 * straight to ProviderDatabaseInterop.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.LegacyCodeInterop;
using EllaVan.CommonHelper;
using System.Drawing;

namespace EllaVan.ProviderInteropController
{
    using LegacyCodeInterop = EllaVan.LegacyCodeInterop.LegacyCodeInterop;

    /// <summary>
    /// Raised when a provider's command handler throws. It keeps that exception as InnerException,
    /// reuses its message, and adds the name of the provider involved.
    /// </summary>
    public class ProviderCommandHandlerException : System.Exception
    {
        private string _ProviderName;

        public ProviderCommandHandlerException(string providerName, System.Exception exc)
            :base(exc.Message, exc)
        {
            this.ProviderName = providerName;
        }

        public string ProviderName
        {
            get {return _ProviderName;}
            private set {_ProviderName = value;}
        }
    }

    /// <summary>
    /// Every public method takes the provider interfaces, and the legacy-capable ones also take
    /// providerOrder, which is used only when the provider cannot answer itself.
    /// </summary>
    public static class ProviderInteropController
    {
        /// <summary>
        /// Bundles a provider id with its interfaces and client proxy. This lets a list of
        /// providers be offered the managed-object-created command, or be converted into the legacy
        /// ProviderInfo shape.
        /// </summary>
        public class ProviderInfo
        {
            public int ProviderId;
            public IChangeReporterProviderInterfaces ProviderInterfaces;
            public IChangeReporterProviderClientProxy ClientProxy;
            
            public ProviderInfo(int providerId, IChangeReporterProviderInterfaces providerInterfaces, IChangeReporterProviderClientProxy clientProxy)
            {
                this.ProviderId = providerId;
                this.ProviderInterfaces = providerInterfaces;
                this.ClientProxy = clientProxy;
            }
        }

        /// <summary>
        /// A product with a registry name reads its path from install data. A null or empty name
        /// marks a legacy product, whose path is found by its order.
        /// </summary>
        public static string InstallPath(string productRegistryName, int providerOrder)
        {
            if (!string.IsNullOrEmpty(productRegistryName))
            {
                return InstallDataAccessor.InstallPath(productRegistryName);
            }
            return LegacyCodeInterop.InstallPath(providerOrder);
        }

        /// <summary>
        /// Any value the provider supplies for the registration-date property is returned as is,
        /// DateTime.MinValue included. Only a failed lookup goes to the legacy store.
        /// </summary>
        public static DateTime InstallDate(IChangeReporterProviderInterfaces provider, int providerOrder)
        {
            DateTime providerInstallDate = DateTime.MinValue;
            if (TryGetPropertyValue<DateTime>(provider,SupportedPropertiesType.RegistrationDateType, out providerInstallDate))
            {
                return providerInstallDate;
            }
            return LegacyCodeInterop.InstallDate(providerOrder);
        }

        /// <summary>
        /// The version is built only from major and minor, so 5 and 2 give 5.2 with build and
        /// revision left undefined. assemblyPath matters only to the legacy fallback.
        /// </summary>
        public static Version ProductVersion(IChangeReporterProviderInterfaces provider, int providerOrder, string assemblyPath)
        {
            IProductVersion provideVersion = provider as IProductVersion;
            if (provideVersion != null)
            {
                return new Version(provideVersion.MajorVersion, provideVersion.MinorVersion);
            }
            return LegacyCodeInterop.ProductVersion(providerOrder, assemblyPath);
        }
        
        /// <summary>
        /// The provider's own answer is final when it supplies the property. The legacy layer is
        /// asked only when the lookup fails.
        /// </summary>
        public static bool HasSQLReports(IChangeReporterProviderInterfaces provider, int providerOrder)
        {
            bool hasSQLReports = false;
            if (TryGetPropertyValue<bool>(provider, SupportedPropertiesType.HasSQLReportsType, out hasSQLReports))
            {
                return hasSQLReports;
            }
            return LegacyCodeInterop.HasSQLReports(providerOrder);         
        }

        /// <summary>
        /// A SQL database counts as present only when SQL reports exist and there are no
        /// free-version constraints. For example, reports true and constraints true give false,
        /// while reports true and constraints false give true. Because the &amp;&amp;
        /// short-circuits, constraints are not looked up when reports are false.
        /// </summary>
        public static bool HasSqlDatabase(IChangeReporterProviderInterfaces provider, string productRegistryName, int providerOrder)
        {
            return HasSQLReports(provider, providerOrder) && !HasFreeVersionConstraints(provider, productRegistryName, providerOrder);
        }

        public static bool HasAuditArchive(IChangeReporterProviderInterfaces provider, int providerOrder)
        {
            bool hasAuditArchive = false;
            if (TryGetPropertyValue<bool>(provider, SupportedPropertiesType.HasAuditArchiveSettings, out hasAuditArchive))
            {
                return hasAuditArchive;
            }
            return LegacyCodeInterop.HasAuditArchive(providerOrder);  
        }

        public static bool HasAdhocReports(IChangeReporterProviderInterfaces provider, int providerOrder)
        {
            bool hasAdhocReports = false;
            if (TryGetPropertyValue<bool>(provider, SupportedPropertiesType.HasAdhocReportsType, out hasAdhocReports))
            {
                return hasAdhocReports;
            }
            return LegacyCodeInterop.HasAdhocReports(providerOrder);  
        }

        /// <summary>
        /// Checks three sources in order: the provider's property first, then legacy data by order
        /// when no registry name is given, and otherwise install data by registry name.
        /// </summary>
        public static bool HasFreeVersionConstraints(IChangeReporterProviderInterfaces provider, string productRegistryName, int providerOrder)
        {
            bool freeVersion = false;
            if (TryGetPropertyValue<bool>(provider, SupportedPropertiesType.HasFreeVersionConstraints, out freeVersion))
            {
                return freeVersion;
            }
            if (string.IsNullOrEmpty(productRegistryName))
            {
                return LegacyCodeInterop.HasFreeVersionConstraints(providerOrder);
            }
            return InstallDataAccessor.HasFreeVersionConstraints(productRegistryName); 
        }

        public static bool HasScheduleTask(IChangeReporterProviderInterfaces provider, int providerOrder)
        {
            bool hasScheduleTask = true;
            if (TryGetPropertyValue<bool>(provider, SupportedPropertiesType.HasScheduleTask, out hasScheduleTask))
            {
                return hasScheduleTask;
            }
            return LegacyCodeInterop.HasScheduleTask(providerOrder);  
        }

        public static bool HasGatheringSessions(IChangeReporterProviderInterfaces provider, int providerOrder)
        {
            bool hasGatering = false;
            if (TryGetPropertyValue<bool>(provider, SupportedPropertiesType.HasGatherSessions, out hasGatering))
            {
                return hasGatering;
            }
            return LegacyCodeInterop.HasGatheringSessions(providerOrder);   
        }

        /// <summary>
        /// An order URL part supplied by the provider is returned even if it is empty. Only a
        /// failed lookup asks the legacy layer.
        /// </summary>
        public static string ProductOrderUrlPart(IChangeReporterProviderInterfaces provider, int providerOrder)
        {
            string orderUrl = string.Empty;
            if (TryGetPropertyValue<string>(provider, SupportedPropertiesType.ProductOrderUrlPartType, out orderUrl))
            {
                return orderUrl;
            }
            return LegacyCodeInterop.ProductOrderUrlPart(providerOrder);   
        }

        /// <summary>
        /// The legacy update URL depends on the free-version state. That state is resolved through
        /// HasFreeVersionConstraints, so this one call may reach the provider, install data or
        /// legacy code a second time.
        /// </summary>
        public static string ProductUpdateUrlPart(IChangeReporterProviderInterfaces provider, string productRegistryName, int providerOrder)
        {
            string updateUrl = string.Empty;
            if (TryGetPropertyValue<string>(provider, SupportedPropertiesType.ProductUpdateUrlPartType, out updateUrl))
            {
                return updateUrl;
            }
            return LegacyCodeInterop.ProductUpdateUrlPart(providerOrder, HasFreeVersionConstraints(provider, productRegistryName, providerOrder));   
        }

        /// <summary>
        /// Has no legacy fallback. It returns what the provider yields, or null when the provider
        /// lacks the properties interface.
        /// </summary>
        public static System.Drawing.Image ProductAdvertisePicture(IChangeReporterProviderInterfaces provider)
        {
            Bitmap advertisePicture = null;
            TryGetPropertyValue<Bitmap>(provider, SupportedPropertiesType.ProductAdvertisePictureType, out advertisePicture);
            return advertisePicture;
        }

        #region Consol audit settings
        /// <summary>
        /// Reports whether the provider answers the console-audit property at all. The bool read
        /// into hasConsAudit is discarded, so a provider that supplies false still yields true
        /// here.
        /// </summary>
        public static bool HasConsoleAudit(IChangeReporterProviderInterfaces provider)
        {
            bool hasConsAudit = false;
             return TryGetPropertyValue<bool>(provider, SupportedPropertiesType.HasConsoleAudit, out hasConsAudit);
        }
        #endregion
        #region Auto audit

        /// <summary>
        /// Presence is taken from the lookup succeeding. GetAutoAuditInfo reads the same property
        /// and throws when it is absent, so checking this method first avoids that exception.
        /// </summary>
        public static bool HasAutoAudit(IChangeReporterProviderInterfaces provider)
        {
            AutoAuditOutputParameter autoAuditOut = null;
            return TryGetPropertyValue<AutoAuditOutputParameter>(provider, SupportedPropertiesType.HasAutoAudit, out autoAuditOut);
        }

        /// <summary>
        /// Throws ArgumentException when the provider lacks the properties interface or does not
        /// supply the auto-audit property.
        /// </summary>
        public static AutoAuditOutputParameter GetAutoAuditInfo(IChangeReporterProviderInterfaces provider)
        {
            AutoAuditOutputParameter autoAuditOut = null;
            if (!TryGetPropertyValue<AutoAuditOutputParameter>(provider, SupportedPropertiesType.HasAutoAudit, out autoAuditOut))
                {throw new ArgumentException("Auto audit paramater is not defined.");}
            return autoAuditOut;
        }

        #endregion

        #region Original computer audit

        /// <summary>
        /// As with console audit, the result reflects only whether the property lookup succeeded.
        /// The value read is not returned.
        /// </summary>
        public static bool HasOriginalComputerAudit(IChangeReporterProviderInterfaces provider)
        {
            bool hasAuditOrCompName = false;
            return TryGetPropertyValue<bool>(provider, SupportedPropertiesType.HasOriginalComputerAudit, out hasAuditOrCompName);
        }

        #endregion

        #region Group membership audit

        /// <summary>
        /// Returns the success of the group-membership property lookup. The bool the provider
        /// reports is discarded.
        /// </summary>
        public static bool HasGroupMembershipAudit(IChangeReporterProviderInterfaces provider)
        {
            bool hasGroupMembership = false;
            return TryGetPropertyValue<bool>(provider, SupportedPropertiesType.HasGroupMembershipAudit, out hasGroupMembership);
        }

        #endregion

        /// <summary>
        /// When the provider handles the license command, the legacy layer is not told at all.
        /// Otherwise the license flags are unpacked into separate arguments for the legacy call by
        /// order.
        /// </summary>
        public static void SetLicense(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy clientProxy, int providerOrder, ProductLicenseType licType)
        {
            SetProviderLicenseParameter licProp = new SetProviderLicenseParameter(clientProxy, licType);
            if (TryExecuteCommand<SetProviderLicenseParameter>(provider, SupportedCommandsType.SetProviderLicenseType, licProp))
            {return;}
            LegacyCodeInterop.SetLicense(providerOrder, licType.IsEvaluation, licType.IsEvaluationExpired,
                                                licType.IsSupportExpired, licType.HasFreeVersionConstraints, licType.IsMainteinanceContractExpired);
        }

        /// <summary>
        /// Has three outcomes. If the provider handles the command, nothing more happens. If it
        /// does not and the product has no schedule task, the account is not set anywhere.
        /// Otherwise the legacy layer sets the account. HasScheduleTask may itself call the
        /// provider and then legacy code.
        /// </summary>
        public static void SetAccount(string accountName, string accountPassword, IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy clientProxy, int providerOrder)
        {
            SetAccountCommandInputParameter accountCmdPar = new SetAccountCommandInputParameter(clientProxy, accountName, accountPassword);
            if (TryExecuteCommand<SetAccountCommandInputParameter>(provider, SupportedCommandsType.SetAccount, accountCmdPar))
            {return;}
            if (!HasScheduleTask(provider, providerOrder))
            {return;}
            LegacyCodeInterop.SetAccount(accountName, accountPassword, provider, clientProxy, providerOrder);
        }

        /// <summary>
        /// Whether the provider handled the command is discarded, and there is no legacy fallback.
        /// A handler exception still surfaces as ProviderCommandHandlerException.
        /// </summary>
        public static void SendProviderSQLSettingsChangedEvent(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy providerProxy
            , string providerName, object managedObject, bool reportingEnabled, string SQLServer, string dataBase
            , string SRSReportServer, string SRSReportManager, bool isIntegratedSecurityEnabled, string userName, string password)
        {
            ProviderSQLSettingsChangedParameter cmdParameter = new ProviderSQLSettingsChangedParameter(providerProxy, providerName, managedObject, reportingEnabled, SQLServer, dataBase, SRSReportServer, SRSReportManager, isIntegratedSecurityEnabled, userName, password);
            TryExecuteCommand<ProviderSQLSettingsChangedParameter>(provider, SupportedCommandsType.ProviderSQLSettingsChanged, cmdParameter);
        }

        /// <summary>
        /// True only when the provider handled the click. False covers both a provider without the
        /// properties interface and one that declined the command.
        /// </summary>
        public static bool ProviderReportLinkClicked(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy providerProxy, string providerName, object managedObject, string hyperlink, IWin32Window windowHandle)
        {
            ProviderReportLinkParameter cmd = new ProviderReportLinkParameter(providerProxy, providerName, managedObject, hyperlink, windowHandle);
         return TryExecuteCommand<ProviderReportLinkParameter>(provider, SupportedCommandsType.ProviderReportLinkClicked, cmd);
        }

        /// <summary>
        /// A runnable provider is prepared with its proxy and the legacy hook is skipped. Any other
        /// provider gets the legacy hook by its order.
        /// </summary>
        public static void BeforeProviderStarted(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy providerProxy, int providerOrder)
        {

            IChangeReporterProviderRunable runable = provider as IChangeReporterProviderRunable;
            if (runable != null)
            {
                runable.PrepareToRun(providerProxy);
                return;
            }
            LegacyCodeInterop.BeforeProviderStarted(providerOrder);
        }

        /// <summary>
        /// If any provider in the list handles managed-object-created, the legacy path is skipped
        /// for the whole list. Otherwise the entire list, including providers already asked, is
        /// converted and passed to the legacy layer with the caption. An empty list goes straight
        /// to legacy.
        /// </summary>
        public static bool PerformAfterManagedObjectCreated(List<ProviderInfo> infoProviders, string caption)
        {
            if (PerformAfterManagedObjectCreatedCommand(infoProviders))
            {return true;}
            return LegacyCodeInterop.PerformAfterManagedObjectCreated(GetInfoProviders(infoProviders), caption);
        }

        /// <summary>
        /// Notification only. The result is ignored and there is no legacy fallback.
        /// </summary>
        public static void ManagedObjectProvidersChanged(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy clientProxy)
        {
            ManagedObjectProvidersChangedParameter cmdParam = new ManagedObjectProvidersChangedParameter(clientProxy);
            TryExecuteCommand<ManagedObjectProvidersChangedParameter>(provider, SupportedCommandsType.ManagedObjectProvidersChangedType, cmdParam);
        }

        #region Audit archive settings

        /// <summary>
        /// The returned bool tells the caller whether the provider accepted the new archive path
        /// and retention periods. Nothing else is notified when it is false.
        /// </summary>
        public static bool AuditArchiveSettingsChanged(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy providerProxy, string path, bool enabled, int auditDataRetentionPeriod, int sessionRetentionPeriod)
        {
            AuditArchiveSettingsChangedParameter cmdParameter = new AuditArchiveSettingsChangedParameter(providerProxy, path, enabled, auditDataRetentionPeriod, sessionRetentionPeriod);
            return TryExecuteCommand<AuditArchiveSettingsChangedParameter>(provider, SupportedCommandsType.AuditArchiveSettingsChangedType, cmdParameter);
        }

        #endregion

        #region SMTP settings

        public static bool SMTPSettingsChanged(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy providerProxy, string server, int port, string senderAddress, bool useAuthentication, bool useSSL, bool useSSLImplicit, string userName, string password)
        {
            SMTPSettingsChangedParameter cmdParameter = new SMTPSettingsChangedParameter(providerProxy, server, port, senderAddress, useAuthentication, useSSL, useSSLImplicit, userName, password);
            return TryExecuteCommand<SMTPSettingsChangedParameter>(provider, SupportedCommandsType.SMTPSettingsChangedType, cmdParameter);
        }

        #endregion

        public static void ProviderConsoleAuditConfigured(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy clientProxy)
        {
            ProviderConsoleAuditConfigured cmdParam = new ProviderConsoleAuditConfigured(clientProxy);
            TryExecuteCommand<ProviderConsoleAuditConfigured>(provider, SupportedCommandsType.ProviderConsoleAuditConfigured, cmdParam);
        }

        /// <summary>
        /// The parameter object is returned whether or not the command ran, and the caller is not
        /// told which happened. Its contents therefore reflect the provider's handling only when
        /// the provider handled the command.
        /// </summary>
        public static ReadProviderConsoleAuditInfoParameter GetProviderConsoleAuditInfo(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy clientProxy)
        {
            ReadProviderConsoleAuditInfoParameter cmdParam = new ReadProviderConsoleAuditInfoParameter(clientProxy);
            TryExecuteCommand<ReadProviderConsoleAuditInfoParameter>(provider, SupportedCommandsType.ReadProviderConsoleAuditInfo, cmdParam);
            return cmdParam;
        }

        /// <summary>
        /// This and the two methods below share one pattern: wrap the proxy and the enabled flag,
        /// send the command, and return whether the provider handled it.
        /// </summary>
        public static bool ProviderAutoAuditConfigured(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy providerProxy, bool enabled)
        {
            AutoAuditConfiguredParameter cmdParameter = new AutoAuditConfiguredParameter(providerProxy, enabled);
            return TryExecuteCommand<AutoAuditConfiguredParameter>(provider, SupportedCommandsType.AutoAuditConfigured, cmdParameter);
        }

        public static bool ProviderOriginalComputerAuditConfigured(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy providerProxy, bool enabled)
        {
            OriginalComputerAuditConfiguredParameter cmdParameter = new OriginalComputerAuditConfiguredParameter(providerProxy, enabled);
            return TryExecuteCommand<OriginalComputerAuditConfiguredParameter>(provider, SupportedCommandsType.OriginalComputerAuditConfigured, cmdParameter);
        }

        public static bool ProviderGroupMembershipAuditConfigured(IChangeReporterProviderInterfaces provider, IChangeReporterProviderClientProxy providerProxy, bool enabled)
        {
            GroupMembershipAuditConfigured cmdParameter = new GroupMembershipAuditConfigured(providerProxy, enabled);
            return TryExecuteCommand<GroupMembershipAuditConfigured>(provider, SupportedCommandsType.GroupMembershipAuditConfigured, cmdParameter);
        }

        /// <summary>
        /// List.Exists stops at the first provider whose command returns true, so later providers
        /// are not sent the command. With three providers where the second handles it, the third is
        /// never called.
        /// </summary>
        private static bool PerformAfterManagedObjectCreatedCommand(List<ProviderInfo> infoProviders)
        {
            return infoProviders.Exists(PerformAfterManagedObjectCreatedCommand);
        }

        private static bool PerformAfterManagedObjectCreatedCommand(ProviderInfo providerInfo)
        {
            ManagedObjectCreatedParameter cmdParameter = new ManagedObjectCreatedParameter(providerInfo.ClientProxy);
            return TryExecuteCommand<ManagedObjectCreatedParameter>(providerInfo.ProviderInterfaces, SupportedCommandsType.ManagedObjectCreated, cmdParameter);
        }

        /// <summary>
        /// Copies each entry field by field into the legacy ProviderInfo, keeping order and count.
        /// </summary>
        private static List<LegacyCodeInterop.ProviderInfo> GetInfoProviders(List<ProviderInfo> infoProviders)
        {
            return infoProviders.ConvertAll<LegacyCodeInterop.ProviderInfo>(delegate(ProviderInfo providerInfo)
            {
                return new LegacyCodeInterop.ProviderInfo(providerInfo.ProviderId, providerInfo.ProviderInterfaces, providerInfo.ClientProxy);
            });
        }

        /// <summary>
        /// A provider without IChangeReporterProviderProperties returns false without any call.
        /// That false is the signal most public methods use to fall back to legacy code.
        /// </summary>
        private static bool TryExecuteCommand<T>(IChangeReporterProviderInterfaces provider, SupportedCommandsType type, T parameters)
                            where T : ICommandInputParameter
        {
            IChangeReporterProviderProperties provProperties = provider as IChangeReporterProviderProperties;
            if (provProperties== null)
            {return false;}
            return InternalTryExecuteCommand<T>(type, parameters, provProperties);
        }

        /// <summary>
        /// Any exception from the provider's handler is traced with the command type and rethrown
        /// wrapped. The provider name comes from casting the properties object to
        /// IChangeReporterProviderType.
        /// </summary>
        private static bool InternalTryExecuteCommand<T>(SupportedCommandsType type, T parameters, IChangeReporterProviderProperties providerProperties) where T : ICommandInputParameter
        {
            try
            {
                return providerProperties.TryExecuteCommand<T>(type, parameters);
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.TraceError("Try execute {0} command.", type.ToString());
                IChangeReporterProviderType prov = providerProperties as IChangeReporterProviderType;
                throw new ProviderCommandHandlerException(prov.ProviderName, exc);
            }
        }
        /// <summary>
        /// For a provider without the properties interface, value is set to default(T) and false is
        /// returned. That default is false, null or DateTime.MinValue for the types used in this
        /// class. Otherwise the provider's own lookup sets both the value and the result.
        /// </summary>
        private static bool TryGetPropertyValue<T>(IChangeReporterProviderInterfaces provider, SupportedPropertiesType property, out T value)
        {
            IChangeReporterProviderProperties provProperty = provider as IChangeReporterProviderProperties;
            if (provProperty == null)
            {
                value = default(T);
                return false;
            } 
            return provProperty.TryGetPropertyValue<T>(property, out value);
        }
    }

    /// <summary>
    /// Every method forwards its arguments unchanged to ProviderDatabaseInterop and adds no checks
    /// or fallback. Exceptions from that layer reach the caller as they are.
    /// </summary>
    public static class ProviderDatabaseController
    {
        public static void CheckSqlServer(string sqlServer, bool integratedSecurityEnabled, string user, string password)
        {
            ProviderDatabaseInterop.CheckSqlServer(sqlServer, integratedSecurityEnabled, user, password);
        }

        /// <summary>
        /// sqlVersion and the result come straight from ProviderDatabaseInterop.
        /// </summary>
        public static bool TryGetSqlServerVersion(string sqlServer, bool integratedSecurityEnabled, string user, string password, out int sqlVersion)
        {
            return ProviderDatabaseInterop.TryGetSqlServerVersion(sqlServer, integratedSecurityEnabled, user, password, out sqlVersion);
        }

        /// <summary>
        /// dbScriptName, productCode, dbProductCode and dbVersion are passed through as given.
        /// Their meaning is defined by the interop layer.
        /// </summary>
        public static void CreateDatabase(string dbScriptName, string sqlServer, string database, bool integratedSecurityEnabled, string user, string password, string productCode, int dbProductCode, int dbVersion)
        {
            ProviderDatabaseInterop.CreateDatabase(dbScriptName, sqlServer, database, integratedSecurityEnabled, user, password, productCode, dbProductCode, dbVersion);
        }

        public static bool DatabaseExists(string sqlServer, string database, bool integratedSecurityEnabled, string user, string password)
        {
            return ProviderDatabaseInterop.DatabaseExists(sqlServer, database, integratedSecurityEnabled, user, password);
        }

        public static bool CheckDatabaseVersion(string sqlServer, string database, bool integratedSecurityEnabled, string user, string password, string productCode, int dbProductCode)
        {
            return ProviderDatabaseInterop.CheckDatabaseVersion(sqlServer, database, integratedSecurityEnabled, user, password, productCode, dbProductCode);
        }

        public static void DeleteDatabase(string sqlServer, string database, bool integratedSecurityEnabled, string user, string password)
        {
            ProviderDatabaseInterop.DeleteDatabase(sqlServer, database, integratedSecurityEnabled, user, password);
        }

        /// <summary>
        /// The default name is derived only by ProviderDatabaseInterop from productCode.
        /// </summary>
        public static string GetDefaultDatabaseName(string productCode)
        {
            return ProviderDatabaseInterop.GetDefaultDatabaseName(productCode);
        }
    }
}
