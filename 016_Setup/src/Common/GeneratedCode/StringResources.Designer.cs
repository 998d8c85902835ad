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
    }
}
