using System.Drawing;
using System.Globalization;
using System.Resources;

namespace EllaVan.ComputerCollectionCRProviderType.Properties
{
    /// <summary>
    /// The strings and pictures of the Computer Collection type (Resources.resx); SR, ResStrings and
    /// ComputerCollectionTexts read their texts from it too.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("EllaVan.ComputerCollectionCRProviderType.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        internal static string Text(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }

        public static Bitmap hardware_48x48 { get { return (Bitmap)ResourceManager.GetObject("hardware_48x48", Culture); } }
        public static string str01002 { get { return Text("str01002"); } }
        public static string str01003 { get { return Text("str01003"); } }
        public static string str01009 { get { return Text("str01009"); } }
        public static string str01010 { get { return Text("str01010"); } }
        public static string str01011 { get { return Text("str01011"); } }
        public static string str01012 { get { return Text("str01012"); } }
        public static string str01328 { get { return Text("str01328"); } }
        public static string str01329 { get { return Text("str01329"); } }
    }
}
