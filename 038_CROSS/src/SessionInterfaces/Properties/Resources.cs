namespace sessioninterfaces.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("sessioninterfaces.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string MessageBoxCaption
        {
            get { return ResourceManager.GetString("MessageBoxCaption", resourceCulture); }
        }

        public static string SessionLabel
        {
            get { return ResourceManager.GetString("SessionLabel", resourceCulture); }
        }

        public static global::System.Drawing.Bitmap Help
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Help", resourceCulture); }
        }

        public static global::System.Drawing.Bitmap error16x16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("error16x16", resourceCulture); }
        }

        public static global::System.Drawing.Bitmap warning16x16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("warning16x16", resourceCulture); }
        }

        public static global::System.Drawing.Bitmap information16x16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("information16x16", resourceCulture); }
        }

        public static global::System.Drawing.Bitmap Success
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Success", resourceCulture); }
        }

        public static global::System.Drawing.Icon icon_question
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("icon_question", resourceCulture); }
        }
    }
}
