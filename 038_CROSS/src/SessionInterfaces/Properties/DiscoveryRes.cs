namespace sessioninterfaces.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class DiscoveryRes
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal DiscoveryRes()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("sessioninterfaces.Properties.DiscoveryRes", typeof(DiscoveryRes).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string BrowseContainerText
        {
            get { return ResourceManager.GetString("BrowseContainerText", resourceCulture); }
        }

        public static string BrowseContainerTitle
        {
            get { return ResourceManager.GetString("BrowseContainerTitle", resourceCulture); }
        }

        public static string DontHavePermissionOpen
        {
            get { return ResourceManager.GetString("DontHavePermissionOpen", resourceCulture); }
        }

        public static string FileDoesNotExist
        {
            get { return ResourceManager.GetString("FileDoesNotExist", resourceCulture); }
        }

        public static string FolderBrowserCelerra
        {
            get { return ResourceManager.GetString("FolderBrowserCelerra", resourceCulture); }
        }

        public static string FolderBrowserFileShare
        {
            get { return ResourceManager.GetString("FolderBrowserFileShare", resourceCulture); }
        }

        public static string FolderBrowserNetApp
        {
            get { return ResourceManager.GetString("FolderBrowserNetApp", resourceCulture); }
        }

        public static string FolderBrowserWindowsServer
        {
            get { return ResourceManager.GetString("FolderBrowserWindowsServer", resourceCulture); }
        }

        public static string InvalidServerName
        {
            get { return ResourceManager.GetString("InvalidServerName", resourceCulture); }
        }

        public static string InvalidUncPath
        {
            get { return ResourceManager.GetString("InvalidUncPath", resourceCulture); }
        }

        public static string MessageBoxCaption
        {
            get { return ResourceManager.GetString("MessageBoxCaption", resourceCulture); }
        }

        public static string PleaseSpecifyFileName
        {
            get { return ResourceManager.GetString("PleaseSpecifyFileName", resourceCulture); }
        }

        public static string STR_ERROR_CONTAINER_ALREADY_EXISTS
        {
            get { return ResourceManager.GetString("STR_ERROR_CONTAINER_ALREADY_EXISTS", resourceCulture); }
        }

        public static string SpecifyTxtFile
        {
            get { return ResourceManager.GetString("SpecifyTxtFile", resourceCulture); }
        }

        public static string Stop
        {
            get { return ResourceManager.GetString("Stop", resourceCulture); }
        }

        public static string Verify
        {
            get { return ResourceManager.GetString("Verify", resourceCulture); }
        }
    }
}
