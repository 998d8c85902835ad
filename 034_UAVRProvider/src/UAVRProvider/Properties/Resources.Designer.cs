namespace EllaVan.UAVRProvider.Properties
{
    /// <summary>The provider's pictures (placeholders of the original art's kind and size) and its icon.</summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("EllaVan.UAVRProvider.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap eula
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("eula", resourceCulture); }
        }

        internal static System.Drawing.Bitmap mapreduce
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("mapreduce", resourceCulture); }
        }

        internal static System.Drawing.Bitmap advice1
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("advice1", resourceCulture); }
        }

        internal static System.Drawing.Bitmap gcmd
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("gcmd", resourceCulture); }
        }

        internal static System.Drawing.Bitmap msg_critical
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("msg_critical", resourceCulture); }
        }

        internal static System.Drawing.Bitmap header
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("header", resourceCulture); }
        }

        internal static System.Drawing.Icon UAVR
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("UAVR", resourceCulture); }
        }
    }
}
