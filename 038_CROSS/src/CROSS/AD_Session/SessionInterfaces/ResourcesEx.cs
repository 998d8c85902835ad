using System.Drawing;

namespace sessioninterfaces
{
    public static class ResourcesEx
    {
        public static string MessageBoxCaption
        {
            get { return global::sessioninterfaces.Properties.Resources.MessageBoxCaption; }
        }

        public static string SessionLabel
        {
            get { return global::sessioninterfaces.Properties.Resources.SessionLabel; }
        }

        public static Bitmap Success
        {
            get { return global::sessioninterfaces.Properties.Resources.Success; }
        }

        public static Bitmap Warning
        {
            get { return global::sessioninterfaces.Properties.Resources.warning16x16; }
        }

        public static Bitmap Error
        {
            get { return global::sessioninterfaces.Properties.Resources.error16x16; }
        }
    }
}
