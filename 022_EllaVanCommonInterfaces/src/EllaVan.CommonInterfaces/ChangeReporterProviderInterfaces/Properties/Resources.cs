namespace EllaVan.ChangeReporterProviderInterfaces.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("EllaVan.ChangeReporterProviderInterfaces.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string NewEmailAddress
        {
            get { return ResourceManager.GetString("NewEmailAddress", resourceCulture); }
        }

        internal static string EditEmailAddress
        {
            get { return ResourceManager.GetString("EditEmailAddress", resourceCulture); }
        }
    }
}
