namespace EllaVan.Utilities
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

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("EllaVan.Utilities.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static global::System.Drawing.Bitmap red
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("red", resourceCulture); }
        }

        public static global::System.Drawing.Bitmap green
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("green", resourceCulture); }
        }

        public static global::System.Drawing.Bitmap EmptyIcon
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("EmptyIcon", resourceCulture); }
        }

        public static global::System.Drawing.Bitmap stop4
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("stop4", resourceCulture); }
        }

        public static global::System.Drawing.Bitmap question1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("question1", resourceCulture); }
        }
    }
}
