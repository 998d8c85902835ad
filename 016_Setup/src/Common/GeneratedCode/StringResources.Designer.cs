namespace UAVR
{
    /// <summary>
    ///   Represents string resources
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal StringResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("UAVR.GeneratedCode.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activate license.
        /// </summary>
        internal static string LicenseExpiredHeader {
            get {
                return ResourceManager.GetString("LicenseExpiredHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active Sessions.
        /// </summary>
        internal static string ActiveSessionsURLText {
            get {
                return ResourceManager.GetString("ActiveSessionsURLText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Sessions.
        /// </summary>
        internal static string SessionsURLText {
            get {
                return ResourceManager.GetString("SessionsURLText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Sessions {0}.
        /// </summary>
        internal static string EMailReportSubject {
            get {
                return ResourceManager.GetString("EMailReportSubject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License expires in {0} days.
        /// </summary>
        internal static string LicenseExpiredHeader2 {
            get {
                return ResourceManager.GetString("LicenseExpiredHeader2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network logon.
        /// </summary>
        internal static string NetworkLogon {
            get {
                return ResourceManager.GetString("NetworkLogon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License is going to expire soon.
        /// </summary>
        internal static string LicenseExpirectionNotice {
            get {
                return ResourceManager.GetString("LicenseExpirectionNotice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot connect to the remote registry of computer {0}.
        /// </summary>
        internal static string CannotConnectToRemoteRegistry {
            get {
                return ResourceManager.GetString("CannotConnectToRemoteRegistry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The computer cannot be identified: its agent identifier cannot be read or written in its registry.
        /// </summary>
        internal static string ComputerCannotBeIdentify {
            get {
                return ResourceManager.GetString("ComputerCannotBeIdentify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The computer cannot be identified: the account has no permission to its registry.
        /// </summary>
        internal static string ComputerCannotBeIdentifyNoPermissions {
            get {
                return ResourceManager.GetString("ComputerCannotBeIdentifyNoPermissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not mark the interruption of the connection in the statuses.
        /// </summary>
        internal static string CouldNotMarkConectionInterruption {
            get {
                return ResourceManager.GetString("CouldNotMarkConectionInterruption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The e-mail report could not be delivered: {0}
        /// </summary>
        internal static string EmailDeliveryFailed {
            get {
                return ResourceManager.GetString("EmailDeliveryFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The e-mail report could not be delivered to a recipient: {0}
        /// </summary>
        internal static string EmailDeliveryFailedToRecipient {
            get {
                return ResourceManager.GetString("EmailDeliveryFailedToRecipient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while identifying computer {0}.
        /// </summary>
        internal static string ErrorWhileIdentifingComputer {
            get {
                return ResourceManager.GetString("ErrorWhileIdentifingComputer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to get the list of audited computers from {0}: {1}
        /// </summary>
        internal static string FailGetAuditedComputersList {
            get {
                return ResourceManager.GetString("FailGetAuditedComputersList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  is located at (
        /// </summary>
        internal static string IsLocatedAt {
            get {
                return ResourceManager.GetString("IsLocatedAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The managed object includes no items to collect data from.
        /// </summary>
        internal static string MoNotIncludeItemsToCollect {
            get {
                return ResourceManager.GetString("MoNotIncludeItemsToCollect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The {0} service cannot resolve its data folder.{1}{2}
        /// </summary>
        internal static string ServerDataPathResolverProblem {
            get {
                return ResourceManager.GetString("ServerDataPathResolverProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The service cannot start.
        /// </summary>
        internal static string ServiceCannotStart {
            get {
                return ResourceManager.GetString("ServiceCannotStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The service has started.
        /// </summary>
        internal static string Started {
            get {
                return ResourceManager.GetString("Started", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The service is starting.
        /// </summary>
        internal static string Starting {
            get {
                return ResourceManager.GetString("Starting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The service has stopped.
        /// </summary>
        internal static string Stoped {
            get {
                return ResourceManager.GetString("Stoped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The service is stopping.
        /// </summary>
        internal static string Stopping {
            get {
                return ResourceManager.GetString("Stopping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to install the agent: {0}
        /// </summary>
        internal static string UnableInstallAgent {
            get {
                return ResourceManager.GetString("UnableInstallAgent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to store video records: {0}
        /// </summary>
        internal static string UnableStoreVideoRecords {
            get {
                return ResourceManager.GetString("UnableStoreVideoRecords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to delete old video records: {0}
        /// </summary>
        internal static string UnableToDeleteOldVideo {
            get {
                return ResourceManager.GetString("UnableToDeleteOldVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to retrieve computers from file {0}.
        /// </summary>
        internal static string UnableToRetrieveComputerFromFile {
            get {
                return ResourceManager.GetString("UnableToRetrieveComputerFromFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to retrieve data from the agent on {0}: {1}
        /// </summary>
        internal static string UnableToRetrieveDataFromAgent {
            get {
                return ResourceManager.GetString("UnableToRetrieveDataFromAgent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save activity records to the Auditor: {0}
        /// </summary>
        internal static string UnableToSaveToDatabase {
            get {
                return ResourceManager.GetString("UnableToSaveToDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to update configuration: {0}
        /// </summary>
        internal static string UnableToUpdateConfiguration {
            get {
                return ResourceManager.GetString("UnableToUpdateConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to uninstall the agent: {0}
        /// </summary>
        internal static string UnableUninstallAgent {
            get {
                return ResourceManager.GetString("UnableUninstallAgent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unhandled exception.
        /// </summary>
        internal static string UnhandledException {
            get {
                return ResourceManager.GetString("UnhandledException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Using the data path (
        /// </summary>
        internal static string UsingDataPath {
            get {
                return ResourceManager.GetString("UsingDataPath", resourceCulture);
            }
        }
    }
}
