namespace UAVR.ServerLib.Properties {
    /// <summary>The product's database script, database product id and version, and product code.</summary>
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("UAVR.ServerLib.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static string DBScriptName {
            get { return ResourceManager.GetString("DBScriptName", resourceCulture); }
        }

        public static string UAVR_DB_PRODUCT_ID {
            get { return ResourceManager.GetString("UAVR_DB_PRODUCT_ID", resourceCulture); }
        }

        public static string DBProductCode {
            get { return ResourceManager.GetString("DBProductCode", resourceCulture); }
        }

        public static string DBVersion {
            get { return ResourceManager.GetString("DBVersion", resourceCulture); }
        }

        public static string ProductCode {
            get { return ResourceManager.GetString("ProductCode", resourceCulture); }
        }
    }
}
